/*
 * Sort is the spell card type, and it also hosts every spell and object effect of the game as
 * static handlers. A Sort is built either from card data, which sets its costs, type and
 * Carakteristique label, or by the short constructors, which make a zero-cost spell only to carry
 * a number and some parameters into an effect. ToutesLesSorts maps each spell number to an
 * EventHandler and is filled once by the static constructor. Interactive handlers open a
 * MsgBoxScreenPopUp for a human player, while an AI player picks its own target with a simple
 * highest-value search. Some popup callbacks read the spell name back from the static
 * MsgBoxScreenPopUp.dataObject, so it must be set before the popup's callback runs. In a network
 * game each callback sends a numbered notification instead of changing state, and
 * ExecuteNetworkNotification replays the same change from that number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using XELibrary;
using Microsoft.Xna.Framework;

using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace DarkAndLight
{
    /// <summary>
    /// A non-living card whose effect is chosen by number rather than by subclass. The numbers the
    /// object handlers pass to new Sort(...) (49, 50, 51, 83, 84, 91) are the ToutesLesSorts slots
    /// of ConnaitreProchainCarte, ConnaitreProchCarteAdv, Connaitre2ProchainCarte,
    /// ChaudronGuerisonSort, LanceDestinSort and CorHeimdall.
    /// </summary>
    public class Sort : Carte_Non_Vivant
    {
        #region Proprietes

        /// <summary>
        /// Size of ToutesLesSorts. The static constructor fills every slot from 106 up to this
        /// value with DummyProc, so raising it adds more no-op slots without further edits.
        /// </summary>
        public const int nombreMaxDeSorts = 120;
        /// <summary>
        /// Set from the card data type string in the data constructor. Any string the switch does
        /// not list gives TypeDeSort.None.
        /// </summary>
        public TypeDeSort TypeSort;
        public int Cout_De_Mana;
        public CategorieDeSort Categorie;
        /// <summary>
        /// The spell number. Numbers passed to the short constructors line up with ToutesLesSorts
        /// slots, as the object handlers show.
        /// </summary>
        public int numeroDuSort;
        /// <summary>
        /// Passed as the duration to sortsVisuelAffectes.AddEvent by IllisibleKtiqueProc and
        /// VueFloueProc, so it controls how long those visual effects stay registered.
        /// </summary>
        public int nombreDeTourActive;
        /// <summary>
        /// Effect parameters that travel with an ad hoc spell. VolProc reads carteParametre and
        /// casts it to Objet, so a spell sent to that handler must carry an object here.
        /// </summary>
        public Carte carteParametre;
        public Carte carteParametre2;
        /// <summary>
        /// Player parameters set only by the player-taking short constructors. The copy constructor
        /// carries all four parameters across.
        /// </summary>
        public Joueur joueurParametre1;
        public Joueur joueurParametre2;
        /// <summary>
        /// Shown in brackets inside Carakteristique, and used as the level that the card data
        /// assigns to this spell.
        /// </summary>
        public int NiveauSpirituel;
        /// <summary>
        /// Life cost of the spell, shown after "X/-" in Carakteristique.
        /// </summary>
        public int CoutPointDeVie;
        /// <summary>
        /// One table for the whole type, indexed by spell number. Handlers take the casting player
        /// as sender and an EventArgs subtype, so each slot fixes which argument type the caller
        /// must pass.
        /// </summary>
        static public EventHandler<EventArgs>[] ToutesLesSorts;
        //Implemention custom - events declaration pour sort

        #endregion

        #region Constructeurs

        //Init data with cardData definition
        public Sort(MyDataTypes.CardDataSort cData)
            : base(cData)
        {  
            // The card type is forced to Sort whatever the base constructor left in it.
            Type = Type_De_Carte.Sort;

            // Matching is exact and case-sensitive: "offensiveephemere" or an unknown value falls
            // to the default branch.
            switch (cData.type)
            {
                case "OFFENSIVEEPHEMERE": TypeSort = TypeDeSort.OffensifEphemere;
                    break;
                case "OFFENSIVEPERMANENT": TypeSort = TypeDeSort.OffensifPermanent;
                    break;


                case "DEFENSIVEPERMANENT": TypeSort = TypeDeSort.DefensifPermanent;
                    break;

                case "DEFENSIVEEPHEMERE": TypeSort = TypeDeSort.DefensifEphemere;
                    break;
                // None marks a spell whose data type string is not one of the four listed values.
                default :TypeSort = TypeDeSort.None;
                    break;
            }

            // Costs and turn counts come straight from card data; nothing here checks their
            // ranges.
            Cout_De_Mana = cData.manacost;
            CoutPointDeVie = cData.lifecost;
            NiveauSpirituel = cData.spiritual;
            numeroDuSort = cData.numero_sort;
            nombreDeTourActive = cData.nombre_tour_active;
            // Starts from the full mana cost, then the owner's discounts below lower it for
            // display only; Cout_De_Mana itself is never changed.
            int manaPrice = Cout_De_Mana;

            // A card built from data may have no owner yet; then the full cost is shown.
            if (joueur != null)
            {
                // With sansCoutMana set (see Obj_SansCoutMana) the shown price is 0 whatever the
                // cost.
                if (joueur.sansCoutMana) { manaPrice = 0; }
                else
                {
                    // ImputerMana is a flat discount (Obj_Draupnir sets it to 2). Example: cost 5
                    // with ImputerMana 2 shows 3.
                    manaPrice -= joueur.ImputerMana;
                    // Clamped at 0 so a discount bigger than the cost never shows a negative
                    // price: cost 1 with ImputerMana 2 gives -1, shown as 0.
                    manaPrice = manaPrice > 0 ? manaPrice : 0;
                }
            }

            // Label format "X/-life (level) - [price]". Example: life cost 2, level 3, price 3
            // gives "X/-2 (3) - [3]".
            Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [" + manaPrice + "]";

        }

        /// <summary>
        /// Rebuilds the label with the same discount rules as the data constructor. Call it after
        /// the owner, ImputerMana or sansCoutMana changes, since the label is a plain string and
        /// does not follow those values by itself.
        /// </summary>
        public override void UpdateKaracteristique()
        {
            // Same computation as in the data constructor: full cost, then owner discounts,
            // clamped at 0.
            int manaPrice = Cout_De_Mana;

            if (joueur != null)
            {
                if (joueur.sansCoutMana) { manaPrice = 0; }
                else
                {
                    manaPrice -= joueur.ImputerMana;
                    manaPrice = manaPrice > 0 ? manaPrice : 0;
                }
            }

            Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [" + manaPrice + "]";
        }

        /// <summary>
        /// Copy constructor: copies costs, number, duration and all four effect parameters from
        /// another Sort.
        /// </summary>
        public Sort(Sort carteVar)
            : base(carteVar)
        {
            // Type is forced to Sort again, like in the data constructor.
            Type = Type_De_Carte.Sort;
            TypeSort = carteVar.TypeSort;
            Cout_De_Mana = carteVar.Cout_De_Mana;
            NiveauSpirituel = carteVar.NiveauSpirituel;
            numeroDuSort = carteVar.numeroDuSort;
            nombreDeTourActive = carteVar.nombreDeTourActive;
            CoutPointDeVie = carteVar.CoutPointDeVie;
            carteParametre = carteVar.carteParametre;
            carteParametre2 = carteVar.carteParametre2;
            joueurParametre1 = carteVar.joueurParametre1;
            joueurParametre2 = carteVar.joueurParametre2;
            // This label uses the raw Cout_De_Mana with no owner discount; UpdateKaracteristique
            // must run to show the discounted price.
            Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [" + Cout_De_Mana + "]";
            // Only the reference is copied, so the copy and the source share one event manager and
            // any event added through either is seen by both.
            sortsAffectes = carteVar.sortsAffectes;//Important surtout pour les sorts de retire du jeu.
        }

        /// <summary>
        /// Ad hoc spell used to run an effect by number: zero costs, zero duration and an empty
        /// label. The base gets GameData.cardDataBase rather than data for this spell.
        /// </summary>
        public Sort(int numSort, string strVar) : base(GameData.cardDataBase)
        {
            Nom = strVar;

            // Every short constructor sets the same type and Simple category; only the parameters
            // differ.
            TypeSort = TypeDeSort.OffensifEphemere;
            Cout_De_Mana = 0;
            Categorie = CategorieDeSort.Simple;
            numeroDuSort = numSort;
            nombreDeTourActive = 0;
            CoutPointDeVie = 0;
            NiveauSpirituel = 0;
            // Empty label, since these spells are not meant to be shown with costs.
            Carakteristique = "";
        }

        /// <summary>
        /// Same as above, with one card parameter for the effect.
        /// </summary>
        public Sort(int numSort, string strVar, Carte carteParam): base(GameData.cardDataBase)
        {
            Nom = strVar;

            TypeSort = TypeDeSort.OffensifEphemere;
            Cout_De_Mana = 0;
            Categorie = CategorieDeSort.Simple;
            numeroDuSort = numSort;
            nombreDeTourActive = 0;
            CoutPointDeVie = 0;
            carteParametre = carteParam;
            NiveauSpirituel = 0;
            Carakteristique = "";
        }

        /// <summary>
        /// Two card parameters, both carried to the effect through carteParametre and
        /// carteParametre2.
        /// </summary>
        public Sort(int numSort, string strVar, Carte carteParam1, Carte carteParam2): base(GameData.cardDataBase)
        {
            Nom = strVar;

            TypeSort = TypeDeSort.OffensifEphemere;
            Cout_De_Mana = 0;
            Categorie = CategorieDeSort.Simple;
            numeroDuSort = numSort;
            nombreDeTourActive = 0;
            CoutPointDeVie = 0;
            carteParametre = carteParam1;
            carteParametre2 = carteParam2;
            NiveauSpirituel = 0;
            Carakteristique = "";
        }

        /// <summary>
        /// Two player parameters for effects that act between players.
        /// </summary>
        public Sort(int numSort, string strVar, Joueur jParam1, Joueur jParam2): base(GameData.cardDataBase)
        {
            Nom = strVar;

            TypeSort = TypeDeSort.OffensifEphemere;
            Cout_De_Mana = 0;
            Categorie = CategorieDeSort.Simple;
            numeroDuSort = numSort;
            nombreDeTourActive = 0;
            CoutPointDeVie = 0;
            joueurParametre1 = jParam1;
            joueurParametre2 = jParam2;
            NiveauSpirituel = 0;
            Carakteristique = "";
        }

        /// <summary>
        /// One player and one card; the other two parameters are set to null.
        /// </summary>
        public Sort(int numSort, string strVar, Joueur jParam1, Carte carteParam): base(GameData.cardDataBase)
        {
            Nom = strVar;

            TypeSort = TypeDeSort.OffensifEphemere;
            Cout_De_Mana = 0;
            Categorie = CategorieDeSort.Simple;
            numeroDuSort = numSort;
            nombreDeTourActive = 0;
            CoutPointDeVie = 0;
            joueurParametre1 = jParam1;
            // Explicit nulls so no stale value is read by a handler expecting only one player and
            // one card.
            joueurParametre2 = null;
            carteParametre = carteParam;
            carteParametre2 = null;
            NiveauSpirituel = 0;
            Carakteristique = "";
        }
        #endregion

        /// <summary>
        /// Runs once, before the first use of Sort, so ToutesLesSorts is ready before any handler
        /// is looked up. Slot numbers here are the spell numbers used everywhere else.
        /// </summary>
        static Sort()
        {
            // A new array holds nulls; every slot from 0 to nombreMaxDeSorts-1 is assigned below,
            // so any index in range returns a handler.
            ToutesLesSorts = new EventHandler<EventArgs>[nombreMaxDeSorts];

            // Slots 0, 33, 56 and 98 hold DummyProc, so those numbers do nothing when invoked.
            ToutesLesSorts[0] = DummyProc;
            // Slots 1 to 8 are the eight attack handlers; MetaMorphoseLevriers cancels exactly
            // these numbers.
            ToutesLesSorts[1] = PhysicalAtqCCProc;
            ToutesLesSorts[2] = SpiritualAtqCCProc;
            ToutesLesSorts[3] = PhysicalAtqCJProc;
            ToutesLesSorts[4] = PhysicalAtqJCProc;
            ToutesLesSorts[5] = SpiritualAtqJCProc;
            ToutesLesSorts[6] = PhysicalAtqJJProc;
            ToutesLesSorts[7] = SpiritualAtqJJProc;
            ToutesLesSorts[8] = SpiritualAtqCJProc;
            ToutesLesSorts[9] = IllisibleKtiqueProc;
            ToutesLesSorts[10] = VueFloueProc;
            // Slot 11 opens the call screen for a human player; slot 97 (CardPlayedIA) puts the
            // card straight on the field.
            ToutesLesSorts[11] = CardPlayed;
            ToutesLesSorts[12] = Sort_De_Priere;
            ToutesLesSorts[13] = MetaMorphoseLevriers;
            ToutesLesSorts[14] = AppelAthena;
            ToutesLesSorts[15] = AppelHero;
            ToutesLesSorts[16] = Hery1;
            ToutesLesSorts[17] = Tsindrimandry;
            ToutesLesSorts[18] = Hery2;
            ToutesLesSorts[19] = PoupeeVaudou;
            ToutesLesSorts[20] = CoffreEnchante;
            ToutesLesSorts[21] = MetaMorphoseEnHomme;
            ToutesLesSorts[22] = Fatidra;
            // Slot 23 sends a card back through UncallAlly.
            ToutesLesSorts[23] = UncallAllyProc;
            // Slots 24 to 30 each move the game loop to one phase.
            ToutesLesSorts[24] = AvantPiochePhaseProc;
            ToutesLesSorts[25] = PiochePhaseProc;
            ToutesLesSorts[26] = AvantBataillePhaseProc;
            ToutesLesSorts[27] = BataillePhaseProc;
            ToutesLesSorts[28] = ApresBataillePhaseProc;
            ToutesLesSorts[29] = FinTourPhaseProc;
            ToutesLesSorts[30] = DebutJeuPhaseProc;
            // Slots from 31 on are card effects, each looked up by its spell number.
            ToutesLesSorts[31] = Odyfitia;
            ToutesLesSorts[32] = PoudreVeriteProc;
            ToutesLesSorts[33] = DummyProc;
            ToutesLesSorts[34] = TransformationRenard;
            ToutesLesSorts[35] = Endormissement;
            ToutesLesSorts[36] = SonHarpes;
            ToutesLesSorts[37] = InvocationDemon;
            ToutesLesSorts[38] = InvocationAnge;
            ToutesLesSorts[39] = InvocationFinale;
            ToutesLesSorts[40] = InvocationUltime;
            ToutesLesSorts[41] = TransformationAnimal;
            ToutesLesSorts[42] = TransformationNain;
            ToutesLesSorts[43] = SortilegeLachete;
            ToutesLesSorts[44] = Fonoka;
            ToutesLesSorts[45] = FanaingaLavitra;
            ToutesLesSorts[46] = Varadatsaka;
            ToutesLesSorts[47] = AugmentationSpirituel;
            ToutesLesSorts[48] = DecapitationTete;
            // Slots 49 to 51 are the peek-at-deck effects that the three sibyllin book objects
            // invoke by number.
            ToutesLesSorts[49] = ConnaitreProchainCarte;
            ToutesLesSorts[50] = ConnaitreProchCarteAdv;
            ToutesLesSorts[51] = Connaitre2ProchainCarte;
            ToutesLesSorts[52] = Obj_BaguetteHermes;
            ToutesLesSorts[53] = Obj_LanceDestin;
            ToutesLesSorts[54] = Obj_SaintGraal;
            ToutesLesSorts[55] = Obj_Excalibur;
            ToutesLesSorts[56] = DummyProc;
            ToutesLesSorts[57] = Obj_EcuBande1;
            ToutesLesSorts[58] = Obj_EcuBande2;
            ToutesLesSorts[59] = Obj_EcuBande3;
            ToutesLesSorts[60] = Obj_TabletteDestine;
            ToutesLesSorts[61] = Obj_LivreHelie;
            ToutesLesSorts[62] = Obj_AnneauMorgan;
            ToutesLesSorts[63] = Obj_MenhirRegenerer;
            ToutesLesSorts[64] = Obj_MenhirRevitaliser;
            ToutesLesSorts[65] = Obj_MenhirForce;
            ToutesLesSorts[66] = Obj_MenhirSagesse;
            ToutesLesSorts[67] = Obj_AttaqueMortelle;
            ToutesLesSorts[68] = Obj_SansCoutMana;
            ToutesLesSorts[69] = Obj_AugmentationVie;
            ToutesLesSorts[70] = Obj_AugmentationMana;
            ToutesLesSorts[71] = Obj_AugmentationAtq;
            ToutesLesSorts[72] = Obj_AugmentationMana2;
            ToutesLesSorts[73] = Obj_AugmentationMana3;
            ToutesLesSorts[74] = Obj_EauDeGuerison;
            ToutesLesSorts[75] = Obj_EnleveProtection;
            ToutesLesSorts[76] = Obj_RestaureProtection;
            ToutesLesSorts[77] = Obj_LanceEnsorcele;
            ToutesLesSorts[78] = Obj_LivreSibyllin1;
            ToutesLesSorts[79] = Obj_LivreSibyllin2;
            ToutesLesSorts[80] = Obj_LivreSibyllin3;
            ToutesLesSorts[81] = Obj_TalismanMorgan;
            ToutesLesSorts[82] = Obj_ChaudronGuerison;
            // Slots 83 and 84 are the revive effects run by the healing cauldron and the destiny
            // lance objects through new Sort(83, ...) and new Sort(84, ...).
            ToutesLesSorts[83] = ChaudronGuerisonSort;
            ToutesLesSorts[84] = LanceDestinSort;
            ToutesLesSorts[85] = Obj_AugmentationV2Mana3;
            ToutesLesSorts[86] = Obj_LanceGaeBolg;
            ToutesLesSorts[87] = Obj_Gleipnir;
            ToutesLesSorts[88] = Obj_CeintureForceGrid;
            ToutesLesSorts[89] = Obj_Gungnir;
            ToutesLesSorts[90] = Obj_CorHeimdall;
            // Slot 91 is the deck-calling effect that Obj_CorHeimdall invokes by number.
            ToutesLesSorts[91] = CorHeimdall;
            ToutesLesSorts[92] = Obj_Andvarinaut;
            ToutesLesSorts[93] = Obj_Draupnir;
            // Slot 94 adds the last digit of the spell name to the caster's life.
            ToutesLesSorts[94] = Potion;
            // Slot 95 sends a card to the graveyard, subject to Rules23 for living cards.
            ToutesLesSorts[95] = CardDestroied;
            ToutesLesSorts[96] = VolProc;
            ToutesLesSorts[97] = CardPlayedIA;
            ToutesLesSorts[98] = DummyProc;
            ToutesLesSorts[99] = Obj_AttaqueMortelle2;
            ToutesLesSorts[100] = Obj_AttaqueMortelle3;
            ToutesLesSorts[101] = Obj_AttaqueMortelle4;
            ToutesLesSorts[102] = Obj_AugmentationAtq2;
            ToutesLesSorts[103] = Obj_EauDeGuerison2;
            ToutesLesSorts[104] = Obj_OnguentMorgan;
            ToutesLesSorts[105] = Obj_Mjollnir;
         

            // Fills the rest of the table with the no-op handler so no slot stays null.
            for (int numSort = 106; numSort < nombreMaxDeSorts; numSort++)
            {
                ToutesLesSorts[numSort] = DummyProc;
            }
        }

        /// <summary>
        /// The attack handlers only unpack the argument object and hand it to one of the Rules
        /// methods. e must be EventAtqArgs here or the cast throws InvalidCastException.
        /// </summary>
        private static void PhysicalAtqCCProc(object sender, EventArgs e)
        {
            Rules.Rules8(((EventAtqArgs)e).carteAttaquante, ((EventAtqArgs)e).carteDefendante);
            
        }

        private static void SpiritualAtqCCProc(object sender, EventArgs e)
        {
            Rules.Rules9(((EventAtqArgs)e).carteAttaquante, ((EventAtqArgs)e).carteDefendante);

        }

        /// <summary>
        /// Card against player: e must be EventAtqArgs2, with the card first and the player second.
        /// </summary>
        private static void SpiritualAtqCJProc(object sender, EventArgs e)
        {
            Rules.Rules21(((EventAtqArgs2)e).carte, ((EventAtqArgs2)e).joueur);

        }

        private static void PhysicalAtqCJProc(object sender, EventArgs e)
        {
            Rules.Rules15(((EventAtqArgs2)e).carte, ((EventAtqArgs2)e).joueur);
        }

        /// <summary>
        /// Player against card: same argument type as above, with the player passed first.
        /// </summary>
        private static void PhysicalAtqJCProc(object sender, EventArgs e)
        {
            Rules.Rules12(((EventAtqArgs2)e).joueur, ((EventAtqArgs2)e).carte);
        }

        private static void SpiritualAtqJCProc(object sender, EventArgs e)
        {
            Rules.Rules16(((EventAtqArgs2)e).joueur, ((EventAtqArgs2)e).carte);
        }

        /// <summary>
        /// Player against player: e must be EventAtqArgs3 with two players.
        /// </summary>
        private static void PhysicalAtqJJProc(object sender, EventArgs e)
        {
            Rules.Rules13(((EventAtqArgs3)e).joueur1, ((EventAtqArgs3)e).joueur2);
        }

        private static void SpiritualAtqJJProc(object sender, EventArgs e)
        {
            Rules.Rules17(((EventAtqArgs3)e).joueur1, ((EventAtqArgs3)e).joueur2);
        }

        /// <summary>
        /// Copies the played card as a new Demon or Ange and passes that copy to LancerAppel, using
        /// the owner's pIndex so the screen belongs to the right controller.
        /// </summary>
        private static void CardPlayed(object sender, EventArgs e)
        {
            EventArgs5 args = (EventArgs5)e;

            Carte carteAppelee = null;

            // Only Demon and Ange are copied; for any other card type carteAppelee stays null when
            // passed on.
            if (args.carte is Demon)
            {
                carteAppelee = new Demon((Demon)args.carte);
            }

            else if (args.carte is Ange)
            {
                carteAppelee = new Ange((Ange)args.carte);
            }

            // The PlayerIndex comes from the played card's owner, so args.carte.joueur must be
            // set.
            PlatformerGame.jeu.boucleDeJeu.gameplayScreen.LancerAppel(new PlayerIndexEventArgs(args.carte.joueur.pIndex), carteAppelee);
            
        }

        /// <summary>
        /// AI version of a played card: no call screen, the card enters the field directly, hidden
        /// if estCacher is set.
        /// </summary>
        private static void CardPlayedIA(object sender, EventArgs e)
        {
            EventArgs5 args = (EventArgs5)e;
            args.carte.joueur.EnterBattleField(args.carte, args.carte.estCacher);
        }

        /// <summary>
        /// No-op handler for empty spell slots and for numbers that must do nothing.
        /// </summary>
        private static void DummyProc(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sends the card in the arguments back through its owner's UncallAlly.
        /// </summary>
        private static void UncallAllyProc(object sender, EventArgs e)
        {
            EventArgs5 args = (EventArgs5)e;
            args.carte.joueur.UncallAlly(args.carte);
        }

        /// <summary>
        /// Each phase handler asks the game loop to raise a phase change to one fixed phase; the
        /// game loop does the rest.
        /// </summary>
        private static void AvantPiochePhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Avant_Pioche);
        }

        private static void PiochePhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Pioche);
        }

        private static void AvantBataillePhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Avant_Bataille);
        }

        private static void BataillePhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Bataille);
        }

        private static void ApresBataillePhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Apres_Bataille);
        }

        private static void FinTourPhaseProc(object sender, EventArgs e)
        {
            PlatformerGame.jeu.boucleDeJeu.RaiseChangerPhase(Type_Phase.Fin_De_Tour);
        }

        /// <summary>
        /// The game-start phase is set by calling ChangerPhase directly with a null sender instead
        /// of raising it.
        /// </summary>
        private static void DebutJeuPhaseProc(object sender, EventArgs e)
        {
            // A new TypePhaseEventArgs is built here because this path bypasses RaiseChangerPhase.
            PlatformerGame.jeu.boucleDeJeu.ChangerPhase(null, new TypePhaseEventArgs(Type_Phase.Debut_Jeu));
        }

        /// <summary>
        /// Sends a destroyed card to its owner's graveyard.
        /// </summary>
        private static void CardDestroied(object sender, EventArgs e)
        {
            EventArgs4 args = (EventArgs4)e;
            // For a living card, Rules23 decides: a false result leaves the card where it is.
            // Non-living cards always go to the graveyard.
            if (args.carte is Carte_Vivant && !Rules.Rules23((Carte_Vivant)args.carte))
            {
                return;
            }

            // The owner's MettreCarteDansCimetiere does the move, so args.carte.joueur must be
            // set.
            args.carte.joueur.MettreCarteDansCimetiere(args.carte);
        }

        /// <summary>
        /// Registers the masking effect on the opposing team's active player rather than applying
        /// it at once. sender must be the casting Joueur and args.carte a Sort, whose
        /// nombreDeTourActive gives the duration.
        /// </summary>
        private static void IllisibleKtiqueProc(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // A dark caster targets the light team; any other caster targets the dark team.
            if (joueur.equipe == PlatformerGame.jeu.equipeDark)
            {
                PlatformerGame.jeu.equipeLight.JoueurActif().sortsVisuelAffectes.AddEvent(IllisibleKtiqueRealProc,
                    ((Sort)args.carte).nombreDeTourActive);
            }
            else
            {
                PlatformerGame.jeu.equipeDark.JoueurActif().sortsVisuelAffectes.AddEvent(IllisibleKtiqueRealProc,
                    ((Sort)args.carte).nombreDeTourActive);
            }
        }

        /// <summary>
        /// Applied through the visual event manager: for a human team it replaces the label of
        /// every ally and every card in hand with a masked "X/X - (X) - [X]" string.
        /// </summary>
        public static void IllisibleKtiqueRealProc(object sender, EventJoueurArgs e)
        {
            Joueur joueur = e.LeJoueur;
            // Only a human team has its labels masked, since an AI player does not read them; the
            // flag below is set for both.
            if (joueur.equipe.isHuman)
            {
                if (joueur.equipe.allies.Count() > 0)
                {
                    for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                    {
                        joueur.equipe.allies.CarteAt(i).Carakteristique = "X/X - (X) - [X]";
                    }
                }

                if (joueur.main.Count() > 0)
                {
                    for (int i = 0; i < joueur.main.Count(); i++)
                    {
                        joueur.main.CarteAt(i).Carakteristique = "X/X - (X) - [X]";
                    }
                }
            }

            // Marks that a visual effect is running on this player, for both human and AI players.
            joueur.bEffetVisuelActif = true;
        }

        /// <summary>
        /// Same registration pattern as IllisibleKtiqueProc, but registers the blur effect.
        /// </summary>
        private static void VueFloueProc(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            if (joueur.equipe == PlatformerGame.jeu.equipeDark)
            {
                PlatformerGame.jeu.equipeLight.JoueurActif().sortsVisuelAffectes.AddEvent(VueFloueRealProc,
                    ((Sort)args.carte).nombreDeTourActive);
            }
            else
            {
                PlatformerGame.jeu.equipeDark.JoueurActif().sortsVisuelAffectes.AddEvent(VueFloueRealProc,
                    ((Sort)args.carte).nombreDeTourActive);
            }
        }

        /// <summary>
        /// Adds the shared blur effect to the gameplay screen for a human player and flags the
        /// player; an AI player gets only the flag.
        /// </summary>
        public static void VueFloueRealProc(object sender, EventJoueurArgs e)
        {
            Joueur joueur = e.LeJoueur;

            // The blur is screen-wide, so only a human team gets it.
            if (joueur.equipe.isHuman)
            {
                joueur.equipe.jeu.boucleDeJeu.gameplayScreen.effets.Add(PlatformerGame.effetBlur);
            }

            joueur.bEffetVisuelActif = true;
        }

        /// <summary>
        /// Prayer spell. The targets are always the dark team's allies, whichever team casts it. A
        /// human caster picks one in a popup handled by RenvoyerCard; an AI caster sends the
        /// strongest eligible dark ally to the graveyard.
        /// </summary>
        private static void Sort_De_Priere(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // Human branch: it ends in the return below, so the AI code never runs for a human
            // caster.
            if (!(joueur is JoueurIA))
            {
                // RenvoyerCard reads the spell name back from here to find the level, so this must
                // be set before the popup can call back.
                MsgBoxScreenPopUp.dataObject = args.carte.Nom;

                // With no dark ally there is nothing to choose, and a plain message box is shown
                // instead of the popup.
                if (joueur.equipe.jeu.equipeDark.allies.Count() > 0)
                {
                    // The flag is raised before the popup is shown in a network game; the same is
                    // done before every network popup in this type.
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                    {
                        PlatformerGame.isNetworkMovingMsgBox = true;
                    }

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(args.carte.Name, joueur.equipe.jeu.equipeDark.allies, RenvoyerCard);
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);

                }
                else // equipe.allies.Count()==0
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("No foe !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }

                return;

            } // if (!(joueur is JoueurIA))
            else  // cas JoueurIA
            {
                // An AI caster in a network game only raises the flag and does nothing else.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                JoueurIA IA = (JoueurIA)joueur;


                // The level is the last character of the spell name. Example: a name ending in "2"
                // gives level 2. Int32.Parse throws FormatException if that character is not a
                // digit.
                string StrTmp = args.carte.Nom;
                string StrTmp2 = StrTmp.Substring(StrTmp.Length - 1, 1);

                // A single character, so the level can only be 0 to 9.
                int niveauDeSpirit2 = Int32.Parse(StrTmp2);

                List<Carte_Vivant> carteTmp = new List<Carte_Vivant>();
                // Candidates are the living dark allies whose level is not above the spell's
                // level.
                for (int i = 0; i < PlatformerGame.jeu.equipeDark.allies.Count(); i++)
                {
                    if (PlatformerGame.jeu.equipeDark.allies.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant cTmp = (Carte_Vivant)PlatformerGame.jeu.equipeDark.allies.CarteAt(i);
                         
                        if (cTmp.NiveauSpirituel <= niveauDeSpirit2)
                        {
                            carteTmp.Add(cTmp);
                        }

                    }
                }
                
                // With no candidate nothing happens; otherwise the one with the highest physical
                // attack is taken, and on ties the first one found is kept.
                if (carteTmp.Count > 0)
                {
                    // Max search seeded with the first candidate, using a strict greater-than
                    // comparison.
                    Carte_Vivant tmpCarte = carteTmp[0];
                    foreach (Carte_Vivant var in carteTmp)
                    {
                        if (var.Point_Attaque_Physique > tmpCarte.Point_Attaque_Physique)
                        {
                            tmpCarte = var;
                        }
                    }

                    // The card leaves through the dark team's active player.
                    PlatformerGame.jeu.equipeDark.JoueurActif().MettreCarteDansCimetiere(tmpCarte);
                }
            }
        }

        /// <summary>
        /// Popup callback for Sort_De_Priere. It repeats the level check on the chosen card, since
        /// the popup lists every dark ally whatever its level.
        /// </summary>
        private static void RenvoyerCard(Carte_Vivant carteSelect)
        {
            // Reads the spell name stored by Sort_De_Priere; the last character is the level, as
            // in the AI branch.
            string StrTmp = (string)MsgBoxScreenPopUp.dataObject;
            string StrTmp2 = StrTmp.Substring(StrTmp.Length - 1, 1);

            int niveauDeSpirit2 = Int32.Parse(StrTmp2);

            Carte_Vivant mCarte = null;

            // A card above the spell's level is ignored and the callback does nothing.
            if (carteSelect.NiveauSpirituel <= niveauDeSpirit2)
            {
                mCarte = carteSelect;
            }

            if (mCarte != null)
            {
                // In a network game only notification 1 is sent with the card name; case 1 of
                // ExecuteNetworkNotification then does the graveyard move.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(1, mCarte.Nom);
                }
                else
                {
                    carteSelect.joueur.equipe.jeu.equipeDark.JoueurActif().MettreCarteDansCimetiere(mCarte);
                }
            }

        }

        /// <summary>
        /// Adds the last digit of the spell name to the caster's life. Example: a name ending in
        /// "4" adds 4. The result has no upper bound here.
        /// </summary>
        private static void Potion(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // Same last-character parsing as the prayer spell; a non-digit throws FormatException.
            string StrTmp = args.carte.Nom;
            string StrTmp2 = StrTmp.Substring(StrTmp.Length - 1, 1);

            // One digit only, so the gain is 0 to 9.
            int vAImputer = Int32.Parse(StrTmp2);

            joueur.Point_De_Vie += vAImputer;
        }

        /// <summary>
        /// Works only during the battle phase; at any other phase the spell does nothing.
        /// </summary>
        private static void MetaMorphoseLevriers(object sender, EventArgs e)
        {
            // The phase check comes first, so nothing is cancelled or flagged outside battle.
            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille) // bataille phase
            {
                Joueur joueur = (Joueur)sender;
                EventArgs4 args = (EventArgs4)e;
                // Builds the numbers 1 to 8, which are the ToutesLesSorts slots of the eight
                // attack handlers.
                int[] numSorts = new int[8];

                for (int j = 0; j < 8; j++)
                {
                    numSorts[j] = j+1;
                }

                // Asks the spell manager to cancel every pending spell with one of those numbers.
                joueur.equipe.jeu.gestionnaireSorts.AnnuleSort(numSorts);

                // Then sets AAttaquer on every ally of the active team and on its active player.
                for (int i = 0; i < PlatformerGame.jeu.boucleDeJeu.EquipeActif.allies.Count(); i++)
                {
                    PlatformerGame.jeu.boucleDeJeu.EquipeActif.allies.CarteAt(i).AAttaquer = true;
                }

                PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif().AAttaquer = true;
            }
        }

        

        /// <summary>
        /// Athena call: raises the physical attack of one ally of the caster's team by 2. A human
        /// picks the ally in a popup answered by AjouterPointCard; an AI picks its strongest living
        /// ally.
        /// </summary>
        private static void AppelAthena(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;
            if (!(joueur is JoueurIA))
            {
                if (joueur.equipe.allies.Count() > 0)
                {
                    // The network flag is raised before the popup, as with every interactive spell
                    // here.
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                    {
                        PlatformerGame.isNetworkMovingMsgBox = true;
                    }

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(args.carte.Name, joueur.equipe.allies, AjouterPointCard);
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("No ally !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
            }
            else
            {
                // An AI caster in a network game does nothing beyond raising the flag.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // Only living allies can take the bonus, so other cards are filtered out first.
                List<Carte_Vivant> carteTmp = new List<Carte_Vivant>();
                for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                {
                    if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant)
                    {
                        carteTmp.Add((Carte_Vivant)joueur.equipe.allies.CarteAt(i));
                    }
                }
                
                // Highest physical attack wins; ties keep the first ally found.
                if (carteTmp.Count > 0)
                {
                    Carte_Vivant tmpCarte = carteTmp[0];
                    foreach (Carte_Vivant var  in carteTmp)
                    {
                        if (var.Point_Attaque_Physique > tmpCarte.Point_Attaque_Physique)
                        {
                            tmpCarte = var;
                        }
                    }

                    // Added directly, not through AugmenterPointAttaque, so no clamp is applied.
                    tmpCarte.Point_Attaque_Physique += 2;
                }



            }
        }

        /// <summary>
        /// Popup callback for AppelAthena. It finds the card again by name among its owner team's
        /// allies, so a card no longer on the field is skipped.
        /// </summary>
        private static void AjouterPointCard(Carte_Vivant carteSelect)
        {
            // isPresent matches by Nom; two allies sharing a name resolve to whichever one
            // isPresent returns.
            Carte mCarte = carteSelect.joueur.equipe.allies.isPresent(carteSelect.Nom);

            if (mCarte != null)
            {
                // Network games send notification 2 with the name; case 2 of
                // ExecuteNetworkNotification adds the same +2.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(2, carteSelect.Nom);
                }
                else
                {
                    ((Carte_Vivant)mCarte).Point_Attaque_Physique += 2;
                }
            }
        }
       

        /// <summary>
        /// Gives every living ally of the caster's team +1 physical attack. No popup, so humans and
        /// AI go through the same path.
        /// </summary>
        private static void AppelHero(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;


            for (int i = 0; i < joueur.equipe.allies.Count(); i++)
            {
                Carte crtTmp = joueur.equipe.allies.CarteAt(i);
                if (crtTmp is Carte_Vivant)
                {
                    ((Carte_Vivant)crtTmp).Point_Attaque_Physique += 1;
                }
            }
        }

        /// <summary>
        /// Always hits the light team whatever the caster's team: non-hero living allies below
        /// level 2 and the light active player each lose 2 life and 2 attack.
        /// </summary>
        private static void Hery1(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;


            Carte crtTmp;
            // The target team is fixed here, not chosen from the caster.
            Equipe equipAdv = joueur.equipe.jeu.equipeLight;

            for (int i = 0; i < equipAdv.allies.Count(); i++)
            {
                crtTmp = equipAdv.allies.CarteAt(i);
                // Heroes and allies of level 2 or more are spared.
                if (crtTmp is Carte_Vivant && !((Carte_Vivant)crtTmp).isHero && ((Carte_Vivant)crtTmp).NiveauSpirituel < 2)
                {
                    ((Carte_Vivant)crtTmp).Point_De_Vie -= 2;
                    ((Carte_Vivant)crtTmp).Point_Attaque_Physique -= 2;
                }
            }

            // These subtractions are not clamped, so life and attack can drop below 0.
            equipAdv.JoueurActif().Point_De_Vie -= 2;
            equipAdv.JoueurActif().Point_Attaque_Physique -= 2;
        }

        /// <summary>
        /// Shows a human caster the top two cards of their own deck without changing it. An AI
        /// caster gets nothing.
        /// </summary>
        private static void Tsindrimandry(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            if (!(joueur is JoueurIA))
            {
                EventArgs4 args = (EventArgs4)e;

                // Slots stay null when the deck holds fewer than two cards, and the popup receives
                // those nulls.
                Carte[] cartesTmp = new Carte[2];
                cartesTmp[0] = null;
                cartesTmp[1] = null;

                if (joueur.deck.Count > 0)
                {
                    // The two pops take the top card and then the one below it.
                    cartesTmp[0] = joueur.deck.Pop();
                }

                if (joueur.deck.Count > 0)
                {
                    cartesTmp[1] = joueur.deck.Pop();
                }

                // Pushing the second card first and the top card last puts the deck back in the
                // same order.
                if (cartesTmp[1] != null)
                {
                    joueur.deck.Push(cartesTmp[1]);
                }

                if (cartesTmp[0] != null)
                {
                    joueur.deck.Push(cartesTmp[0]);
                }

                // The popup's callback is voidFunction, so choosing a card has no effect; the
                // popup only shows the cards.
                EnsembleDeCarte selectionCarte = new EnsembleDeCarte(cartesTmp);
                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Tsindrimandry", selectionCarte, voidFunction);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
        }

        /// <summary>
        /// No-op popup callback for screens that only show cards.
        /// </summary>
        public static void voidFunction(Carte_Vivant carteSelect)
        {
        }

        /// <summary>
        /// Gives every living ally of the caster's team, and the caster, +5 life and +5 physical
        /// attack, with no clamp.
        /// </summary>
        private static void Hery2(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            for (int i = 0; i < joueur.equipe.allies.Count(); i++)
            {
                if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant)
                {
                    ((Carte_Vivant)joueur.equipe.allies.CarteAt(i)).Point_De_Vie += 5;
                    ((Carte_Vivant)joueur.equipe.allies.CarteAt(i)).Point_Attaque_Physique += 5;
                }
            }

            joueur.Point_De_Vie += 5;
            joueur.Point_Attaque_Physique += 5;
        }

        /// <summary>
        /// Voodoo doll: takes one light ally over to the dark team's field. A human picks it
        /// through ChangerEquipeCard; an AI moves the strongest light ally that is neither Ange nor
        /// Dieu.
        /// </summary>
        private static void PoupeeVaudou(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // The source team is always the light team here.
            Equipe equipTmp = joueur.equipe.jeu.equipeLight;

            if (!(joueur is JoueurIA))
            {
                // The network flag is raised before the popup, as elsewhere.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Poupée vaudou", equipTmp.allies, ChangerEquipeCard);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                // An AI caster in a network game only raises the flag.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                List<Carte_Vivant> cartes = new List<Carte_Vivant>();
                Carte_Vivant tmp;

                for (int i = 0; i < equipTmp.allies.Count(); i++)
                {
                    if (equipTmp.allies.CarteAt(i) is Carte_Vivant)
                    {
                        tmp = (Carte_Vivant)equipTmp.allies.CarteAt(i);

                        // Angels and gods cannot be taken; ChangerEquipeCard applies the same rule
                        // by card type.
                        if (!(tmp is Ange) && !(tmp is Dieu))
                        {
                            cartes.Add(tmp);
                        }
                    }
                }


                // Highest physical attack among the eligible cards; ties keep the first one.
                if (cartes.Count > 0)
                {
                    Carte_Vivant tmpCarte = cartes[0];
                    foreach (Carte_Vivant var in cartes)
                    {
                        if (var.Point_Attaque_Physique > tmpCarte.Point_Attaque_Physique)
                        {
                            tmpCarte = var;
                        }
                    }

                    // Removed from the old team's allies and from the board before entering the
                    // new field, so the card is never listed on both sides.
                    tmpCarte.joueur.equipe.allies.Remove(tmpCarte);

                    tmpCarte.carte_g.EnleverDuTerrain();

                    // Enters the dark active player's field without paying any cost, visible
                    // rather than hidden.
                    PlatformerGame.jeu.equipeDark.JoueurActif().EnterBattleFieldSansCout(tmpCarte, false);

                }
            }
        }

        /// <summary>
        /// Popup callback for PoupeeVaudou. It moves the chosen card to whichever team does not own
        /// it.
        /// </summary>
        private static void ChangerEquipeCard(Carte_Vivant carteSelect)
        {
            // Checked by the Type field, so an angel or god chosen in the popup is ignored.
            if (carteSelect.Type != Type_De_Carte.Ange && carteSelect.Type != Type_De_Carte.Dieu)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(4,carteSelect.Nom);
                }
                else
                {
                    // Starts from the dark team and switches to light when the card is already
                    // dark, so the card always goes to the other side.
                    Equipe equipTmp = PlatformerGame.jeu.equipeDark;

                    if (equipTmp == carteSelect.joueur.equipe)
                    {
                        equipTmp = PlatformerGame.jeu.equipeLight;
                    }

                    // Order matters: remove from the allies, clear the board graphic, change the
                    // owner, then enter. The card is registered under its new owner only after it
                    // has left the old one.
                    carteSelect.joueur.equipe.allies.Remove(carteSelect);
                    carteSelect.carte_g.EnleverDuTerrain();
                    // The owner changes before EnterBattleFieldSansCout so the card enters under
                    // the new team's player.
                    carteSelect.joueur = equipTmp.JoueurActif();
                    equipTmp.JoueurActif().EnterBattleFieldSansCout(carteSelect, false);
                }
            }

        }

        /// <summary>
        /// Enchanted chest: sets one opposing ally's physical attack to 0. A human chooses through
        /// DiminuerAtqCard; an AI zeroes the strongest one.
        /// </summary>
        private static void CoffreEnchante(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;


            Equipe equipTmp;

            // The opposing team is whichever team the caster's team type is not.
            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                equipTmp = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                equipTmp = PlatformerGame.jeu.equipeDark;
            }

            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Coffre enchanté", equipTmp.allies, DiminuerAtqCard);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // Collects the living opposing allies; the max search below picks the highest
                // attack, and ties keep the first.
                List<Carte_Vivant> cartes = new List<Carte_Vivant>();
                for (int i = 0; i < equipTmp.allies.Count(); i++)
                {
                    if (equipTmp.allies.CarteAt(i) is Carte_Vivant)
                    {
                        cartes.Add((Carte_Vivant)equipTmp.allies.CarteAt(i));
                    }
                }

                if (cartes.Count > 0)
                {
                    Carte_Vivant tmpCarte = cartes[0];
                    foreach (Carte_Vivant var in cartes)
                    {
                        if (var.Point_Attaque_Physique > tmpCarte.Point_Attaque_Physique)
                        {
                            tmpCarte = var;
                        }
                    }

                    // Set to 0 directly, not lowered.
                    tmpCarte.Point_Attaque_Physique = 0;
                }
            }
        }

        /// <summary>
        /// Popup callback for CoffreEnchante. In a network game it sends notification 5; locally it
        /// sets the chosen card's attack to 0.
        /// </summary>
        private static void DiminuerAtqCard(Carte_Vivant carteSelect)
        {
            // Finds the card again by name among its owner team's allies; the result is cast
            // straight to Carte_Vivant.
            Carte_Vivant mCarte = (Carte_Vivant)carteSelect.joueur.equipe.allies.isPresent(carteSelect.Nom);

            // The network path sends the name only; case 5 of ExecuteNetworkNotification searches
            // both teams for it.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(5, carteSelect.Nom);
            }
            else
            {
                mCarte.Point_Attaque_Physique = 0;
            }
        }
      

        /// <summary>
        /// Metamorphosis: copies one card's attack and life onto another. A human chooses the
        /// source, then the target, in two popups; an AI copies the strongest card on the field
        /// onto its own strongest ally.
        /// </summary>
        private static void MetaMorphoseEnHomme(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // Candidate sources are the active team's allies followed by the non-active team's
            // allies, so both sides can be copied.
            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies);
            for (int i = 0; i < joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
            {
                mCards.Add(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i));
            }

            // Human branch: the first popup chooses the source card and AugmenterTemporairement
            // opens the second.
            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("METAMORPHOSE - Select the card to be copied", mCards, AugmenterTemporairement);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // AI source: the living card with the highest physical attack on either side.
                List<Carte_Vivant> cartes2 = new List<Carte_Vivant>();
                for (int i = 0; i < mCards.Count(); i++)
                {
                    if (mCards.CarteAt(i) is Carte_Vivant)
                    {
                        cartes2.Add((Carte_Vivant)mCards.CarteAt(i));
                    }
                }

                if (cartes2.Count > 0)
                {
                    Carte_Vivant cSelection = cartes2[0];

                    foreach (Carte_Vivant var in cartes2)
                    {
                        if (var.Point_Attaque_Physique > cSelection.Point_Attaque_Physique)
                        {
                            cSelection = var;
                        }
                    }

                    // The list is reused, now for the caster's own living allies.
                    cartes2.Clear();

                    // AI target: the caster's own ally with the highest physical attack.
                    for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                    {
                        if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant)
                        {
                            cartes2.Add((Carte_Vivant)joueur.equipe.allies.CarteAt(i));
                        }
                    }

                    if (cartes2.Count > 0)
                    {
                        Carte_Vivant tmp2Carte = cartes2[0];
                        foreach (Carte_Vivant var in cartes2)
                        {
                            if (var.Point_Attaque_Physique > tmp2Carte.Point_Attaque_Physique)
                            {
                                tmp2Carte = var;
                            }
                        }

                        // Copies both values. Example: a source with attack 7 and life 4 turns the
                        // target into a 7-attack, 4-life card whatever it had before.
                        tmp2Carte.Point_Attaque_Physique = cSelection.Point_Attaque_Physique;
                        tmp2Carte.Point_De_Vie = cSelection.Point_De_Vie;
                    }

                }

            }
        }

        /// <summary>
        /// First step of the human metamorphosis: stores the chosen source on the second popup and
        /// lets the player pick a target among the human team's allies.
        /// </summary>
        private static void AugmenterTemporairement(Carte_Vivant carteSelect)
        {
            // The targets are the human team's allies, whichever team cast the spell.
            EnsembleDeCarte mCards = new EnsembleDeCarte(PlatformerGame.jeu.EquipeHumain().allies);

            MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("METAMORPHOSE -  Select the targeted card", mCards, AugmenterTemporairementPart2);
            // The source travels on the popup itself, so AugmenterTemporairementPart2 receives
            // both cards as its two arguments.
            msg.tempCarteVivant = carteSelect;

            PlatformerGame.jeu.jeu_G.screenManager.AddScreen(msg, PlatformerGame.jeu.EquipeHumain().JoueurActif().pIndex);
        }

        /// <summary>
        /// Second step: copies the source's attack and life onto the chosen target, or sends both
        /// names in a network game.
        /// </summary>
        private static void AugmenterTemporairementPart2(Carte_Vivant tempCarteVivant, Carte_Vivant carteSelect)
        {
            // The target is found again by name among the human team's allies; if it has left the
            // field nothing happens.
            Carte_Vivant mCarte = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.isPresent(carteSelect.Nom);

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    // Payload "source|target": case 6 of ExecuteNetworkNotification splits it and
                    // copies in the same direction.
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(6, tempCarteVivant.Nom + "|" + carteSelect.Nom);
                }
                else
                {
                    mCarte.Point_Attaque_Physique = tempCarteVivant.Point_Attaque_Physique;
                    mCarte.Point_De_Vie = tempCarteVivant.Point_De_Vie;
                }
            }
        }


        /// <summary>
        /// Fatidra: one ally of the caster's team and the caster each gain 5 life and 5 attack. A
        /// human chooses through AugmenterFatidra; an AI chooses its weakest ally by life.
        /// </summary>
        private static void Fatidra(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // The candidates are the caster's own allies.
            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.allies);

            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Fatidrà", mCards, AugmenterFatidra);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // AI: living allies only.
                List<Carte_Vivant> cartes = new List<Carte_Vivant>();
                for (int i = 0; i < mCards.Count(); i++)
                {
                    if (mCards.CarteAt(i) is Carte_Vivant)
                    {
                        cartes.Add((Carte_Vivant)mCards.CarteAt(i));
                    }
                }

                if (cartes.Count > 0)
                {
                    Carte_Vivant tmpCarte = cartes[0];
                    foreach (Carte_Vivant var in cartes)
                    {
                        // Here the lowest life wins, not the highest attack, so the bonus goes to
                        // the ally most at risk; ties keep the first.
                        if (var.Point_De_Vie < tmpCarte.Point_De_Vie)
                        {
                            tmpCarte = var;
                        }
                    }

                    // Attack goes through AugmenterPointAttaque, so it is clamped at 0; life is
                    // added without a clamp.
                    AugmenterPointDeVie(tmpCarte, 5);
                    AugmenterPointAttaque(tmpCarte, 5);
                    joueur.Point_De_Vie += 5;
                    joueur.Point_Attaque_Physique += 5;
                }

            }
        }


        /// <summary>
        /// Popup callback for Fatidra. It gives the same +5/+5 to the chosen ally and to its owner,
        /// or sends notification 7 in a network game.
        /// </summary>
        private static void AugmenterFatidra(Carte_Vivant carteSelect)
        {
            Carte_Vivant mCarte = (Carte_Vivant)carteSelect.joueur.equipe.allies.isPresent(carteSelect.Nom);

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(7, carteSelect.Nom);
                }
                else
                {
                    AugmenterPointDeVie(mCarte, 5);
                    AugmenterPointAttaque(mCarte, 5);
                    carteSelect.joueur.Point_De_Vie += 5;
                    carteSelect.joueur.Point_Attaque_Physique += 5;
                }
            }
        }


        /// <summary>
        /// Truth powder: reveals every hidden ally of the opposing team by clearing estCacher.
        /// </summary>
        private static void PoudreVeriteProc(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;
            int count = 0;

            // Room for Rules.MaxCardAllies cards; slots left unused stay null and are skipped by
            // the second loop.
            Carte[] crtsTmp = new Carte[Rules.MaxCardAllies];
            Equipe mEquipe = null;

            // A dark caster reveals the light team; any other caster reveals the dark team.
            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                mEquipe = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                mEquipe = PlatformerGame.jeu.equipeDark;
            }

            // First pass collects the hidden cards; the second pass uncovers them.
            for (int i = 0; i < mEquipe.allies.Count(); i++)
            {
                if (mEquipe.allies.CarteAt(i).estCacher)
                {
                    crtsTmp[count] = mEquipe.allies.CarteAt(i);
                    count++;
                }
            }

            // Null slots are skipped, so the array can be larger than the number of hidden cards.
            foreach (Carte crt in crtsTmp)
            {
                if (crt != null)
                {
                    crt.estCacher = false;
                }
            }
        }

        /// <summary>
        /// Fox transformation: sets one card's life and attack to 2. A human may pick from both
        /// teams; an AI always targets the human team's strongest living ally.
        /// </summary>
        private static void TransformationRenard(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies);
            for (int i = 0; i < joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
            {
                mCards.Add(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i));
            }

            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Transformation en renard", mCards, AugmenterTransfoRenard);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // AI: max search over the human team's living allies by physical attack, seeded
                // with the first one; ties keep the first.
                Carte_Vivant cTmp = null;

                for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                {
                    if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant c2 = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                        if (cTmp == null)
                        {
                            cTmp = c2;
                        }
                        else if (cTmp.Point_Attaque_Physique < c2.Point_Attaque_Physique)
                        {
                            cTmp = c2;
                        }

                    }
                }

                if (cTmp != null)
                {
                    // Both values are set to 2, not lowered by 2.
                    FixerPointDeVie(cTmp, 2);
                    FixerPointAttaque(cTmp, 2);
                }
            }
        }

        /// <summary>
        /// Varadatsaka: lowers one card's life by 9, 11 or 15 depending on the last digit of the
        /// spell name. A human picks from both teams through VaradatsakaSort; an AI picks among the
        /// human team's allies.
        /// </summary>
        private static void Varadatsaka(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Sort carteUlt = (Sort)((EventArgs4)e).carte;

            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies);
            for (int i = 0; i < joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
            {
                mCards.Add(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i));
            }

            // With no ally on either side, a human gets a "No target" message and an AI does
            // nothing.
            if (mCards.Count() > 0)
            {
                if (!(joueur is JoueurIA))
                {
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                    {
                        PlatformerGame.isNetworkMovingMsgBox = true;
                    }

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(carteUlt.Name, mCards, VaradatsakaSort);
                    // Stored after the popup is built but before it is shown, which is still in
                    // time for VaradatsakaSort to read it.
                    MsgBoxScreenPopUp.dataObject = carteUlt.Nom;
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                    {
                        PlatformerGame.isNetworkMovingMsgBox = true;
                        return;
                    }

                    // Level from the last character of the name: 1, 2 or 3; Int32.Parse throws on
                    // a non-digit.
                    string strTmp = carteUlt.Nom;
                    string strTmp2 = strTmp.Substring(strTmp.Length - 1, 1);

                    int niveau = Int32.Parse(strTmp2);

                    int qualiteTmp = 0;

                    // Maps the level to the life loss: 1→9, 2→11, 3→15. Any other digit leaves
                    // qualiteTmp at 0.
                    switch (niveau)
                    {
                        case 1: qualiteTmp = 9;
                            break;
                        case 2: qualiteTmp = 11;
                            break;
                        case 3: qualiteTmp = 15;
                            break;
                    }

                    List<Carte_Vivant> cartes = new List<Carte_Vivant>();

                    for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                    {
                        if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                            // AI: only allies whose life is not above the loss qualify, so the
                            // blow removes all of their life. Example: level 2 (loss 11) accepts
                            // an ally with 10 life and leaves it at -1.
                            if (cTmp.Point_De_Vie <= qualiteTmp) { cartes.Add(cTmp); }
                        }
                    }

                    if (cartes.Count > 0) // c'est a dire il en a trouve une de pertinente
                    {
                        Carte_Vivant tmpCarte = cartes[0];
                        foreach (Carte_Vivant var in cartes)
                        {
                            if (tmpCarte.Point_Attaque_Physique < var.Point_Attaque_Physique)
                            {
                                tmpCarte = var;
                            }
                        }

                        // Passed negative; AugmenterPointDeVie has no clamp, so life can go below
                        // 0.
                        AugmenterPointDeVie(tmpCarte, -qualiteTmp);
                    }
                }
            }
            else if (!(joueur is JoueurIA))
            {
                MessageBoxScreenExt msg = new MessageBoxScreenExt("No target !", false, "Ok", "");
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
        }

        /// <summary>
        /// Popup callback for Varadatsaka. It applies the same level-based loss to the chosen card,
        /// found in either team.
        /// </summary>
        private static void VaradatsakaSort(Carte_Vivant selectedCarte)
        {
            // Reads the spell name that Varadatsaka stored before showing the popup.
            string strTmp = (string)MsgBoxScreenPopUp.dataObject;
            string strTmp2 = strTmp.Substring(strTmp.Length - 1, 1);

            int niveau = Int32.Parse(strTmp2);

            // Searches the dark team first, then the light team, because the popup listed both.
            Carte_Vivant mCarte = (Carte_Vivant)PlatformerGame.jeu.equipeDark.allies.isPresent(selectedCarte.Nom);
            if (mCarte == null)
            {
                mCarte = (Carte_Vivant)PlatformerGame.jeu.equipeLight.allies.isPresent(selectedCarte.Nom);
            }

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    // Payload "level|name": case 10 of ExecuteNetworkNotification reapplies the
                    // same table.
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(10,niveau.ToString() + "|" + selectedCarte.Nom);
                }
                else
                {
                    // Same loss table as the AI branch; a level other than 1 to 3 changes nothing.
                    switch (niveau)
                    {
                        case 1: AugmenterPointDeVie(mCarte, -9);
                            break;
                        case 2: AugmenterPointDeVie(mCarte, -11);
                            break;
                        case 3: AugmenterPointDeVie(mCarte, -15);
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// Gives one ally of the caster's team +3 attack through DecapitationSort, chosen in a
        /// popup by a human or by highest attack for an AI.
        /// </summary>
        private static void DecapitationTete(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Sort carteUlt = (Sort)((EventArgs4)e).carte;

            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.allies);

            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(carteUlt.Name, mCards, DecapitationSort);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // AI: max search by physical attack over living allies, seeded with the first one
                // found.
                Carte_Vivant cTmp = null;

                for (int i = 0; i < mCards.Count(); i++)
                {
                    if (mCards.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant c2 = (Carte_Vivant)mCards.CarteAt(i);
                        if (cTmp == null)
                        {
                            cTmp = c2;
                        }
                        else if (cTmp.Point_Attaque_Physique < c2.Point_Attaque_Physique)
                        {
                            cTmp = c2;
                        }

                    }
                }

                if (cTmp != null)
                {
                    // The AI path calls the same callback the popup uses. AI network games
                    // returned earlier, so the network branch inside is not reached from here.
                    DecapitationSort(cTmp);
                }
            }
        }

        /// <summary>
        /// Finds the card again among its owner team's allies, then adds 3 to its attack (clamped
        /// at 0) or sends notification 11.
        /// </summary>
        private static void DecapitationSort(Carte_Vivant selectedCarte)
        {
            Carte_Vivant mCarte = (Carte_Vivant)selectedCarte.joueur.equipe.allies.isPresent(selectedCarte.Nom);

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(11,selectedCarte.Nom);
                }
                else
                {
                    // Goes through AugmenterPointAttaque, so the clamp at 0 applies.
                    AugmenterPointAttaque(mCarte, 3);
                }
            }

        }



        /// <summary>
        /// Sets life and attack of every living opposing ally to 1.
        /// </summary>
        private static void TransformationAnimal(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Equipe eqTmp = null;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                eqTmp = PlatformerGame.jeu.equipeDark;
            }


            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    Carte_Vivant c2 = (Carte_Vivant)eqTmp.allies.CarteAt(i);
                    // Both values are set, not lowered, so strong and weak cards all end at 1/1.
                    FixerPointDeVie(c2, 1);
                    FixerPointAttaque(c2, 1);
                }
            }
        }

        /// <summary>
        /// Theft spell: destroys one object of the other team if its level is not above the spell's
        /// level. The AI takes the object from carteParametre; a local human picks from the other
        /// team's objects. Any other player, a JoueurNet, does nothing here.
        /// </summary>
        private static void VolProc(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;

            // The target team is the light team when the caster is the dark active player,
            // otherwise the dark team.
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;
            if (eqTmp.JoueurActif() == joueur)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Sort carteUlt = (Sort)((EventArgs4)e).carte;
           
            // AI: the object comes in carteParametre, so the Sort passed in must carry an Objet
            // there or the cast fails.
            if (joueur is JoueurIA)
            {
                string strTmp = carteUlt.Nom;
                // The level is the last character of the spell name, parsed as a digit.
                Objet objet = (Objet)carteUlt.carteParametre;

                string strTmp2 = strTmp.Substring(strTmp.Length - 1, 1);

                int niveau = Int32.Parse(strTmp2);

               // Each case destroys the object when its level is not above the spell's level.
               // Example: level 3 takes an object of level 2 but not one of level 4. Levels
               // outside 1 to 7 do nothing.
               switch(niveau)
               {
                   case 1 :if (objet.NiveauSpirituel <= 1)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 2: if (objet.NiveauSpirituel <= 2)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 3: if (objet.NiveauSpirituel <= 3)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 4:if (objet.NiveauSpirituel <= 4)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 5: if (objet.NiveauSpirituel <= 5)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 6: if (objet.NiveauSpirituel <= 6)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
                   case 7:if (objet.NiveauSpirituel <= 7)
                   {
                       eqTmp.JoueurActif().MettreCarteDansCimetiere(objet);
                   }
                       break;
               }

            } // IA
            else if (!(joueur is JoueurNet))
            {
                // With no object on the other side the human sees "No object !" instead of the
                // popup.
                if (eqTmp.objets.Count() > 0)
                {
                    EnsembleDeCarte Cartes = new EnsembleDeCarte(eqTmp.objets);

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(carteUlt.Name, Cartes, VolSort);
                    MsgBoxScreenPopUp.dataObject = carteUlt.Nom;
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("No object !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                
            }
        }

        /// <summary>
        /// Popup callback for VolProc. It destroys the chosen object under the same level rule,
        /// through the active player of the team that holds it.
        /// </summary>
        private static void VolSort(Objet selectedCarte)
        {
            // Looks for the object among the dark team's objects and assumes the light team owns
            // it when it is not found.
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;
            Carte crt = eqTmp.objets.isPresent(selectedCarte.Nom);
            if (crt == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Level from the last character of the spell name that VolProc stored in dataObject.
            string strTmp = (string)MsgBoxScreenPopUp.dataObject;
            string strTmp2 = strTmp.Substring(strTmp.Length - 1, 1);

            int niveau = Int32.Parse(strTmp2);

            // Payload "level|name": case 12 of ExecuteNetworkNotification redoes the search and
            // the level check. The return keeps the local change from also running.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(12, niveau.ToString() + "|" + selectedCarte.Nom);
                return;
            }

            // Same seven-level rule as the AI branch: destroyed when the object's level is at most
            // the spell's level, with 1 to 7 the only levels handled.
            switch (niveau)
            {
                case 1 :if (selectedCarte.NiveauSpirituel <= 1)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 2: if (selectedCarte.NiveauSpirituel <= 2)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 3: if (selectedCarte.NiveauSpirituel <= 3)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 4: if (selectedCarte.NiveauSpirituel <= 4)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 5: if (selectedCarte.NiveauSpirituel <= 5)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 6: if (selectedCarte.NiveauSpirituel <= 6)
                {
                    eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                }
                    break;
                case 7:
                    if (selectedCarte.NiveauSpirituel <= 7)
                    {
                        eqTmp.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
                    }
                    break;
            }
        }


        /// <summary>
        /// Halves the opposing active player's life, rounding down: 7 becomes 3.
        /// </summary>
        private static void TransformationNain(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Equipe eqTmp = null;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                eqTmp = PlatformerGame.jeu.equipeDark;
            }

            // Math.Floor on a double, so a negative life rounds further down: -3 becomes -2.
            int value = (int)Math.Floor(eqTmp.JoueurActif().Point_De_Vie / 2.0);
            eqTmp.JoueurActif().Point_De_Vie = value;
        }

        /// <summary>
        /// Takes 2 life and 1 attack from every living ally of the team that does not hold this
        /// object.
        /// </summary>
        private static void Obj_BaguetteHermes(object sender, EventArgs e)
        {
            // The object handlers pick their team from the dark team holding the named object. In
            // this form (switch when found), a dark holder targets the light team; otherwise,
            // including when nobody holds it, the dark team is targeted.
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            // Looked up by its exact card name, so renaming the card data breaks the lookup.
            Carte possess = eqTmp.objets.isPresent("Baguette d'Hermès");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    Carte_Vivant c2 = (Carte_Vivant)eqTmp.allies.CarteAt(i);
                    // Life is lowered without a clamp; attack goes through AugmenterPointAttaque
                    // and stops at 0.
                    AugmenterPointDeVie(c2, -2);
                    AugmenterPointAttaque(c2, -1);
                }
            }
        }



        /// <summary>
        /// Registers TalismanMorgan for one count on the active player of the team that does not
        /// hold the talisman.
        /// </summary>
        private static void Obj_TalismanMorgan(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Le talisman de Morgane la Fée");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // The effect runs later through the player's event manager, not now.
            eqTmp.JoueurActif().sortsAffectes.AddEvent(TalismanMorgan, 1);

        }

        /// <summary>
        /// Sets AAttaquer on every living ally of the affected player's team.
        /// </summary>
        public static void TalismanMorgan(object sender, EventJoueurArgs e)
        {
            Equipe eqTmp = e.LeJoueur.equipe;

          
            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    ((Carte_Vivant)eqTmp.allies.CarteAt(i)).AAttaquer = true;
                }
            }
        }

        /// <summary>
        /// Same team choice as the talisman: it targets the team without the object and registers
        /// LanceEnsorceleSortJoueur for one count.
        /// </summary>
        private static void Obj_Gleipnir(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Gleipnir");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Reuses the handler of the enchanted lance, so both objects have the same delayed
            // effect.
            eqTmp.JoueurActif().sortsAffectes.AddEvent(LanceEnsorceleSortJoueur, 1);

        }

        /// <summary>
        /// In this form (switch when not found) the effect goes to the holder: the dark team if it
        /// holds the object, otherwise the light team. The holder's active player gets ten times
        /// its physical attack.
        /// </summary>
        private static void Obj_CeintureForceGrid(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Ceinture de force de Grid");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur eqJTmp = eqTmp.JoueurActif();
            // Multiplied, not added: attack 3 becomes 30, and attack 0 stays 0.
            eqJTmp.Point_Attaque_Physique = eqJTmp.Point_Attaque_Physique * 10;
        }

        /// <summary>
        /// Same as the Grid belt: the holder's active player gets ten times its attack.
        /// </summary>
        private static void Obj_Mjollnir(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Mjollnir");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur eqJTmp = eqTmp.JoueurActif();
            eqJTmp.Point_Attaque_Physique = eqJTmp.Point_Attaque_Physique * 10;
        }

        /// <summary>
        /// Halves, rounding up, the life of the active player of the team that does not hold the
        /// spear: 7 becomes 4.
        /// </summary>
        private static void Obj_Gungnir(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Gungnir");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Math.Ceiling, so a life of 1 stays 1.
            eqTmp.JoueurActif().Point_De_Vie = (int)Math.Ceiling(eqTmp.JoueurActif().Point_De_Vie / 2.0);
        }

        /// <summary>
        /// Sets the holder's active player's attack to the base attack of its player type plus 10,
        /// replacing any earlier bonus.
        /// </summary>
        private static void Obj_Excalibur(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Excalibur");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // The player's Type, cast to int, indexes GameData.combattantAttaquePhysique, so each
            // type needs an entry there.
            eqTmp.JoueurActif().Point_Attaque_Physique = GameData.combattantAttaquePhysique[(int)eqTmp.JoueurActif().Type] + 10;
        }

        /// <summary>
        /// Restores the holder's active player to the maximum life for its spiritual level.
        /// </summary>
        private static void Obj_SaintGraal(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Saint Graal");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Niveau_Spirituel indexes PointVieMaxLevel, so it must stay within that table.
            eqTmp.JoueurActif().Point_De_Vie = GameData.PointVieMaxLevel[eqTmp.JoueurActif().Niveau_Spirituel];
        }

        /// <summary>
        /// Same full heal as the grail, looked up under its own object name.
        /// </summary>
        private static void Obj_OnguentMorgan(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("L'onguent de Morgane la Fée");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_De_Vie = GameData.PointVieMaxLevel[eqTmp.JoueurActif().Niveau_Spirituel];
        }

        /// <summary>
        /// Doubles the holder's active player's mana.
        /// </summary>
        private static void Obj_MenhirRegenerer(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Menhir de regénération");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().PointMana = eqTmp.JoueurActif().PointMana * 2;
        }

        /// <summary>
        /// Doubles the holder's active player's life; a life of 0 or less stays at or below 0.
        /// </summary>
        private static void Obj_MenhirRevitaliser(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Menhir de revitalisation");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_De_Vie = eqTmp.JoueurActif().Point_De_Vie * 2;
        }

        /// <summary>
        /// Doubles the holder's active player's physical attack.
        /// </summary>
        private static void Obj_MenhirForce(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Menhir de force");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_Attaque_Physique = eqTmp.JoueurActif().Point_Attaque_Physique * 2;
        }

        /// <summary>
        /// Raises the holder's active player's spiritual level by one, which also changes the
        /// PointVieMaxLevel entry used by the heals.
        /// </summary>
        private static void Obj_MenhirSagesse(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Menhir de sagesse");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Niveau_Spirituel = eqTmp.JoueurActif().Niveau_Spirituel+1;
        }

        /// <summary>
        /// The four mortal attack objects differ only in the name looked up; each sets mortalAttack
        /// on the holder's active player.
        /// </summary>
        private static void Obj_AttaqueMortelle(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Lance de Lug");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().mortalAttack = true;
        }

        /// <summary>
        /// Same as the first mortal attack object, under another name.
        /// </summary>
        private static void Obj_AttaqueMortelle2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Epée Marmadoise");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().mortalAttack = true;
        }

        /// <summary>
        /// Same as the first mortal attack object, under another name.
        /// </summary>
        private static void Obj_AttaqueMortelle3(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Disque flamboyant");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().mortalAttack = true;
        }

        /// <summary>
        /// Same as the first mortal attack object, under another name.
        /// </summary>
        private static void Obj_AttaqueMortelle4(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("L'épée de Gwrnach le Géant");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().mortalAttack = true;
        }

        /// <summary>
        /// Registers LanceEnsorceleSortJoueur for one count on the active player of the team that
        /// does not hold the lance.
        /// </summary>
        private static void Obj_LanceEnsorcele(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("La lance ensorcelée de Rigomer");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Delayed: the flag is set when the event manager runs the handler, not now.
            eqTmp.JoueurActif().sortsAffectes.AddEvent(LanceEnsorceleSortJoueur, 1);
        }

        /// <summary>
        /// Sets AAttaquer on the affected player.
        /// </summary>
        public static void LanceEnsorceleSortJoueur(object sender, EventJoueurArgs e)
        {
            Joueur joueurTmp = e.LeJoueur;

            joueurTmp.AAttaquer = true;
        }

        /// <summary>
        /// Each sibyllin book object casts a new spell through the holder's active player: #1 uses
        /// number 49 (peek at own next card), #2 number 50 (peek at the opponent's), #3 number 51
        /// (peek at own next two).
        /// </summary>
        private static void Obj_LivreSibyllin1(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Livre sibyllin #1");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // The name given to the new Sort is only a label; the number picks the effect.
            eqTmp.JoueurActif().InvoquerSortSC2(new Sort(49, "Livre sibyllin #1"));
        }

        /// <summary>
        /// Book #2: spell number 50, ConnaitreProchCarteAdv.
        /// </summary>
        private static void Obj_LivreSibyllin2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Livre sibyllin #2");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().InvoquerSortSC2(new Sort(50, "Livre sibyllin #2"));
        }

        /// <summary>
        /// Book #3: spell number 51, Connaitre2ProchainCarte.
        /// </summary>
        private static void Obj_LivreSibyllin3(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Livre sibyllin #3");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().InvoquerSortSC2(new Sort(51, "Livre sibyllin #3"));
        }

        /// <summary>
        /// Casts spell number 91, the CorHeimdall handler, through the holder's active player.
        /// </summary>
        private static void Obj_CorHeimdall(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Cor d'Heimdall");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // CorHeimdall picks its player from the active team, not from this holder.
            eqTmp.JoueurActif().InvoquerSortSC2(new Sort(91, "Cor d'Heimdall"));
        }
        /// <summary>
        /// The holder's active player gains 10 attack and loses 5 life, with no clamp.
        /// </summary>
        private static void Obj_Andvarinaut(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Andvarinaut");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur j = eqTmp.JoueurActif();
            j.Point_Attaque_Physique = j.Point_Attaque_Physique + 10;
            j.Point_De_Vie = j.Point_De_Vie - 5;
        }

        /// <summary>
        /// Sets a flat mana discount of 2 on the holder's active player; Carakteristique and the
        /// card-entry costs in cases 27 and 28 subtract it.
        /// </summary>
        private static void Obj_Draupnir(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Draupnir");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // Assigned, not added, so holding two such effects still gives 2.
            eqTmp.JoueurActif().ImputerMana = 2;
        }

        /// <summary>
        /// Lets a human active player call a card from their deck; only a NORDIQUE Dieu is accepted
        /// in CorHeimdallProc. An AI player does nothing.
        /// </summary>
        private static void CorHeimdall(object sender, EventArgs e)
        {
            // The player is the active team's active player, not the sender.
            Joueur j = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
            if (!(j is JoueurIA))
            {
                if (j.deck.Count > 0)
                {
                    // ToArray lists the deck from top to bottom.
                    Carte[] cartes = j.deck.ToArray();

                    EnsembleDeCarte select = new EnsembleDeCarte(cartes);

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Calling", select, CorHeimdallProc);
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }
                else
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("The deck is empty", false, "Ok", "");
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }

            }
        }

        /// <summary>
        /// Puts the chosen card on the field for the active player and removes every deck card with
        /// the same name, or sends notification 13 in a network game.
        /// </summary>
        private static void CorHeimdallProc(Carte_Vivant selectedCarte)
        {
            Carte_Vivant c2Vivant = null;

            // Any card that is not a Dieu of the NORDIQUE mythology leaves c2Vivant null and the
            // callback does nothing.
            if (selectedCarte is Dieu && ((Dieu)selectedCarte).Mythologie == Type_Mythologie.NORDIQUE) { c2Vivant = selectedCarte; }

            if (c2Vivant != null)
            {
                // The owner is set before the network payload is built, since the team name sent
                // comes from that owner.
                c2Vivant.joueur = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();

                // Payload "team|name": case 13 of ExecuteNetworkNotification searches that team's
                // deck.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    if (c2Vivant.joueur.equipe.Type == Type_Equipe.Dark)
                    {
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(13,"Dark" + "|" + selectedCarte.Nom);
                    }
                    else
                    {
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(13, "Light" + "|" + selectedCarte.Nom);
                    }
                    
                }
                else
                {
                    // Placed through PoserSurTerrainCarteSC first, then the deck is rebuilt
                    // without it.
                    c2Vivant.joueur.PoserSurTerrainCarteSC(c2Vivant);

                    // Rebuild keeping the order: the array lists top to bottom, pushing it
                    // reverses it into deckTmp, and popping deckTmp back reverses it again.
                    // Example: top A, B, C with B removed ends as top A, C.
                    Carte[] cartes = c2Vivant.joueur.deck.ToArray();
                    Stack<Carte> deckTmp = new Stack<Carte>();

                    foreach (Carte crt in cartes)
                    {
                        if (crt.Nom != c2Vivant.Nom)
                        {
                            deckTmp.Push(crt);
                        }
                    }

                    // Every card sharing the name is dropped, not only one copy.
                    c2Vivant.joueur.deck.Clear();

                    while (deckTmp.Count > 0)
                    {
                        c2Vivant.joueur.deck.Push(deckTmp.Pop());
                    }
                }
            }
        }

        /// <summary>
        /// Registers CroixSortJoueur for one count on the active player of the team holding the
        /// cross (or light when no dark holder exists).
        /// </summary>
        private static void Obj_Croix(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("La croix");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().sortsAffectes.AddEvent(CroixSortJoueur, 1);
        }

        /// <summary>
        /// Sets estDesactiver on the affected player when the event manager runs it.
        /// </summary>
        public static void CroixSortJoueur(object sender, EventJoueurArgs e)
        {
            Joueur joueurTmp = e.LeJoueur;

            joueurTmp.estDesactiver = true;
        }

        /// <summary>
        /// Casts spell number 83, ChaudronGuerisonSort, through the holder's active player.
        /// </summary>
        private static void Obj_ChaudronGuerison(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Chaudron de guérison");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // The revive runs on the active team's active player, as ChaudronGuerisonSort looks it
            // up itself.
            eqTmp.JoueurActif().InvoquerSortSC2(new Sort(83, "Chaudron de guérison"));
        }

        /// <summary>
        /// Revives one card from the active player's team graveyard: a human picks through
        /// RevenirVie, an AI takes its strongest living card there.
        /// </summary>
        private static void ChaudronGuerisonSort(object sender, EventArgs e)
        {
            // The player is the active team's active player, not the sender.
            Joueur j = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
            if (!(j is JoueurIA))
            {
                if (j.equipe.Cimetiere.Count() > 0)
                {

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Chaudron de guérison", j.equipe.Cimetiere, RevenirVie);
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }
                else
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("No ally to reborn !", false, "Ok", "");
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }
            }
            else
            {
                // An AI player in a network game does nothing; no flag is raised here.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    return;
                }

                JoueurIA IA = (JoueurIA)j;

                if (IA.equipe.Cimetiere.Count() > 0)
                {
                    // Max search by physical attack over living cards in the graveyard, seeded
                    // with the first found.
                    Carte_Vivant cTmp = null;

                    for (int i = 0; i < IA.equipe.Cimetiere.Count(); i++)
                    {
                        if (IA.equipe.Cimetiere.CarteAt(i) is Carte_Vivant)
                        {
                            Carte_Vivant cTmp2 = (Carte_Vivant)IA.equipe.Cimetiere.CarteAt(i);
                            if (cTmp == null)
                            {
                                cTmp = cTmp2;
                            }
                            else if (cTmp.Point_Attaque_Physique < cTmp2.Point_Attaque_Physique)
                            {
                                cTmp = cTmp2;
                            }

                        }
                    }

                    if (cTmp != null)
                    {
                        // Removed from the graveyard before it is placed, so it is not listed in
                        // both.
                        IA.equipe.Cimetiere.Remove(cTmp);
                        IA.PoserSurTerrainCarteSC(cTmp);
                    }
                }
            }
        }

        /// <summary>
        /// Sets sansCoutMana on the holder's active player, which makes shown spell prices and the
        /// card-entry mana charge in cases 27 and 28 zero.
        /// </summary>
        private static void Obj_SansCoutMana(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Le chaudron inépuisable de Diwrnach le Gaël");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            // The flag is only set here; nothing in this type clears it.
            eqTmp.JoueurActif().sansCoutMana = true;
        }

        /// <summary>
        /// Heals the holder's active player to the maximum life for its spiritual level.
        /// </summary>
        private static void Obj_EauDeGuerison(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Eau de guérison");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur jTmp = eqTmp.JoueurActif();
            jTmp.Point_De_Vie = GameData.PointVieMaxLevel[jTmp.Niveau_Spirituel];
        }

        /// <summary>
        /// Same full heal as the healing water, under another object name.
        /// </summary>
        private static void Obj_EauDeGuerison2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Fruits magiques de la forêt de Behforêt");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur jTmp = eqTmp.JoueurActif();
            jTmp.Point_De_Vie = GameData.PointVieMaxLevel[jTmp.Niveau_Spirituel];
        }

        /// <summary>
        /// The holder's active player gains 1 life.
        /// </summary>
        private static void Obj_AugmentationVie(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Talisman de richesse #1");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_De_Vie = eqTmp.JoueurActif().Point_De_Vie + 1;
        }

        /// <summary>
        /// The holder's active player gains 1 mana.
        /// </summary>
        private static void Obj_AugmentationMana(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Talisman de richesse #2");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().PointMana = eqTmp.JoueurActif().PointMana + 1;
        }

        /// <summary>
        /// The holder's active player gains 1 physical attack.
        /// </summary>
        private static void Obj_AugmentationAtq(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Talisman de guerre");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_Attaque_Physique = eqTmp.JoueurActif().Point_Attaque_Physique + 1;
        }

        /// <summary>
        /// Same +1 attack as the war talisman, under another object name.
        /// </summary>
        private static void Obj_AugmentationAtq2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("La défense du sanglier Ysgithyr Penbeidd");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_Attaque_Physique = eqTmp.JoueurActif().Point_Attaque_Physique + 1;
        }

        /// <summary>
        /// The holder's active player gains 2 mana.
        /// </summary>
        private static void Obj_AugmentationMana2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Le bassin de Diwrnach le Gaël");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().PointMana = eqTmp.JoueurActif().PointMana + 2;
        }
  
        /// <summary>
        /// The holder's active player gains 3 mana.
        /// </summary>
        private static void Obj_AugmentationMana3(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("La corbeille de Gwyddno Garanhir");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().PointMana = eqTmp.JoueurActif().PointMana + 3;
        }

        /// <summary>
        /// Same +3 mana as the basket, under another object name.
        /// </summary>
        private static void Obj_AugmentationV2Mana3(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Chaudron de la connaissance");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().PointMana = eqTmp.JoueurActif().PointMana + 3;
        }

        /// <summary>
        /// The holder's active player gains 6 physical attack.
        /// </summary>
        private static void Obj_LanceGaeBolg(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Lance Gae-Bolg");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().Point_Attaque_Physique = eqTmp.JoueurActif().Point_Attaque_Physique + 6;
        }

        /// <summary>
        /// Clears ProtectionSpirituelle on the active player of the team that does not hold the
        /// object.
        /// </summary>
        private static void Obj_EnleveProtection(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Andriampanito");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().ProtectionSpirituelle = false;
        }

        /// <summary>
        /// Sets ProtectionSpirituelle back on the holder's active player.
        /// </summary>
        private static void Obj_RestaureProtection(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Amulette de protection");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().ProtectionSpirituelle = true;
        }

        /// <summary>
        /// Shield with one band: a player at 0 life or less is brought back to 1; otherwise the
        /// player is healed to full.
        /// </summary>
        private static void Obj_EcuBande1(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Ecu à bande unique");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur jTmp = eqTmp.JoueurActif();

            // The check is on 0 or less, so this covers a player who has just dropped out of life.
            if (jTmp.Point_De_Vie <= 0)
            {
                jTmp.Point_De_Vie = 1;
            }
            else
            {
                jTmp.Point_De_Vie = GameData.PointVieMaxLevel[jTmp.Niveau_Spirituel];
            }
        }

        /// <summary>
        /// Two bands: back to 2 life when at 0 or less; otherwise a full heal and attack set to
        /// twice the base for its type.
        /// </summary>
        private static void Obj_EcuBande2(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Ecu à deux bandes");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur jTmp = eqTmp.JoueurActif();

            if (jTmp.Point_De_Vie <= 0)
            {
                jTmp.Point_De_Vie = 2;
            }
            else
            {
                jTmp.Point_De_Vie = GameData.PointVieMaxLevel[jTmp.Niveau_Spirituel];
                // Set from the type's base value, not from the current attack. Example: base 3
                // gives 6 whatever bonuses came before.
                jTmp.Point_Attaque_Physique = GameData.combattantAttaquePhysique[(int)jTmp.Type] * 2;
            }
        }

        /// <summary>
        /// Three bands: back to 3 life, or a full heal with attack set to three times the base for
        /// the type.
        /// </summary>
        private static void Obj_EcuBande3(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Ecu à trois bandes");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            Joueur jTmp = eqTmp.JoueurActif();

            if (jTmp.Point_De_Vie <= 0)
            {
                jTmp.Point_De_Vie = 3;
            }
            else
            {
                jTmp.Point_De_Vie = GameData.PointVieMaxLevel[jTmp.Niveau_Spirituel];
                jTmp.Point_Attaque_Physique = GameData.combattantAttaquePhysique[(int)jTmp.Type] * 3;
            }
        }

        /// <summary>
        /// Registers TabletteDestine for one count on the active player of the team that does not
        /// hold the tablet.
        /// </summary>
        static private void Obj_TabletteDestine(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Tablette de la destinée");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().sortsAffectes.AddEvent(TabletteDestine, 1);
        }

        /// <summary>
        /// Sends every ally of the affected player's team to the graveyard, living or not.
        /// </summary>
        public static void TabletteDestine(object sender, EventJoueurArgs e)
        {
            Joueur joueurTmp = e.LeJoueur;
            // Collects all allies first and sends them in a second pass, so the index loop reads
            // the allies before any of them is moved.
            List<Carte> alliesTmp = new List<Carte>();

            for (int i = 0; i < joueurTmp.equipe.allies.Count(); i++)
            {
                alliesTmp.Add(joueurTmp.equipe.allies.CarteAt(i));
            }

            // Each card goes through the affected player's MettreCarteDansCimetiere.
            foreach (Carte crt in alliesTmp)
            {
                joueurTmp.MettreCarteDansCimetiere(crt);
            }
        }

        /// <summary>
        /// Registers LivreHelie for one count on the active player of the team that does not hold
        /// the book.
        /// </summary>
        static private void Obj_LivreHelie(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Le livre du maitre Hélie");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().sortsAffectes.AddEvent(LivreHelie, 1);
        }

        /// <summary>
        /// Clears estCacher on every ally of the affected player's team, showing all hidden cards.
        /// </summary>
        public static void LivreHelie(object sender, EventJoueurArgs e)
        {
            Equipe eqTmp = e.LeJoueur.equipe;

            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                eqTmp.allies.CarteAt(i).estCacher = false;
            }
        }

        /// <summary>
        /// Registers CantAttack for one count on the active player of the team that does not hold
        /// the ring.
        /// </summary>
        static private void Obj_AnneauMorgan(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;

            Carte possess = eqTmp.objets.isPresent("Anneau de sommeil de Morgan");
            if (possess != null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().sortsAffectes.AddEvent(CantAttack, 1);
        }

        /// <summary>
        /// Sets AAttaquer on the affected player when the event manager runs it.
        /// </summary>
        public static void CantAttack(object sender, EventJoueurArgs e)
        {
            Joueur joueurTmp = e.LeJoueur;

            joueurTmp.AAttaquer = true;
        }

        /// <summary>
        /// The caster's spiritual level goes up by one.
        /// </summary>
        private static void AugmentationSpirituel(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;

            joueur.Niveau_Spirituel += 1;
        }

        /// <summary>
        /// Sleep enchantment: sets one card's attack to 0. A human may pick from both teams through
        /// FixerEndormissement; an AI zeroes the human team's strongest living ally.
        /// </summary>
        private static void Endormissement(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            // Starts from the active team's allies; only the human branch adds the non-active
            // team's allies.
            EnsembleDeCarte mCards = new EnsembleDeCarte(joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies);
            int i;

            if (!(joueur is JoueurIA))
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                }

                // Adds the other side so a human can target either team.
                for (i = 0; i < joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
                {
                    mCards.Add(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i));
                }

                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Enchantement d'endormissement", mCards, FixerEndormissement);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.isNetworkMovingMsgBox = true;
                    return;
                }

                // AI: max search by physical attack over the human team's living allies, seeded
                // with the first one.
                Carte_Vivant cTmp = null;

                for (i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                {
                    if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant c2 = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                        if (cTmp == null)
                        {
                            cTmp = c2;
                        }
                        else if (cTmp.Point_Attaque_Physique < c2.Point_Attaque_Physique)
                        {
                            cTmp = c2;
                        }
                    }
                }

                if (cTmp != null)
                {
                    // Set to 0 directly, not lowered.
                    FixerPointAttaque(cTmp, 0);
                }
            }
        }

        /// <summary>
        /// Shows a human active player the top card of their own deck without drawing it. An AI
        /// player gets nothing.
        /// </summary>
        private static void ConnaitreProchainCarte(object sender, EventArgs e)
        {
            Joueur joueur = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
            if (!(joueur is JoueurIA))
            {
                EventArgs4 args = (EventArgs4)e;

                Carte[] cartesTmp = new Carte[1];
                if (joueur.deck.Count > 0)
                {
                    // Peek leaves the deck unchanged.
                    cartesTmp[0] = joueur.deck.Peek();
                    if (cartesTmp[0] != null)
                    {
                        EnsembleDeCarte selectionCarte = new EnsembleDeCarte(cartesTmp);
                        MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(args.carte.Name, selectionCarte, voidFunction);
                        joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                        return;
                    }
                    // Reached only if the deck's top entry is null; the message is the same as for
                    // an empty deck.
                    MessageBoxScreenExt msg3 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg3, joueur.pIndex);
                    return;
                }

                MessageBoxScreenExt msg2 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg2, joueur.pIndex);
            }
        }

        /// <summary>
        /// Shows a human active player the top two cards of their own deck, leaving the deck in the
        /// same order.
        /// </summary>
        private static void Connaitre2ProchainCarte(object sender, EventArgs e)
        {
            Joueur joueur = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
            if (!(joueur is JoueurIA))
            {
                EventArgs4 args = (EventArgs4)e;

                Carte[] cartesTmp = new Carte[2];
                if (joueur.deck.Count > 0)
                {
                    // The top card is popped to reach the second one, then pushed back below.
                    cartesTmp[0] = joueur.deck.Pop();

                    if (joueur.deck.Count > 0)
                    {
                        cartesTmp[1] = joueur.deck.Peek();
                    }
                    else
                    {
                        cartesTmp[1] = null;
                    }

                    if (cartesTmp[0] != null)
                    {
                        // Pushed back before the popup opens, so the deck is whole again before
                        // the player sees the cards.
                        joueur.deck.Push(cartesTmp[0]);
                        EnsembleDeCarte selectionCarte = new EnsembleDeCarte(cartesTmp);
                        MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(args.carte.Name, selectionCarte, voidFunction);
                        joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                        return;
                    }
                    MessageBoxScreenExt msg3 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg3, joueur.pIndex);
                    return;
                }

                MessageBoxScreenExt msg2 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg2, joueur.pIndex);
            }
        }

        /// <summary>
        /// Shows a human active player the top card of the opposing team's active player's deck.
        /// </summary>
        private static void ConnaitreProchCarteAdv(object sender, EventArgs e)
        {
            Joueur joueur = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
            if (!(joueur is JoueurIA))
            {
                EventArgs4 args = (EventArgs4)e;

                Carte[] cartesTmp = new Carte[1];

                Equipe eqTmp;

                // A dark player looks at the light deck; any other player looks at the dark deck.
                if (joueur.equipe.Type == Type_Equipe.Dark)
                {
                    eqTmp = PlatformerGame.jeu.equipeLight;
                }
                else
                {
                    eqTmp = PlatformerGame.jeu.equipeDark;
                }

                if (eqTmp.JoueurActif().deck.Count > 0)
                {
                    cartesTmp[0] = eqTmp.JoueurActif().deck.Peek();
                    if (cartesTmp[0] != null)
                    {
                        EnsembleDeCarte selectionCarte = new EnsembleDeCarte(cartesTmp);
                        MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(args.carte.Name, selectionCarte, voidFunction);
                        joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);

                        return;
                    }

                    MessageBoxScreenExt msg3 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg3, joueur.pIndex);

                    return;
                }

                MessageBoxScreenExt msg2 = new MessageBoxScreenExt("The deck is empty !", false, "Ok", "");
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg2, joueur.pIndex);
            }
        }

        /// <summary>
        /// Popup callback for TransformationRenard. It finds the card in the active team, then in
        /// the other one, and sets its life and attack to 2, or sends notification 9.
        /// </summary>
        private static void AugmenterTransfoRenard(Carte_Vivant selectedCarte)
        {
            // Searched by name, so a card that left the field in the meantime is skipped.
            Carte_Vivant mCarte = (Carte_Vivant)selectedCarte.joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies.isPresent(selectedCarte.Nom);
            if (mCarte == null)
            {
                mCarte = (Carte_Vivant)selectedCarte.joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.isPresent(selectedCarte.Nom);
            }

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(9, selectedCarte.Nom);
                }
                else
                {
                    FixerPointDeVie(mCarte, 2);
                    FixerPointAttaque(mCarte, 2);
                }
            }
        }

        /// <summary>
        /// Popup callback for Endormissement. It finds the card on either side and sets its attack
        /// to 0, or sends notification 29 with its team.
        /// </summary>
        private static void FixerEndormissement(Carte_Vivant selectedCarte)
        {
            Carte_Vivant mCarte = (Carte_Vivant)selectedCarte.joueur.equipe.jeu.boucleDeJeu.EquipeActif.allies.isPresent(selectedCarte.Nom);
            if (mCarte == null)
            {
                mCarte = (Carte_Vivant)selectedCarte.joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.allies.isPresent(selectedCarte.Nom);
            }

            if (mCarte != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    // The team name goes in the payload because case 29 of
                    // ExecuteNetworkNotification only searches that team's allies.
                    if (selectedCarte.joueur.equipe.Type == Type_Equipe.Dark)
                    {
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(29,"Dark" + "|" + mCarte.Nom);
                    }
                    else
                    {
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(29, "Light" + "|" + mCarte.Nom);
                    }
                }
                else
                {
                    FixerPointAttaque(mCarte, 0);
                }
            }
        }

        /// <summary>
        /// Sets the attack of every living opposing ally to 0.
        /// </summary>
        private static void SonHarpes(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            Equipe eqTmp;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                eqTmp = joueur.equipe.jeu.equipeLight;
            }
            else
            {
                eqTmp = joueur.equipe.jeu.equipeDark;
            }

            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    FixerPointAttaque((Carte_Vivant)eqTmp.allies.CarteAt(i), 0);
                }
            }
        }

        /// <summary>
        /// Halves the attack of every living opposing ally, rounding up.
        /// </summary>
        private static void SortilegeLachete(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            Equipe eqTmp;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                eqTmp = joueur.equipe.jeu.equipeLight;
            }
            else
            {
                eqTmp = joueur.equipe.jeu.equipeDark;
            }

            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    Carte_Vivant cTmp = (Carte_Vivant)eqTmp.allies.CarteAt(i);
                    // Rounding up: 5 becomes 3, 1 stays 1, 0 stays 0.
                    int arrodi = (Int32)Math.Ceiling(((double)cTmp.Point_Attaque_Physique) / 2);
                    FixerPointAttaque(cTmp, arrodi);
                }
            }
        }

        /// <summary>
        /// Lowers the attack of every living opposing ally by 2, stopping at 0 through
        /// AugmenterPointAttaque.
        /// </summary>
        private static void Fonoka(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            EventArgs4 args = (EventArgs4)e;

            Equipe eqTmp;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                eqTmp = joueur.equipe.jeu.equipeLight;
            }
            else
            {
                eqTmp = joueur.equipe.jeu.equipeDark;
            }

            for (int i = 0; i < eqTmp.allies.Count(); i++)
            {
                if (eqTmp.allies.CarteAt(i) is Carte_Vivant)
                {
                    Carte_Vivant cTmp = (Carte_Vivant)eqTmp.allies.CarteAt(i);
                    AugmenterPointAttaque(cTmp, -2);
                }
            }
        }

        /// <summary>
        /// Demon summon, for a dark caster only; a light caster gets nothing. A human picks an
        /// inactive demon in a popup; an AI picks the strongest one it can afford. Either way the
        /// demon is set to leave the field through QuitterTerrainEventProc.
        /// </summary>
        static private void InvocationDemon(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Sort carteUlt = (Sort)((EventArgs4)e).carte;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                // The candidates are demons from gameData.cartesDemons whose active flag is off.
                EnsembleDeCarte selectionCarte = new EnsembleDeCarte(joueur);
                foreach (Carte crt in joueur.equipe.jeu.gameData.cartesDemons)
                {
                    Demon carteTmp = (Demon)crt;
                    if (!carteTmp.active)
                    {
                        selectionCarte.Add(crt);
                    }
                }
                // InvoquerDemon reads the spell name from dataObject to learn the level, so it is
                // set right after the popup is built.
                if (!(joueur is JoueurIA))
                {
                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(carteUlt.Name, selectionCarte, InvoquerDemon);
                    MsgBoxScreenPopUp.dataObject = carteUlt.Nom;
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    // An AI caster in a network game does nothing.
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                    {
                        // Sums the physical attack of every living human ally.
                        int pAIngeAdv = 0;
                        for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                        {
                            if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                            {
                                Carte_Vivant erediasCarte = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                                pAIngeAdv += erediasCarte.Point_Attaque_Physique;
                            }
                        }

                        // The life the AI would keep after the human player and all human allies
                        // strike once. Example: 20 life against allies of 5 and 3 and a player of
                        // 4 leaves 8.
                        int milaDiasa = joueur.Point_De_Vie - (PlatformerGame.jeu.EquipeHumain().JoueurActif().Point_Attaque_Physique + pAIngeAdv);

                        // When that value is 0 or less, the full life is used as the limit
                        // instead. Example: 20 life against a total of 25 gives -5, so the limit
                        // becomes 20.
                        milaDiasa = milaDiasa > 0 ? milaDiasa : joueur.Point_De_Vie;
                        Carte_Vivant cSelect = null;
                        for (int i = 0; i < selectionCarte.Count(); i++)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)selectionCarte.CarteAt(i);
                            // A demon qualifies when its level is within the AI's level, its mana
                            // cost within the AI's mana, and its life cost strictly below that
                            // limit. With a limit of 8, a life cost of 7 passes and 8 does not.
                            if (cTmp.NiveauSpirituel <= joueur.Niveau_Spirituel && cTmp.Point_Mana <= joueur.PointMana &&
                                cTmp.CoutPointDeVie < milaDiasa)
                            {
                                if (cSelect == null)
                                {
                                    cSelect = cTmp;
                                }
                                else if (cSelect.Point_Attaque_Physique < cTmp.Point_Attaque_Physique)
                                {
                                    cSelect = cTmp;
                                }
                            }
                        }

                        if (cSelect != null)
                        {
                            JoueurIA IA = (JoueurIA)joueur;
                            // The AI places the card with its own method, visible rather than
                            // hidden.
                            IA.PoserSurTerrainCarte_IA(cSelect, false);

                            // Creates the card's event manager when it has none, so the
                            // leave-the-field event can be registered.
                            if (cSelect.sortsAffectes == null) { cSelect.sortsAffectes = new GestionnaireEventCarte(cSelect); }
                            cSelect.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                        }

                    }
                    
                }
            }
        }

        /// <summary>
        /// Popup callback for InvocationDemon. It places the chosen demon when its level is not
        /// above the spell's level, then registers its leave-the-field event, or sends notification
        /// 25.
        /// </summary>
        private static void InvoquerDemon(Carte_Vivant selectedCarte)
        {
            string StrTmp = (string)MsgBoxScreenPopUp.dataObject;
            string StrTmp2 = StrTmp.Substring(StrTmp.Length - 1, 1);

            int niveauDeSpirit2 = Int32.Parse(StrTmp2);

            Carte_Vivant mCarte = null;

            // The popup lists every inactive demon, so the level is checked here; a demon above
            // the level is ignored.
            if (selectedCarte.NiveauSpirituel <= niveauDeSpirit2)
            {
                mCarte = selectedCarte;
            }

            if (mCarte != null)
            {
                // Case 25 of ExecuteNetworkNotification rebuilds the same inactive demon list to
                // find the card by name.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(25,mCarte.Nom);
                }
                else
                {
                    mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                    if (mCarte.sortsAffectes == null) { mCarte.sortsAffectes = new GestionnaireEventCarte(mCarte); }
                    mCarte.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                }
            }
        }


        /// <summary>
        /// Registers LanceDestinDestinSortJoueur for one count on the holder's active player (or
        /// the light player when no dark holder exists).
        /// </summary>
        static private void Obj_LanceDestin(object sender, EventArgs e)
        {
            Equipe eqTmp = PlatformerGame.jeu.equipeDark;
            Carte possess = eqTmp.objets.isPresent("Lance du destin");
            if (possess == null)
            {
                eqTmp = PlatformerGame.jeu.equipeLight;
            }

            eqTmp.JoueurActif().sortsAffectes.AddEvent(LanceDestinDestinSortJoueur, 1);
        }

        /// <summary>
        /// When the event manager runs it, casts spell number 84, LanceDestinSort, through the
        /// affected player.
        /// </summary>
        public static void LanceDestinDestinSortJoueur(object sender, EventJoueurArgs e)
        {
            Joueur joueurTmp = e.LeJoueur;

            // The owner is set on the new Sort before it is cast.
            Sort sort = new Sort(84, "Lance du destin");
            sort.joueur = joueurTmp;
            joueurTmp.InvoquerSortSC2(sort);
        }

        /// <summary>
        /// Same revive as ChaudronGuerisonSort, with its own popup title: a human picks from the
        /// team graveyard, an AI takes the strongest living card there.
        /// </summary>
        private static void LanceDestinSort(object sender, EventArgs e)
        {
            Joueur j = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();

            if (!(j is JoueurIA))
            {
                if (j.equipe.Cimetiere.Count() > 0)
                {

                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Lance du destin", j.equipe.Cimetiere, RevenirVie);
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }
                else
                {
                    MessageBoxScreenExt msg = new MessageBoxScreenExt("No ally to reborn !", false, "Ok", "");
                    j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
                }
            }
            else
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    return;
                }

                JoueurIA IA = (JoueurIA)j;

                if (IA.equipe.Cimetiere.Count() > 0)
                {
                    Carte_Vivant cTmp = null;

                    for (int i = 0; i < IA.equipe.Cimetiere.Count(); i++)
                    {
                        if (IA.equipe.Cimetiere.CarteAt(i) is Carte_Vivant)
                        {
                            Carte_Vivant cTmp2 = (Carte_Vivant)IA.equipe.Cimetiere.CarteAt(i);
                            if (cTmp == null)
                            {
                                cTmp = cTmp2;
                            }
                            else if (cTmp.Point_Attaque_Physique < cTmp2.Point_Attaque_Physique)
                            {
                                cTmp = cTmp2;
                            }

                        }
                    }

                    if (cTmp != null)
                    {
                        IA.equipe.Cimetiere.Remove(cTmp);
                        IA.PoserSurTerrainCarteSC(cTmp);
                    }
                }
            }
        }

        /// <summary>
        /// Shared revive callback: takes the chosen card out of its owner's team graveyard and puts
        /// it on the field, or sends notification 14.
        /// </summary>
        private static void RevenirVie(Carte_Vivant selectedCarte)
        {
            Carte_Vivant c2Vivant = null;

            // A null selection leaves c2Vivant null and the callback does nothing.
            if (selectedCarte != null) { c2Vivant = selectedCarte; }

            if (c2Vivant != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(14, selectedCarte.Nom);
                }
                else
                {
                    c2Vivant.joueur.equipe.Cimetiere.Remove(c2Vivant);
                    c2Vivant.joueur.PoserSurTerrainCarteSC(c2Vivant);
                }
            }
        }

        /// <summary>
        /// Final summon, for a dark caster only. The chosen card enters the field, the player's
        /// life drops to 1 and RemiseAZero is registered, which later sets that life to 0.
        /// </summary>
        static private void InvocationFinale(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                // The candidate list is built from the player and gameData.cartesDemons; every
                // entry is cast to Carte_Vivant by the AI loop.
                EnsembleDeCarte selectionCarte = new EnsembleDeCarte(joueur, joueur.equipe.jeu.gameData.cartesDemons);

                if (!(joueur is JoueurIA))
                {
                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Invocation finale", selectionCarte, InvoquerFin);
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                    {
                        // AI: the candidate with the highest physical attack, seeded with the
                        // first.
                        Carte_Vivant cSelect = null;

                        for (int i = 0; i < selectionCarte.Count(); i++)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)selectionCarte.CarteAt(i);
                            if (cSelect == null)
                            {
                                cSelect = cTmp;
                            }
                            else if (cSelect.Point_Attaque_Physique < cTmp.Point_Attaque_Physique)
                            {
                                cSelect = cTmp;
                            }
                        }

                        if (cSelect != null)
                        {
                            // Placed first; only then is the life set to 1.
                            joueur.PoserSurTerrainCarteSC(cSelect);
                            joueur.Point_De_Vie = 1;
                            // RemiseAZero runs later through the player's event manager and sets
                            // that life to 0.
                            joueur.sortsAffectes.AddEvent(RemiseAZero, 1);
                        }
                    }
                   

                }
            }
        }

        /// <summary>
        /// Popup callback for InvocationFinale. Only an Esprit is accepted; any other card is
        /// ignored.
        /// </summary>
        private static void InvoquerFin(Carte_Vivant selectedCarte)
        {
            // The type check comes before the network branch, so a rejected card sends nothing.
            if (selectedCarte is Esprit)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(15, selectedCarte.Nom);
                }
                else
                {
                    PlatformerGame.jeu.equipeDark.JoueurActif().PoserSurTerrainCarteSC(selectedCarte);
                    PlatformerGame.jeu.equipeDark.JoueurActif().Point_De_Vie = 1;
                    // Registered on selectedCarte.joueur, which must already point to the dark
                    // player after placement.
                    selectedCarte.joueur.sortsAffectes.AddEvent(RemiseAZero, 1);
                }
            }
        }

        /// <summary>
        /// Sets the affected player's life to 0.
        /// </summary>
        public static void RemiseAZero(object sender, EventJoueurArgs e)
        {
            Joueur j = e.LeJoueur;

            j.Point_De_Vie = 0;
        }

        /// <summary>
        /// Ultimate summon, for a dark caster only. The AI clears every living card from its hand,
        /// its allies and its deck, then places the chosen card and drops to 1 life.
        /// UltimeInvocation does the same for a human.
        /// </summary>
        static private void InvocationUltime(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;

            if (joueur.equipe.Type == Type_Equipe.Dark)
            {
                EnsembleDeCarte selectionCarte = new EnsembleDeCarte(joueur, joueur.equipe.jeu.gameData.cartesDemons);

                if (!(joueur is JoueurIA))
                {
                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Invocation ultime", selectionCarte, UltimeInvocation);
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                    {
                        Carte_Vivant cSelect = null;

                        for (int i = 0; i < selectionCarte.Count(); i++)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)selectionCarte.CarteAt(i);
                            if (cSelect == null)
                            {
                                cSelect = cTmp;
                            }
                            else if (cSelect.Point_Attaque_Physique < cTmp.Point_Attaque_Physique)
                            {
                                cSelect = cTmp;
                            }
                        }

                        if (cSelect != null)
                        {
                            Carte crtTmp;
                            // Collected first and moved in a second pass, so the index loops do
                            // not run while cards are leaving the hand or the field.
                            List<Carte> cartesTmp = new List<Carte>();

                            for (int i = 0; i < joueur.main.Count(); i++)
                            {
                                crtTmp = joueur.main.CarteAt(i);
                                if (crtTmp is Carte_Vivant)
                                {
                                    cartesTmp.Add(crtTmp);
                                }
                            }

                            // Hand cards go through MainAuCimetiere, field cards through
                            // MettreCarteDansCimetiere.
                            foreach (Carte crt in cartesTmp)
                            {
                                joueur.MainAuCimetiere(crt);
                            }

                            cartesTmp.Clear();

                            for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                            {
                                crtTmp = joueur.equipe.allies.CarteAt(i);
                                if (crtTmp is Carte_Vivant)
                                {
                                    cartesTmp.Add(crtTmp);
                                }
                            }

                            foreach (Carte crt in cartesTmp)
                            {
                                joueur.MettreCarteDansCimetiere(crt);
                            }

                            cartesTmp.Clear();

                            // Pops the whole deck, keeping only non-living cards in deckTmp;
                            // popping deckTmp back restores their order.
                            Stack<Carte> deckTmp = new Stack<Carte>();
                            while (joueur.deck.Count > 0)
                            {
                                crtTmp = joueur.deck.Pop();
                                if (!(crtTmp is Carte_Vivant))
                                {
                                    deckTmp.Push(crtTmp);
                                }
                            }

                            // Only non-living cards return to the deck.
                            while (deckTmp.Count > 0)
                            {
                                joueur.deck.Push(deckTmp.Pop());
                            }

                            // Placed after the clear-out, so the chosen card is not swept away
                            // with the others.
                            joueur.PoserSurTerrainCarteSC(cSelect);
                            joueur.Point_De_Vie = 1;
                        }
                    }
                    

                }
            }
        }

        /// <summary>
        /// Popup callback for InvocationUltime. Only an Esprit is accepted; it runs the same
        /// clear-out and placement on the dark active player, or sends notification 16.
        /// </summary>
        private static void UltimeInvocation(Carte_Vivant selectedCarte)
        {
            if (selectedCarte is Esprit)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(16, selectedCarte.Nom);
                }
                else
                {
                    // Always the dark team's active player, matching the dark-only check in
                    // InvocationUltime.
                    Joueur j = PlatformerGame.jeu.equipeDark.JoueurActif();

                    Carte crtTmp;
                    List<Carte> cartesTmp = new List<Carte>();



                    for (int i = 0; i < j.main.Count(); i++)
                    {
                        crtTmp = j.main.CarteAt(i);
                        if (crtTmp is Carte_Vivant)
                        {
                            cartesTmp.Add(crtTmp);
                        }
                    }

                    foreach (Carte crt in cartesTmp)
                    {
                        j.MainAuCimetiere(crt);
                    }

                    cartesTmp.Clear();

                    for (int i = 0; i < j.equipe.allies.Count(); i++)
                    {
                        crtTmp = j.equipe.allies.CarteAt(i);
                        if (crtTmp is Carte_Vivant)
                        {
                            cartesTmp.Add(crtTmp);
                        }
                    }

                    foreach (Carte crt in cartesTmp)
                    {
                        j.MettreCarteDansCimetiere(crt);
                    }

                    cartesTmp.Clear();

                    Stack<Carte> deckTmp = new Stack<Carte>();
                    while (j.deck.Count > 0)
                    {
                        crtTmp = j.deck.Pop();
                        if (!(crtTmp is Carte_Vivant))
                        {
                            deckTmp.Push(crtTmp);
                        }
                    }

                    while (deckTmp.Count > 0)
                    {
                        j.deck.Push(deckTmp.Pop());
                    }

                    j.PoserSurTerrainCarteSC(selectedCarte);
                    j.Point_De_Vie = 1;
                }
            }
        }

        /// <summary>
        /// Angel summon, the light team's mirror of InvocationDemon: inactive angels, the same AI
        /// limit on life cost, and the same leave-the-field event.
        /// </summary>
        private static void InvocationAnge(object sender, EventArgs e)
        {
            Joueur joueur = (Joueur)sender;
            Sort carteUlt = (Sort)((EventArgs4)e).carte;

            // A dark caster gets nothing.
            if (joueur.equipe.Type == Type_Equipe.Light)
            {
                EnsembleDeCarte selectionCarte = new EnsembleDeCarte(joueur);
                foreach (Carte crt in joueur.equipe.jeu.gameData.cartesAnges)
                {
                    Ange carteTmp = (Ange)crt;
                    if (!carteTmp.active)
                    {
                        selectionCarte.Add(crt);
                    }
                }
                if (!(joueur is JoueurIA))
                {
                    MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp(carteUlt.Name, selectionCarte, InvoquerAnge);
                    MsgBoxScreenPopUp.dataObject = carteUlt.Nom;
                    joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
                }
                else
                {
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                    {
                        // Sums the attack of every living human ally, as in InvocationDemon.
                        int pAIngeAdv = 0;
                        for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                        {
                            if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                            {
                                Carte_Vivant erediasCarte = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                                pAIngeAdv += erediasCarte.Point_Attaque_Physique;
                            }
                        }

                        // Life left after one full human strike; when it is 0 or less the full
                        // life is used instead.
                        int milaDiasa = joueur.Point_De_Vie - (PlatformerGame.jeu.EquipeHumain().JoueurActif().Point_Attaque_Physique + pAIngeAdv);

                        milaDiasa = milaDiasa > 0 ? milaDiasa : joueur.Point_De_Vie;
                        Carte_Vivant cSelect = null;
                        for (int i = 0; i < selectionCarte.Count(); i++)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)selectionCarte.CarteAt(i);
                            if (cTmp.NiveauSpirituel <= joueur.Niveau_Spirituel && cTmp.Point_Mana <= joueur.PointMana &&
                                cTmp.CoutPointDeVie < milaDiasa)
                            {
                                if (cSelect == null)
                                {
                                    cSelect = cTmp;
                                }
                                else if (cSelect.Point_Attaque_Physique < cTmp.Point_Attaque_Physique)
                                {
                                    cSelect = cTmp;
                                }
                            }
                        }

                        if (cSelect != null)
                        {
                            JoueurIA IA = (JoueurIA)joueur;
                            IA.PoserSurTerrainCarte_IA(cSelect, false);

                            if (cSelect.sortsAffectes == null) { cSelect.sortsAffectes = new GestionnaireEventCarte(cSelect); }
                            cSelect.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                        }

                    }


                }
            }
        }

        /// <summary>
        /// Popup callback for InvocationAnge. It places the chosen angel when its level is not
        /// above the spell's level, or sends notification 17.
        /// </summary>
        private static void InvoquerAnge(Carte_Vivant selectedCarte)
        {
            string StrTmp = (string)MsgBoxScreenPopUp.dataObject;
            string StrTmp2 = StrTmp.Substring(StrTmp.Length - 1, 1);

            int niveauDeSpirit2 = Int32.Parse(StrTmp2);

            Carte_Vivant mCarte = null;

            if (selectedCarte.NiveauSpirituel <= niveauDeSpirit2)
            {
                mCarte = selectedCarte;
            }

            if (mCarte != null)
            {
                // Case 17 of ExecuteNetworkNotification rebuilds the inactive angel list to find
                // the card by name.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(17, mCarte.Nom);
                }
                else
                {
                    mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                    if (mCarte.sortsAffectes == null) { mCarte.sortsAffectes = new GestionnaireEventCarte(mCarte); }
                    mCarte.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                }
            }
        }

        /// <summary>
        /// Sends the summoned card to its owner's graveyard. The summon handlers register it with a
        /// count of 1.
        /// </summary>
        private static void QuitterTerrainEventProc(object sender, EventArgs4 e)
        {
            Carte_Vivant cTmp = (Carte_Vivant)e.carte;
            cTmp.joueur.MettreCarteDansCimetiere(e.carte);
        }

        /// <summary>
        /// Calls one card from the caster's deck into the hand. A human picks any card through
        /// callCardFromDeck1; an AI takes the strongest living card it can afford now or next turn.
        /// </summary>
        private static void FanaingaLavitra(object sender, EventArgs e)
        {
            Joueur j = (Joueur)sender;
            // ToArray lists the deck from top to bottom; the popup gets this list.
            Carte[] cartes = j.deck.ToArray();

            if (!(j is JoueurIA))
            {

                EnsembleDeCarte select = new EnsembleDeCarte(cartes);
                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Fanaingalavitra", select, callCardFromDeck1);

                // callCardFromDeck1 reads the player back from here.
                MsgBoxScreenPopUp.dataObject = j;

                j.equipe.jeu.jeu_G.screenManager.AddScreen(msg, j.pIndex);
            }
            else//JoueurIA
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                {
                    // First pass: living cards whose mana cost fits the current mana.
                    List<Carte_Vivant> liste = new List<Carte_Vivant>();

                    foreach (Carte crt in cartes)
                    {
                        if (crt is Carte_Vivant && (((Carte_Vivant)crt).Point_Mana <= j.PointMana))
                        {
                            liste.Add((Carte_Vivant)crt);
                        }
                    }

                    // Only when something is affordable now does a second pass widen to next
                    // turn's mana. Example: with 3 mana and a gain of 2 for the player's type,
                    // cards up to cost 5 join.
                    if (liste.Count > 0)
                    {
                        foreach (Carte crt in cartes)
                        {
                            // Contains avoids adding the same card object twice.
                            if (crt is Carte_Vivant && ((Carte_Vivant)crt).Point_Mana <= j.PointMana + GameData.AugmentationMana[(int)j.Type])
                            {
                                Carte_Vivant c2 = (Carte_Vivant)crt;
                                if (!liste.Contains(c2))
                                {
                                    liste.Add(c2);
                                }
                            }
                        }

                        if (liste.Count > 0)
                        {
                            Carte_Vivant cTmp = liste[0];
                            foreach (Carte_Vivant crt in liste)
                            {
                                if (crt.Point_Attaque_Physique > cTmp.Point_Attaque_Physique)
                                {
                                    cTmp = crt;
                                }
                            }
                            // Added straight to the hand list, not through AjouterCarteDansMain as
                            // in the human path.
                            j.main.Add(cTmp);
                            Stack<Carte> cardTmp = new Stack<Carte>();

                            // Pops the whole deck, dropping every card with the chosen name. new
                            // Stack<Carte>(cardTmp) enumerates cardTmp from its top and pushes in
                            // that order, so the kept cards end in their earlier order.
                            while (j.deck.Count > 0)
                            {
                                Carte cCurrent = j.deck.Pop();
                                if (cCurrent.Nom != cTmp.Nom)
                                {
                                    cardTmp.Push(cCurrent);
                                }
                            }
                            j.deck = new Stack<Carte>(cardTmp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Popup callback for FanaingaLavitra. It moves the chosen card into the hand when the hand
        /// is below Rules.MaxCard, or sends notification 18.
        /// </summary>
        private static void callCardFromDeck1(Carte_Vivant cVar)
        {
            // The player stored by FanaingaLavitra.
            Joueur joueur = (Joueur)MsgBoxScreenPopUp.dataObject;

            // A full hand makes the callback do nothing.
            if (joueur.main.Count() < Rules.MaxCard)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    // The team name travels in the payload so case 18 searches the right deck.
                    string strPlayer = "Light";

                    if (joueur.equipe.Type == Type_Equipe.Dark)
                    {
                        strPlayer = "Dark";
                    }

                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(18,strPlayer + "|" + cVar.Nom);
                }
                else
                {
                    joueur.AjouterCarteDansMain(cVar);

                    // Rebuilds the deck without the card: ToArray is top to bottom,
                    // Enumerable.Reverse gives bottom to top, and pushing in that order puts the
                    // earlier top card back on top.
                    Carte[] tempCard = joueur.deck.ToArray();
                    joueur.deck.Clear();

                    // Every card sharing the name is dropped, not only one copy.
                    foreach (Carte crt in Enumerable.Reverse(tempCard))
                    {
                        if (crt.Nom != cVar.Nom)
                        {
                            joueur.deck.Push(crt);
                        }
                    }
                }
                
            }
        }

        /// <summary>
        /// Ody fitia: always acts for the dark team's active player, whatever the sender. A human
        /// picks a deck card through callCardFromDeck2; an AI plays either a life-raising spell or
        /// its strongest living deck card.
        /// </summary>
        private static void Odyfitia(object sender, EventArgs e)
        {
            // The player is fixed to the dark side.
            Joueur joueur = PlatformerGame.jeu.equipeDark.JoueurActif();

            if (!(joueur is JoueurIA))
            {
                Carte[] cartes = joueur.deck.ToArray();
                EnsembleDeCarte select = new EnsembleDeCarte(cartes);
                MsgBoxScreenPopUp msg = new MsgBoxScreenPopUp("Ody fitia", select, callCardFromDeck2);
                joueur.equipe.jeu.jeu_G.screenManager.AddScreen(msg, joueur.pIndex);
            }
            else//JoueurIA
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                {
                    // Total human threat: the attack of every living human ally plus the human
                    // active player's.
                    int pAIngeAdv = 0;

                    for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); i++)
                    {
                        if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i) is Carte_Vivant)
                        {
                            Carte_Vivant erediasCarte = (Carte_Vivant)PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i);
                            pAIngeAdv += erediasCarte.Point_Attaque_Physique;
                        }
                    }

                    pAIngeAdv += PlatformerGame.jeu.EquipeHumain().JoueurActif().Point_Attaque_Physique;

                    // Life gain per turn for this player type, used as the danger threshold.
                    int augmentationVie = GameData.AugmentationVie[(int)joueur.Type];

                    // When life after one full human strike is at or below that gain, the AI looks
                    // for a healing spell. Example: 10 life, a threat of 8 and a gain of 3 gives
                    // 2, so it heals.
                    if ((joueur.Point_De_Vie - pAIngeAdv) <= augmentationVie)
                    {
                        EnsembleDeCarte pCartes = new EnsembleDeCarte(joueur.deck.ToArray());

                        // The names are tried in list order; the first one found in the deck is
                        // played and the loop stops.
                        foreach (string str in PlatformerGame.jeu.listeSortsAugmenteVie)
                        {
                            Sort crt = (Sort)pCartes.isPresent(str);
                            // main.Count() - 1 < Rules.MaxCard means the hand holds at most
                            // Rules.MaxCard cards.
                            if (crt != null && joueur.main.Count() - 1 < Rules.MaxCard)
                            {
                                joueur.EnterBattleFieldSansCout(crt, false);

                                Stack<Carte> cardTmp = new Stack<Carte>();

                                while (joueur.deck.Count > 0)
                                {
                                    Carte cCurrent = joueur.deck.Pop();
                                    if (cCurrent.Nom != crt.Nom)
                                    {
                                        cardTmp.Push(cCurrent);
                                    }
                                }
                                joueur.deck = new Stack<Carte>(cardTmp);
                                // Stops after the first spell played.
                                break;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise: the living deck card with the highest physical attack, ties
                        // keeping the first.
                        List<Carte_Vivant> cardSelect = new List<Carte_Vivant>();

                        Carte[] cartesDeck = joueur.deck.ToArray();

                        foreach (Carte crt in cartesDeck)
                        {
                            if (crt is Carte_Vivant)
                            {
                                cardSelect.Add((Carte_Vivant)crt);
                            }
                        }

                        if (cardSelect.Count > 0)
                        {
                            Carte_Vivant cTmp = cardSelect[0];
                            foreach (Carte_Vivant crt in cardSelect)
                            {
                                if (crt.Point_Attaque_Physique > cTmp.Point_Attaque_Physique)
                                {
                                    cTmp = crt;
                                }
                            }

                            // Same hand-size test as the healing branch.
                            if (joueur.main.Count() - 1 < Rules.MaxCard)
                            {
                                joueur.EnterBattleFieldSansCout(cTmp, false);

                                Stack<Carte> cardTmp = new Stack<Carte>();

                                while (joueur.deck.Count > 0)
                                {
                                    Carte cCurrent = joueur.deck.Pop();
                                    if (cCurrent.Nom != cTmp.Nom)
                                    {
                                        cardTmp.Push(cCurrent);
                                    }
                                }
                                joueur.deck = new Stack<Carte>(cardTmp);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Popup callback for Odyfitia. It finds the chosen card in the dark active player's deck,
        /// puts it on the field at no cost with a repeating entry event, and removes it from the
        /// deck; a network game sends notification 19.
        /// </summary>
        private static void callCardFromDeck2(Carte_Vivant selectedCarte)
        {
            // Checked against the dark deck again, in case the card left it after the popup
            // opened.
            Carte[] cartes = PlatformerGame.jeu.equipeDark.JoueurActif().deck.ToArray();
            EnsembleDeCarte select = new EnsembleDeCarte(cartes);
            Carte_Vivant cVar = (Carte_Vivant)select.isPresent(selectedCarte.Nom);

            if (cVar != null)
            {
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(19, cVar.Nom);
                }
                else
                {
                    // Sets AAttaquer and lists the card in lstCartesEntrees as it enters.
                    cVar.AAttaquer = true;
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.lstCartesEntrees.Add(cVar);
                    if (cVar.sortsAffectes == null) { cVar.sortsAffectes = new GestionnaireEventCarte(cVar); }
                    // OdyFitiaEventProc is registered for Rules.nombreToursMaximum, so those two
                    // steps repeat through the card's event manager.
                    cVar.sortsAffectes.AddEvent(OdyFitiaEventProc, Rules.nombreToursMaximum);
                    selectedCarte.joueur.EnterBattleFieldSansCout(selectedCarte, false);
                    Joueur joueurTmp = selectedCarte.joueur;
                    Stack<Carte> cardTmp = new Stack<Carte>();

                    while (joueurTmp.deck.Count > 0)
                    {
                        Carte cCurrent = joueurTmp.deck.Pop();
                        if (cCurrent.Nom != cVar.Nom)
                        {
                            cardTmp.Push(cCurrent);
                        }
                    }
                    joueurTmp.deck = new Stack<Carte>(cardTmp);
                }
            }
        }

        /// <summary>
        /// Repeated by the card's event manager: sets AAttaquer and adds the card to
        /// lstCartesEntrees again.
        /// </summary>
        private static void OdyFitiaEventProc(object sender, EventArgs4 e)
        {
            e.carte.AAttaquer = true;
            PlatformerGame.jeu.boucleDeJeu.gameplayScreen.lstCartesEntrees.Add(e.carte);
        }

        /// <summary>
        /// Adds to physical attack and clamps the result at 0: attack 3 with -5 becomes 0.
        /// </summary>
        private static void AugmenterPointAttaque(Carte_Vivant carteVivantVar, int valeurAImputer)
        {
            carteVivantVar.Point_Attaque_Physique += valeurAImputer;
            // The clamp applies after the change, so negative amounts are the main case it covers.
            carteVivantVar.Point_Attaque_Physique = carteVivantVar.Point_Attaque_Physique < 0 ? 0 : carteVivantVar.Point_Attaque_Physique;
        }

        /// <summary>
        /// Adds to life with no clamp, so life can go below 0; Varadatsaka relies on this.
        /// </summary>
        private static void AugmenterPointDeVie(Carte_Vivant carteVivantVar, int valeurAImputer)
        {
            carteVivantVar.Point_De_Vie += valeurAImputer;
        }

        /// <summary>
        /// Adds to mana and clamps at 0, like the attack helper.
        /// </summary>
        private static void AugmenterPointDeMana(Carte_Vivant carteVivantVar, int valeurAImputer)
        {
            carteVivantVar.Point_Mana += valeurAImputer;
            carteVivantVar.Point_Mana = carteVivantVar.Point_Mana < 0 ? 0 : carteVivantVar.Point_Mana;
        }

        /// <summary>
        /// Sets attack outright, with no clamp or check.
        /// </summary>
        private static void FixerPointAttaque(Carte_Vivant carteVivantVar, int valeurAFixer)
        {
            carteVivantVar.Point_Attaque_Physique = valeurAFixer;
        }

        private static void FixerPointDeVie(Carte_Vivant carteVivantVar, int valeurAFixer)
        {
            carteVivantVar.Point_De_Vie = valeurAFixer;
        }

        private static void FixerPointDeMana(Carte_Vivant carteVivantVar, int valeurAFixer)
        {
            carteVivantVar.Point_Mana = valeurAFixer;
        }

        /// <summary>
        /// Returns the spell number, the ToutesLesSorts slot for this spell.
        /// </summary>
        public int GetNumSort()
        {
            return this.numeroDuSort;
        }

        /// <summary>
        /// Returns the raw mana cost, before the owner's discount or sansCoutMana.
        /// </summary>
        public int GetCoutDeMana()
        {
            return Cout_De_Mana;
        }

        /// <summary>
        /// The public helpers take any card and act on its owner; a card with no owner changes
        /// nothing. This one gives the owner 2 mana.
        /// </summary>
        public static void AugmenterPointDeManaDeDeux(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                crtVar.joueur.PointMana += 2;
            }
        }

        /// <summary>
        /// The owner gains 1 life and 1 mana.
        /// </summary>
        public static void AugmenterPointDeVieManaUn(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                crtVar.joueur.Point_De_Vie += 1;
                crtVar.joueur.PointMana += 1;
            }
        }

        /// <summary>
        /// The owner gains 2 life.
        /// </summary>
        public static void AugmenterPointDeVieDeDeux(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                crtVar.joueur.Point_De_Vie += 2;
            }
        }

        /// <summary>
        /// The owner and every living ally of the owner's team gain 2 physical attack, with no
        /// clamp.
        /// </summary>
        public static void AugmenterPointsAttaqueTous(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                crtVar.joueur.Point_Attaque_Physique += 2;

                for (int i = 0; i < crtVar.joueur.equipe.allies.Count(); i++)
                {
                    if (crtVar.joueur.equipe.allies.CarteAt(i) is Carte_Vivant)
                    {
                        ((Carte_Vivant)crtVar.joueur.equipe.allies.CarteAt(i)).Point_Attaque_Physique += 2;
                    }
                }
            }

        }

        /// <summary>
        /// Only for a dark owner: the light active player's life is set to 0. A light owner changes
        /// nothing.
        /// </summary>
        public static void ReduireAZero(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                if (crtVar.joueur.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.equipeLight.JoueurActif().Point_De_Vie = 0;
                }
            }
        }

        /// <summary>
        /// Only for a dark owner: every living light ally below level 4 has its life set to 0.
        /// </summary>
        public static void DetruireAlliesAdvaInf4(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                if (crtVar.joueur.equipe.Type == Type_Equipe.Dark)
                {

                    for (int i = 0; i < PlatformerGame.jeu.equipeLight.allies.Count(); i++)
                    {
                        if (PlatformerGame.jeu.equipeLight.allies.CarteAt(i) is Carte_Vivant)
                        {
                            Carte_Vivant cTmp = (Carte_Vivant)PlatformerGame.jeu.equipeLight.allies.CarteAt(i);
                            // Only life is set here; these cards are not moved to the graveyard by
                            // this method.
                            if (cTmp.NiveauSpirituel < 4)
                            {
                                cTmp.Point_De_Vie = 0;
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Only for a light owner: the owner is healed to the maximum life for its spiritual level.
        /// </summary>
        public static void RestaurerVie(Carte crtVar)
        {
            if (crtVar.joueur != null)
            {
                if (crtVar.joueur.equipe.Type == Type_Equipe.Light)
                {
                    crtVar.joueur.Point_De_Vie = GameData.PointVieMaxLevel[crtVar.joueur.Niveau_Spirituel];
                }
            }
        }

        /// <summary>
        /// Replays on this side the change a popup callback made on the other side. numFnct is the
        /// notification number the callback sent, and strVar is its payload, with the parts
        /// separated by '|'.
        /// </summary>
        public static void ExecuteNetworkNotification(int numFnct,string strVar)
        {
            Carte mCarte;
            Carte mCarte2;
            EnsembleDeCarte myCards;
            Joueur joueurTmp;
            string strTmp;

            // Example: "2|Card" gives ["2", "Card"]. A case that reads a part the payload lacks
            // throws IndexOutOfRangeException.
            string[] splitVar = strVar.Split(new char[] { '|' });

            // Cases searching allies by name try the dark team, then the light team, since the
            // sender may not know the owning side.
            switch (numFnct)
            {
                // Replays RenvoyerCard: the named ally goes to the graveyard through the dark
                // active player.
                case 1:
                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);
                    if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    }

                    if (mCarte != null)
                    {
                        mCarte.joueur.equipe.jeu.equipeDark.JoueurActif().MettreCarteDansCimetiere(mCarte);
                    }
                    break;

                // Replays AjouterPointCard: +2 attack, applied only to a living card.
                case 2:
                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);
                    if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    }

                    if (mCarte != null && mCarte is Carte_Vivant)
                    {
                        ((Carte_Vivant)mCarte).Point_Attaque_Physique += 2;
                    }
                    break;

                // Shuffles the deck of the named team's active player; any value other than
                // "Light" means the dark team.
                case 3:

                    if (splitVar[0] == "Light")
                    {
                        PlatformerGame.jeu.equipeLight.JoueurActif().BattreSonJeu();
                    }
                    else
                    {
                        PlatformerGame.jeu.equipeDark.JoueurActif().BattreSonJeu();
                    }


                    break;

                // Replays ChangerEquipeCard, searching only the light allies and moving the card
                // to the dark player, in the same remove, clear, reassign, enter order.
                case 4 :

                    mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    if (mCarte != null)
                    {
                        PlatformerGame.jeu.equipeLight.allies.Remove(mCarte);
                        mCarte.carte_g.EnleverDuTerrain();
                        mCarte.joueur = PlatformerGame.jeu.equipeDark.JoueurActif();
                        PlatformerGame.jeu.equipeDark.JoueurActif().EnterBattleFieldSansCout(mCarte, false);
                    }

                    break;

                // Replays DiminuerAtqCard: attack set to 0.
                case 5 :
                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);
                    if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    }

                    if (mCarte != null && mCarte is Carte_Vivant)
                    {
                        ((Carte_Vivant)mCarte).Point_Attaque_Physique = 0;
                    }
                    break;

                // Replays the metamorphosis: part 0 is the source, part 1 the target; attack and
                // life are copied only when both are living cards.
                case 6 :

                     mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);
                    if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    }
                    if (mCarte != null)
                    {
                    mCarte2 = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[1]);
                    if (mCarte2 == null)
                    {
                        mCarte2 = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[1]);
                    }
                    if (mCarte2 != null && mCarte is Carte_Vivant && mCarte2 is Carte_Vivant)
                    {
                        ((Carte_Vivant)mCarte2).Point_Attaque_Physique = ((Carte_Vivant)mCarte).Point_Attaque_Physique;
                        ((Carte_Vivant)mCarte2).Point_De_Vie = ((Carte_Vivant)mCarte).Point_De_Vie;
                    }
                }
                break;

                // Replays AugmenterFatidra: +5 life and +5 attack to the card, and the same to its
                // owner.
                case 7 :

                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);
                    if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                    }
                    if (mCarte != null && mCarte is Carte_Vivant)
                    {
                        Carte_Vivant cTmp = (Carte_Vivant)mCarte;
                        AugmenterPointDeVie(cTmp, 5);
                        AugmenterPointAttaque(cTmp, 5);
                        cTmp.joueur.Point_De_Vie += 5;
                        cTmp.joueur.Point_Attaque_Physique += 5;
                    }

                    break;

                // Swaps the event managers of the two named allies, so each card takes over the
                // other's pending events.
                case 8 :
                        mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);

                        if (mCarte == null)
                        {
                            mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                        }


                        if (mCarte != null)
                        {
                            mCarte2 = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[1]);

                            if (mCarte2 == null)
                            {
                                mCarte2 = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[1]);
                            }

                            if (mCarte2 != null)
                            {
                                // Three-step swap through a temporary variable; either manager may
                                // be null and is swapped as is.
                                GestionnaireEventCarte evTmp = mCarte2.sortsAffectes;
                                mCarte2.sortsAffectes = mCarte.sortsAffectes;
                                mCarte.sortsAffectes = evTmp;
                            }
                        }
                        
                    break;

                // Replays AugmenterTransfoRenard: life and attack set to 2.
                case 9 :

                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);

                        if (mCarte == null)
                        {
                            mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                        }

                        if (mCarte != null && mCarte is Carte_Vivant)
                        {
                            FixerPointDeVie((Carte_Vivant)mCarte, 2);
                             FixerPointAttaque((Carte_Vivant)mCarte, 2);
                        }
                    break;


                // Replays VaradatsakaSort: level "1", "2" or "3" takes 9, 11 or 15 life; any other
                // level does nothing.
                case 10 :

                     strTmp = splitVar[0];

                     if (strTmp != null)
                     {
                         mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[1]);

                         if (mCarte == null)
                         {
                             mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[1]);
                         }

                         if (mCarte != null && mCarte is Carte_Vivant)
                         {
                             switch (strTmp)
                             {
                                 case "1":
                                     AugmenterPointDeVie((Carte_Vivant)mCarte, -9);
                                     break;
                                 case "2":
                                     AugmenterPointDeVie((Carte_Vivant)mCarte, -11);
                                     break;
                                 case "3":
                                     AugmenterPointDeVie((Carte_Vivant)mCarte, -15);
                                     break;
                             }
                         }
                     }


                    break;


                // Replays DecapitationSort: +3 attack, clamped at 0.
                case 11 :
                    mCarte = PlatformerGame.jeu.equipeDark.allies.isPresent(splitVar[0]);

                        if (mCarte == null)
                        {
                            mCarte = PlatformerGame.jeu.equipeLight.allies.isPresent(splitVar[0]);
                        }

                        if (mCarte != null && mCarte is Carte_Vivant)
                        {
                            AugmenterPointAttaque((Carte_Vivant)mCarte, 3);
                        }

                    break;


                // Replays VolSort: finds the object in either team's objects and keeps that team
                // in eqTmp for the graveyard move.
                case 12:

                    strTmp = splitVar[0];
                    Equipe eqTmp = null;

                            // eqTmp follows the search: it stays dark only when the dark team
                            // holds the object.
                            if (strTmp != null)
                            {
                                mCarte = PlatformerGame.jeu.equipeDark.objets.isPresent(splitVar[1]);
                                    eqTmp = PlatformerGame.jeu.equipeDark;

                                    if (mCarte == null)
                                    {
                                        mCarte = PlatformerGame.jeu.equipeLight.objets.isPresent(splitVar[1]);
                                        eqTmp = PlatformerGame.jeu.equipeLight;
                                    }

                                    if (mCarte != null && mCarte is Objet)
                                    {

                                        Objet mCarte3 = (Objet)mCarte;

                                        // Same rule as VolSort: destroyed when the object's level
                                        // is at most the level sent, with 1 to 7 handled.
                                        switch (strTmp)
                                        {
                                            case "1":
                                                if (mCarte3.NiveauSpirituel <= 1)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "2":
                                                if (mCarte3.NiveauSpirituel <= 2)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "3":
                                                if (mCarte3.NiveauSpirituel <= 3)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "4":
                                                if (mCarte3.NiveauSpirituel <= 4)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "5":
                                                if (mCarte3.NiveauSpirituel <= 5)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "6":
                                                if (mCarte3.NiveauSpirituel <= 6)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                            case "7":
                                                if (mCarte3.NiveauSpirituel <= 7)
                                                {
                                                    eqTmp.JoueurActif().MettreCarteDansCimetiere(mCarte);
                                                }
                                                break;
                                        }
                                    }
                            }
                    
                    break;

                // Replays CorHeimdallProc: finds the card in the named team's deck, places it and
                // rebuilds that deck without it.
                case 13:
                      Carte[] cartesTmp = null;
                    joueurTmp = null;

                     myCards = null;
                     Stack<Carte> myDeck = new Stack<Carte>();
                     strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                                cartesTmp = joueurTmp.deck.ToArray();
                                myCards = new EnsembleDeCarte(cartesTmp);
                            }
                            else if (strTmp == "Light")
                            {
                                 joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                        cartesTmp = joueurTmp.deck.ToArray();
                        myCards = new EnsembleDeCarte(cartesTmp);
                            }
                            
                                   
                                    // A team name other than "Dark" or "Light" leaves myCards null
                                    // and nothing happens.
                                    if (myCards != null)
                                    {
                                        mCarte = myCards.isPresent(splitVar[1]);

                                        if (mCarte != null)
                                        {
                                            mCarte.joueur = joueurTmp;
                                            mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                                            
                                            // cartesTmp is top to bottom; pushing into myDeck and
                                            // popping back keeps the earlier order, minus every
                                            // card with the placed card's name.
                                            foreach (Carte crt in cartesTmp)
                                            {
                                                if (crt.Nom != mCarte.Nom)
                                                {
                                                    myDeck.Push(crt);
                                                }
                                            }

                                            mCarte.joueur.deck.Clear();

                                            while (myDeck.Count > 0)
                                            {
                                                mCarte.joueur.deck.Push(myDeck.Pop());
                                            }
                                        }
                                    }
                                }
                            
                        
                    break;

                // Replays RevenirVie: finds the card in the dark graveyard, then the light one,
                // removes it and places it for its owner.
                case 14:
                    mCarte = PlatformerGame.jeu.equipeDark.Cimetiere.isPresent(splitVar[0]);

                   if (mCarte == null)
                    {
                        mCarte = PlatformerGame.jeu.equipeLight.Cimetiere.isPresent(splitVar[0]);
                    }

                   if (mCarte != null)
                   {
                       
                       mCarte.joueur.equipe.Cimetiere.Remove(mCarte);
                                mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                   }
                            

                    break;

                // Replays InvoquerFin: finds the card in the demon list built for the dark player,
                // places it, sets that life to 1 and registers RemiseAZero.
                case 15:
                     myCards = new EnsembleDeCarte(PlatformerGame.jeu.equipeDark.JoueurActif(), PlatformerGame.jeu.gameData.cartesDemons);
                     mCarte = myCards.isPresent(splitVar[0]);
                    if (mCarte != null)
                    {
                        PlatformerGame.jeu.equipeDark.JoueurActif().PoserSurTerrainCarteSC(mCarte);
                        PlatformerGame.jeu.equipeDark.JoueurActif().Point_De_Vie = 1;
                        mCarte.joueur.sortsAffectes.AddEvent(RemiseAZero, 1);
                    }


                    break;

                // Replays UltimeInvocation with the same clear-out of the hand, allies and deck
                // for the dark active player.
                case 16:

                     myCards = new EnsembleDeCarte(PlatformerGame.jeu.equipeDark.JoueurActif(), PlatformerGame.jeu.gameData.cartesDemons);
                     mCarte = myCards.isPresent(splitVar[0]);
                    if (mCarte != null)
                    {
                        joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                        Carte crtTmp;
                        List<Carte> cartesTmp2 = new List<Carte>();

                        for (int i = 0; i < joueurTmp.main.Count(); i++)
                        {
                            crtTmp = joueurTmp.main.CarteAt(i);
                            if (crtTmp is Carte_Vivant)
                            {
                                cartesTmp2.Add(crtTmp);
                            }
                        }
                        foreach (Carte crt in cartesTmp2)
                        {
                            joueurTmp.MainAuCimetiere(crt);
                        }

                        cartesTmp2.Clear();

                        for (int i = 0; i < joueurTmp.equipe.allies.Count(); i++)
                        {
                            crtTmp = joueurTmp.equipe.allies.CarteAt(i);
                            if (crtTmp is Carte_Vivant)
                            {
                                cartesTmp2.Add(crtTmp);
                            }
                        }

                        foreach (Carte crt in cartesTmp2)
                        {
                            joueurTmp.MettreCarteDansCimetiere(crt);
                        }

                        cartesTmp2.Clear();

                        Stack<Carte> deckTmp = new Stack<Carte>();
                        while (joueurTmp.deck.Count > 0)
                        {
                            crtTmp = joueurTmp.deck.Pop();
                            if (!(crtTmp is Carte_Vivant))
                            {
                                deckTmp.Push(crtTmp);
                            }
                        }

                        while (deckTmp.Count > 0)
                        {
                            joueurTmp.deck.Push(deckTmp.Pop());
                        }

                        joueurTmp.PoserSurTerrainCarteSC(mCarte);
                        joueurTmp.Point_De_Vie = 1;
                    }


                    break;

                // Replays InvoquerAnge: rebuilds the inactive angel list for the light player and
                // places the named angel with its leave-the-field event.
                case 17:
                    EnsembleDeCarte myCards4 = new EnsembleDeCarte(PlatformerGame.jeu.equipeLight.JoueurActif());
                       foreach (Carte crt in PlatformerGame.jeu.gameData.cartesAnges)
                        {
                            Ange carteTmp = (Ange)crt;
                            if (!carteTmp.active)
                            {
                                myCards4.Add(crt);
                            }
                        }

                        mCarte = myCards4.isPresent(splitVar[0]);
                      if (mCarte != null)
                         {
                             mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                             if (mCarte.sortsAffectes == null) { mCarte.sortsAffectes = new GestionnaireEventCarte(mCarte); }
                             mCarte.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                         }

                    break;

                // Replays callCardFromDeck1: anything other than "Dark" means the light player.
                case 18 :
                       joueurTmp = null;
                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }


                        // Searches a copy of the deck, then rebuilds the deck bottom to top so the
                        // order stays the same without the drawn name.
                        Carte[] cartes = joueurTmp.deck.ToArray();
                        EnsembleDeCarte select = new EnsembleDeCarte(cartes);
                        Carte cVar = select.isPresent(splitVar[1]);

                        if (cVar != null)
                        {
                            joueurTmp.AjouterCarteDansMain(cVar);

                            Carte[] tempCard = joueurTmp.deck.ToArray();
                            joueurTmp.deck.Clear();

                            foreach (Carte crt in Enumerable.Reverse(tempCard))
                            {
                                if (crt.Nom != cVar.Nom)
                                {
                                    joueurTmp.deck.Push(crt);
                                }
                            }
                        }
                        }




                    break;

                // Replays callCardFromDeck2 for the dark active player. The name is in part 0; the
                // owner is reassigned before the card enters the field.
                case 19 :


                    joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();

                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            
                            Carte[] cartes = joueurTmp.deck.ToArray();
                            EnsembleDeCarte select = new EnsembleDeCarte(cartes);
                            Carte cVar = select.isPresent(splitVar[0]);

                            if (cVar != null)
                            {
                                 cVar.AAttaquer = true;
                                 PlatformerGame.jeu.boucleDeJeu.gameplayScreen.lstCartesEntrees.Add(cVar);
                                 if (cVar.sortsAffectes == null) { cVar.sortsAffectes = new GestionnaireEventCarte(cVar); }
                                 cVar.sortsAffectes.AddEvent(OdyFitiaEventProc, Rules.nombreToursMaximum);
                                 cVar.joueur = joueurTmp;
                                 joueurTmp.EnterBattleFieldSansCout(cVar, false);

                                 Carte[] tempCard = joueurTmp.deck.ToArray();
                                 joueurTmp.deck.Clear();

                                 foreach (Carte crt in Enumerable.Reverse(tempCard))
                                 {
                                     if (crt.Nom != cVar.Nom)
                                     {
                                         joueurTmp.deck.Push(crt);
                                     }
                                 }
                            }

                        }
                    break;


                // Gives the named team's active player 10 mana.
                case Network.BonusIncreaseMana :


                    joueurTmp = null;
                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }

                            joueurTmp.PointMana += 10;
                        }


                    break;

                // Takes 10 mana through AjouterMana from the team opposite the one named in part
                // 0.
                case Network.BonusDecreaseMana :


                     joueurTmp = null;
                    strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }

                            joueurTmp.equipe.AjouterMana(-10);
                        }

                    break;

                // Sends the named card of the team opposite the one named in part 0 to that team's
                // graveyard.
                case Network.BonusDestroyCard :


                     strTmp = splitVar[0];
                    joueurTmp = null;

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }


                            mCarte = joueurTmp.equipe.allies.isPresent(splitVar[1]);

                        if (mCarte != null)
                        {
                            joueurTmp.MettreCarteDansCimetiere(mCarte);
                        }
                        }

                    break;

                // Places the named card from the hand of the named team's active player.
                case Network.BonusInvokeCard:



                    strTmp = splitVar[0];
                    joueurTmp = null;

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }


                            mCarte = joueurTmp.main.isPresent(splitVar[1]);

                        if (mCarte != null)
                        {
                            joueurTmp.PoserSurTerrainCarteSC(mCarte);
                        }
                        }

                    break;

                // Moves the named card from the deck to the hand when the hand is below
                // Rules.MaxCard and the deck is not empty.
                case Network.BonusCallCard :

                    strTmp = splitVar[0];
                    joueurTmp = null;

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }

                            // Both conditions are checked before the deck is searched.
                            if (joueurTmp.main.Count() < Rules.MaxCard && joueurTmp.deck.Count > 0)
                            {
                                myCards = new EnsembleDeCarte(joueurTmp.deck.ToArray());
                                mCarte = myCards.isPresent(splitVar[1]);

                                if (mCarte != null)
                                {
                                    joueurTmp.AjouterCarteDansMain(mCarte);
                                    Stack<Carte> tmpDeck = new Stack<Carte>();

                                    while (joueurTmp.deck.Count > 0)
                                    {
                                        Carte cTmp = joueurTmp.deck.Pop();
                                        if (cTmp.Nom != mCarte.Nom)
                                        {
                                            tmpDeck.Push(cTmp);
                                        }
                                    }

                                    while (tmpDeck.Count > 0)
                                    {
                                        joueurTmp.deck.Push(tmpDeck.Pop());
                                    }
                                }
                            }
                        }




                    break;

                // Replays InvoquerDemon: rebuilds the inactive demon list for the dark player and
                // places the named demon with its leave-the-field event.
                case 25:

                     myCards = new EnsembleDeCarte(PlatformerGame.jeu.equipeDark.JoueurActif());
                    foreach (Carte crt in PlatformerGame.jeu.gameData.cartesDemons)
                    {
                        Demon carteTmp = (Demon)crt;
                        if (!carteTmp.active)
                        {
                            myCards.Add(crt);
                        }
                    }
                    mCarte = myCards.isPresent(splitVar[0]);
                    if (mCarte != null)
                     {
                         mCarte.joueur.PoserSurTerrainCarteSC(mCarte);
                         if (mCarte.sortsAffectes == null) { mCarte.sortsAffectes = new GestionnaireEventCarte(mCarte); }
                         mCarte.sortsAffectes.AddEvent(QuitterTerrainEventProc, 1);
                     }

                    break;


                // Sets the named team's player type; a value other than "Warrior", "Human" or
                // "Mage" leaves the type unchanged.
                case Network.BonusSetType :
                     joueurTmp = null;
                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }

                        }

                        if (joueurTmp != null)
                        {
                            string typeJoueur = splitVar[1];
                            {
                                // The type string must match exactly, with the same case.
                                switch (typeJoueur)
                                {
                                    case "Warrior":
                                        joueurTmp.Type = Type_De_Joueur.Warrior;
                                        break;
                                    case "Human":
                                        joueurTmp.Type = Type_De_Joueur.Human;
                                        break;
                                    case "Mage":
                                        joueurTmp.Type = Type_De_Joueur.Mage;
                                        break;
                                }
                            }
                        }

                    break;

                // A card entered on the other side: finds it in all cards, marks a Demon or Ange
                // active, sets its owner, hooks the view-card menu, then enters it hidden when
                // part 2 is "True", and charges its cost.
                case 27:
                     joueurTmp = null;
                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }



                        // Parts: team, card name, hidden flag. The card is assumed to be living,
                        // since it is cast to Carte_Vivant further down.
                        Carte cTmp2 = PlatformerGame.jeu.gameData.allCards.isPresent(splitVar[1]);

                            if (cTmp2 != null)
                            {
                                if (cTmp2 is Demon)
                                {
                                    ((Demon)cTmp2).active = true;
                                }
                                if (cTmp2 is Ange)
                                {
                                    ((Ange)cTmp2).active = true;
                                }
                                
                                cTmp2.joueur = joueurTmp;
                                // Hooks the right trigger so this side can open the card's view
                                // menu.
                                cTmp2.carte_g.SelectedRightTrigger += PlatformerGame.jeu.boucleDeJeu.gameplayScreen.cardMenuViewCard;

                                // Part 2 must be exactly "True" for a hidden entry; any other text
                                // enters the card face up.
                                if (splitVar[2] == "True")
                                {
                                    joueurTmp.EnterBattleField(cTmp2, true);
                                }
                                else
                                {
                                    joueurTmp.EnterBattleField(cTmp2, false);
                                }

                                Carte_Vivant cVivant = (Carte_Vivant)cTmp2;
                                // Mana charged is the card's Point_Mana minus the owner's
                                // discount, plus its spiritual level when hidden. Example: cost 4,
                                // discount 2, hidden at level 3 gives 5; face up gives 2.
                                int manaPrice = cVivant.Point_Mana - cVivant.joueur.ImputerMana;

                                if (splitVar[2] == "True")
                                {
                                    manaPrice += cVivant.NiveauSpirituel;
                                }

                                // Clamped at 0, and skipped entirely when sansCoutMana is set.
                                if (!cVivant.joueur.sansCoutMana)
                                {
                                    int difference = manaPrice > 0 ? manaPrice : 0;
                                    cVivant.joueur.PointMana -= difference;
                                }

                                // The life cost is always taken, even when the mana cost is
                                // waived.
                                cVivant.joueur.Point_De_Vie -= cVivant.CoutPointDeVie;
                            }
                            }
                    
                    break;


                // Charges the same mana and life cost as case 27, without entering the card on the
                // field.
                case 28:

                     joueurTmp = null;
                        strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }



                        Carte cTmp2 = PlatformerGame.jeu.gameData.allCards.isPresent(splitVar[1]);

                            if (cTmp2 != null)
                            {

                                Carte_Vivant cVivant = (Carte_Vivant)cTmp2;
                        // Same formula as case 27, but with joueurTmp as the payer, since this
                        // card's owner is not changed here.
                        int manaPrice = cVivant.Point_Mana - joueurTmp.ImputerMana;

                    if (splitVar[2] == "True")
                    {
                        manaPrice += cVivant.NiveauSpirituel;
                    }

                        if (!joueurTmp.sansCoutMana)
                        {
                            int difference = manaPrice > 0 ? manaPrice : 0;
                            joueurTmp.PointMana -= difference;
                        }

                    joueurTmp.Point_De_Vie -= cVivant.CoutPointDeVie;

                } // c2 != null
            } // if (strTmp != null)

                    break;

                // Replays FixerEndormissement: finds the named card among the named team's allies
                // and sets its attack to 0.
                case 29 :

                    strTmp = splitVar[0];

                        if (strTmp != null)
                        {
                            if (strTmp == "Dark")
                            {
                                joueurTmp = PlatformerGame.jeu.equipeDark.JoueurActif();
                            }
                            else
                            {
                                joueurTmp = PlatformerGame.jeu.equipeLight.JoueurActif();
                            }


                            mCarte = joueurTmp.equipe.allies.isPresent(splitVar[1]);
                            if (mCarte != null)
                            {
                                Carte_Vivant cTmp = (Carte_Vivant)mCarte;
                                FixerPointAttaque(cTmp, 0);
                            }
                            }

                    break;
            }

        }

    }

}
