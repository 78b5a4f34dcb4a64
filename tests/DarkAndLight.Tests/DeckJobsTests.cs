/*
 * Drives the game with TestGame key presses from the main menu into the deck construction screens.
 * Each test then checks the static GameData decks, the message-box texts and private screen fields
 * read through TestGame.Champ. Bibliotheque sets the highest level reached and opens the library,
 * Vers walks the five-wide grid cursor onto an entry, and Message captures and closes the box a
 * key opens. Several tests change static values (isDeck2Active, NiveauAtteintMax, trial mode,
 * deckLightBiblio) and set them back in finally blocks, since statics outlive each TestGame and
 * would carry into later tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using MyDataTypes;
using XELibrary;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// Deck construction: the library of living cards, deck 1 and deck 2, the objects and spells
    /// pages, saving, and a battle with the built deck. The Light side is played: its deck 1 holds
    /// ten cards with one object; "Chevalier #24" and "Sire Lancelot" are level-0 Light cards in no deck.
    /// </summary>
    public class DeckJobsTests
    {
        /// <summary>
        /// Starts the game on the Light side at the given level reached and opens "Deck
        /// construction".
        /// </summary>
        static TestGame Bibliotheque(int niveau = 0, string saveDir = null)
        {
            TestGame game = TestGame.AtMainMenu(false, saveDir);
            // Written once the game stands at the main menu and before deck construction opens, so
            // the library's level checks see this value; at 0, "Chevalier #3" is refused for its
            // level.
            PlatformerGame.jeu.jSerialized.NiveauAtteintMax = niveau;
            // Two Downs then A select the third main-menu entry; the five frames let the new
            // screen become the top one before the assertion.
            game.Press(Keys.Down);
            game.Press(Keys.Down);
            game.Press(Keys.A);
            game.Frames(5);
            Assert.NotNull(game.Top<DeckConstructionScreen>());
            return game;
        }

        /// <summary>
        /// The grid index that Vers computes is an index into this private list, read by
        /// reflection.
        /// </summary>
        static List<MenuEntry> Entrees(GameScreen ecran)
        {
            return TestGame.Champ<List<MenuEntry>>(ecran, "menuEntries");
        }

        static List<string> Noms(IEnumerable<Carte> cartes)
        {
            return cartes.Select(c => c.Nom).ToList();
        }

        /// <summary>
        /// Moves the grid cursor of the top screen with the arrows onto the card of that name, or
        /// onto the button of that text.
        /// </summary>
        static void Vers(TestGame game, string nom)
        {
            // The last screen that is not exiting is the one taking input; a screen still running
            // its exit transition is skipped.
            GameScreen ecran = game.Screens.Last(s => !s.IsExiting);
            // Card entries match on the card's Nom, which keeps the French name, and other entries
            // match on their label, so buttons are found as "Last", "Deck 1" and so on.
            int i = Entrees(ecran).FindIndex(m => m is CardG ? ((CardG)m).carte.Nom == nom : m.Text == nom);
            Assert.True(i >= 0, nom + " is not on the page");
            // The grid is five entries wide, so entry i sits on row i / 5 and column i % 5; for i
            // = 12 that is row 2, column 2. Rows are reached first with Down or Up.
            while (TestGame.Champ<int>(ecran, "ligne") != i / 5)
                game.Press(TestGame.Champ<int>(ecran, "ligne") < i / 5 ? Keys.Down : Keys.Up);
            while (TestGame.Champ<int>(ecran, "colonne") != i % 5)
                game.Press((i % 5 - TestGame.Champ<int>(ecran, "colonne") + 5) % 5 <= 2 ? Keys.Right : Keys.Left);
        }

        /// <summary>
        /// Presses the key, returns the text of the message box it opens, and closes the box.
        /// </summary>
        static string Message(TestGame game, Keys key)
        {
            game.Press(key);
            GameScreen boite = game.Screens.Last(s => !s.IsExiting);
            // The text is read before the type check because the two box types keep it in
            // different fields: message for MessageBoxScreen, menuTitle for MessageBoxScreenExt.
            string texte = boite is MessageBoxScreen ? TestGame.Champ<string>(boite, "message") : TestGame.Champ<string>(boite, "menuTitle");
            Assert.True(boite is MessageBoxScreen || boite is MessageBoxScreenExt, "no message box");
            // A closes the box, and the 20 frames let its exit transition end so the next Vers
            // looks at the screen beneath it.
            game.Press(Keys.A);
            game.Frames(20);
            return texte;
        }

        /// <summary>
        /// On the top screen, opened on an empty list: Next keeps page 1, the arrow key takes the
        /// cursor down to the buttons, and Last keeps page 1.
        /// </summary>
        static void ListeVide(TestGame game, Keys fleche)
        {
            GameScreen ecran = game.Screens.Last(s => !s.IsExiting);
            // E is the next-page key; on an empty list it must leave the page at 1. The arrow then
            // takes the cursor from the empty grid to row 4, the button row.
            game.Press(Keys.E);
            game.Press(fleche);
            Assert.Equal(4, TestGame.Champ<int>(ecran, "ligne"));
            Vers(game, "Last");
            game.Press(Keys.A);
            Assert.Equal(1, TestGame.Champ<int>(ecran, "pageDeck"));
        }

        [Fact]
        public void LibraryPagesViewAndAddToDecksWithTheRefusals()
        {
            using (TestGame game = Bibliotheque())
            {
                // This is read anew on each call, from whichever deck construction screen is on
                // top at that moment.
                Func<int> page = () => TestGame.Champ<int>(game.Top<DeckConstructionScreen>(), "pageEcran");
                // E pages forward and Q pages back; at level 0 the library has two pages.
                game.Press(Keys.E);
                Assert.Equal(2, page());
                game.Press(Keys.Q);
                Assert.Equal(1, page());
                // Each button starts from the page the previous one left: Last goes from 1 to 2,
                // First back to 1, Next to 2 and Previous to 1.
                foreach (var bouton in new[] { Tuple.Create("Last", 2), Tuple.Create("First", 1), Tuple.Create("Next", 2), Tuple.Create("Previous", 1) })
                {
                    Vers(game, bouton.Item1);
                    game.Press(Keys.A);
                    Assert.Equal(bouton.Item2, page());
                }

                Vers(game, "Chevalier #24");
                // C opens the card view and C again closes it; the 20 frames let the view finish
                // leaving before the library is expected on top.
                game.Press(Keys.C);
                Assert.Equal("Chevalier #24", TestGame.Champ<CardG>(game.Top<AfficheCarteBoxScreen>(), "theCard").carte.Nom);
                game.Press(Keys.C);
                game.Frames(20);
                Assert.NotNull(game.Top<DeckConstructionScreen>());

                // X adds the card to deck 1 and Y adds it to deck 2; the message shows the English
                // name while Nom keeps the French one.
                Assert.Equal("Knight #24 >>> deck#1", Message(game, Keys.X));
                Assert.Contains("Chevalier #24", Noms(GameData.deckLight));
                Assert.Equal("Knight #24 already in deck #1", Message(game, Keys.Y));
                Vers(game, "Chevalier #3");
                // At level 0 this card is refused for its level with Y, before any deck is
                // involved.
                Assert.Equal("Not enough spiritual level !", Message(game, Keys.Y));
                Vers(game, "Brigand #1");
                // A card of the other side is refused on its side.
                Assert.Equal("Brigand #1 is a dark creature", Message(game, Keys.X));

                // "Sire Lancelot" is on the second page, so E turns to it first.
                game.Press(Keys.E);
                Vers(game, "Sire Lancelot");
                Assert.Equal("Sir Lancelot >>> deck#2", Message(game, Keys.Y));
                Assert.Contains("Sire Lancelot", Noms(GameData.deckLight2));
                Assert.Equal("Sir Lancelot already in deck #2", Message(game, Keys.X));
            }
        }

        [Fact]
        public void DeckScreensListSendBackAboveSevenCardsAndActivateDeck2()
        {
            try
            {
                using (TestGame game = Bibliotheque())
                {
                    Vers(game, "Deck 1");
                    game.Press(Keys.A);
                    DeckConstructionScreen2 deck1 = game.Top<DeckConstructionScreen2>();
                    // The deck screen lists its cards in the same order as GameData.deckLight.
                    Assert.Equal(Noms(GameData.deckLight), Entrees(deck1).OfType<CardG>().Select(c => c.carte.Nom).ToList());
                    Assert.Equal(10, GameData.deckLight.Count);

                    // The cursor is on the first card: X sends it back while the deck has more than 7.
                    for (int n = 9; n >= 7; n--)
                    {
                        // The name is read before each press: with the cursor fixed on entry 0, X
                        // removes whichever card is first at that moment.
                        string premiere = GameData.deckLight[0].Nom;
                        game.Press(Keys.X);
                        Assert.Equal(n, GameData.deckLight.Count);
                        Assert.DoesNotContain(premiere, Noms(GameData.deckLight));
                    }
                    // At 7 cards X changes nothing, and the grid still matches the deck.
                    game.Press(Keys.X);
                    Assert.Equal(7, GameData.deckLight.Count);
                    Assert.Equal(Noms(GameData.deckLight), Entrees(deck1).OfType<CardG>().Select(c => c.carte.Nom).ToList());

                    game.Press(Keys.B);
                    game.Frames(20);
                    // The list is emptied in place after leaving deck 1, so the Deck 2 screen
                    // opens on an empty list.
                    GameData.deckLight2.Clear();
                    Vers(game, "Deck 2");
                    game.Press(Keys.A);
                    Assert.NotNull(game.Top<DeckConstructionScreen2>());
                    // An empty deck stays on page 1 and the cursor goes down to the buttons.
                    ListeVide(game, Keys.Left);
                    Vers(game, "Activate");
                    game.Press(Keys.A);
                    // The flag is static and read on the class, so it holds after the screen
                    // closes.
                    Assert.True(DeckConstructionScreen2.isDeck2Active);
                    Vers(game, "Deactivate");
                    game.Press(Keys.A);
                    Assert.False(DeckConstructionScreen2.isDeck2Active);
                }
            }
            finally
            {
                DeckConstructionScreen2.isDeck2Active = false;
            }
        }

        [Fact]
        public void ObjectsAndSpellsPagesAddUpToSevenObjects()
        {
            try
            {
                // Every level is open once the campaign is won.
                using (TestGame game = Bibliotheque(4))
                {
                    Vers(game, "Objects");
                    game.Press(Keys.A);
                    Assert.NotNull(game.Top<DeckConstructionScreen3>());
                    // Six Light objects make seven with deck 1's amulet; one more is refused.
                    Vers(game, "Chaudron de la connaissance");
                    // On this page A opens the card view, and C closes it.
                    game.Press(Keys.A);
                    Assert.NotNull(game.Top<AfficheCarteBoxScreen>());
                    game.Press(Keys.C);
                    string[] objets = { "Chaudron de la connaissance", "Eau de guérison", "Excalibur", "La corbeille de Gwyddno Garanhir",
                                        "Lance Gae-Bolg", "Le bassin de Diwrnach le Gaël" };
                    // Every addition must end in the deck-1 message; the count below is checked
                    // over Objet entries only.
                    foreach (string objet in objets)
                    {
                        Vers(game, objet);
                        Assert.EndsWith(">>> deck#1", Message(game, Keys.X));
                    }
                    Assert.Equal(7, GameData.deckLight.Count(c => c is Objet));
                    Vers(game, "Talisman de guerre");
                    // A Dark object is refused for its side, and this check comes before the
                    // object limit.
                    Assert.Equal("War talisman is a dark creature", Message(game, Keys.X));
                    Vers(game, "Talisman de richesse #1");
                    // The limit refusal leaves the object count at seven.
                    Assert.Equal("Already reaches 7 objects in deck #1", Message(game, Keys.X));
                    Assert.Equal(7, GameData.deckLight.Count(c => c is Objet));

                    // "All cards" returns to the library screen, and "Spells" opens the spells
                    // page in the same screen type.
                    Vers(game, "All cards");
                    game.Press(Keys.A);
                    game.Frames(20);
                    Vers(game, "Spells");
                    game.Press(Keys.A);
                    Vers(game, "Hery #2");
                    Assert.Equal("Hery #2 >>> deck#2", Message(game, Keys.Y));
                    Assert.Contains("Hery #2", Noms(GameData.deckLight2));

                    // After a sign-out the new game's deck construction opens its own pages.
                    SignedInGamer.SignOut(Microsoft.Xna.Framework.PlayerIndex.One);
                    game.Frames(20);
                    // After the sign-out, the same wait and then Right and A pick the Light side
                    // on the coin screen, as at a fresh start.
                    game.Frames(150, 0.05);
                    game.Press(Keys.Right);
                    game.Press(Keys.A);
                    game.Frames(5);
                    foreach (Keys k in new[] { Keys.Down, Keys.Down, Keys.A })
                        game.Press(k);
                    Vers(game, "Deck 1");
                    game.Press(Keys.A);
                    // Assert.Same checks that the new game's deck screen holds the current
                    // GameData.deckLight list itself.
                    Assert.Same(GameData.deckLight, TestGame.Champ<List<Carte>>(game.Top<DeckConstructionScreen2>(), "humanDeck"));
                    game.Press(Keys.B);
                    game.Frames(20);
                    Vers(game, "Objects");
                    game.Press(Keys.A);
                    Assert.NotNull(game.Top<DeckConstructionScreen3>());
                    Vers(game, "All cards");
                    game.Press(Keys.A);
                    game.Frames(20);
                    // An empty library list stays on page 1 and the cursor goes to the buttons.
                    PlatformerGame.jeu.gameData.cartesSortileges.Clear();
                    Vers(game, "Spells");
                    game.Press(Keys.A);
                    Assert.NotNull(game.Top<DeckConstructionScreen3>());
                    ListeVide(game, Keys.Up);
                }
            }
            finally
            {
                // jSerialized is reached through the static PlatformerGame.jeu, so the level is
                // put back to 0 for later tests.
                PlatformerGame.jeu.jSerialized.NiveauAtteintMax = 0;
            }
        }

        [Fact]
        public void SaveAsksToPurchaseInTheTrialAndOnceBoughtWritesTheDeckReadBackAtTheNextStart()
        {
            // The library deck array is kept so that both the second start and the finally block
            // can restore it.
            deckBiblio[] origine = GameData.deckLightBiblio;
            // A fresh temporary directory per run keeps other runs' save files out of this test.
            string dir = Path.Combine(Path.GetTempPath(), "dal-tests", Guid.NewGuid().ToString("N"));
            // The deck-1 file's name joins the prefix, the test gamertag and the deck number 1.
            string fichier = Path.Combine(dir, "AstralWar", "AstralWarDeckLight" + TestGame.Gamertag + "1");
            try
            {
                using (TestGame game = Bibliotheque(0, dir))
                {
                    Vers(game, "Chevalier #24");
                    Message(game, Keys.X);
                    Vers(game, "Deck 1");
                    game.Press(Keys.A);
                    Vers(game, "Save");
                    // The file already exists before Save; its text is kept to prove that the
                    // trial refusal writes nothing.
                    string avant = File.ReadAllText(fichier);
                    Assert.Equal("Purchase the game to save the deck", Message(game, Keys.A));
                    Assert.Equal(avant, File.ReadAllText(fichier));

                    // One frame lets the game read the guide again and leave trial mode before the
                    // second Save.
                    Guide.SimulateTrialMode = false;
                    game.Frames(1);
                    Assert.Equal("Saved !", Message(game, Keys.A));
                    Assert.Contains("Chevalier #24", File.ReadAllText(fichier));
                }
                // Trial mode is set back before the second start, so it starts like the first.
                Guide.SimulateTrialMode = true;
                // Save also keeps the deck in memory: the next start must find it in the file.
                GameData.deckLightBiblio = origine;
                using (TestGame game = TestGame.AtMainMenu(false, dir))
                    Assert.Contains("Chevalier #24", Noms(GameData.deckLight));
            }
            finally
            {
                // These are repeated here so the statics are restored even when an assertion
                // fails.
                Guide.SimulateTrialMode = true;
                GameData.deckLightBiblio = origine;
            }
        }

        [Fact]
        public void TrainingBattleUsesTheActivatedDeck2AsBuilt()
        {
            try
            {
                using (TestGame game = Bibliotheque())
                {
                    Vers(game, "Chevalier #24");
                    // Y puts the card into deck 2, which is then activated below.
                    Message(game, Keys.Y);
                    Vers(game, "Deck 2");
                    game.Press(Keys.A);
                    Vers(game, "Activate");
                    game.Press(Keys.A);
                    // Two Backs, each followed by a wait, leave the deck 2 screen and then the
                    // library, back to the main menu.
                    game.Press(Keys.B);
                    game.Frames(20);
                    game.Press(Keys.B);
                    game.Frames(20);
                    Assert.NotNull(game.Top<MainMenuScreen>());
                    // This key sequence goes from the main menu to the battle named by the test.
                    foreach (Keys k in new[] { Keys.Up, Keys.Up, Keys.A, Keys.Up, Keys.Up, Keys.A })
                        game.Press(k);
                    // Coin toss, then whatever the toss asks.
                    game.Until(() =>
                    {
                        // Each pass presses A once until gameplay is on top, answering the coin
                        // toss and whatever box follows it.
                        if (game.Top<GameplayScreen>() != null) return true;
                        game.Press(Keys.A);
                        return false;
                    }, 60);

                    EnsembleDeCarte jeu = PlatformerGame.jeu.EquipeHumain().JoueurActif().jeu_Principal;
                    // The pile is read by index through Count and CarteAt.
                    List<string> noms = Enumerable.Range(0, jeu.Count()).Select(i => jeu.CarteAt(i).Nom).ToList();
                    Assert.Contains("Chevalier #24", noms);
                    // List equality also checks order: the pile must hold deck 2's cards in the
                    // order they were built.
                    Assert.Equal(Noms(GameData.deckLight2), noms);
                }
            }
            finally
            {
                DeckConstructionScreen2.isDeck2Active = false;
            }
        }

        [Fact]
        public void DarkAlliesOpenWithFewDemonsAndReopenOnTheFirstPage()
        {
            using (TestGame game = TestGame.AtMainMenu(true))
            {
                Etape etape = TestGame.Champ<Etape>(game.Top<MainMenuScreen>(), "etape");
                List<Carte> demons = PlatformerGame.jeu.gameData.cartesDemons;
                // Appending a copy of the list to itself doubles it, which gives the screen a
                // second page.
                demons.AddRange(demons.ToList());
                AlliesScreenDark allies = new AlliesScreenDark(etape);
                // The screen is built with the main menu's etape and added straight to the screen
                // manager, without going through a battle.
                etape.jeu.jeu_G.screenManager.AddScreen(allies, GameParameters.humanPlayerIndex1);
                game.Press(Keys.E);
                Assert.Equal(2, TestGame.Champ<int>(allies, "pageEcran"));
                game.Press(Keys.B);
                game.Frames(20);
                // The next battle's screen shows the first page again.
                Assert.Equal(1, TestGame.Champ<int>(new AlliesScreenDark(etape), "pageEcran"));

                // Only the first three demons are kept, and the screen shows exactly that many
                // cards.
                demons.RemoveRange(3, demons.Count - 3);
                allies = new AlliesScreenDark(etape);
                etape.jeu.jeu_G.screenManager.AddScreen(allies, GameParameters.humanPlayerIndex1);
                Assert.Equal(3, Entrees(allies).OfType<CardG>().Count());
                demons.Clear();
                allies = new AlliesScreenDark(etape);
                etape.jeu.jeu_G.screenManager.AddScreen(allies, GameParameters.humanPlayerIndex1);
                // With no demons, E leaves the page at 1.
                game.Press(Keys.E);
                Assert.Equal(1, TestGame.Champ<int>(allies, "pageEcran"));
            }
        }

        [Fact]
        public void LightAlliesWithoutAngelsStayOnTheFirstPage()
        {
            using (TestGame game = TestGame.AtMainMenu(false))
            {
                Etape etape = TestGame.Champ<Etape>(game.Top<MainMenuScreen>(), "etape");
                // The angels list is emptied before the screen is built, so the screen has nothing
                // to page through.
                PlatformerGame.jeu.gameData.cartesAnges.Clear();
                AlliesScreenLight allies = new AlliesScreenLight(etape);
                etape.jeu.jeu_G.screenManager.AddScreen(allies, GameParameters.humanPlayerIndex1);
                game.Press(Keys.E);
                Assert.Equal(1, TestGame.Champ<int>(allies, "pageEcran"));
                Vers(game, "Last");
                game.Press(Keys.A);
                Assert.Equal(1, TestGame.Champ<int>(allies, "pageEcran"));
            }
        }
    }
}
