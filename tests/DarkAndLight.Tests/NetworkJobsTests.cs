using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Xunit;

/// <summary>
/// Runs the opponent's game when a network test starts this assembly as a second process: the
/// runtime calls it (DOTNET_STARTUP_HOOKS) before the test assembly's empty entry point.
/// </summary>
static class StartupHook
{
    public static void Initialize()
    {
        DarkAndLight.Tests.Adversaire.Jouer();
        Environment.Exit(0);
    }
}

namespace DarkAndLight.Tests
{
    /// <summary>
    /// The opponent: the real game in a second process, with its own save folder and gamertag and
    /// the same port. It reads keys on its stdin, a line at a time ("Down A"; "Right*12" holds a
    /// key 12 frames), runs on its own and writes its state after every 10 frames.
    /// </summary>
    class Adversaire : IDisposable
    {
        public const string Gamertag = "Opponent";
        readonly Process process;
        readonly StringBuilder erreurs = new StringBuilder();
        volatile string etat = "";

        /// <summary>
        /// Starts the opponent's game on the given side; both games use the given port.
        /// </summary>
        public Adversaire(bool dark, int port)
        {
            Environment.SetEnvironmentVariable("DARKANDLIGHT_PORT", port.ToString());
            string dll = typeof(Adversaire).Assembly.Location;
            ProcessStartInfo info = new ProcessStartInfo("dotnet", "\"" + dll + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            info.Environment["DOTNET_STARTUP_HOOKS"] = dll;
            info.Environment["DARKANDLIGHT_ADVERSAIRE"] = dark ? "Dark" : "Light";
            info.Environment["DARKANDLIGHT_GAMERTAG"] = Gamertag;
            process = Process.Start(info);
            process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("@")) etat = e.Data; };
            process.ErrorDataReceived += (s, e) => { lock (erreurs) erreurs.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>
        /// A value of the opponent's last state line (null before the first one).
        /// </summary>
        public string this[string nom]
        {
            get
            {
                string valeur = etat.TrimStart('@').Split(' ').FirstOrDefault(v => v.StartsWith(nom + "="));
                return valeur == null ? null : valeur.Substring(nom.Length + 1);
            }
        }

        /// <summary>
        /// The opponent's view of a team: name, life, mana, hand, field and deck counts.
        /// </summary>
        public string[] Equipe(string type)
        {
            return (this[type] ?? "").Split(',');
        }

        public void Keys(string keys)
        {
            process.StandardInput.WriteLine(keys);
        }

        public override string ToString()
        {
            lock (erreurs)
                return etat + "\n" + erreurs + (process.HasExited ? "exit " + process.ExitCode : "running");
        }

        /// <summary>
        /// Leaves the session if the test did not (the component is static and would outlive this
        /// test's game), then closes the opponent's game.
        /// </summary>
        public void Dispose()
        {
            NetworkSessionComponent.LeaveSessionWithoutMsg();
            try
            {
                process.StandardInput.Close();
                if (!process.WaitForExit(15000))
                    process.Kill();
            }
            catch (Exception)
            {
            }
            process.Dispose();
        }

        /// <summary>
        /// The second process: chooses its side, then plays the keys it reads until stdin closes.
        /// </summary>
        public static void Jouer()
        {
            ConcurrentQueue<string> lignes = new ConcurrentQueue<string>();
            Thread lecteur = new Thread(() =>
            {
                string ligne;
                while ((ligne = Console.ReadLine()) != null)
                    lignes.Enqueue(ligne);
                lignes.Enqueue(null);
            });
            lecteur.IsBackground = true;
            lecteur.Start();

            using (TestGame game = TestGame.Start(null, Environment.GetEnvironmentVariable("DARKANDLIGHT_GAMERTAG")))
            {
                game.Frames(150, 0.05);
                game.Press(Environment.GetEnvironmentVariable("DARKANDLIGHT_ADVERSAIRE") == "Dark" ? Microsoft.Xna.Framework.Input.Keys.Left : Microsoft.Xna.Framework.Input.Keys.Right);
                game.Press(Microsoft.Xna.Framework.Input.Keys.A);
                while (true)
                {
                    string ligne;
                    while (lignes.TryDequeue(out ligne))
                    {
                        if (ligne == null)
                            return;
                        foreach (string touche in ligne.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] t = touche.Split('*');
                            game.Hold(t.Length > 1 ? int.Parse(t[1]) : 2, Enum.Parse<Keys>(t[0]));
                            game.Frames(2);
                        }
                    }
                    game.Frames(10, 0.05);
                    Console.WriteLine(Etat(game));
                }
            }
        }

        static string Etat(TestGame game)
        {
            Jeu jeu = PlatformerGame.jeu;
            Func<object>[] valeurs =
            {
                () => game.Top<GameScreen>().GetType().Name,
                () => jeu.networkSession != null,
                () => jeu.networkSession.AllGamers.Count,
                () => jeu.boucleDeJeu.Phase_Courant,
                () => Equipe(jeu.equipeDark),
                () => Equipe(jeu.equipeLight),
                () => BoucleDeJeu.sDeck.Replace(' ', '_'),
                () => BoucleDeJeu.deckAdva.Replace(' ', '_'),
                () => jeu.jSerialized.NombreDeVictoireEnLigne,
            };
            string[] noms = { "Top", "Session", "Joueurs", "Phase", "Dark", "Light", "Deck", "Recu", "Victoires" };
            string etat = "@";
            for (int i = 0; i < noms.Length; i++)
            {
                object v;
                try { v = valeurs[i](); }
                catch (Exception) { v = "?"; }
                etat += noms[i] + "=" + v + " ";
            }
            return etat;
        }

        static string Equipe(Equipe e)
        {
            Joueur j = e.JoueurActif();
            return string.Join(",", j.Nom, j.Point_De_Vie, j.PointMana, j.main.Count(), e.allies.Count(), j.deck.Count);
        }
    }

    /// <summary>
    /// Network game over the loopback stand-in: create or find a session, lobby, battle, leave.
    /// The opponent is the game in a second process (Adversaire), driven by its own keys.
    /// </summary>
    public class NetworkJobsTests
    {
        /// <summary>
        /// Runs frames until the condition holds; both games run on their own, so the limit is
        /// real time.
        /// </summary>
        static void Attendre(TestGame game, Func<bool> condition, Adversaire adv = null)
        {
            Stopwatch montre = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(montre.Elapsed.TotalSeconds < 240, "condition not reached on " + game.Top<GameScreen>() + "; opponent: " + adv);
                game.Frames(10, 0.05);
            }
        }

        /// <summary>
        /// Presses a battle key until its effect shows: the opponent's game refuses a move while it
        /// is busy replaying the last one (PlatformerGame.isOpponentBusy), and the player tries
        /// again.
        /// </summary>
        static void Envoyer(TestGame game, Keys touche, Func<bool> effet, Adversaire adv)
        {
            for (int essai = 0; !effet(); essai++)
            {
                Assert.True(essai < 5, touche + " refused " + essai + " times; opponent: " + adv);
                Attendre(game, () => !PlatformerGame.isOpponentBusy, adv);
                game.Press(touche);
                Attendre(game, () => effet() || PlatformerGame.isOpponentBusy, adv);
            }
        }

        /// <summary>
        /// Play, then the network entry of the play menu (XBOX Live is third, System link fourth).
        /// </summary>
        static void MenuReseau(TestGame game, bool live)
        {
            game.Press(Keys.A);
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            if (!live)
                game.Press(Keys.Down);
            game.Press(Keys.A);
            Attendre(game, () => game.Top<CreateOrFindSessionScreen>() != null);
        }

        /// <summary>
        /// The opponent creates a Dark System link session; this game, on the Light side, finds
        /// it and joins: both are in the lobby.
        /// </summary>
        static void AuLobby(TestGame game, Adversaire adv)
        {
            Attendre(game, () => adv["Top"] == "MainMenuScreen", adv);
            adv.Keys("A Down Down Down A");
            Attendre(game, () => adv["Top"] == "CreateOrFindSessionScreen", adv);
            adv.Keys("A");
            Attendre(game, () => adv["Top"] == "LobbyScreen", adv);
            Assert.Equal("1", adv["Joueurs"]);

            MenuReseau(game, false);
            game.Press(Keys.Down);
            game.Press(Keys.A);
            Attendre(game, () => game.Top<JoinSessionScreen>() != null);
            game.Press(Keys.A);
            Attendre(game, () => game.Top<LobbyScreen>() != null && adv["Joueurs"] == "2", adv);
        }

        /// <summary>
        /// Both players mark ready, the joining one last: the battle starts on both sides. This
        /// game sends its deck as it gets ready and then stands still a moment, so the host's deck
        /// and start signal reach it in the same update.
        /// </summary>
        static void Pret(TestGame game, Adversaire adv)
        {
            adv.Keys("A");
            Attendre(game, () => PlatformerGame.jeu.networkSession.RemoteGamers[0].IsReady, adv);
            game.Press(Keys.A);
            Thread.Sleep(2000);
            Attendre(game, () => game.Top<GameplayScreen>() != null && adv["Top"] == "GameplayScreen", adv);
        }

        [Fact]
        public void FindingWithoutSessionAndCreatingOnABusyPort()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                Environment.SetEnvironmentVariable("DARKANDLIGHT_PORT", "32040");
                MenuReseau(game, true);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                // "No sessions found" is the only plain MessageBoxScreen of this path.
                Attendre(game, () => game.Top<GameScreen>().GetType() == typeof(MessageBoxScreen));
                game.Press(Keys.A);

                TcpListener occupant = TcpListener.Create(32040);
                occupant.Start();
                try
                {
                    game.Press(Keys.Up);
                    game.Press(Keys.A);
                    Attendre(game, () => game.Top<NetworkErrorScreen>() != null);
                    Assert.Null(PlatformerGame.jeu.networkSession);
                }
                finally
                {
                    occupant.Stop();
                }
            }
        }

        [Fact]
        public void CreatedDarkSessionIsFoundJoinedAndLeftAsLight()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            using (Adversaire adv = new Adversaire(true, 32041))
            {
                AuLobby(game, adv);
                Assert.Equal("True", adv["Session"]);
                Assert.Equal(2, PlatformerGame.jeu.networkSession.AllGamers.Count);
                Assert.Equal(Adversaire.Gamertag, PlatformerGame.jeu.networkSession.RemoteGamers[0].Gamertag);

                game.Press(Keys.Escape);
                game.Press(Keys.A);
                Attendre(game, () => game.Top<CreateOrFindSessionScreen>() != null && adv["Joueurs"] == "1", adv);
                Assert.Null(PlatformerGame.jeu.networkSession);
                Assert.Equal("LobbyScreen", adv["Top"]);
            }
        }

        [Fact]
        public void BattleStartsWithEachDeckAndMovesShowOnBothSides()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            using (Adversaire adv = new Adversaire(true, 32042))
            {
                AuLobby(game, adv);
                Pret(game, adv);
                Jeu jeu = PlatformerGame.jeu;
                Assert.True(jeu.equipeLight.isHuman);
                Assert.False(jeu.equipeDark.isHuman);
                Assert.Equal(Adversaire.Gamertag, jeu.equipeDark.JoueurActif().Nom);
                Assert.Equal(TestGame.Gamertag, adv.Equipe("Light")[0]);
                Assert.Equal(adv["Deck"], BoucleDeJeu.deckAdva.Replace(' ', '_'));
                Assert.Equal(adv["Recu"], BoucleDeJeu.sDeck.Replace(' ', '_'));

                // The joining player plays first.
                Attendre(game, () => jeu.boucleDeJeu.Phase_Courant == Type_Phase.Avant_Bataille && adv["Phase"] == "Avant_Bataille", adv);
                Assert.Same(jeu.equipeLight, jeu.boucleDeJeu.EquipeActif);

                // A card from the hand (column 5) goes on the field.
                Joueur moi = jeu.equipeLight.JoueurActif();
                int k = 0;
                while (!(moi.main.CarteAt(k) is Carte_Vivant && ((Carte_Vivant)moi.main.CarteAt(k)).NiveauSpirituel == 0 && ((Carte_Vivant)moi.main.CarteAt(k)).Point_Mana <= moi.PointMana))
                    k++;
                Carte carte = moi.main.CarteAt(k);
                // The opponent's first hand card (0,0), the opponent (0,2), this hand's first card (0,5).
                game.Hold(55, Keys.Left);
                game.Hold(77, Keys.Up);
                game.Hold(22, Keys.Right);
                game.Hold(11 * k, Keys.Down);
                Envoyer(game, Keys.A, () => jeu.equipeLight.allies.Count() == 1, adv);
                Assert.Same(carte, jeu.equipeLight.allies.CarteAt(0));
                Attendre(game, () => adv.Equipe("Light")[4] == "1" && adv.Equipe("Light")[2] == moi.PointMana.ToString(), adv);

                // Battle phase, then this player attacks the other one: both lose 2 life points.
                Envoyer(game, Keys.E, () => jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille, adv);
                Attendre(game, () => adv["Phase"] == "Bataille", adv);
                // Back to the opponent's first hand card; then past the card on the field (3,1)
                // to this player (6,2).
                game.Hold(55, Keys.Left);
                game.Hold(77, Keys.Up);
                game.Hold(22, Keys.Right);
                Envoyer(game, Keys.A, () => Rules.JoueurAttaquant == moi, adv);
                game.Hold(11, Keys.Up);
                Envoyer(game, Keys.A, () => Rules.JoueurDefendant == jeu.equipeDark.JoueurActif(), adv);
                Envoyer(game, Keys.X, () => jeu.equipeDark.JoueurActif().Point_De_Vie == 13, adv);
                Assert.Equal(13, moi.Point_De_Vie);
                Attendre(game, () => adv.Equipe("Dark")[1] == "13" && adv.Equipe("Light")[1] == "13", adv);

                // The end of the turn levels this player up (the XP of four more turns is given
                // here) and the chosen bonus, mana +10, is sent as a notification.
                moi.Point_XP = GameData.XPLevel[0] - GameData.XPParTour;
                Envoyer(game, Keys.E, () => jeu.boucleDeJeu.Phase_Courant == Type_Phase.Apres_Bataille, adv);
                Envoyer(game, Keys.E, () => game.Top<XPMsgBoxScreen>() != null, adv);
                int mana = moi.PointMana;
                Attendre(game, () => adv["Phase"] != "Apres_Bataille" && adv.Equipe("Light")[2] == mana.ToString(), adv);
                for (int i = 0; i < 4; i++)
                    game.Press(Keys.Down);
                game.Press(Keys.A);
                Attendre(game, () => moi.PointMana == mana + 10 && adv.Equipe("Light")[2] == (mana + 10).ToString(), adv);

                // The opponent's turn: it puts a card down from its hand, then presses B on it on
                // its field (3,1), too early to call it back. Here the card stays on its field and
                // is not also listed out of play.
                Joueur lui = jeu.equipeDark.JoueurActif();
                Attendre(game, () => jeu.boucleDeJeu.EquipeActif == jeu.equipeDark && jeu.boucleDeJeu.Phase_Courant == Type_Phase.Avant_Bataille && adv["Phase"] == "Avant_Bataille" && !PlatformerGame.isNetworkMoving, adv);
                k = 0;
                while (!(lui.main.CarteAt(k) is Carte_Vivant && ((Carte_Vivant)lui.main.CarteAt(k)).NiveauSpirituel == 0 && ((Carte_Vivant)lui.main.CarteAt(k)).Point_Mana <= lui.PointMana))
                    k++;
                Carte sienne = lui.main.CarteAt(k);
                adv.Keys("Left*55 Up*77 Right*55" + (k > 0 ? " Down*" + 11 * k : "") + " A");
                Attendre(game, () => jeu.equipeDark.allies.isPresent(sienne) && !PlatformerGame.isNetworkMoving, adv);
                adv.Keys("Up*77 Left*22 Down*11 B");
                Attendre(game, () => PlatformerGame.isNetworkMoving, adv);
                Attendre(game, () => !PlatformerGame.isNetworkMoving, adv);
                Assert.True(jeu.equipeDark.allies.isPresent(sienne));
                Assert.Equal(0, jeu.equipeDark.cartesHorsJeu.Count());
            }
        }

        [Fact]
        public void SurrenderEndsTheBattleOnBothSidesAndTheWinIsSaved()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            using (Adversaire adv = new Adversaire(true, 32043))
            {
                AuLobby(game, adv);
                Pret(game, adv);
                Attendre(game, () => adv["Phase"] == "Avant_Bataille", adv);
                adv.Keys("Back");
                Attendre(game, () => adv["Top"] == "MessageBoxScreenExt", adv);
                adv.Keys("A");
                Attendre(game, () => game.Top<WinningScreen>() != null && adv["Top"] == "WinningScreen", adv);

                Jeu jeu = PlatformerGame.jeu;
                Assert.True(jeu.equipeLight.equipeGagne);
                Assert.Equal(1, jeu.jSerialized.NombreDeVictoireEnLigne);
                Assert.Equal("0", adv["Victoires"]);
                using (Stream fichier = File.OpenRead(Path.Combine(game.SaveDir, "AstralWar", "AstralWarGamers.sav")))
                {
                    JoueurSerialized[] joueurs = (JoueurSerialized[])new XmlSerializer(typeof(JoueurSerialized[])).Deserialize(fichier);
                    Assert.Equal(1, joueurs.First(j => j != null && j.Nom == TestGame.Gamertag).NombreDeVictoireEnLigne);
                }

                game.Press(Keys.A);
                adv.Keys("A");
                Attendre(game, () => game.Top<MainMenuScreen>() != null && adv["Top"] == "MainMenuScreen", adv);
                Assert.Null(jeu.networkSession);
                Assert.Equal("False", adv["Session"]);
            }
        }
    }
}
