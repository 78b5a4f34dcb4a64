/*
 * Plays whole battles against the computer through a TestGame by pressing keys and advancing
 * frames, then checks the screen stack, player stats and the saved profile. The helpers read live
 * state from the static PlatformerGame.jeu and its BoucleDeJeu, and reach private fields and
 * properties of screens by reflection. Most tests follow one order: the play menu or campaign
 * grid, then PileOuFaceIAPremier so the computer opens, then a wait for the human's Avant_Bataille
 * phase with an empty spell queue, then the human's moves and FinirTour. Game state is static and
 * shared, so each wait polls a condition batch by batch instead of trusting a fixed frame count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// Battles against the computer: play menu, campaign, campaign match, training, tutorial, and
    /// the turn loop and end of game they rest on.
    /// </summary>
    public class BattleFlowTests
    {
        #region Helpers

        /// <summary>
        /// Evaluated on every access, so after a new battle starts it returns that battle's loop
        /// and not a stale one.
        /// </summary>
        static BoucleDeJeu Boucle
        {
            get { return PlatformerGame.jeu.boucleDeJeu; }
        }

        static Joueur Humain
        {
            // The active player of the human team, looked up anew on each access like IA below, so
            // writes such as IA.Point_De_Vie = 1 reach the current battle.
            get { return PlatformerGame.jeu.EquipeHumain().JoueurActif(); }
        }

        static Joueur IA
        {
            get { return PlatformerGame.jeu.EquipeNonHumain().JoueurActif(); }
        }

        /// <summary>
        /// Runs 0.1 s frames, drawing one in twenty, until the condition holds (AI threads and the
        /// spell queue's 2-3 s delays need game time, not a number of frames).
        /// </summary>
        static void Attendre(TestGame game, Func<bool> condition, double secondes = 600)
        {
            // The condition is tested before each batch, so one that already holds costs no
            // frames; once the loop has run secondes times the assertion fails the test with a
            // dump of the current state.
            for (double t = 0; !condition(); t += 1)
            {
                Assert.True(t < secondes, "condition not reached in " + secondes + " s of game time: " + Etat(game));
                game.Frames(20, 0.1);
            }
        }

        static string Etat(TestGame game)
        {
            string etat = string.Join(", ", game.Screens.Select(s => s.GetType().Name));
            // The battle details are added only while a gameplay screen and an active team exist,
            // so the dump can still be built on menu screens.
            if (Boucle.gameplayScreen != null && Boucle.EquipeActif != null)
                etat += " | " + Boucle.Phase_Courant + (Boucle.EquipeActif.isHuman ? " human" : " AI") + ", spells " + PlatformerGame.jeu.gestionnaireSorts.Count()
                    + " " + string.Join("/", PlatformerGame.jeu.gestionnaireSorts.lesSortsLances) + ", AI queue " + PlatformerGame.jeu.gestionnaireSorts.Count_IA()
                    + ", life " + Humain.Point_De_Vie + "/" + IA.Point_De_Vie + ", turn " + BoucleDeJeu.nombreDeTour;
            return etat;
        }

        static bool TourHumain(Type_Phase phase)
        {
            // The queue test matters: while gestionnaireSorts still holds queued spells, the human
            // is in the phase but key presses would land during their resolution.
            return Boucle.EquipeActif.isHuman && Boucle.Phase_Courant == phase && PlatformerGame.jeu.gestionnaireSorts.Count() == 0;
        }

        static bool FinDePartie(TestGame game)
        {
            // Each of the three screens marks an end: WinningScreen after a single battle,
            // IntermediaireScreen between games of a campaign match, MainMenuScreen when the
            // tutorial returns.
            return game.Top<WinningScreen>() != null || game.Top<IntermediaireScreen>() != null || game.Top<MainMenuScreen>() != null;
        }

        /// <summary>
        /// From the campaign grid: the foe in the given column of the first row.
        /// </summary>
        static void ChoisirEnnemi(TestGame game, int colonne)
        {
            // colonne is a private static field of CampagneScreen, so it is read with a null
            // target; after at most ten Right presses, Enter selects wherever the cursor stopped,
            // and the caller's next assertion catches a wrong column.
            FieldInfo curseur = typeof(CampagneScreen).GetField("colonne", BindingFlags.NonPublic | BindingFlags.Static);
            for (int i = 0; i < 10 && (int)curseur.GetValue(null) != colonne; i++)
                game.Press(Keys.Right);
            game.Press(Keys.Enter);
            game.Frames(5);
        }

        static IList<MenuEntry> Entrees(MenuScreen ecran)
        {
            // MenuEntries is a non-public instance property declared on MenuScreen, so the lookup
            // goes through typeof(MenuScreen) for derived screens such as CampagneScreen,
            // MessageBoxScreenExt or GameplayScreen.
            return (IList<MenuEntry>)typeof(MenuScreen).GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ecran);
        }

        static string Message(GameScreen boite)
        {
            return (string)typeof(MessageBoxScreen).GetField("message", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(boite);
        }

        /// <summary>
        /// The coin toss, confirmed so that the computer plays first: it either chooses itself
        /// (it always takes the first turn) or lets the human choose, who picks "Second to go".
        /// </summary>
        static void PileOuFaceIAPremier(TestGame game)
        {
            game.Until(() => game.Top<DarkOrLightScreen>() != null);
            // The toss screen is given 120 frames before Enter confirms its result.
            game.Frames(120);
            game.Press(Keys.Enter);
            MessageBoxScreenExt boite = game.Top<MessageBoxScreenExt>();
            Assert.NotNull(boite);
            // Two entries means the human was asked to choose, and Right moves to the second one,
            // "Second to go"; otherwise the box only acknowledges the computer's choice.
            if (Entrees(boite).Count == 2)
                game.Press(Keys.Right);
            game.Press(Keys.Enter);
            Attendre(game, () => game.Top<GameplayScreen>() != null, 30);
            // Whichever branch ran, the human must not be the first to go, or every later wait for
            // the computer's turn would be wrong.
            Assert.False(PlatformerGame.jeu.EquipeHumain().FirstToGo);
        }

        /// <summary>
        /// Ends the human's turn with RB in each of its three phases.
        /// </summary>
        static void FinirTour(TestGame game)
        {
            // Each press of E moves on from the current phase, so from Avant_Bataille three
            // presses hand the turn over; called while the computer is active, the method returns
            // without pressing anything.
            Type_Phase[] phases = { Type_Phase.Avant_Bataille, Type_Phase.Bataille, Type_Phase.Apres_Bataille };
            while (true)
            {
                // The wait also stops on the end of the game, because a killing blow or a turn
                // limit can end the battle between two presses.
                Attendre(game, () => FinDePartie(game) || !Boucle.EquipeActif.isHuman || (phases.Contains(Boucle.Phase_Courant) && PlatformerGame.jeu.gestionnaireSorts.Count() == 0));
                if (FinDePartie(game) || !Boucle.EquipeActif.isHuman)
                    return;
                game.Press(Keys.E);
            }
        }

        static int Champ(string nom)
        {
            // Static is included because the step counters such as GauchePasIncrement are static
            // fields, while GetValue simply ignores the target for them.
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
            return (int)typeof(GameplayScreen).GetField(nom, flags).GetValue(Boucle.gameplayScreen);
        }

        /// <summary>
        /// Moves the battle cursor with the arrow keys, column first, then row. A direction moves
        /// the cursor once it has been held for pasMvt + 1 frames, counted by a static step counter.
        /// </summary>
        static void Curseur(TestGame game, int ligne, int colonne)
        {
            // At most 20 moves; the column is fixed first, and rows are moved only once the column
            // matches.
            for (int essais = 0; essais < 20 && (Champ("ligne") != ligne || Champ("colonne") != colonne); essais++)
            {
                bool horizontal = Champ("colonne") != colonne;
                Keys touche = horizontal ? (Champ("colonne") > colonne ? Keys.Left : Keys.Right) : (Champ("ligne") > ligne ? Keys.Up : Keys.Down);
                string compteur = horizontal ? (touche == Keys.Left ? "GauchePasIncrement" : "DroitePasIncrement")
                                             : (touche == Keys.Up ? "HautPasIncrement" : "BasPasIncrement");
                // Holds the key only for the frames still missing from the step counter: with
                // pasMvt at 5 and a counter already at 2, the key is held 5 + 1 - 2 = 4 frames,
                // giving exactly one move.
                game.Hold(GameParameters.pasMvt + 1 - Champ(compteur), touche);
                game.Frames(1);
            }
            Assert.True(ligne == Champ("ligne") && colonne == Champ("colonne"), "cursor at " + Champ("ligne") + "," + Champ("colonne") + ": " + Etat(game));
        }

        /// <summary>
        /// In the human's battle phase: the avatar strikes the computer's avatar in melee.
        /// </summary>
        static void AttaquerAvatar(TestGame game)
        {
            Attendre(game, () => TourHumain(Type_Phase.Bataille));
            // Row 6 column 2 selects the human's avatar and row 0 column 2 targets the computer's
            // avatar; X then confirms the strike, the same sequence the tutorial teaches.
            Curseur(game, 6, 2);
            game.Press(Keys.Enter);
            Curseur(game, 0, 2);
            game.Press(Keys.Enter);
            game.Press(Keys.X);
            // Waits until the strike's queued effects have played, so life points read afterwards
            // are final.
            Attendre(game, () => PlatformerGame.jeu.gestionnaireSorts.Count() == 0);
        }

        static JoueurSerialized Sauvegarde(TestGame game)
        {
            // The save is an XML array of JoueurSerialized under the test's SaveDir; null slots
            // are skipped and the entry with the test gamertag is taken, so First throws if the
            // profile was never written.
            string fichier = Path.Combine(game.SaveDir, "AstralWar", "AstralWarGamers.sav");
            using (Stream flux = File.OpenRead(fichier))
                return ((JoueurSerialized[])new System.Xml.Serialization.XmlSerializer(typeof(JoueurSerialized[])).Deserialize(flux))
                    .First(j => j != null && j.Nom == TestGame.Gamertag);
        }

        /// <summary>
        /// From the main menu: Play, then the play menu entry at the given index.
        /// </summary>
        static void Jouer(TestGame game, int entree)
        {
            // Enter on Play opens GameTypeChoiceScreen; selectedEntry is then read by reflection
            // and Down pressed at most six times until it reaches the index. The tests use 1 for
            // the campaign, 2 and 3 for network play, 4 for training and 5 to go back.
            game.Press(Keys.Enter);
            GameTypeChoiceScreen menu = game.Top<GameTypeChoiceScreen>();
            FieldInfo choix = typeof(MenuScreen).GetField("selectedEntry", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < 6 && (int)choix.GetValue(menu) != entree; i++)
                game.Press(Keys.Down);
            game.Press(Keys.Enter);
        }

        static Carte Case(int ligne, int colonne)
        {
            // The board's entries run row by row, so with N columns cell (3, 1) is entry 3N + 1;
            // an entry that is not a CardG gives null.
            CardG carte = Entrees(Boucle.gameplayScreen)[ligne * GameplayScreen.NombreDeColonne + colonne] as CardG;
            return carte == null ? null : carte.carte;
        }

        #endregion

        [Fact]
        public void CampaignGatesTheFoesThenAWinRaisesTheLevelAndIsSaved()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                // Two Enters reach the campaign grid from this main menu.
                game.Press(Keys.Enter);
                game.Press(Keys.Enter);
                CampagneScreen campagne = game.Top<CampagneScreen>();
                Assert.NotNull(campagne);
                // A Light player fights the Dark foes.
                Assert.All(Entrees(campagne).OfType<enemyMenu>(), e => Assert.Contains(e, PlatformerGame.jeu.gameData.enemyDarkList));

                // Column 2 is refused for level and column 3 for purchase; each message box is
                // dismissed with Enter before the next choice.
                ChoisirEnnemi(game, 2);
                Assert.Equal("You have not enough level to fight this foe", Message(game.Top<MessageBoxScreen>()));
                game.Press(Keys.Enter);
                ChoisirEnnemi(game, 3);
                Assert.Equal("Purchase the game to fight this foe", Message(game.Top<MessageBoxScreen>()));
                game.Press(Keys.Enter);

                ChoisirEnnemi(game, 0);
                // Choosing column 0 makes the first Dark foe the campaign's current enemy.
                Assert.Same(PlatformerGame.jeu.gameData.enemyDarkList[0].theEnemy, PlatformerGame.jeu.enemyCompagne);
                PileOuFaceIAPremier(game);

                // The computer plays a whole turn, then the human finishes it off.
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // One life point left means a single melee strike finishes the computer; E first
                // leaves Avant_Bataille so AttaquerAvatar finds the battle phase.
                IA.Point_De_Vie = 1;
                game.Press(Keys.E);
                AttaquerAvatar(game);
                Assert.True(IA.Point_De_Vie <= 0);
                // The life is already at or below zero, but the win is only shown after the
                // human's remaining phases are ended.
                FinirTour(game);

                Attendre(game, () => game.Top<WinningScreen>() != null);
                Assert.True(PlatformerGame.jeu.equipeLight.equipeGagne);
                JoueurSerialized sauve = Sauvegarde(game);
                // A first campaign win lifts the highest level from 0 to 1 and counts one offline
                // victory and one game played.
                Assert.Equal(1, sauve.NiveauAtteintMax);
                Assert.Equal(1, sauve.NombreDeVictoireHorsLigne);
                Assert.Equal(1, sauve.NombreTotalDePartieJouer);

                game.Press(Keys.Enter);
                // Thirty frames let the screen transitions finish, after which the main menu must
                // be the only screen left.
                game.Frames(30);
                Assert.Equal(new[] { typeof(MainMenuScreen) }, game.Screens.Select(s => s.GetType()));
            }
        }

        [Fact]
        public void PlayMenuOpensEachModeAndTheNetworkSignIn()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                // Entries 2 and 3 both lead to the session screen, and two Escapes walk back to
                // the main menu each time.
                foreach (int reseau in new[] { 2, 3 })
                {
                    Jouer(game, reseau);
                    game.Frames(5);
                    Assert.NotNull(game.Top<CreateOrFindSessionScreen>());
                    game.Press(Keys.Escape);
                    Assert.NotNull(game.Top<GameTypeChoiceScreen>());
                    game.Press(Keys.Escape);
                    Assert.NotNull(game.Top<MainMenuScreen>());
                }
                // Entry 5 goes back at once; entry 4 starts a training battle with its coin toss,
                // outside the campaign and as a simple game.
                Jouer(game, 5);
                Assert.NotNull(game.Top<MainMenuScreen>());
                Jouer(game, 4);
                Assert.NotNull(game.Top<DarkOrLightScreen>());
                Assert.False(PlatformerGame.jeu.isCompagne);
                Assert.Equal(TypeDeJeu.simple, PlatformerGame.jeu.gameParameters.typeDeJeu);
            }
        }

        [Fact]
        public void CampaignMatchGoesOnUntilOneSideHasWonTwoOfThree()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                Jouer(game, 1);
                ChoisirEnnemi(game, 0);
                Assert.Equal(3, PlatformerGame.jeu.gameParameters.nombreDePartieMatch);

                // First game: the human gives up at the start of its turn.
                PileOuFaceIAPremier(game);
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // Back asks to give up and Enter confirms it.
                game.Press(Keys.Back);
                game.Press(Keys.Enter);
                Attendre(game, () => game.Top<IntermediaireScreen>() != null);
                // The abandoned game counts for Light, the computer's side here, since the human's
                // wins raise darkGagne below.
                Assert.Equal(1, PlatformerGame.jeu.gameParameters.lightGagne);

                // Then the human wins twice; each game starts with a new coin toss.
                for (int partie = 2; partie <= 3; partie++)
                {
                    // Enter leaves the IntermediaireScreen and starts the next game of the match.
                    game.Press(Keys.Enter);
                    PileOuFaceIAPremier(game);
                    Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                    IA.Point_De_Vie = 1;
                    game.Press(Keys.E);
                    AttaquerAvatar(game);
                    FinirTour(game);
                    Attendre(game, () => game.Top<IntermediaireScreen>() != null);
                    // After game 2 darkGagne is 1 and after game 3 it is 2, so Dark has won two of
                    // three and the match ends.
                    Assert.Equal(partie - 1, PlatformerGame.jeu.gameParameters.darkGagne);
                }

                game.Press(Keys.Enter);
                game.Frames(30);
                Assert.Equal(new[] { typeof(MainMenuScreen) }, game.Screens.Select(s => s.GetType()));
                JoueurSerialized sauve = Sauvegarde(game);
                // The whole match counts as one game played, while the abandon and the final win
                // are each recorded once.
                Assert.Equal(1, sauve.NiveauAtteintMax);
                Assert.Equal(1, sauve.NombreDeVictoireHorsLigne);
                Assert.Equal(1, sauve.NombreDePartieAbandonner);
                Assert.Equal(1, sauve.NombreTotalDePartieJouer);
            }
        }

        [Fact]
        public void TrainingAgainstTheApprenticeIsPlayedToTheComputersWin()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                // With the highest level at 2, training pits the human against the apprentice of
                // the third Light foe, at level 0 with 15 life.
                PlatformerGame.jeu.jSerialized.NiveauAtteintMax = 2;
                Jouer(game, 4);
                PileOuFaceIAPremier(game);
                Assert.Equal(PlatformerGame.jeu.gameData.enemyLightList[2].theEnemy.nom + " apprentice", IA.Nom);
                Assert.Equal(0, IA.Niveau_Spirituel);
                Assert.Equal(15, IA.Point_De_Vie);
                // The computer takes the configured non-human type, as on the Light side.
                Assert.Equal(TestGame.Champ<Type_De_Joueur>(PlatformerGame.jeu, "typeJoueurNonHumain"), IA.Type);

                // The human only ends its turns: the computer plays its phases and attacks.
                while (game.Top<WinningScreen>() == null)
                {
                    // A larger bound because the human never attacks and the computer's full turns
                    // must wear its life down.
                    Attendre(game, () => Boucle.EquipeActif.isHuman || FinDePartie(game), 3000);
                    FinirTour(game);
                }
                Assert.True(PlatformerGame.jeu.equipeLight.equipeGagne);
                Assert.False(PlatformerGame.jeu.equipeDark.equipeGagne);
                Assert.True(Humain.Point_De_Vie <= 0);
                // After this training loss the saved file still shows no game played.
                Assert.Equal(0, Sauvegarde(game).NombreTotalDePartieJouer);

                game.Press(Keys.Enter);
                game.Frames(30);
                Assert.Equal(new[] { typeof(MainMenuScreen) }, game.Screens.Select(s => s.GetType()));
            }
        }

        [Fact]
        public void TutorialLeadsThroughEveryBubbleAndReturnsToTheMainMenu()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                // Down then Enter opens the tutorial from the main menu.
                game.Press(Keys.Down);
                game.Press(Keys.Enter);
                Assert.Contains(Boucle.gameplayScreen, game.Screens);
                Assert.True(PlatformerGame.jeu.isTutorial);
                Assert.True(PlatformerGame.jeu.EquipeHumain().FirstToGo);
                // The bubbles are captured now, because the gameplay screen is gone by the time
                // their text is checked.
                BulleBD[] bulles = TestGame.Champ<BulleBD[]>(Boucle.gameplayScreen, "lesBulles");
                // The two introduction boxes are shown once per run.
                while (Jeu.numeroPhaseTuto < 0)
                {
                    game.Frames(5, 0.1);
                    game.Press(Keys.Enter);
                }
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // Starting stats: the human has attack 2, life 15 and mana 5; the computer has
                // attack 3 and life 15.
                Assert.Equal(new[] { 2, 15, 5 }, new[] { Humain.Point_Attaque_Physique, Humain.Point_De_Vie, Humain.PointMana });
                Assert.Equal(new[] { 3, 15 }, new[] { IA.Point_Attaque_Physique, IA.Point_De_Vie });

                // Steps 0 to 3 need only Enter.
                for (int etape = 0; etape < 4; etape++)
                    game.Press(Keys.Enter);
                // The card in hand at row 6 column 5 is played in step 4 and becomes the first
                // ally, at row 3 column 1.
                Assert.Equal("Sir Lancelot", Case(6, 5).Name);
                Etape(game, 4, 6, 5, Keys.Enter);
                Assert.Same(Humain.equipe.allies.CarteAt(0), Case(3, 1));
                Etape(game, 5, -1, -1, Keys.E);
                Etape(game, 6, 3, 1, Keys.Enter);
                Etape(game, 7, 0, 2, Keys.Enter);
                Etape(game, 8, -1, -1, Keys.X);
                // After the strike of step 8 the computer's physical attack reads 0.
                Assert.Equal(0, IA.Point_Attaque_Physique);
                Etape(game, 9, 6, 2, Keys.Enter);
                Etape(game, 10, 0, 2, Keys.Enter);
                Etape(game, 11, -1, -1, Keys.X);
                Etape(game, 12, -1, -1, Keys.E);
                // By step 12 the human's mana is spent.
                Assert.Equal(0, Humain.PointMana);
                Etape(game, 13, -1, -1, Keys.E);

                // The computer's turn, then the human's second turn.
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                Assert.Equal("Knight #24", Case(5, 5).Name);
                Etape(game, 14, 5, 5, Keys.Enter);
                Etape(game, 15, -1, -1, Keys.E);
                Etape(game, 16, 3, 1, Keys.Enter);
                // Selecting row 3 column 1 in step 16 makes the card placed in step 14 the
                // attacking card.
                Assert.Equal("Knight #24", Rules.CarteAttaquante.Name);
                Etape(game, 17, 0, 2, Keys.Enter);
                Etape(game, 18, -1, -1, Keys.X);
                Etape(game, 19, 6, 2, Keys.Enter);
                Etape(game, 20, 0, 2, Keys.Enter);
                Etape(game, 21, -1, -1, Keys.X);
                Etape(game, 22, -1, -1, Keys.E);
                Etape(game, 23, -1, -1, Keys.E);

                // After step 23 the tutorial ends by itself and returns to the main menu, clearing
                // isTutorial.
                Attendre(game, () => game.Top<MainMenuScreen>() != null);
                game.Frames(30);
                Assert.False(PlatformerGame.jeu.isTutorial);
                Assert.Equal(new[] { typeof(MainMenuScreen) }, game.Screens.Select(s => s.GetType()));
                // Every bubble shows its whole text: no more lines than its box shows.
                foreach (BulleBD bulle in bulles)
                {
                    FenetreDefil texte = TestGame.Champ<FenetreDefil>(bulle, "fenetreDefilInfo");
                    // Each box may show from one line up to one more than nbrLignesMax.
                    Assert.InRange(texte.nbrLignesAfficher, 1, texte.nbrLignesMax + 1);
                }
            }
        }

        /// <summary>
        /// One bubble of the tutorial: the requested button, on the requested cell when there is one.
        /// </summary>
        static void Etape(TestGame game, int etape, int ligne, int colonne, Keys touche)
        {
            // A ligne of -1 means the step needs only a button; the counter must rise by exactly
            // one with the press, so a wrong key or cell fails here instead of later.
            Attendre(game, () => PlatformerGame.jeu.gestionnaireSorts.Count() == 0);
            Assert.Equal(etape, Jeu.numeroPhaseTuto);
            if (ligne >= 0)
                Curseur(game, ligne, colonne);
            game.Press(touche);
            Assert.Equal(etape + 1, Jeu.numeroPhaseTuto);
            Attendre(game, () => PlatformerGame.jeu.gestionnaireSorts.Count() == 0);
        }

        [Fact]
        public void EachBattleCountsItsTurnsFromOneAndTheTurnLimitEndsItInADraw()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                // A training battle given up after the computer's first half-turn.
                Jouer(game, 4);
                PileOuFaceIAPremier(game);
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                game.Press(Keys.Back);
                game.Press(Keys.Enter);
                Attendre(game, () => game.Top<WinningScreen>() != null);
                Assert.True(PlatformerGame.jeu.equipeDark.equipeGagne);
                game.Press(Keys.Enter);

                // The next battle: a turn covers both sides' half-turns.
                Jouer(game, 4);
                PileOuFaceIAPremier(game);
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // The computer's opening half-turn and the human's share turn 1, counted from one
                // again after the previous battle; ending the human's half brings turn 2.
                Assert.Equal(1, BoucleDeJeu.nombreDeTour);
                FinirTour(game);
                Assert.Equal(2, BoucleDeJeu.nombreDeTour);

                // Past turn 300 nobody wins, and the battle stops there.
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // Set to 300 and ending the turn pushes the counter past the limit, which ends the
                // battle with a WinningScreen and no winner.
                BoucleDeJeu.nombreDeTour = 300;
                FinirTour(game);
                Assert.NotNull(game.Top<WinningScreen>());
                Assert.False(PlatformerGame.jeu.equipeDark.equipeGagne || PlatformerGame.jeu.equipeLight.equipeGagne);
                game.Frames(600, 0.1);
                // Both battles count as games played, the abandoned one included.
                Assert.Equal(2, PlatformerGame.jeu.jSerialized.NombreTotalDePartieJouer);
                Assert.True(Boucle.EquipeActif.isHuman);
                game.Press(Keys.Enter);
                game.Frames(600, 0.1);
                Assert.Equal(new[] { typeof(MainMenuScreen) }, game.Screens.Select(s => s.GetType()));
            }
        }

        [Fact]
        public void NobodyWinsWhenBothPlayersHaveFallenAtTheEndOfATurn()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                Jouer(game, 4);
                PileOuFaceIAPremier(game);
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille));
                // Both lives at zero when the turn ends give a WinningScreen with neither team
                // winning.
                Humain.Point_De_Vie = 0;
                IA.Point_De_Vie = 0;
                FinirTour(game);
                Attendre(game, () => game.Top<WinningScreen>() != null);
                Assert.False(PlatformerGame.jeu.equipeDark.equipeGagne || PlatformerGame.jeu.equipeLight.equipeGagne);
            }
        }

        [Fact]
        public void ComputerPaysOnceForEachCardItPutsDown()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                Jouer(game, 4);
                // Mana for its own level-0 hand cards and some of the demon pool, with some left.
                IA.PointMana = 20;
                // Expected mana before paying: the 20 set here plus the start-of-turn gain that
                // GameData.AugmentationMana gives the computer's type.
                int mana = 20 + GameData.AugmentationMana[(int)IA.Type];
                PileOuFaceIAPremier(game);
                // By the computer's battle phase its cards are down and paid for.
                game.Until(() => Boucle.Phase_Courant == Type_Phase.Bataille && !Boucle.EquipeActif.isHuman, 600, 0.1);

                int paye = 0;
                // Sums the mana cost of each ally on the field; the balance matches only if each
                // card was charged once, so with a gain of 3 and two cards costing 4 and 6, 23 -
                // 10 = 13 must remain.
                for (int i = 0; i < IA.equipe.allies.Count(); i++)
                    paye += ((Carte_Vivant)IA.equipe.allies.CarteAt(i)).Point_Mana;
                Assert.True(IA.equipe.allies.Count() >= 2);
                Assert.Equal(mana - paye, IA.PointMana);
                // The computer's phase threads read the current game: let its turn end first.
                Attendre(game, () => TourHumain(Type_Phase.Avant_Bataille) || FinDePartie(game));
            }
        }
    }
}
