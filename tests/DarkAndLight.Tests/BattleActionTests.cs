/*
 * Drives a Training battle through key presses and checks the game state those presses leave
 * behind. Bataille walks the menus and the coin toss and stops at the first player's
 * Avant_Bataille phase. Each test then sets player values directly, moves the board cursor with
 * Appuyer and presses action keys. Attendre advances game time until a condition holds, and
 * SortsLances uses it to let queued spells resolve before values are checked. Private board state
 * (the menu entries and the cursor's row and column) is read by reflection, and the helpers reach
 * the game through the static PlatformerGame.jeu, so each test starts its own Bataille and
 * disposes the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// In-battle actions of a Training battle (Light human against the computer), played with the
    /// keys on the 6×7 board.
    /// </summary>
    public class BattleActionTests
    {
        /// <summary>
        /// These are shortcuts into the running game. They are read again at each use, so they
        /// reflect whatever PlatformerGame.jeu holds at that moment.
        /// </summary>
        static Jeu Jeu { get { return PlatformerGame.jeu; } }
        static BoucleDeJeu Boucle { get { return PlatformerGame.jeu.boucleDeJeu; } }
        /// <summary>
        /// These are the active players of the human team and of the other team. The tests change
        /// these players' mana, life and experience directly to set up each case.
        /// </summary>
        static Joueur Humain { get { return Jeu.EquipeHumain().JoueurActif(); } }
        static Joueur Ia { get { return Jeu.EquipeNonHumain().JoueurActif(); } }

        /// <summary>
        /// Play → Training, then the coin toss: the random source is seeded so that the human
        /// chooses who goes first (the computer by Back when parRetour). Returns at the first
        /// player's Avant_Bataille phase.
        /// </summary>
        internal static TestGame Bataille(bool humainPremier, bool parRetour = false)
        {
            // A opens Play, and four Downs with A pick Training, which must bring up the
            // light-or-dark choice screen. Then 110 frames pass before the toss keys are pressed.
            TestGame game = TestGame.AtMainMenu(false);
            game.Press(Keys.A);
            for (int i = 0; i < 4; i++)
                game.Press(Keys.Down);
            game.Press(Keys.A);
            Assert.NotNull(game.Top<DarkOrLightScreen>());
            game.Frames(110);
            // Finds the smallest seed whose first Next() is odd. Seeding Utilities.random with it
            // fixes the toss, so the human makes the choice.
            int graine = 0;
            while (new Random(graine).Next() % 2 == 0)
                graine++;
            Utilities.random = new Random(graine);
            game.Press(Keys.A);
            // When the computer is to go first, Right moves to the other choice and A confirms it.
            // With parRetour, Back alone decides and no A follows. When the human goes first, only
            // A is pressed, which keeps the default.
            if (!humainPremier)
                game.Press(parRetour ? Keys.Back : Keys.Right);
            if (!parRetour)
                game.Press(Keys.A);
            Attendre(game, () => Boucle.Phase_Courant == Type_Phase.Avant_Bataille);
            // Checks that the keys gave the wanted first team.
            Assert.Equal(humainPremier, Boucle.EquipeActif.isHuman);
            return game;
        }

        /// <summary>
        /// Runs half-second steps of game time (drawing once each) until the condition holds.
        /// </summary>
        static void Attendre(TestGame game, Func<bool> condition, double secondes = 90)
        {
            // Each step adds 0.5 s of game time, made of ten frames of 0.05 s. With the default 90
            // s, the condition is checked at most 181 times. The assertion fails when t reaches
            // 90, after 180 steps, or 1800 frames.
            for (double t = 0; !condition(); t += 0.5)
            {
                Assert.True(t < secondes, "condition not reached in " + secondes + " s of game time");
                game.Frames(10, 0.05);
            }
        }

        static void SortsLances(TestGame game)
        {
            // Spells wait in gestionnaireSorts, so any value a spell changes is checked only after
            // the queue is empty.
            Attendre(game, () => Jeu.gestionnaireSorts.Count() == 0);
        }

        static List<MenuEntry> Cases
        {
            // The board cells are the gameplay screen's private menu entries. Appuyer turns an
            // entry's position in this list into a row and a column.
            get { return (List<MenuEntry>)typeof(MenuScreen).GetField("menuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Boucle.gameplayScreen); }
        }

        static int Curseur(string champ)
        {
            // Reads a private int field of the gameplay screen by name. Appuyer passes "ligne" and
            // "colonne" to get the cursor's row and column.
            return (int)typeof(GameplayScreen).GetField(champ, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Boucle.gameplayScreen);
        }

        /// <summary>
        /// Moves the board cursor with the arrow keys onto the cell that holds the card or player,
        /// then presses the key.
        /// </summary>
        static void Appuyer(TestGame game, object cible, Keys touche)
        {
            // A match is either the entry itself (this is how a player is found) or a CardG whose
            // carte is the target. Both compare by reference, so a separate copy of a card with
            // the same name is not found.
            int index = Cases.FindIndex(m => m == cible || (m is CardG && ((CardG)m).carte == cible));
            Assert.True(index >= 0, "not on the board: " + cible);
            // Converts the list index to a cell. For example, with 7 columns, index 16 gives row
            // 2, column 2.
            int ligne = index / GameplayScreen.NombreDeColonne, colonne = index % GameplayScreen.NombreDeColonne;
            // The column is fixed first, then the row, one cell per hold. The 20-step cap stops a
            // cursor that cannot reach the cell, and the assertion after the loop reports it.
            for (int pas = 0; pas < 20 && (Curseur("ligne") != ligne || Curseur("colonne") != colonne); pas++)
            {
                int l = Curseur("ligne"), c = Curseur("colonne");
                // The cursor moves once every 11 frames while a direction is held.
                game.Hold(11, c < colonne ? Keys.Right : c > colonne ? Keys.Left : l < ligne ? Keys.Down : Keys.Up);
            }
            // Compares the two linear positions, so one assertion covers both row and column.
            Assert.Equal(ligne * GameplayScreen.NombreDeColonne + colonne, Curseur("ligne") * GameplayScreen.NombreDeColonne + Curseur("colonne"));
            game.Press(touche);
        }

        static Carte EnMain(Joueur joueur, string nom)
        {
            // Finds the hand card by its full name. A missing card fails here rather than later as
            // a null.
            Carte carte = joueur.main.isPresent(nom);
            Assert.NotNull(carte);
            return carte;
        }

        [Fact]
        public void HandCardsArePlayedFaceUpHiddenCastAndPutDown()
        {
            using (TestGame game = Bataille(true))
            {
                // Fixed mana and life let each cost and heal be read as a difference. Mana going
                // from 10 to 8 is the Chevalier's cost of 2, from 8 to 5 is the hidden
                // Zazavavindrano's 3, and from 5 to 4 is the potion's 1. Life going from 10 to 12
                // is the potion's heal.
                Humain.PointMana = 10;
                Humain.Point_De_Vie = 10;
                Carte chevalier = EnMain(Humain, "Chevalier #1");
                Carte zaza = EnMain(Humain, "Zazavavindrano #2");
                Carte potion = EnMain(Humain, "Potion #2");

                Appuyer(game, chevalier, Keys.A);
                Assert.True(Jeu.EquipeHumain().allies.isPresent(chevalier));
                Assert.False(chevalier.estCacher);
                Assert.Equal(8, Humain.PointMana);

                // X puts the card down hidden, where A puts it face up.
                Appuyer(game, zaza, Keys.X);
                Assert.True(Jeu.EquipeHumain().allies.isPresent(zaza));
                Assert.True(zaza.estCacher);
                Assert.Equal(5, Humain.PointMana);

                Appuyer(game, potion, Keys.A);
                Assert.Equal(4, Humain.PointMana);
                Assert.Null(Humain.main.isPresent("Potion #2"));
                // The potion's heal is a queued spell, so life changes only after SortsLances.
                SortsLances(game);
                Assert.Equal(12, Humain.Point_De_Vie);

                // The object comes from the deck: a user would have to wait for the draw.
                Carte amulette = Humain.deck.First(c => c.Nom == "Amulette de protection");
                Humain.AjouterCarteDansMain(amulette);
                Appuyer(game, amulette, Keys.A);
                Assert.True(Jeu.EquipeHumain().objets.isPresent(amulette));
                Assert.Null(Humain.main.isPresent("Amulette de protection"));

                // A theft received from a network opponent puts the object away.
                Sort.ExecuteNetworkNotification(12, "7|Amulette de protection");
                Assert.False(Jeu.EquipeHumain().objets.isPresent(amulette));
            }
        }

        /// <summary>
        /// RB goes from Avant_Bataille into the battle phase, where A chooses the attacker and the
        /// defender and X resolves the pair.
        /// </summary>
        static void VersBataille(TestGame game)
        {
            // Keys.E is the RB press. The test then waits for the phase change rather than
            // checking it at once.
            game.Press(Keys.E);
            Attendre(game, () => Boucle.Phase_Courant == Type_Phase.Bataille);
        }

        [Fact]
        public void CardsAndAvatarsAttackInMelee()
        {
            using (TestGame game = Bataille(true))
            {
                Carte chevalier = EnMain(Humain, "Chevalier #1");
                // The foe's card is put down for it, as if it had played its turn first.
                Carte_Vivant brigand = (Carte_Vivant)EnMain(Ia, "Brigand #3");
                Ia.PoserSurTerrainCarteSC(brigand);
                Appuyer(game, chevalier, Keys.A);
                VersBataille(game);

                // The third press is on the attacker again: X on the attacker's cell resolves the
                // chosen pair.
                Appuyer(game, chevalier, Keys.A);
                Appuyer(game, brigand, Keys.A);
                Appuyer(game, chevalier, Keys.X);
                SortsLances(game);
                Assert.False(Jeu.EquipeHumain().allies.isPresent(chevalier));
                Assert.Equal(3, brigand.Point_De_Vie);
                Assert.Equal(1, brigand.Point_Attaque_Physique);

                // Avatars are chosen and resolved with the same three presses as cards.
                Appuyer(game, Humain, Keys.A);
                Appuyer(game, Ia, Keys.A);
                Appuyer(game, Humain, Keys.X);
                SortsLances(game);
                Assert.Equal(12, Humain.Point_De_Vie);
                Assert.Equal(13, Ia.Point_De_Vie);
            }
        }

        [Fact]
        public void CardsAndAvatarsAttackSpiritually()
        {
            using (TestGame game = Bataille(true))
            {
                // Raises the human to level 1, so both spiritual attacks below come from the
                // higher level.
                Humain.Niveau_Spirituel = 1;
                Carte chevalier = EnMain(Humain, "Chevalier #3");
                Carte_Vivant zaza = (Carte_Vivant)EnMain(Ia, "Zazavavindrano #3");
                Ia.PoserSurTerrainCarteSC(zaza);
                // Only the Andriampanito object lifts a player's spiritual protection.
                Ia.ProtectionSpirituelle = false;
                Appuyer(game, chevalier, Keys.A);
                VersBataille(game);

                // A level-1 card against the level-0 foe takes all its life.
                Appuyer(game, chevalier, Keys.A);
                Appuyer(game, Ia, Keys.A);
                // Y resolves the pair spiritually, where X resolves it in melee.
                Appuyer(game, chevalier, Keys.Y);
                SortsLances(game);
                Assert.Equal(0, Ia.Point_De_Vie);

                // The level-1 player destroys the level-0 card.
                Appuyer(game, Humain, Keys.A);
                Appuyer(game, zaza, Keys.A);
                Appuyer(game, Humain, Keys.Y);
                SortsLances(game);
                Assert.False(Jeu.EquipeNonHumain().allies.isPresent(zaza));
                // The destroyed card is moved to the foe's Cimetiere.
                Assert.True(Jeu.EquipeNonHumain().Cimetiere.isPresent(zaza));
            }
        }

        [Fact]
        public void BDiscardsAHandCardAndCallsBackAFieldCardOutsideBattle()
        {
            using (TestGame game = Bataille(true))
            {
                Equipe equipe = Jeu.EquipeHumain();
                Carte priere = EnMain(Humain, "Prière #1");
                Carte chevalier = EnMain(Humain, "Chevalier #1");
                // B on a hand card sends it to cartesHorsJeu rather than onto the field.
                Appuyer(game, priere, Keys.B);
                Assert.Null(Humain.main.isPresent("Prière #1"));
                Assert.True(equipe.cartesHorsJeu.isPresent(priere));

                Appuyer(game, chevalier, Keys.A);
                // A card can be called back from the turn after it entered.
                Boucle.gameplayScreen.lstCartesEntrees.Clear();
                VersBataille(game);
                // During the battle phase, B on a field card leaves it in place. The card is only
                // taken off in Apres_Bataille, below.
                Appuyer(game, chevalier, Keys.B);
                Assert.True(equipe.allies.isPresent(chevalier));
                Assert.False(equipe.cartesHorsJeu.isPresent(chevalier));

                game.Press(Keys.E);
                Attendre(game, () => Boucle.Phase_Courant == Type_Phase.Apres_Bataille);
                Appuyer(game, chevalier, Keys.B);
                Assert.False(equipe.allies.isPresent(chevalier));
                // The two out-of-play cards are the discarded Prière and the called-back
                // Chevalier.
                Assert.Equal(2, equipe.cartesHorsJeu.Count());
            }
        }

        [Fact]
        public void AFiresACardFavourOncePerTurn()
        {
            using (TestGame game = Bataille(true))
            {
                Carte zaza = EnMain(Humain, "Zazavavindrano #1");
                // Putting this card down costs 3 here. Clearing lstCartesEntrees right after
                // treats the card as entered on an earlier turn, as in the B test.
                Appuyer(game, zaza, Keys.A);
                Assert.Equal(3, Humain.PointMana);
                Boucle.gameplayScreen.lstCartesEntrees.Clear();

                // The first A on the field card fires its favour and raises mana by 2. The cursor
                // stays on the card, so the second A repeats the action on it and must change
                // nothing.
                Appuyer(game, zaza, Keys.A);
                Assert.Equal(5, Humain.PointMana);
                game.Press(Keys.A);
                Assert.Equal(5, Humain.PointMana);
            }
        }

        [Fact]
        public void TheOwnAvatarCallsAnAngelThroughTheReflexGame()
        {
            using (TestGame game = Bataille(true))
            {
                // A on the player's own avatar opens the allies screen, and A there starts the
                // call.
                Appuyer(game, Humain, Keys.A);
                Assert.NotNull(game.Top<AlliesScreenLight>());
                game.Press(Keys.A);
                Attendre(game, () => game.Top<InvocationReflexe>() != null);
                // Lets one more frame pass before the reflex screen's private fields are read.
                game.Frames(1);

                // Press the shown button while its ball crosses the button's target.
                Type type = typeof(InvocationReflexe);
                // reflexeMe holds the name of the button to press. That name selects the
                // destination field ("vectDestination" plus the name) and, parsed as a Keys value,
                // the key to press.
                string lettre = (string)type.GetField("reflexeMe", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                InvocationReflexe reflexe = game.Top<InvocationReflexe>();
                Fireball balle = ((List<Fireball>)type.GetField("mFireballs", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reflexe))[0];
                float cible = ((Microsoft.Xna.Framework.Vector2)type.GetField("vectDestination" + lettre, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(reflexe)).X;
                // Advances in chunks sized for about 12 pixels per frame and stops once the ball
                // is within 20 pixels of the target. At 200 pixels away, (200 - 20) / 12 gives 15
                // frames. The Max keeps at least one frame once less than 32 pixels remain.
                while (cible - balle.Position.X > 20)
                    game.Frames(Math.Max(1, (int)((cible - balle.Position.X - 20) / 12)));
                game.Press((Keys)Enum.Parse(typeof(Keys), lettre));

                Attendre(game, () => game.Top<GameplayScreen>() != null);
                // The human team has no allies before the call, so Single both finds the Ange and
                // proves that only one card arrived.
                Carte ange = Enumerable.Range(0, Jeu.EquipeHumain().allies.Count()).Select(i => Jeu.EquipeHumain().allies.CarteAt(i)).Single();
                Assert.IsType<Ange>(ange);
                // The call costs the Ange's Point_Mana, taken from the 5 mana the human holds at
                // this point.
                Assert.Equal(5 - ((Ange)ange).Point_Mana, Humain.PointMana);
            }
        }

        /// <summary>
        /// RB three times ends the human's turn; 10 XP per turn then lifts 45 XP to a level.
        /// </summary>
        static void FinDuTourAvecNiveau(TestGame game)
        {
            // This value plus the turn's XP crosses the level threshold, so the level check below
            // depends on it.
            Humain.Point_XP = 45;
            VersBataille(game);
            game.Press(Keys.E);
            Attendre(game, () => Boucle.Phase_Courant == Type_Phase.Apres_Bataille);
            game.Press(Keys.E);
            Attendre(game, () => game.Top<XPMsgBoxScreen>() != null);
            Assert.Equal(1, Humain.Niveau_Spirituel);
        }

        [Fact]
        public void TheLevelUpBonusChangesThePlayerType()
        {
            using (TestGame game = Bataille(true))
            {
                FinDuTourAvecNiveau(game);
                // In the bonus list, the sixth entry opens the type choice, and the third entry
                // there is Mage.
                for (int i = 0; i < 5; i++)
                    game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.NotNull(game.Top<TypeMsgBoxScreen>());
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                game.Press(Keys.A);
                Assert.Equal(Type_De_Joueur.Mage, Humain.Type);
                Assert.NotNull(game.Top<GameplayScreen>());
            }
        }

        [Fact]
        public void TargetsAreChosenInThePopUps()
        {
            using (TestGame game = Bataille(true))
            {
                Humain.PointMana = 10;
                Carte_Vivant chevalier = (Carte_Vivant)EnMain(Humain, "Chevalier #1");
                Carte_Vivant brigand = (Carte_Vivant)EnMain(Ia, "Brigand #3");
                Ia.PoserSurTerrainCarteSC(brigand);
                // The Chevalier is put down first, so the pop-up has an ally to pick.
                Appuyer(game, chevalier, Keys.A);

                // Athena's call gives +2 attack to the ally chosen in the pop-up.
                Appuyer(game, EnMain(Humain, "Appel d'Athéna"), Keys.A);
                Attendre(game, () => game.Top<MsgBoxScreenPopUp>() != null);
                // A picks the highlighted ally. The Chevalier's attack rises from 2 to 4.
                game.Press(Keys.A);
                Assert.Equal(4, chevalier.Point_Attaque_Physique);

                // The level-up bonus "Destroy one enemy" chooses the foe's card in the second pop-up.
                FinDuTourAvecNiveau(game);
                // A on the first bonus opens the second pop-up, and A there picks the Brigand, the
                // foe's only field card.
                game.Press(Keys.A);
                Assert.NotNull(game.Top<MsgBoxScreenPopUp2>());
                game.Press(Keys.A);
                Assert.False(Jeu.EquipeNonHumain().allies.isPresent(brigand));
                Assert.True(Jeu.EquipeNonHumain().Cimetiere.isPresent(brigand));
            }
        }

        [Fact]
        public void CardViewOptionsAndSurrender()
        {
            using (TestGame game = Bataille(true))
            {
                // C on a card opens its view and C closes it. The 20 frames let the screen stack
                // change before the top is checked.
                Appuyer(game, EnMain(Humain, "Chevalier #1"), Keys.C);
                Assert.NotNull(game.Top<AfficheCarteBoxScreen>());
                game.Press(Keys.C);
                game.Frames(20);
                Assert.NotNull(game.Top<GameplayScreen>());

                // S opens the options box and B leaves it. Back then asks to surrender, and A
                // confirms, which makes the computer's team the winner.
                game.Press(Keys.S);
                Assert.NotNull(game.Top<OptionMsgBoxScreen>());
                game.Press(Keys.B);
                game.Frames(20);
                Assert.NotNull(game.Top<GameplayScreen>());

                game.Press(Keys.Back);
                Assert.NotNull(game.Top<MessageBoxScreenExt>());
                game.Press(Keys.A);
                Attendre(game, () => game.Top<WinningScreen>() != null);
                Assert.True(Jeu.EquipeNonHumain().equipeGagne);
                Assert.False(Jeu.EquipeHumain().equipeGagne);
            }
        }

        [Fact]
        public void RightShoulderEndsThePhasesAndTheComputerPlaysItsTurn()
        {
            using (TestGame game = Bataille(true))
            {
                // Ends both human phases with E, then waits for the computer's turn to begin.
                VersBataille(game);
                game.Press(Keys.E);
                Attendre(game, () => Boucle.Phase_Courant == Type_Phase.Apres_Bataille);
                game.Press(Keys.E);
                Attendre(game, () => !Boucle.EquipeActif.isHuman);

                // The computer puts cards down, attacks the player and hands the turn back.
                Attendre(game, () => Boucle.EquipeActif.isHuman && Boucle.Phase_Courant == Type_Phase.Avant_Bataille, 180);
                Assert.True(Jeu.EquipeNonHumain().allies.Count() > 0);
                Assert.True(Humain.Point_De_Vie < 15);
            }
        }

        [Fact]
        public void BlurredSightCastOnThePlayerDrawsTheBlurEffect()
        {
            using (TestGame game = Bataille(false))
            {
                // The computer never casts it by itself: the spell is queued for it.
                Sort vueFloue = (Sort)Jeu.gameData.allCards.isPresentCopy("Vue floue");
                vueFloue.joueur = Ia;
                Jeu.gestionnaireSorts.AddSort(vueFloue);
                Attendre(game, () => Boucle.EquipeActif.isHuman && Boucle.Phase_Courant == Type_Phase.Avant_Bataille, 180);
                Assert.Contains(PlatformerGame.effetBlur, Boucle.gameplayScreen.effets);
                Assert.True(Humain.bEffetVisuelActif);
                // A few more frames draw the board with the blur on, and the gameplay screen must
                // still be on top.
                game.Frames(5);
                Assert.NotNull(game.Top<GameplayScreen>());
            }
        }

        [Fact]
        public void TheLevelUpBonusCallsOneCardOfTheDeckToTheHand()
        {
            using (TestGame game = Bataille(true))
            {
                // A card put down leaves room in the hand.
                Humain.PointMana = 10;
                // Mana 10 pays for the Chevalier, whose place in the hand is then free for the
                // called card.
                Appuyer(game, EnMain(Humain, "Chevalier #1"), Keys.A);
                FinDuTourAvecNiveau(game);
                // Each deck card is there twice: only the one called leaves the deck.
                foreach (Carte carte in Humain.deck.ToArray())
                    Humain.deck.Push(carte);
                int avant = Humain.deck.Count;
                game.Press(Keys.Down);
                game.Press(Keys.Down);
                // The third bonus entry calls a card from the deck, and A in the second pop-up
                // picks the card.
                game.Press(Keys.A);
                Assert.NotNull(game.Top<MsgBoxScreenPopUp2>());
                game.Press(Keys.A);
                // The count must drop by exactly one. If the call removed every copy of the named
                // card, it would drop by 2.
                Assert.Equal(avant - 1, Humain.deck.Count);
            }
        }

        [Fact]
        public void BackOnTheCoinTossChoiceLetsTheComputerGoFirst()
        {
            // Bataille itself asserts that the computer goes first after Back on the toss choice.
            // Nothing else is checked, and the game is disposed at once.
            Bataille(false, true).Dispose();
        }
    }
}
