/*
 * Drives the start screen, the main menu and its submenus with key presses, checking static game
 * state, private fields read through TestGame.Champ, and the gamers save file read with
 * XmlSerializer. Choisir moves down from the current menu entry and selects it, Retour goes back
 * and expects the main menu, and Bataille goes from the play menu through the coin toss to
 * gameplay. Menus keep their cursor where it was left, so the Down counts passed to Choisir are
 * relative to the previous choice. Tests that change statics (language, sound, self-harm,
 * tutorial, trial mode) set them back in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// Start, theme choice, main menu, options, statistics, illustrations and saved progress.
    /// </summary>
    public class MenuJobsTests
    {
        static string Texte(FenetreDefil fenetre)
        {
            // The shown text of a scrolling window is its private message field.
            return TestGame.Champ<string>(fenetre, "message");
        }

        /// <summary>
        /// Moves down the main menu (or any menu) and selects, then lets the transitions run.
        /// </summary>
        static void Choisir(TestGame game, int bas)
        {
            // The count is relative: Downs are pressed from wherever the menu cursor stands, then
            // A selects, and the 20 frames let the transitions finish.
            for (int i = 0; i < bas; i++)
                game.Press(Keys.Down);
            game.Press(Keys.A);
            game.Frames(20);
        }

        static void Retour(TestGame game, Keys touche = Keys.Escape)
        {
            game.Press(touche);
            game.Frames(20);
            Assert.NotNull(game.Top<MainMenuScreen>());
        }

        static string Sauvegarde(TestGame game)
        {
            // This is the gamers file under the test's save directory.
            return Path.Combine(game.SaveDir, "AstralWar", "AstralWarGamers.sav");
        }

        static JoueurSerialized Lire(TestGame game)
        {
            // The file holds an array that may contain null slots; Single picks the one entry
            // named after the test gamertag and fails if there is none or more than one.
            using (Stream stream = File.OpenRead(Sauvegarde(game)))
                return ((JoueurSerialized[])new XmlSerializer(typeof(JoueurSerialized[])).Deserialize(stream))
                    .Single(j => j != null && j.Nom == TestGame.Gamertag);
        }

        [Fact]
        public void StartChoosesTheSideAndTheSignedInGamer()
        {
            using (TestGame game = TestGame.Start())
            {
                Assert.IsType<PileOuFaceScreen>(game.Top<PileOuFaceScreen>());
                // After the wait, Right and A choose the Light side on the coin screen.
                game.Frames(150, 0.05);
                game.Press(Keys.Right);
                game.Press(Keys.A);
                game.Frames(5);

                Assert.NotNull(game.Top<MainMenuScreen>());
                Assert.Equal(ThemeDeJeu.Light, PlatformerGame.jeu.Theme);
                Assert.Equal(TestGame.Gamertag, GameParameters.humanPlayerIndex1Name);
                Assert.Same(MainMenuScreen.fondEcranLight, MainMenuScreen.fondEcran);
            }
        }

        [Fact]
        public void MainMenuEntriesOpenTheirScreensAndExitClosesTheGame()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                // Starting on the Dark side selects the Dark background.
                Assert.Same(MainMenuScreen.fondEcranDark, MainMenuScreen.fondEcran);

                // The cursor is on the first entry, so 0 Downs select it.
                Choisir(game, 0);
                Assert.NotNull(game.Top<GameTypeChoiceScreen>());
                Retour(game);

                // The tutorial's two opening boxes, then Back and its confirmation.
                Choisir(game, 1);
                Assert.True(PlatformerGame.jeu.isTutorial);
                Assert.Contains(game.Screens, s => s is GameplayScreen);
                try
                {
                    // Two A presses close the tutorial's two opening boxes.
                    game.Press(Keys.A);
                    game.Press(Keys.A);
                    game.Frames(20);
                    Assert.NotNull(game.Top<GameplayScreen>());
                    // Back asks for confirmation, and Retour's A answers it.
                    game.Press(Keys.Back);
                    game.Frames(20);
                    Retour(game, Keys.A);
                }
                finally
                {
                    // The flag is static, so it is set to true here even when the tutorial steps
                    // fail.
                    Jeu.OneTimeTutorial = true;
                }
                Assert.DoesNotContain(game.Screens, s => s is GameplayScreen);

                // The main menu keeps its cursor on the entry last chosen, so each one-Down
                // Choisir opens the next entry: deck construction, illustrations, statistics,
                // options, then exit.
                Choisir(game, 1);
                Assert.NotNull(game.Top<DeckConstructionScreen>());
                Retour(game);
                Choisir(game, 1);
                Assert.NotNull(game.Top<BonusScreen>());
                Retour(game);
                Choisir(game, 1);
                Assert.NotNull(game.Top<StatsMenuScreen>());
                Retour(game);
                Choisir(game, 1);
                Assert.NotNull(game.Top<OptionsMenuScreen>());
                Retour(game, Keys.Back);

                Choisir(game, 1);
                // The exit entry is checked through the XNA Game's private _shouldExit field, read
                // by reflection.
                Assert.True((bool)typeof(Microsoft.Xna.Framework.Game)
                    .GetField("_shouldExit", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game));
            }
        }

        [Fact]
        public void OptionsChangeTheMatchTheCardLanguageTheSoundSelfHarmAndTheFighter()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                // The sound service is fetched so its private enLecture flag can be checked.
                Sound son = (Sound)game.Services.GetService(typeof(ISoundHandler));
                try
                {
                    // The cards in English first, in the deck construction grid.
                    Choisir(game, 2);
                    // The card entry is kept, so the same instance can be checked again after the
                    // language change.
                    CardG chevalier = TestGame.Champ<System.Collections.Generic.List<MenuEntry>>(game.Top<DeckConstructionScreen>(), "menuEntries")
                        .OfType<CardG>().Single(c => c.carte.Nom == "Chevalier #1");
                    Assert.Equal("Knight #1", Texte(TestGame.Champ<FenetreDefil>(chevalier, "fenDefil4")));
                    Retour(game);

                    // The cursor still stands on deck construction, the third entry, so three more
                    // Downs reach options.
                    Choisir(game, 3);
                    OptionsMenuScreen options = game.Top<OptionsMenuScreen>();
                    Assert.NotNull(options);
                    // Choosing the first options entry twice moves the match count from 3 to 5,
                    // then back to 3.
                    Choisir(game, 0);
                    Assert.Equal(5, PlatformerGame.jeu.gameParameters.nombreDePartieMatch);
                    Choisir(game, 0);
                    Assert.Equal(3, PlatformerGame.jeu.gameParameters.nombreDePartieMatch);

                    Choisir(game, 1);
                    Assert.Equal(Langue.fr, Jeu.langue);

                    // Turning sound off stops playback, and choosing the same entry again restarts
                    // it.
                    Choisir(game, 1);
                    Assert.False(OptionsMenuScreen.jouerSon);
                    Assert.False(TestGame.Champ<bool>(son, "enLecture"));
                    Choisir(game, 0);
                    Assert.True(TestGame.Champ<bool>(son, "enLecture"));

                    Choisir(game, 1);
                    Assert.True(OptionsMenuScreen.allowLife);
                    Choisir(game, 0);
                    Assert.False(OptionsMenuScreen.allowLife);

                    // The options image starts as the gamer's picture; choosing the fighter entry
                    // sets avatar to 1 and switches to Image1.
                    Assert.Same(GameParameters.humanPlayerIndex1Image, TestGame.Champ<object>(options, "Image"));
                    Choisir(game, 1);
                    Assert.Equal(1, PlatformerGame.jeu.gameParameters.avatar);
                    Assert.Same(TestGame.Champ<object>(options, "Image1"), TestGame.Champ<object>(options, "Image"));
                    Retour(game);
                    // Options reopen on the same entry and still show Image1; five more selections
                    // bring avatar back to 0.
                    Choisir(game, 0);
                    Assert.Same(TestGame.Champ<object>(options, "Image1"), TestGame.Champ<object>(options, "Image"));
                    for (int i = 0; i < 5; i++)
                        Choisir(game, 0);
                    Assert.Equal(0, PlatformerGame.jeu.gameParameters.avatar);
                    Retour(game);

                    // The same card in French: its name in the grid, its text in the card view.
                    game.Press(Keys.Up);
                    game.Press(Keys.Up);
                    game.Press(Keys.Up);
                    Choisir(game, 0);
                    Assert.NotNull(game.Top<DeckConstructionScreen>());
                    // The CardG taken before the change now shows the French name, so the switch
                    // reaches existing card entries.
                    Assert.Equal("Chevalier #1", Texte(TestGame.Champ<FenetreDefil>(chevalier, "fenDefil4")));
                    game.Press(Keys.C);
                    game.Frames(20);
                    AfficheCarteBoxScreen vue = game.Top<AfficheCarteBoxScreen>();
                    Assert.NotNull(vue);
                    CardG carte = TestGame.Champ<CardG>(vue, "theCard");
                    // The card view's text is the card's description and effet joined by a
                    // newline.
                    Assert.Equal(TestGame.Champ<string>(carte.carte, "description") + "\n" + TestGame.Champ<string>(carte.carte, "effet"),
                                 Texte(TestGame.Champ<FenetreDefil>(carte, "fenDefil2")));
                }
                finally
                {
                    Jeu.langue = Langue.en;
                    OptionsMenuScreen.currentLanguage = TypeLanguage.En;
                    OptionsMenuScreen.jouerSon = true;
                    OptionsMenuScreen.allowLife = false;
                }
            }
        }

        [Fact]
        public void StatisticsShowTheSavedCountersOfTheGamer()
        {
            string dossier = Path.Combine(Path.GetTempPath(), "dal-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dossier, "AstralWar"));
            // The array has 200 slots with only the first two filled, which matches the
            // null-tolerant read in Lire.
            JoueurSerialized[] joueurs = new JoueurSerialized[200];
            // The other player's entry has 9 where the test gamer has 7, so the screen is shown to
            // read the test gamer's own entry.
            joueurs[0] = new JoueurSerialized("Other", 0, 1, 0, 0, 0, 0, 9, 0, 0, 0);
            joueurs[1] = new JoueurSerialized(TestGame.Gamertag, 0, 3, 4, 1, 0, 2, 7, 1, 5, 6);
            using (Stream stream = File.Create(Path.Combine(dossier, "AstralWar", "AstralWarGamers.sav")))
                new XmlSerializer(typeof(JoueurSerialized[])).Serialize(stream, joueurs);

            using (TestGame game = TestGame.AtMainMenu(false, dossier))
            {
                // From the top of the menu, four Downs reach statistics.
                Choisir(game, 4);
                StatsMenuScreen stats = game.Top<StatsMenuScreen>();
                Assert.NotNull(stats);
                Assert.Equal(TestGame.Gamertag + " (***)\n  Game played : 7\n    Victory offline : 4\n    Victory online : 1\n" +
                             "    Surrender : 2\n  Player choice : \n    Warrior : 5\n    Mage : 6\n    Human : 1",
                             TestGame.Champ<string>(TestGame.Champ<MessageBoxDarken>(stats, "msgBoxDarken"), "message"));
                Retour(game);
            }
        }

        [Fact]
        public void IllustrationsShowAPictureWithItsScrollingText()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                Choisir(game, 3);
                Assert.NotNull(game.Top<BonusScreen>());
                Choisir(game, 0);
                AfficheBonusBoxScreen boite = game.Top<AfficheBonusBoxScreen>();
                Assert.NotNull(boite);
                bonusMenu bonus = TestGame.Champ<bonusMenu>(boite, "theBonusMenu");
                Assert.Equal("Dawn", bonus.leBonus.name);
                Assert.NotNull(bonus.Image);
                FenetreDefil texte = TestGame.Champ<FenetreDefil>(boite, "fenDefilTutorial");
                Assert.Equal(bonus.leBonus.explication_EN, Texte(texte));

                // Each PageDown scrolls the text one line and each PageUp scrolls it back, as the
                // line numbers 2 then 1 show.
                game.Press(Keys.PageDown);
                game.Press(Keys.PageDown);
                Assert.Equal(2, TestGame.Champ<int>(texte, "numLigne"));
                game.Press(Keys.PageUp);
                Assert.Equal(1, TestGame.Champ<int>(texte, "numLigne"));

                // A toggles bAffiche, and a second A turns it back on.
                game.Press(Keys.A);
                Assert.False(TestGame.Champ<bool>(boite, "bAffiche"));
                game.Press(Keys.A);
                Assert.True(TestGame.Champ<bool>(boite, "bAffiche"));

                game.Press(Keys.Escape);
                game.Frames(20);
                Assert.NotNull(game.Top<BonusScreen>());

                // An empty line, a word wider than the box and a hyphen just past a full line.
                string suite = "a ";
                // W is added until the measured width reaches the limit computed here, so the
                // hyphen lands just after a full line.
                while (GameScreen.ScreenManager.Font.MeasureString(suite).X < game.GraphicsDevice.Viewport.Width / 2f - 12 - 5)
                    suite += "W";
                string texteDusk = "Dusk\n\nillustration\n" + new string('W', 100) + " end\n" + suite + "-b";
                // The second illustration's English text is replaced, and Right moves the cursor
                // onto it before selecting.
                PlatformerGame.jeu.gameData.bonusList[1].leBonus.explication_EN = texteDusk;
                game.Press(Keys.Right);
                Choisir(game, 0);
                texte = TestGame.Champ<FenetreDefil>(game.Top<AfficheBonusBoxScreen>(), "fenDefilTutorial");
                // Only the first nbrLignesAfficher entries of messageLine hold the wrapped lines.
                string[] lignes = TestGame.Champ<string[]>(texte, "messageLine").Take(texte.nbrLignesAfficher).ToArray();
                Assert.Equal("Dusk", lignes[0]);
                // With newlines and spaces stripped from both sides, equality shows that the
                // wrapping neither drops nor adds characters, the overlong word included.
                Assert.Equal(texteDusk.Replace("\n", "").Replace(" ", ""), string.Concat(lignes).Replace(" ", ""));
                game.Press(Keys.Escape);
                game.Frames(20);
                Retour(game);
            }
        }

        /// <summary>
        /// From the play menu (already open) to the battle: an entry of that menu, then the coin
        /// toss and its box.
        /// </summary>
        static void Bataille(TestGame game, int entree)
        {
            Choisir(game, entree);
            // Some play entries open a campaign screen first; its first entry is chosen.
            if (game.Top<CampagneScreen>() != null)
                Choisir(game, 0);
            DarkOrLightScreen piece = game.Top<DarkOrLightScreen>();
            Assert.NotNull(piece);
            // A is pressed only once the coin animation has ended; the second A answers the box
            // the toss opens.
            game.Until(() => TestGame.Champ<bool>(piece, "FinAnimation"));
            game.Press(Keys.A);
            game.Frames(20);
            game.Press(Keys.A);
            game.Until(() => game.Top<GameplayScreen>() != null);
        }

        [Fact]
        public void SavedProgressIsCreatedWrittenAfterACampaignGameAndReadAtTheNextStart()
        {
            string dossier;
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                dossier = game.SaveDir;
                // A fresh save directory starts with no games played for the gamer.
                Assert.Equal(0, Lire(game).NombreTotalDePartieJouer);

                // A campaign game against the first foe, given up: Back, then Yes.
                Choisir(game, 0);
                Bataille(game, 0);
                // Back asks whether to give up, and A confirms it.
                game.Press(Keys.Back);
                game.Frames(20);
                game.Press(Keys.A);
                // The counters are already written to the file by the time the result screen is on
                // top.
                game.Until(() => game.Top<WinningScreen>() != null);
                JoueurSerialized lu = Lire(game);
                Assert.Equal(1, lu.NombreDePartieAbandonner);
                Assert.Equal(1, lu.NombreTotalDePartieJouer);
                Retour(game, Keys.A);
            }

            // The second start reuses the same directory, on the Dark side, so the counters come
            // from the file.
            using (TestGame game = TestGame.AtMainMenu(true, dossier))
            {
                Assert.Equal(1, PlatformerGame.jeu.jSerialized.NombreDePartieAbandonner);
                // The game's jSerialized must be the very entry in GameData.joueurSerialized, not
                // a copy.
                Assert.Same(PlatformerGame.jeu.jSerialized, GameData.joueurSerialized.First(j => j != null && j.Nom == TestGame.Gamertag));
            }
        }

        [Fact]
        public void TrialStaysUntilTheGuideNoLongerAnswersTrial()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                Assert.True(Guide.IsTrialMode);
                Assert.True(PlatformerGame.isTrialModeNew);
                try
                {
                    Guide.SimulateTrialMode = false;
                    // One frame lets the game read the guide again and clear isTrialModeNew.
                    game.Frames(1);
                    Assert.False(PlatformerGame.isTrialModeNew);
                }
                finally
                {
                    Guide.SimulateTrialMode = true;
                }
            }
        }

        [Fact]
        public void SigningOutAbandonsTheBattleAndStartsAgainAtTheFirstScreen()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                Choisir(game, 0);
                Bataille(game, 4);
                Jeu ancien = PlatformerGame.jeu;
                // The spell manager is kept so its removal from the game components can be checked
                // after the sign-out.
                GestionnaireSorts sorts = ancien.gestionnaireSorts;
                Assert.Equal(Type_Etape.BoucleDeJeu, ancien.Etape_Courant);

                SignedInGamer.SignOut(Microsoft.Xna.Framework.PlayerIndex.One);
                // A single frame after the sign-out moves the old game to result display and
                // replaces PlatformerGame.jeu.
                game.Frames(1);
                Assert.Equal(Type_Etape.Affichage_Resultat, ancien.Etape_Courant);
                Assert.NotSame(ancien, PlatformerGame.jeu);
                Assert.DoesNotContain(sorts, game.Components);
                game.Frames(20);
                // After the transitions, the coin screen is the only screen left.
                Assert.IsType<PileOuFaceScreen>(Assert.Single(game.Screens));

                game.Frames(150, 0.05);
                // Left and A choose the Dark side this time, against the Light side used before
                // the sign-out.
                game.Press(Keys.Left);
                game.Press(Keys.A);
                game.Frames(5);
                Assert.NotNull(game.Top<MainMenuScreen>());
                Assert.Equal(TestGame.Gamertag, GameParameters.humanPlayerIndex1Name);
                Assert.Equal(ThemeDeJeu.Dark, PlatformerGame.jeu.Theme);
            }
        }
    }
}
