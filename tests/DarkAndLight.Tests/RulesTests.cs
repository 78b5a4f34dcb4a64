using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace DarkAndLight.Tests
{
    /// <summary>
    /// A Training battle left at the human's first phase: the rules need the game data, and the
    /// spell queue needs a battle screen.
    /// </summary>
    public sealed class BatailleEnCours : IDisposable
    {
        internal readonly TestGame Game = BattleActionTests.Bataille(true);

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    /// <summary>
    /// The combat rules and limits, the spell queue and the AI's rule choice, on players and cards
    /// of their own beside the running battle.
    /// </summary>
    public class RulesTests : IClassFixture<BatailleEnCours>
    {
        readonly TestGame game;

        public RulesTests(BatailleEnCours bataille)
        {
            game = bataille.Game;
        }

        static Jeu Jeu { get { return PlatformerGame.jeu; } }

        /// <summary>
        /// A Human-type player (attack 2, life 15) of the given level with these cards on its field.
        /// </summary>
        static Joueur Joueur(int niveau, params string[] allies)
        {
            Equipe equipe = new Equipe(Jeu, Type_Equipe.Light);
            Joueur joueur = new Joueur("J", Type_De_Joueur.Human, equipe, new List<Carte>());
            equipe.AjouterJoueur(joueur);
            joueur.Niveau_Spirituel = niveau;
            foreach (string nom in allies)
            {
                Carte carte = Jeu.gameData.allCards.isPresentCopy(nom);
                carte.joueur = joueur;
                equipe.allies.Add(carte);
            }
            return joueur;
        }

        static Carte_Vivant Allie(Joueur joueur, string nom)
        {
            return (Carte_Vivant)joueur.equipe.allies.isPresent(nom);
        }

        [Fact]
        public void CardAgainstCard()
        {
            Joueur a = Joueur(0, "Chevalier #1", "Chevalier #3", "Chevalier #4", "Ange #11");
            Joueur d = Joueur(0, "Brigand #3", "Brigand #1", "Dieu #2");
            Carte_Vivant chevalier1 = Allie(a, "Chevalier #1"), brigand3 = Allie(d, "Brigand #3");

            // Melee: each side loses the other's attack in life and in attack (3/2 against 5/3).
            Rules.Rules8(chevalier1, brigand3);
            Assert.Equal(new[] { 0, 0, 3, 1 }, new[] { chevalier1.Point_De_Vie, chevalier1.Point_Attaque_Physique, brigand3.Point_De_Vie, brigand3.Point_Attaque_Physique });
            chevalier1.Point_De_Vie = 3;
            Rules.Rules8(chevalier1, brigand3);
            Assert.Equal(3, brigand3.Point_De_Vie);

            // Spiritual: the higher level destroys the lower card, equal levels only spend the
            // attack, and a hero is out of reach.
            Rules.Rules9(Allie(a, "Chevalier #3"), Allie(d, "Brigand #1"));
            Assert.Equal(0, Allie(d, "Brigand #1").Point_De_Vie);
            Rules.Rules9(Allie(a, "Chevalier #4"), brigand3);
            Assert.Equal(3, brigand3.Point_De_Vie);
            Assert.True(Allie(a, "Chevalier #4").AAttaquer);
            Rules.Rules9(Allie(a, "Ange #11"), Allie(d, "Dieu #2"));
            Assert.Equal(9, Allie(d, "Dieu #2").Point_De_Vie);
            Assert.False(Allie(a, "Ange #11").AAttaquer);

            // A card that is not on its owner's field does not fight.
            Carte_Vivant horsJeu = (Carte_Vivant)Jeu.gameData.allCards.isPresentCopy("Chevalier #2");
            horsJeu.joueur = a;
            Rules.Rules8(horsJeu, brigand3);
            Assert.Equal(3, brigand3.Point_De_Vie);
        }

        [Fact]
        public void PlayerAgainstCard()
        {
            Joueur j = Joueur(1);
            Joueur d = Joueur(0, "Chevalier #1", "Brigand #3", "Dieu #2", "Brigand #1");
            j.Point_Attaque_Physique = 5;

            // Melee: the player takes the card's attack; a kill gives the type's XP (Human 2).
            Rules.Rules12(j, Allie(d, "Chevalier #1"));
            Assert.Equal(new[] { 13, 3, 2 }, new[] { j.Point_De_Vie, j.Point_Attaque_Physique, j.Point_XP });
            Assert.True(Allie(d, "Chevalier #1").Point_De_Vie <= 0);
            Rules.Rules12(j, Allie(d, "Brigand #3"));
            Assert.Equal(5, Allie(d, "Brigand #3").Point_De_Vie);

            // A mortal attack kills any card but a god.
            j.mortalAttack = true;
            j.AAttaquer = false;
            Rules.Rules12(j, Allie(d, "Dieu #2"));
            Assert.Equal(6, Allie(d, "Dieu #2").Point_De_Vie);
            j.AAttaquer = false;
            Rules.Rules12(j, Allie(d, "Brigand #3"));
            Assert.Equal(0, Allie(d, "Brigand #3").Point_De_Vie);

            // Spiritual: the higher level wins outright, with XP for a kill (Human 3).
            j.AAttaquer = false;
            Rules.Rules16(j, Allie(d, "Brigand #1"));
            Assert.Equal(0, Allie(d, "Brigand #1").Point_De_Vie);
            Assert.Equal(7, j.Point_XP);
            Joueur faible = Joueur(0, "Chevalier #3");
            Rules.Rules16(faible, Allie(faible, "Chevalier #3"));
            Assert.Equal(0, faible.Point_De_Vie);
        }

        [Fact]
        public void AttacksOnAPlayer()
        {
            // Player against player, melee: both hits use the attacks from before the fight.
            Joueur a = Joueur(1, "Brigand #3", "Chevalier #1"), d = Joueur(0);
            d.Point_Attaque_Physique = 3;
            Rules.Rules13(a, d);
            Assert.Equal(new[] { 12, 0, 13, 1 }, new[] { a.Point_De_Vie, a.Point_Attaque_Physique, d.Point_De_Vie, d.Point_Attaque_Physique });

            // Card against player, melee (5/3 against attack 1).
            Rules.Rules15(Allie(a, "Brigand #3"), d);
            Assert.Equal(new[] { 4, 2, 10, 0 }, new[] { Allie(a, "Brigand #3").Point_De_Vie, Allie(a, "Brigand #3").Point_Attaque_Physique, d.Point_De_Vie, d.Point_Attaque_Physique });

            // Spiritual attacks are stopped by the protection every player gets each turn; the
            // player's attack is spent, the card's is not.
            a.AAttaquer = false;
            Rules.Rules17(a, d);
            Assert.True(a.AAttaquer);
            Carte_Vivant chevalier = Allie(a, "Chevalier #1");
            Rules.Rules21(chevalier, d);
            Assert.False(chevalier.AAttaquer);
            Assert.Equal(10, d.Point_De_Vie);

            // Without it the higher level takes all the other's life.
            d.ProtectionSpirituelle = false;
            a.AAttaquer = false;
            Rules.Rules17(a, d);
            Assert.Equal(0, d.Point_De_Vie);
            Joueur fort = Joueur(1);
            fort.ProtectionSpirituelle = false;
            Rules.Rules21(chevalier, fort);
            Assert.Equal(0, chevalier.Point_De_Vie);
            Assert.Equal(15, fort.Point_De_Vie);
        }

        [Fact]
        public void LimitsOnPlayingCards()
        {
            Joueur j = Joueur(0);
            j.PointMana = 3;
            Assert.False(Rules.Rules3(5, j));
            j.ImputerMana = 2;
            Assert.True(Rules.Rules3(5, j));
            j.sansCoutMana = true;
            Assert.True(Rules.Rules3(100, j));

            Assert.False(Rules.Rules4(1, 0));
            Assert.True(Rules.Rules4(1, 1));
            Assert.True(Rules.Rules5(7, Rules.MaxCardAllies));
            Assert.False(Rules.Rules5(8, Rules.MaxCardAllies));

            for (int i = 0; i < 7; i++)
                j.main.Add(Jeu.gameData.allCards.isPresentCopy("Voyageur"));
            Assert.True(Rules.Rules10(j));
            j.main.Add(Jeu.gameData.allCards.isPresentCopy("Voyageur"));
            Assert.False(Rules.Rules10(j));

            // A life cost must leave 1 life, unless the self-harm option allows it; network games
            // ignore the option.
            bool allowLife = OptionsMenuScreen.allowLife;
            TypeDeJeu type = Jeu.gameParameters.typeDeJeu;
            try
            {
                OptionsMenuScreen.allowLife = false;
                Assert.False(Rules.Rules18(5, 5));
                Assert.True(Rules.Rules18(4, 5));
                Assert.True(Rules.Rules18(0, 0));
                OptionsMenuScreen.allowLife = true;
                Assert.True(Rules.Rules18(5, 5));
                Jeu.gameParameters.typeDeJeu = TypeDeJeu.network;
                Assert.False(Rules.Rules18(5, 5));
            }
            finally
            {
                OptionsMenuScreen.allowLife = allowLife;
                Jeu.gameParameters.typeDeJeu = type;
            }
        }

        static void Avancer(GestionnaireSorts file, double secondes)
        {
            file.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(secondes)));
        }

        static Sort Rien(string nom, Joueur lanceur = null, int numero = 0)
        {
            Sort sort = new Sort(numero, nom);
            sort.joueur = lanceur;
            return sort;
        }

        [Fact]
        public void TheSpellQueueFiresTheLastSpellFirstAfterItsCastersDelay()
        {
            GestionnaireSorts file = new GestionnaireSorts(Jeu, game);
            file.AddSort(Rien("a"));
            file.AddSort(Rien("b", numero: 98));
            file.AddSort(Rien("c"));
            file.AddSort(Rien("c"));
            Assert.Equal(3, file.Count());

            // A cancelled number leaves the others in their order.
            file.AnnuleSort(new[] { 98 });
            Assert.Equal(new[] { "a", "c" }, file.lesSortsLances);

            // Neutral and human spells wait more than 3 s between launches.
            Avancer(file, 2.9);
            Assert.Equal(2, file.Count());
            Avancer(file, 0.2);
            Assert.Equal(new[] { "a" }, file.lesSortsLances);
            Avancer(file, 2.9);
            Assert.Equal(1, file.Count());
            Avancer(file, 0.2);
            Assert.Equal(0, file.Count());

            file.AddSort(Rien("humain", Jeu.EquipeHumain().JoueurActif()));
            Avancer(file, 2.9);
            Assert.Equal(1, file.Count());
            Avancer(file, 0.2);
            Assert.Equal(0, file.Count());

            // The computer's spells wait 2 s.
            file.AddSort(Rien("ia", Jeu.EquipeNonHumain().JoueurActif()));
            Avancer(file, 1.9);
            Assert.Equal(1, file.Count());
            Avancer(file, 0.2);
            Assert.Equal(0, file.Count());
        }

        [Fact]
        public void TheComputersPhaseSpellsWaitForAnEmptyStack()
        {
            GestionnaireSorts file = new GestionnaireSorts(Jeu, game);
            GestionnaireSorts partie = Jeu.gestionnaireSorts;
            // The waiting phase spell comes back through the game's own queue.
            Jeu.gestionnaireSorts = file;
            try
            {
                Sort finDuTour = Rien("fin", Jeu.EquipeNonHumain().JoueurActif(), 29);
                file.AddSort(Rien("a"));
                file.AddSort(finDuTour);
                Assert.Equal(1, file.Count());
                Assert.Equal(1, file.Count_IA());

                Avancer(file, 3.1);
                Assert.Equal(0, file.Count());
                Assert.Equal(1, file.Count_IA());
                Avancer(file, 0.1);
                Assert.Equal(0, file.Count_IA());
                Assert.Equal(new[] { "fin" }, file.lesSortsLances);
                Assert.Null(finDuTour.joueur);
                file.ClearSort();
                // A cleared spell can be queued again.
                file.AddSort(Rien("fin"));
                Assert.Equal(1, file.Count());
                file.ClearSort();

                // While the queue is locked, between turns, spells are dropped.
                file.ActiverVerrouillageSorts();
                file.AddSort(Rien("b"));
                file.AddSort(Rien("fin2", Jeu.EquipeNonHumain().JoueurActif(), 28));
                Assert.Equal(0, file.Count() + file.Count_IA());
            }
            finally
            {
                Jeu.gestionnaireSorts = partie;
            }
        }

        [Fact]
        public void InferenceFiresTheHeaviestMatchingRuleByClassName()
        {
            Joueur humain = Jeu.EquipeHumain().JoueurActif();
            Carte etreVivant = Jeu.gameData.allCards.isPresentCopy("Chevalier #1");
            Carte dieu = Jeu.gameData.allCards.isPresentCopy("Dieu #2");
            KnowledgeBase kb = new KnowledgeBase();
            kb.Add(new Relationship(dieu, "is", "dangerous"));
            kb.Add(new Relationship(etreVivant, "is", "dangerous"));
            kb.Add(new Relationship(humain, "is", "weak"));
            kb.Add(new Relationship(Jeu.EquipeNonHumain().JoueurActif(), "is", "idle"));

            List<object> tires = new List<object>();
            ActionFunction noter = o => tires.Add(o);
            List<ActionRule> regles = new List<ActionRule>
            {
                new ActionRule(new Relationship("Etre_Vivant", "is", "dangerous"), noter, 5),
                new ActionRule(new Relationship("Joueur", "is", "weak"), noter, 6),
                new ActionRule(new Relationship("Objet", "is", "dangerous"), noter, 9),
                new ActionRule(new Relationship("JoueurIA", "is", "idle"), noter, 1),
            };
            InferenceEngine moteur = new InferenceEngine();
            // One rule fires per call and loses a point of weight; a tie goes to the first rule.
            // The subject is the runtime class: the god is no Etre_Vivant.
            for (int i = 0; i < 9; i++)
                moteur.Infer(regles, kb);
            Assert.Equal(new object[] { humain, etreVivant, humain, etreVivant, humain, etreVivant, humain, etreVivant, humain }, tires);
            Assert.Equal(new[] { 1, 1, 9, 1 }, regles.Select(r => r.Poids));
        }

        [Fact]
        public void ButtonBallsStartTwoSecondsApartWhateverTheirNumber()
        {
            Fireball.Reinitialiser();
            Fireball[] balles = { new Fireball('A', 0, Vector2.Zero), new Fireball('B', 2, Vector2.Zero) };
            foreach (Fireball balle in balles)
                balle.Fire(Vector2.Zero, new Vector2(100, 0), new Vector2(1, 0));
            for (int i = 1; i <= 10; i++)
            {
                foreach (Fireball balle in balles)
                    balle.Update(new GameTime(TimeSpan.FromSeconds(0.25 * i), TimeSpan.FromSeconds(0.25)));
                // The second ball waits 2 s after the first update.
                Assert.Equal(i >= 9, balles[1].Position.X > 0);
            }
            Assert.True(balles[0].Position.X > 0);
        }
    }
}
