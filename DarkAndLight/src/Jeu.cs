/*
 * Acts as the central controller of a card game. It builds the ordered list of game steps and
 * switches between them, creates the Dark and Light teams with one human and one AI player, and
 * holds a rule-based AI. Predicate rules label a target with a relation such as "verydangerous" or
 * "endanger". Action rules pair a subject type and relation with a handler. Most handlers run
 * every strategy in a matching list and then call ReturnToPhase so the battle loop re-enters its
 * current phase. The constructor must run first: it builds the rules, then the steps, then
 * activates Choix_Type, then fills the spell-name and strategy lists the handlers read.
 */
#region Using Statement
using System;
using System.Collections.Generic;
using System.Linq;
using XELibrary;
using System.Xml.Serialization;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Net;
using MyDataTypes;

#endregion


namespace DarkAndLight
{
    /// <summary>
    /// Most methods read the battle loop's current phase and active team, so they only make sense
    /// once CreerEtape has created boucleDeJeu and one of the CreerEquipe... methods has filled
    /// equipeDark and equipeLight.
    /// </summary>
    public class Jeu
    {


        #region Variable Global
        /// <summary>
        /// GetEnemy uses its NiveauAtteintMax as the index into the enemy lists, so it must be
        /// assigned before a non-campaign solo game is set up.
        /// </summary>
        public JoueurSerialized jSerialized;
        /// <summary>
        /// Set to true by CreerNetworkSimple and to false by both solo setup methods.
        /// </summary>
        public bool EnLigne;
        /// <summary>
        /// ChangerEtape updates this before activating the new step, so it already names the new
        /// step while that step activates.
        /// </summary>
        public Type_Etape Etape_Courant;
        public PlatformerGame jeu_G;
        public static bool OneTimeTutorial = true;
        public static int numeroPhaseTuto = 0;
        public static int maxNivDemo = 2;
        /// <summary>
        /// Filled by CreerEtape, and CreerEtapeCampagne appends to it. getEtape scans it by step
        /// type, not by position, and returns the first match.
        /// </summary>
        public List<Etape> etapesDeJeu;
        /// <summary>
        /// Both teams stay null until CreerEquipeEtJoueurSimple or CreerEquipeEtJoueurSimpleTuto
        /// runs; FindJoueur, EquipeHumain and EquipeNonHumain dereference them without checks.
        /// </summary>
        public Equipe equipeDark;
        public Equipe equipeLight;
        /// <summary>
        /// Picks the side the human plays in a solo game, the background set by ChangerTheme, and
        /// the card pool DumbIdle draws enemy cards from.
        /// </summary>
        public ThemeDeJeu Theme;
        #endregion

        #region Variable Multi
        /// <summary>
        /// Static, so it is shared by every instance; the constructor resets it to English each
        /// time a Jeu is built.
        /// </summary>
        public static Langue langue;
        public GameParameters gameParameters;
        public GameData gameData;
        /// <summary>
        /// Created inside CreerEtape and also added to etapesDeJeu, so the same object is both a
        /// step and the source of Phase_Courant, EquipeActif and EquipeNonActif for all the AI
        /// handlers.
        /// </summary>
        public BoucleDeJeu boucleDeJeu;
        /// <summary>
        /// Written by ChangerTypeDeJoueurHumain but not read anywhere in this class; the human
        /// player is built with Type_De_Joueur.Human directly.
        /// </summary>
        private Type_De_Joueur typeJoueurHumain;
        /// <summary>
        /// Passed to every JoueurIA constructor in the setup methods, whichever side the AI ends up
        /// on.
        /// </summary>
        private Type_De_Joueur typeJoueurNonHumain;
        /// <summary>
        /// This class never assigns it, but RetirerJeu adds spells to it, so it must be set before
        /// that rule runs.
        /// </summary>
        public GestionnaireSorts gestionnaireSorts;
        /// <summary>
        /// isCompagne switches both the foe source and the level and life overrides in
        /// CreerEquipeEtJoueurSimple.
        /// </summary>
        public Boolean isCompagne, isTutorial;
        /// <summary>
        /// Used only when isCompagne is true; its level field then sets the AI's spiritual level
        /// and, through GameData.PointVieMaxLevel, its life.
        /// </summary>
        public enemy enemyCompagne;
        /// <summary>
        /// Replaced with a fresh instance by each setup method, so nothing in it carries over from
        /// one game to the next.
        /// </summary>
        public KnowledgeBase knowledgebase;
        public InferenceEngine inferenceEngine;
        /// <summary>
        /// Offensive predicates, each run with a target object and a player and keyed by an "is"
        /// relation. The constructor adds them in a fixed order, and the trailing index comments
        /// count that order.
        /// </summary>
        public List<Rule> lesReglesAdva;
        /// <summary>
        /// Defensive predicates that tag the AI player or its cards as "endanger".
        /// </summary>
        public List<Rule> lesReglesOwn;
        /// <summary>
        /// Each ActionRule pairs a subject type, a relation and a handler with an integer, ranging
        /// from 1 for the idle fallback to 10 for a weak player or an endangered AI player.
        /// </summary>
        public List<ActionRule> lesActions, lesActionsIAAvantBataille, lesActionsIABataille, lesActionsIAApresBataille, lesActionsBonus, lesActionsBonusIA;
        /// <summary>
        /// Names of item-stealing spells. DestructionObjet looks each one up in the active team's
        /// allies.
        /// </summary>
        private List<string> listeSortsRetireObjet = new List<string>();
        /// <summary>
        /// Names of life-raising spells that SauverSorts looks up, in this order, in the hand of
        /// the player being saved.
        /// </summary>
        public List<string> listeSortsAugmenteVie = new List<string>();
        /// <summary>
        /// The prayer names are used by RetirerCarteSorts; the second list holds the card-healing
        /// names used by SauverSortsCartes.
        /// </summary>
        private List<string> listeSortsRetirerCarteAdverse = new List<string>() ,
    listeSortsAugmenteVieCartes = new List<string>();
        /// <summary>
        /// Strategy lists. Each dispatcher in the RuleAction region calls every delegate in its
        /// list, in insertion order, with the same target.
        /// </summary>
        private List<ActionFunction> ListeDesMethodesDetruireCarteVivant = new List<ActionFunction>(),
                                                ListeDesMethodesDetruireJoueur = new List<ActionFunction>(),
                                                ListeDesMethodesDetruireObjet = new List<ActionFunction>(),
                                                ListeDesMethodesSauverJoueur = new List<ActionFunction>(),
                                                ListeDesMethodesSauverJoueurSpirituel = new List<ActionFunction>(),
                                                ListeDesMethodesSauverCarteVivant = new List<ActionFunction>(),
                                                ListeDesMethodesSauverCarteVivantSpirituel = new List<ActionFunction>();


        //Pour le mode multi
        //Networking Variables
        public NetworkSession networkSession;
        public AvailableNetworkSessionCollection availableSessions;
        public int selectedSessionIndex;
        public static Stack<Carte> theNetworkDeck;

        //Network components
        public PacketReader packetReader = new PacketReader();
        public PacketWriter packetWriter = new PacketWriter();

        #endregion

        #region CreerEtape
        /// <summary>
        /// créer les différentes étape possible au cours du jeu
        /// l'ordre de création détermine l'index des étapes
        /// </summary>
        public void CreerEtape()
        {
            // A new list is created each time, so calling this again drops any steps added
            // earlier, including a campaign step.
            this.etapesDeJeu = new List<Etape>();
            // Choix_Type must be in the list because the constructor activates it straight after
            // this method; getEtape throws if no step matches.
            Etape etape1_XP = new Etape(this, Type_Etape.Choix_Type, null);
            this.etapesDeJeu.Add(etape1_XP);
            Etape etape3 = new Etape(this, Type_Etape.Ecran_Principal, "Textures\\ecran_principal");
            this.etapesDeJeu.Add(etape3);
            Etape etape4 = new Etape(this, Type_Etape.Ecran_Option, null);
            this.etapesDeJeu.Add(etape4);
            Etape etape9 = new Etape(this, Type_Etape.Tutorial, null);
            this.etapesDeJeu.Add(etape9);
            Etape etape6_XP = new Etape(this, Type_Etape.Ecran_Visualisation_Carte, null);
            this.etapesDeJeu.Add(etape6_XP);
            Etape etape7 = new Etape(this, Type_Etape.PileOuFace, "Textures\\ecran_pileouface");
            this.etapesDeJeu.Add(etape7);
            Etape etape8 = new Etape(this, Type_Etape.Jeu, null);
            this.etapesDeJeu.Add(etape8);
            // The battle loop is created here rather than in the constructor, so boucleDeJeu is
            // null until this method has run.
            this.boucleDeJeu = new BoucleDeJeu(this);
            this.etapesDeJeu.Add(this.boucleDeJeu);
            //Étape qui affiche le menu à la fin de la game... 
            Etape etape9_XP = new Etape(this, Type_Etape.Affichage_Resultat, null);
            this.etapesDeJeu.Add(etape9_XP);
            Etape etape10 = new Etape(this, Type_Etape.Intermediaire, null);
            this.etapesDeJeu.Add(etape10);
            Etape etape11 = new Etape(this, Type_Etape.Stats, null);
            this.etapesDeJeu.Add(etape11);
        }


        /// <summary>
        ///  redefinition de l'etape de jeu pour la campagne
        /// </summary>
        public void CreerEtapeCampagne()
        {

            // Appends after the steps from CreerEtape, so etapesDeJeu must already exist. If it is
            // called twice, getEtape returns the first Campagne step.
            Etape etapeCampagne = new Etape(this, Type_Etape.Campagne, null);
            this.etapesDeJeu.Add(etapeCampagne);
        }
        #endregion

        /// <summary>
        /// Initializes the game, its rules and AI actions
        /// </summary>
        /// <param name="platformerGame"></param>
        public Jeu(PlatformerGame platformerGame)
        {
            // gameParameters and gameData both receive this instance, so they are built only after
            // jeu_G and Etape_Courant are set.
            this.jeu_G = platformerGame;
            this.Etape_Courant = Type_Etape.Choix_Type;
            this.gameParameters = new GameParameters(this);
            this.gameData = new GameData(this);
            inferenceEngine = new InferenceEngine();
            #region Default ressource

            langue = Langue.en;
            #endregion

            #region regle
            // A rule is satisfied when its predicate returns true for a candidate target and a
            // player; the relation key's second word gives the label the target receives.
            lesReglesAdva = new List<Rule>(); //Règles pour l'attaque
                                              //KEYWORD: IS -> Attribut de la Ciblequi permet l'évaluation de la valité de la règle
                                              //KEYWORD: VERYDANGEROUS : Score maximale 1 
                                              //KEYWORD: DANGEROUS : Score moyen 0.5
                                              //KEYWORD: MIDANGEROUS : Score faible 0.25
            lesReglesAdva.Add(new Rule(new RelationKey("is", "verydangerous"), new RuleFunction(this.CarteVivantNivSpirituelJoueur1)));//0
            lesReglesAdva.Add(new Rule(new RelationKey("is", "verydangerous"), new RuleFunction(this.CarteVivantAtqSupJoueur)));//1
            lesReglesAdva.Add(new Rule(new RelationKey("is", "verydangerous"), new RuleFunction(this.JoueurIsDangerous)));//2
            lesReglesAdva.Add(new Rule(new RelationKey("is", "weak"), new RuleFunction(this.JoueurIsWeak)));//3
            lesReglesAdva.Add(new Rule(new RelationKey("is", "dangerous"), new RuleFunction(this.MinNiveauSpirituel)));//4
            lesReglesAdva.Add(new Rule(new RelationKey("is", "dangerous"), new RuleFunction(this.ObjetIsDangerous)));
            lesReglesAdva.Add(new Rule(new RelationKey("is", "midangerous"), new RuleFunction(this.Carte_VivantIsMiDangerous)));
            lesReglesAdva.Add(new Rule(new RelationKey("is", "midangerous"), new RuleFunction(this.ObjetIsMiDangerous)));


            // Defensive rules only use "endanger", which is the relation the SauverJoueurPhysique
            // and SauverCarte_Vivant... actions are keyed on.
            lesReglesOwn = new List<Rule>(); //Règles pour les défense


            lesReglesOwn.Add(new Rule(new RelationKey("is", "endanger"), new RuleFunction(this.JoueurIsEnDangerPhysique)));
            lesReglesOwn.Add(new Rule(new RelationKey("is", "endanger"), new RuleFunction(this.Carte_VivantIsEnDangerPhysique)));

            #endregion
            #region action
            // lesActionsBonusIA is created empty here; only lesActionsBonus is filled.
            lesActionsBonusIA = new List<ActionRule>();
            lesActionsBonus = new List<ActionRule>();
            // Bonus actions bypass the normal attack flow. DetruireBonusCarteVivant sends the card
            // straight to the graveyard, and DumbIdleBonus changes mana or places a card, and both
            // reset the AI's XP.
            lesActionsBonus.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "verydangerous"), new ActionFunction(this.DetruireBonusCarteVivant), 8));
            lesActionsBonus.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "dangerous"), new ActionFunction(this.DetruireBonusCarteVivant), 6));
            lesActionsBonus.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "hide"), new ActionFunction(this.DetruireBonusCarteVivant), 7));
            lesActionsBonus.Add(new ActionRule(new Relationship("JoueurIA", "is", "idle"), new ActionFunction(this.DumbIdleBonus), 1));


            lesActionsIAAvantBataille = new List<ActionRule>();
            lesActionsIABataille = new List<ActionRule>();
            lesActionsIAApresBataille = new List<ActionRule>();
            // Two entries for "Etre_Vivant is endanger" share the integer 3, one for the physical
            // and one for the spiritual rescue path.
            lesActions = new List<ActionRule>();
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "verydangerous"), new ActionFunction(this.DetruireCarteVivant), 8));
            lesActions.Add(new ActionRule(new Relationship("Joueur", "is", "verydangerous"), new ActionFunction(this.DetruireJoueur), 9));
            lesActions.Add(new ActionRule(new Relationship("Joueur", "is", "weak"), new ActionFunction(this.DetruireJoueur), 10));
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "dangerous"), new ActionFunction(this.DetruireCarteVivant), 7));
            lesActions.Add(new ActionRule(new Relationship("Objet", "is", "dangerous"), new ActionFunction(this.DetruireObjet), 6));
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "midangerous"), new ActionFunction(this.DetruireCarteVivant), 5));
            lesActions.Add(new ActionRule(new Relationship("Objet", "is", "midangerous"), new ActionFunction(this.DetruireObjet), 4));
            lesActions.Add(new ActionRule(new Relationship("JoueurIA", "is", "endanger"), new ActionFunction(this.SauverJoueurPhysique), 10));
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "endanger"), new ActionFunction(this.SauverCarte_VivantPhysique), 3));
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "endanger"), new ActionFunction(this.SauverCarte_VivantSpirituel), 3));
            // "hide" is served by AttaqueAveugle, because DetruireCarteVivant skips cards whose
            // estCacher flag is set.
            lesActions.Add(new ActionRule(new Relationship("Etre_Vivant", "is", "hide"), new ActionFunction(this.AttaqueAveugle), 2));
            lesActions.Add(new ActionRule(new Relationship("JoueurIA", "is", "idle"), new ActionFunction(this.DumbIdle), 1));

            #endregion


            // Steps must exist before ChangerEtape, which looks them up by type and throws when
            // none matches.
            this.CreerEtape();
            this.ChangerEtape(Type_Etape.Choix_Type);

            #region sports
            // Looked up by these exact strings, accents included, so renaming a card elsewhere
            // stops the matching spell from being found here.
            this.listeSortsAugmenteVie.Add("Potion #1");
            this.listeSortsAugmenteVie.Add("Potion #2");
            this.listeSortsAugmenteVie.Add("Potion #3");
            this.listeSortsAugmenteVie.Add("Potion #4");
            this.listeSortsAugmenteVie.Add("Fatidrà");
            this.listeSortsAugmenteVie.Add("Saint Graal");
            this.listeSortsAugmenteVie.Add("Ecu à bande unique");
            this.listeSortsAugmenteVie.Add("Ecu à deux bandes");
            this.listeSortsAugmenteVie.Add("Ecu à trois bandes");
            this.listeSortsAugmenteVie.Add("Menhir de revitalisation");
            this.listeSortsAugmenteVie.Add("Talisman de richesse #1");
            this.listeSortsAugmenteVie.Add("L'onguent de Morgane la Fée");
            this.listeSortsAugmenteVie.Add("Andvarinaut");
            // Only two names; SauverSortsCartes casts them on the card being saved rather than on
            // the player.
            this.listeSortsAugmenteVieCartes.Add("Hery #2");
            this.listeSortsAugmenteVieCartes.Add("Transformation en renard");
            this.listeSortsRetireObjet.Add("Vol #1");
            this.listeSortsRetireObjet.Add("Vol #2");
            this.listeSortsRetireObjet.Add("Vol #3");
            this.listeSortsRetireObjet.Add("Vol #4");
            this.listeSortsRetireObjet.Add("Vol #5");
            this.listeSortsRetireObjet.Add("Vol #6");
            this.listeSortsRetireObjet.Add("Vol #7");
            // Prayer spells cast by RetirerCarteSorts when the AI tries to remove an enemy living
            // card.
            this.listeSortsRetirerCarteAdverse.Add("Prière #1");
            this.listeSortsRetirerCarteAdverse.Add("Prière #2");
            this.listeSortsRetirerCarteAdverse.Add("Prière #3");
            this.listeSortsRetirerCarteAdverse.Add("Prière #4");
            this.listeSortsRetirerCarteAdverse.Add("Prière #5");
            this.listeSortsRetirerCarteAdverse.Add("Prière #6");
            this.listeSortsRetirerCarteAdverse.Add("Prière #7");
            #endregion
            #region Les differentes methodes d'action
            //Pour détruire une carte vivant
            this.ListeDesMethodesDetruireCarteVivant.Add(new ActionFunction(this.DestructionAttaquePhysique));
            this.ListeDesMethodesDetruireCarteVivant.Add(new ActionFunction(this.DestructionAttaqueSpirituel));
            this.ListeDesMethodesDetruireCarteVivant.Add(new ActionFunction(this.RetirerCarteSorts));

            //Pour détruire un joueur
            this.ListeDesMethodesDetruireJoueur.Add(new ActionFunction(this.DestructionJoueurAttaqueSpirituel));
            this.ListeDesMethodesDetruireJoueur.Add(new ActionFunction(this.DestructionJoueurAttaquePhysique));

            //Pour détruire un objet
            this.ListeDesMethodesDetruireObjet.Add(new ActionFunction(this.DestructionObjet));


            //Pour sauver le joueur

            this.ListeDesMethodesSauverJoueur.Add(new ActionFunction(this.SauverSorts));


            //Pour sauver une carte
            this.ListeDesMethodesSauverCarteVivant.Add(new ActionFunction(this.SauverSortsCartes));
            #endregion
        }


        /// <summary>
        /// Compares only each team's active player, Dark first, and returns null when neither uses
        /// the given pad index.
        /// </summary>
        public Joueur FindJoueur(PlayerIndex pi)
        {
            if (this.equipeDark.JoueurActif().pIndex == pi)
                return this.equipeDark.JoueurActif();
            else if(this.equipeLight.JoueurActif().pIndex == pi)
                return this.equipeLight.JoueurActif();
            else
                return null;
        }



        /// <summary>
        /// Methode (Règle) pour retirer du jeux un carte vivant
        /// </summary>
        /// <param name="obj"></param>
        public void RetirerJeu(Object obj)
        {
            // Does nothing during Bataille; outside that phase it may queue an "Uncall" spell for
            // a living card.
            if (this.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
            {
                Carte_Vivant carteV = (Carte_Vivant)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                // Only cards owned by the active team that are not in the gameplay screen's
                // lstCartesEntrees list qualify.
                if (!this.boucleDeJeu.gameplayScreen.lstCartesEntrees.Contains(carteV) && carteV.joueur.equipe == this.boucleDeJeu.EquipeActif)
                {//l'adversaire rammène les cartes qu'il a entrées à sa main
                    Equipe e;
                    if (carteV.joueur.equipe.Type == Type_Equipe.Dark)
                        e = PlatformerGame.jeu.equipeLight;
                    else
                        e = PlatformerGame.jeu.equipeDark;
                    // Queues the removal when the opposing active player trails the card's owner
                    // in spiritual level or in XP. For example, an opponent at level 2 against an
                    // owner at level 3 qualifies even if its XP is higher.
                    if (e.JoueurActif().Niveau_Spirituel < carteV.joueur.Niveau_Spirituel
                        || e.JoueurActif().Point_XP < carteV.joueur.Point_XP)
                    {
                    // The spell's name is "Uncall " followed by the card's name, it carries the
                    // card itself, and its caster is the active player before it is handed to the
                    // spell manager.
                    Sort sortRetirer = new Sort(23, "Uncall " + carteV.Nom, carteV);
                    sortRetirer.joueur = j;
                    this.gestionnaireSorts.AddSort(sortRetirer);
                    }
                }
            }
        }

        /// <summary>
        /// Methode (Règle) Pour détruire une carte vivant avec les attaques physiques
        /// </summary>
        /// <param name="obj"></param>
        public void DestructionAttaquePhysique(Object obj)
        {
            // Runs only during battle and only for a living-card target; any other call returns
            // without effect.
            if (this.boucleDeJeu.Phase_Courant == Type_Phase.Bataille && obj is Carte_Vivant)
            {
                Carte_Vivant ennemi = (Carte_Vivant)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                // Allies are sent in only when the target belongs to the other team, and each
                // living ally that has not attacked yet strikes it once.
                if (ennemi.joueur.equipe != this.boucleDeJeu.EquipeActif)
                    for (int i = 0; i < this.boucleDeJeu.EquipeActif.allies.Count(); i++)
                        if (this.boucleDeJeu.EquipeActif.allies.CarteAt(i) is Carte_Vivant && !this.boucleDeJeu.EquipeActif.allies.CarteAt(i).AAttaquer)//On fait attaquer nos autres alliés sur cette carteV vulnérable
                            j.FaireAttaquerCarte(this.boucleDeJeu.EquipeActif.allies.CarteAt(i), ennemi);

                // Uses the active player's own life, not the enemy's.
                int pVieRestante = j.Point_De_Vie - ennemi.Point_Attaque_Physique;
                // The player joins only if it would keep more than 10 life after taking the
                // target's attack. With 18 life against an attack of 6, 12 remains and it attacks;
                // with 15 life, 9 remains and it holds back.
                if (!j.AAttaquer && pVieRestante > 10) //On attaque avec notre carte Démon/Ange
                    j.AttaquerCarte(ennemi);
            }
        }

        /// <summary>
        /// Tries the player's own spiritual attack first; allies are used only when the player
        /// cannot make that attack.
        /// </summary>
        public void DestructionAttaqueSpirituel(Object obj)
        {
            if (this.boucleDeJeu.Phase_Courant == Type_Phase.Bataille && obj is Carte_Vivant)
            {
                Carte_Vivant ennemi = (Carte_Vivant)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                // The player needs a strictly higher spiritual level than the card and the card
                // must not be a hero; this branch does not look at which team owns the card.
                if (!j.AAttaquer && j.Niveau_Spirituel > ennemi.NiveauSpirituel && !ennemi.isHero) //On attaque avec notre carte Démon/Ange
                    j.AttaquerCarteSpirituel(ennemi);
                else if (ennemi.joueur.equipe != this.boucleDeJeu.EquipeActif)
                {
                    // Every living ally that is still ready, has a strictly higher spiritual level
                    // and faces a non-hero enemy of the other team attacks it spiritually.
                    for (int i = 0; i < this.boucleDeJeu.EquipeActif.allies.Count(); i++)
                        if (this.boucleDeJeu.EquipeActif.allies.CarteAt(i) is Carte_Vivant && !this.boucleDeJeu.EquipeActif.allies.CarteAt(i).AAttaquer && !ennemi.isHero
                            && ((Carte_Vivant)this.boucleDeJeu.EquipeActif.allies.CarteAt(i)).NiveauSpirituel > ennemi.NiveauSpirituel )
                        {
                            j.FaireAttaquerCarteSpirituel(this.boucleDeJeu.EquipeActif.allies.CarteAt(i), ennemi);//On fait attaquer nos autres alliés sur cette carteV vulnérable
                        }
                }
            }
        }

        /// <summary>
        /// Runs only in battle with a player target. Every ally card that has not attacked yet is
        /// sent against the enemy player, without the Carte_Vivant check used elsewhere, and then
        /// the active player attacks.
        /// </summary>
        public void DestructionJoueurAttaquePhysique(Object obj)
        {
            if (this.boucleDeJeu.Phase_Courant == Type_Phase.Bataille && obj is Joueur)
            {
                Joueur joueurEnnemi = (Joueur)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                for (int i = 0; i < this.boucleDeJeu.EquipeActif.allies.Count(); i++)
                    if (!this.boucleDeJeu.EquipeActif.allies.CarteAt(i).AAttaquer)
                        j.FaireAttaquerCarte(this.boucleDeJeu.EquipeActif.allies.CarteAt(i), joueurEnnemi);//On fait attaquer nos autres alliés sur ce joueur

                if (!j.AAttaquer)
                    j.AttaquerJoueur(joueurEnnemi);//finalement le joueur attaque
            }
        }

        /// <summary>
        /// Makes at most one spiritual attack per call: the first qualifying living ally, otherwise
        /// the player itself.
        /// </summary>
        public void DestructionJoueurAttaqueSpirituel(Object obj)
        {
            if (this.boucleDeJeu.Phase_Courant == Type_Phase.Bataille && obj is Joueur)
            {
                
                Joueur joueurEnnemi = (Joueur)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                for (int i = 0; i < this.boucleDeJeu.EquipeActif.allies.Count(); i++)
                    if (this.boucleDeJeu.EquipeActif.allies.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant card = (Carte_Vivant)this.boucleDeJeu.EquipeActif.allies.CarteAt(i);
                        // The ally needs a strictly higher spiritual level than the enemy player,
                        // and the enemy must not have ProtectionSpirituelle.
                        if (!card.AAttaquer && card.NiveauSpirituel > joueurEnnemi.Niveau_Spirituel && !joueurEnnemi.ProtectionSpirituelle)
                        {
                            j.FaireAttaquerCarteJoueurSpirituel(card, joueurEnnemi);//On fait attaquer nos autres alliés sur ce joueur
                            // Returning here stops the scan after the first qualifying ally and
                            // skips the player's own spiritual attack.
                            return;
                        }
                    }
                // The player attacks only when no ally qualified, under the same level and
                // protection conditions.
                if (!j.AAttaquer && j.Niveau_Spirituel > joueurEnnemi.Niveau_Spirituel && !joueurEnnemi.ProtectionSpirituelle)
                    j.AttaquerJoueurSpirituel(joueurEnnemi);//finalement le joueur attaque
            }
        }
        /// <summary>
        /// Methode (Règle) Pour détruire un objet
        /// </summary>
        /// <param name="obj"></param>
        public void DestructionObjet(Object obj)
        {
            // Has no phase check, unlike the attack strategies, so it can act in any phase.
            if (obj is Objet)
            {
                Objet objetEnnemi = (Objet)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                // Only objects owned by the other team are targeted.
                if (objetEnnemi.joueur.equipe != this.boucleDeJeu.EquipeActif)
                {
                    Sort sortARetirer;
                    // Every steal spell found is cast in list order. The mana test is strict and
                    // is checked again for each name against PointMana at that moment.
                    foreach (string nom in listeSortsRetireObjet)
                    {
                        // The search covers the active team's allies, not the player's hand, and
                        // the result is cast to Sort.
                        sortARetirer = (Sort)this.boucleDeJeu.EquipeActif.allies.isPresent(nom);
                        if (sortARetirer != null && sortARetirer.Cout_De_Mana < j.PointMana)
                        {
                            sortARetirer.joueur = j;
                            sortARetirer.carteParametre = objetEnnemi;
                            j.InvoquerSort(sortARetirer);//pour Retirer, pour Retirer...
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Methode (Règle) Pour sauver un joueur avec des sorts
        /// </summary>
        /// <param name="obj"></param>
        private void SauverSorts(Object obj)
        {
            // The target is the player to be saved, and the spells come from that player's own
            // hand.
            if (obj is Joueur)
            {
                Joueur j = (Joueur)obj;
                Sort sortAugVie;
                foreach (string nom in listeSortsAugmenteVie)
                {
                    sortAugVie = (Sort)j.main.isPresent(nom);
                    // Uses <= so a spell costing exactly the remaining mana is still cast; each
                    // affordable potion in the list is tried in turn.
                    if (sortAugVie!=null && sortAugVie.Cout_De_Mana <= j.PointMana)//Si la carte existe on l'essaie
                        j.InvoquerSort(sortAugVie);
                }
            }
        }  

        /// <summary>
        /// Methode (Règle) Pour sauver un joueur avec des sorts retirés pour un carte adverse
        /// </summary>
        /// <param name="obj"></param>
        public void RetirerCarteSorts(Object obj)
        {
            // The target card must be a living card for anything to happen; the prayers come from
            // the active player's hand and are cast in list order whenever affordable.
            if (obj is Carte_Vivant)
            {
                Carte_Vivant carteVivant = (Carte_Vivant)obj;
                Joueur j = this.boucleDeJeu.EquipeActif.JoueurActif();
                Sort sortRetirerCarte;
                foreach (string nom in listeSortsRetirerCarteAdverse)
                {
                    sortRetirerCarte = (Sort)j.main.isPresent(nom);
                    if (sortRetirerCarte != null && sortRetirerCarte.Cout_De_Mana <= j.PointMana)//Si la carte existe on l'essaie
                        j.InvoquerSort(sortRetirerCarte);
                }
            }
        }

        private void SauverSortsCartes(Object obj)
        {
            // Accepts any card; the healing spells come from the card owner's hand, not the active
            // player's.
            if (obj is Carte)
            {
                Carte c = (Carte)obj;
                Joueur j = c.joueur;
                Sort sortAugVie;

                foreach (string nom in listeSortsAugmenteVieCartes)
                {
                    sortAugVie = (Sort)j.main.isPresent(nom);
                    if (sortAugVie != null && sortAugVie.Cout_De_Mana <= j.PointMana)//Si la carte existe on l'essaie
                    {
                        // Pointing the spell at the card is what makes the heal land on it rather
                        // than on the player.
                        sortAugVie.carteParametre = c;
                        j.InvoquerSort(sortAugVie);
                    }
                }
            }
        }


        /// <summary>
        /// Re-raises a phase change for the phase already in progress, so the battle loop runs that
        /// phase's handling again after an AI action. Any other phase leaves the loop untouched.
        /// </summary>
        public void ReturnToPhase()
        {
            // Goes through the static PlatformerGame.jeu instance rather than this, so it acts on
            // whichever game that field holds.
            switch (PlatformerGame.jeu.boucleDeJeu.Phase_Courant)
            {
                case Type_Phase.Avant_Bataille:
                    PlatformerGame.jeu.boucleDeJeu.ChangerPhase(this, new TypePhaseEventArgs(Type_Phase.Avant_Bataille));
                    break;
                case Type_Phase.Bataille:
                    PlatformerGame.jeu.boucleDeJeu.ChangerPhase(this, new TypePhaseEventArgs(Type_Phase.Bataille));
                    break;
                case Type_Phase.Apres_Bataille:
                    PlatformerGame.jeu.boucleDeJeu.ChangerPhase(this, new TypePhaseEventArgs(Type_Phase.Apres_Bataille));
                    break;
                default:
                    break;
            }
        }

        #region RuleAction

        /// <summary>
        /// Va Détruire la carte vivant qu'on lui passe
        /// </summary>
        /// <param name="obj"></param>
        private void DetruireCarteVivant(Object obj)
        {
            // Hidden cards are skipped here and left to AttaqueAveugle through the "hide"
            // relation.
            if (obj is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)obj;
                if (!carteV.estCacher)
                {
                    foreach (ActionFunction fonction in this.ListeDesMethodesDetruireCarteVivant)//foreach method
                    {
                        fonction(carteV);
                    }
                }
            }

            // Runs whatever the target was, so the phase is re-raised even when no strategy acted.
            this.ReturnToPhase();
        }

        /// <summary>
        /// Acts only when the active player is an AI. The card goes straight to the graveyard of
        /// the opposing active player, with no attack and no ReturnToPhase.
        /// </summary>
        private void DetruireBonusCarteVivant(Object obj)
        {
            if (obj is Carte_Vivant && boucleDeJeu.EquipeActif.JoueurActif() is JoueurIA)
            {
                JoueurIA player = (JoueurIA)this.boucleDeJeu.EquipeActif.JoueurActif();
                Carte_Vivant carteV = (Carte_Vivant)obj;
                player.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif().MettreCarteDansCimetiere(carteV);

                // Resetting XP to 0 follows every bonus action in this class.
                this.ReinitialiserPointsXP(player);

            }
        }

        /// <summary>
        /// Runs the spiritual strategy and then the physical one for the target player, then
        /// re-raises the phase.
        /// </summary>
        private void DetruireJoueur(Object obj)
        {
            if (obj is Joueur)
            {
                Joueur j = (Joueur)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesDetruireJoueur)//foreach method
                {
                    fonction(j);
                }
            }
            this.ReturnToPhase();
        }

        /// <summary>
        /// Dispatches to DestructionObjet, the only registered object strategy.
        /// </summary>
        private void DetruireObjet(Object obj)
        {
            if (obj is Objet)
            {
                Objet objet = (Objet)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesDetruireObjet)//foreach method
                {
                    fonction(objet);
                }
            }
            this.ReturnToPhase();
        }

        /// <summary>
        /// The target is the AI player itself, saved through the spell strategy in
        /// ListeDesMethodesSauverJoueur.
        /// </summary>
        private void SauverJoueurPhysique(Object obj)
        {
            if (obj is Joueur)
            {
                Joueur joueur = (Joueur)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesSauverJoueur)//foreach method
                {
                    fonction(joueur);
                }
            }
            this.ReturnToPhase();
        }

        private void SauverJoueurSpirituel(Object obj)
        {
            if (obj is Joueur)
            {
                Joueur joueur = (Joueur)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesSauverJoueurSpirituel)//foreach method
                {
                    fonction(joueur);
                }
            }
        }

        /// <summary>
        /// Dispatches to SauverSortsCartes, which heals the card from its owner's hand.
        /// </summary>
        private void SauverCarte_VivantPhysique(Object obj)
        {
            if (obj is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesSauverCarteVivant)//foreach method
                {
                    fonction(carteV);
                }
            }
            this.ReturnToPhase();
        }

        private void SauverCarte_VivantSpirituel(Object obj)
        {
            if (obj is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)obj;
                foreach (ActionFunction fonction in this.ListeDesMethodesSauverCarteVivantSpirituel)//foreach method
                {
                    fonction(carteV);
                }
            }
            this.ReturnToPhase();
        }

        /// <summary>
        /// Méthode qui effectue une attaque directe même si la carte est cachée
        /// </summary>
        /// <param name="obj"></param>
        private void AttaqueAveugle(Object obj)
        {
            // Unlike DetruireCarteVivant it does not check estCacher, so hidden cards can be hit;
            // it acts only during battle.
            if (obj is Carte_Vivant && PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
            {
                Joueur j = PlatformerGame.jeu.boucleDeJeu.EquipeActif.JoueurActif();
                // The player needs more than 15 life. At 16 it attacks, at 15 it does not.
                if (!j.AAttaquer && j.Point_De_Vie > 15)
                    j.AttaquerCarte((Carte_Vivant)obj);

            }
            // Re-raises the phase even when no attack was made.
            this.ReturnToPhase();
        }

        /// <summary>
        /// Méthode pour le joueur IA (DUMB IA) lorsqu il ne peut pas faire d action il joue cette methode
        /// </summary>
        /// <param name="obj"></param>
        private void DumbIdleBonus(Object obj)
        {
            // Throws for anything other than an AI player, so this action must only be paired with
            // the "JoueurIA" subject.
            if (!(obj is JoueurIA))
                throw new System.Exception("DumbIdleBonus");
            JoueurIA joueur = (JoueurIA)obj;

            // Only when the AI team has no allies on the field: the first living card in hand that
            // costs no life and whose spiritual level is at most the player's is placed, XP is
            // reset, and the method returns.
            if (joueur.equipe.allies.Count() == 0)
            {
                //poser carte
                for (int i = 0; i < joueur.main.Count(); ++i)
                {
                    if (joueur.main.CarteAt(i) is Carte_Vivant)
                    {
                        Carte_Vivant c = (Carte_Vivant)joueur.main.CarteAt(i);
                        if (c.CoutPointDeVie == 0 && c.NiveauSpirituel <= joueur.Niveau_Spirituel)
                        {
                            joueur.PoserSurTerrainCarteSC(c);
                            this.ReinitialiserPointsXP(joueur);
                            return;
                        }
                    }
                }
            }

            // With fewer than 3 mana the AI team gains 10 mana per spiritual level, so level 4
            // gives +40. Otherwise the opposing team loses the same amount.
            if (joueur.PointMana < 3)
            {
                joueur.equipe.AjouterMana(joueur.Niveau_Spirituel * 10);
                this.ReinitialiserPointsXP(joueur);
            }
            else
            {
                this.boucleDeJeu.EquipeNonActif.AjouterMana(-joueur.Niveau_Spirituel * 10); //Tu as gaspiller beaucoup de points dernièrement.
                this.ReinitialiserPointsXP(joueur);
            }
        }

        /// <summary>
        /// Méthode pour le joueur IA (DUMB IA) lorsqu il ne peut pas faire d action il joue cette methode
        /// </summary>
        /// <param name="obj"></param>
        private void DumbIdle(Object obj)
        {
            // Throws for anything other than an AI player, matching the "JoueurIA is idle"
            // pairing. Each phase ends by calling the player's matching event method.
            if (!(obj is JoueurIA))
                throw new System.Exception("DumbIdle");
            JoueurIA joueur = (JoueurIA)obj;
            Type_Phase phaseActuelle = PlatformerGame.jeu.boucleDeJeu.Phase_Courant;
            switch (phaseActuelle)
            {
                case Type_Phase.Avant_Bataille:
                    // poser carte dans main
                    List<Carte> cartesAlliees = new List<Carte>();
                    // A local mana budget lets the scan pick several cards. With 5 mana and costs
                    // 3, 3, 2 in hand order, it picks the first (2 left), skips the second and
                    // picks the third (0 left). With sansCoutMana the budget is not reduced.
                    int mana = joueur.PointMana;

                    //mettre ses propres cartes sur terrain
                    for (int i = 0; i < joueur.main.Count(); ++i)
                        if (joueur.main.CarteAt(i) is Carte_Vivant)
                            if (((Carte_Vivant)joueur.main.CarteAt(i)).Point_Mana <= mana || joueur.sansCoutMana)
                                if (((Carte_Vivant)joueur.main.CarteAt(i)).NiveauSpirituel <= joueur.Niveau_Spirituel)
                                {
                                    cartesAlliees.Add(joueur.main.CarteAt(i));
                                    if (!joueur.sansCoutMana)
                                        mana -= ((Carte_Vivant)joueur.main.CarteAt(i)).Point_Mana;
                                }
                    // Cards are collected during the scan and placed only after it ends.
                    if (cartesAlliees.Count > 0)
                        foreach (Carte c in cartesAlliees)
                            joueur.PoserSurTerrainCarte_IA(c, false); //mettre sur terrain les cartes valides


                    // A second pass adds cards from the opposing side's pool, but only when no
                    // visual effect is active and more than 1 of the local budget remains.
                    if (!joueur.bEffetVisuelActif && mana > 1)
                    {
                        //mettre les cartes de ennemi sur terrain 
                        mana = joueur.PointMana;
                        cartesAlliees.Clear();
                        int pv = joueur.Point_De_Vie;
                        // A card is accepted only if the AI's life after paying its life cost
                        // stays above the human's physical attack plus one. With 20 life and a
                        // human attack of 5 the bar is 6: a card costing 10 leaves 10 and is
                        // taken, and a following card costing 5 would leave 5 and is refused.
                        int degat = PlatformerGame.jeu.EquipeHumain().JoueurActif().Point_Attaque_Physique + 1;
                        List<Carte> cartes;
                        // In the Dark theme the human plays Dark, so the AI draws from the angel
                        // cards; in any other theme it draws from the demon cards.
                        if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                            cartes = PlatformerGame.jeu.gameData.cartesAnges;
                        else
                            cartes = PlatformerGame.jeu.gameData.cartesDemons;

                        for (int i = 0; i < cartes.Count; i++)
                            if (((Carte_Vivant)cartes[i]).Point_Mana <= mana || joueur.sansCoutMana)
                                if (((Carte_Vivant)cartes[i]).NiveauSpirituel <= joueur.Niveau_Spirituel)
                                    if ((pv - ((Carte_Vivant)cartes[i]).CoutPointDeVie) > degat)
                                    {
                                        // Cards are resolved by name in allCards, and
                                        // isPresentCopy is used by name again when placing, so the
                                        // cards put on the field come from that second call.
                                        cartesAlliees.Add(PlatformerGame.jeu.gameData.allCards.isPresent(cartes[i].Nom));
                                        if (!joueur.sansCoutMana)
                                            mana -= ((Carte_Vivant)cartes[i]).Point_Mana;
                                        pv -= ((Carte_Vivant)cartes[i]).CoutPointDeVie;

                                    }
                        if (cartesAlliees.Count > 0)
                            foreach (Carte c in cartesAlliees)
                                joueur.PoserSurTerrainCarte_IA(PlatformerGame.jeu.gameData.allCards.isPresentCopy(c.Nom), false); //mettre sur terrain les cartes valides
                    }
                    joueur.EnterBattleEvent();
                    break;
                case Type_Phase.Bataille:
                    // Totals the physical attack of living allies that have not attacked yet; the
                    // two counters beside it are not read afterwards.
                    int degatEnCours = 0;
                    int carteAAttaquer = 0;
                    int carteAlliee = 0;
                    for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                        if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant)
                        {
                            if (!joueur.equipe.allies.CarteAt(i).AAttaquer)
                            {
                                degatEnCours += ((Carte_Vivant)joueur.equipe.allies.CarteAt(i)).Point_Attaque_Physique;
                                carteAAttaquer++;
                            }
                            carteAlliee++;
                        }
                    int ptdAttaque = 0;
                    if (!joueur.AAttaquer)
                        ptdAttaque = joueur.Point_Attaque_Physique;

                    // If the opponent would survive every ready ally plus the player's own attack,
                    // the AI first looks for a spiritual kill on the opponent's highest-level
                    // living card. On a tie it keeps the first card found.
                    if (((joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif().Point_De_Vie) - (degatEnCours + ptdAttaque)) > 0 && !joueur.AAttaquer)
                    {
                        Carte_Vivant cartePlusHaut = null;
                        for (int i = 0; i < PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
                            if (PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i) is Carte_Vivant)
                            {
                                if (cartePlusHaut == null)
                                    cartePlusHaut = (Carte_Vivant)PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i);
                                else if (cartePlusHaut.NiveauSpirituel < ((Carte_Vivant)(PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i))).NiveauSpirituel)
                                    cartePlusHaut = (Carte_Vivant)PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i);
                            }
                        // A spiritual attack needs a strictly higher level than the card and a
                        // non-hero target. When it happens, the battle event fires and nothing
                        // else is done this call.
                        if (cartePlusHaut != null && joueur.Niveau_Spirituel > cartePlusHaut.NiveauSpirituel && !cartePlusHaut.isHero)
                        {
                            joueur.AttaquerCarteSpirituel(cartePlusHaut);
                            joueur.EnterBattleEvent();
                            return;
                        }
                    }

                    // The player adds its own attack only if its life is at least the opponent's
                    // physical attack plus one. Against an attack of 7 it needs 8 life.
                    int degatCondition = 1 + joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif().Point_Attaque_Physique;
                    if (!joueur.AAttaquer && joueur.Point_De_Vie >= degatCondition)
                        degatEnCours += joueur.Point_Attaque_Physique;

                    // If the combined damage would bring the opponent's life to 0 or below, every
                    // ready ally attacks the opponent and then the player does. Execution then
                    // continues to the degatLegendaire check below.
                    if ((joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif().Point_De_Vie) - degatEnCours <= 0) // Tentative de destruction du joueur
                    {
                        for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                            if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant && !joueur.equipe.allies.CarteAt(i).AAttaquer)
                                joueur.FaireAttaquerCarte(joueur.equipe.allies.CarteAt(i), joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif());

                        if (!joueur.AAttaquer && joueur.Point_De_Vie >= degatCondition)
                            joueur.AttaquerJoueur(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif());
                    }
                    //Tentative de destruction des ses cartes vivants
                    else
                        for (int i = 0; i < PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
                            if (PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i) is Carte_Vivant)
                            {
                                Carte_Vivant c = (Carte_Vivant)PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i);
                                if ((c.Point_De_Vie - degatEnCours) <= 0)
                                {
                                    for (int j = 0; j < joueur.equipe.allies.Count(); j++)
                                        if (joueur.equipe.allies.CarteAt(j) is Carte_Vivant && !joueur.equipe.allies.CarteAt(j).AAttaquer)
                                        {
                                            joueur.FaireAttaquerCarte(joueur.equipe.allies.CarteAt(j), c);
                                            joueur.EnterBattleEvent();
                                            return;
                                        }
                                    if (!joueur.AAttaquer && joueur.Point_De_Vie >= degatCondition)
                                    {
                                        joueur.AttaquerCarte(c);
                                        joueur.EnterBattleEvent();
                                        return;
                                    }
                                }
                            }

                    // Looks up a value in GameData.AugmentationVie using the opposing active
                    // player's Type cast to int, so the table must have an entry for every Type
                    // value.
                    int degatLegendaire = GameData.AugmentationVie[(int) joueur.equipe
		                                                                  .jeu.boucleDeJeu
		                                                                  .EquipeNonActif.JoueurActif().Type];
                    // When the ready damage exceeds that value the AI commits a full attack on the
                    // opponent. This can follow the lethal branch above, in which case any allies
                    // already used have AAttaquer set.
                    if (degatLegendaire < degatEnCours)
                    {
                        for (int i = 0; i < joueur.equipe.allies.Count(); i++)
                            if (joueur.equipe.allies.CarteAt(i) is Carte_Vivant && !joueur.equipe.allies.CarteAt(i).AAttaquer)
                                joueur.FaireAttaquerCarte(joueur.equipe.allies.CarteAt(i), joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif());

                        if (!joueur.AAttaquer && joueur.Point_De_Vie >= degatCondition)
                            joueur.AttaquerJoueur(joueur.equipe.jeu.boucleDeJeu.EquipeNonActif.JoueurActif());//finalement le joueur attaque
                    }

                    // Reached whenever no earlier return fired, including when no attack was made
                    // at all.
                    joueur.AfterBattleEvent();
                    break;
                case Type_Phase.Apres_Bataille:
                    // Objects in hand are listed only while the field holds fewer than
                    // MaxCardAllies - 1 allies; the limit is checked again for each card.
                    List<Objet> choixObjetAlliee = new List<Objet>();
                    List<Carte> defausserCarte = new List<Carte>();
                    for (int i = 0; i < joueur.main.Count(); ++i)
                        if (joueur.main.CarteAt(i) is Objet && joueur.equipe.allies.Count() < Rules.MaxCardAllies - 1)
                            choixObjetAlliee.Add((Objet)joueur.main.CarteAt(i));

                    // poser carte dans main


                    cartesAlliees = new List<Carte>();
                    // Reuses the variables declared in the Avant_Bataille case, which C# allows
                    // because all cases of a switch share one scope; the placement rules are the
                    // same as before battle.
                    mana = joueur.PointMana;

                    //mettre ses propres cartes sur terrain
                    for (int i = 0; i < joueur.main.Count(); ++i)
                        if (joueur.main.CarteAt(i) is Carte_Vivant)
                            if (((Carte_Vivant)joueur.main.CarteAt(i)).Point_Mana <= mana || joueur.sansCoutMana)
                                if (((Carte_Vivant)joueur.main.CarteAt(i)).NiveauSpirituel <= joueur.Niveau_Spirituel)
                                {
                                    cartesAlliees.Add(joueur.main.CarteAt(i));
                                    if (!joueur.sansCoutMana)
                                        mana -= ((Carte_Vivant)joueur.main.CarteAt(i)).Point_Mana;
                                }
                    if (cartesAlliees.Count > 0)
                        foreach (Carte c in cartesAlliees)
                            joueur.PoserSurTerrainCarte_IA(c, false); //mettre sur terrain les cartes valides


                    // Discard candidates are taken from the hand after living cards were placed,
                    // and only cards that are not objects are listed.
                    for (int i = 0; i < joueur.main.Count(); i++)
                        if (!(joueur.main.CarteAt(i) is Objet))
                            defausserCarte.Add(joueur.main.CarteAt(i));

                    if (choixObjetAlliee.Count > 0)
                    {
                        for (int i = 0; i < choixObjetAlliee.Count(); i++)
                        {
                            // An object is placed when its spiritual level is within the player's
                            // and its life cost leaves more than 0 life. Placing stops as soon as
                            // the hand is at or under MaxCard.
                            if (choixObjetAlliee.ElementAt(i).NiveauSpirituel <= joueur.Niveau_Spirituel && joueur.Point_De_Vie - choixObjetAlliee.ElementAt(i).CoutPointDeVie > 0)
                            {
                                joueur.PoserSurTerrainCarte_IA(choixObjetAlliee.ElementAt(i), false);
                                if (joueur.main.Count() <= Rules.MaxCard)
                                    break;
                            }
                        }
                    }
                    // Discards candidates in order until the hand is at or under MaxCard. With
                    // exactly MaxCard cards the block still runs, discards one card, and then
                    // stops.
                    if (joueur.main.Count() >= Rules.MaxCard)
                    {
                        foreach (Carte c in defausserCarte)
                        {
                            joueur.DefausserCarte(c);
                            if (joueur.main.Count() <= Rules.MaxCard)
                                break;
                        }
                    }
                    joueur.EndTurnEvent();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region InferenceMethods
        /// <summary>
        /// The threat is the combined physical attack of param2's team: its active player plus
        /// every living ally. Active attack 3 with allies of 4 and 2 gives 9, so a card with 9 life
        /// or less is flagged.
        /// </summary>
        private Boolean Carte_VivantIsEnDangerPhysique(object param1, Joueur param2)
        {
            if (param1 is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)param1;
                Equipe joueurEquipe = param2.equipe;
                // Reads the team's active player, not param2 itself, though both are normally the
                // same player.
                int attaque_Physique_Joueur = joueurEquipe.JoueurActif().Point_Attaque_Physique; //initialisation en fonction du joueur
                for (int i = 0; i < joueurEquipe.allies.Count(); i++)//Ajout de l'attaque de nos cartes alliées
                    if (joueurEquipe.allies.CarteAt(i) is Carte_Vivant)
                        attaque_Physique_Joueur += ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).Point_Attaque_Physique;
                if (carteV.Point_De_Vie <= attaque_Physique_Joueur)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Compares the card's attack with the lowest life among param2's living allies. The
        /// minimum starts at 100, so with no allies the card needs at least 100 attack to be
        /// flagged.
        /// </summary>
        private Boolean Carte_VivantIsMiDangerous(object param1, Joueur param2)
        {
            if (param1 is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)param1;
                Equipe joueurEquipe = param2.equipe;
                int minPV = 100;//Point de vie maximale réaliste au cours du jeu en ce moment
                for (int i = 0; i < joueurEquipe.allies.Count(); i++)//Ajout de l'attaque de nos cartes alliées
                    if (joueurEquipe.allies.CarteAt(i) is Carte_Vivant)
                        minPV = minPV > ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).Point_De_Vie ? ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).Point_De_Vie : minPV;
                if (carteV.Point_Attaque_Physique >= minPV)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// True when the card's physical attack alone can remove all of param2's life.
        /// </summary>
        private Boolean CarteVivantAtqSupJoueur(object param1, Joueur param2)
        {
            if (param1 is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)param1;
                Joueur j = param2;
                if (carteV.Point_Attaque_Physique >= j.Point_De_Vie)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Same team-wide attack sum as Carte_VivantIsEnDangerPhysique, applied to a player
        /// target's life.
        /// </summary>
        private Boolean JoueurIsEnDangerPhysique(object param1, Joueur param2)
        {
            if (param1 is Joueur)
            {
                Joueur joueurParam1 = (Joueur)param1;
                Equipe joueurEquipe = param2.equipe;
                int attaque_Physique_Joueur = joueurEquipe.JoueurActif().Point_Attaque_Physique; //initialisation en fonction du joueur
                for (int i = 0; i < joueurEquipe.allies.Count(); i++)//Ajout de l'attaque de nos cartes alliées
                    if (joueurEquipe.allies.CarteAt(i) is Carte_Vivant)
                        attaque_Physique_Joueur += ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).Point_Attaque_Physique;
                if (joueurParam1.Point_De_Vie <= attaque_Physique_Joueur)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Only the OffensifEphemere spell type counts as mildly dangerous; every other object is
        /// not.
        /// </summary>
        private Boolean ObjetIsMiDangerous(object param1, Joueur param2)
        {
            if (param1 is Objet)
            {
                Objet objetParam1 = (Objet)param1;
                if (objetParam1.TypeSort == TypeDeSort.OffensifEphemere)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Only the OffensifPermanent spell type counts as dangerous.
        /// </summary>
        private Boolean ObjetIsDangerous(object param1, Joueur param2)
        {
            if (param1 is Objet)
            {
                Objet objetParam1 = (Objet)param1;
                if (objetParam1.TypeSort == TypeDeSort.OffensifPermanent)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// True when the card's spiritual level beats the weakest living ally of param2. The
        /// minimum starts at 7, so with no allies only a level above 7 is flagged.
        /// </summary>
        private Boolean MinNiveauSpirituel(object param1, Joueur param2)
        {
            if (param1 is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)param1;
                Equipe joueurEquipe = param2.equipe;
                int minNivSpirituel = 7; //Niveau Spirituel maximal
                for (int i = 0; i < joueurEquipe.allies.Count(); i++) //Niveau Spirituel minimal entre les cartes alliés
                    if (joueurEquipe.allies.CarteAt(i) is Carte_Vivant)
                        minNivSpirituel = minNivSpirituel > ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).NiveauSpirituel ? ((Carte_Vivant)joueurEquipe.allies.CarteAt(i)).NiveauSpirituel : minNivSpirituel;
                if (carteV.NiveauSpirituel > minNivSpirituel)  // Il y  a une carte ayant une meilleure valeur de niveau Spirituel que les cartes alliés
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// True when the card's spiritual level is strictly higher than param2's.
        /// </summary>
        private Boolean CarteVivantNivSpirituelJoueur1(object param1, Joueur param2)
        {
            if (param1 is Carte_Vivant)
            {
                Carte_Vivant carteV = (Carte_Vivant)param1;
                Joueur joueur2 = param2;
                if (carteV.NiveauSpirituel > joueur2.Niveau_Spirituel)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// True when param1 has a strictly higher spiritual level than param2 and param2 has no
        /// ProtectionSpirituelle.
        /// </summary>
        private Boolean JoueurIsDangerous(object param1, Joueur param2)
        {
            if (param1 is Joueur)
            {
                Joueur joueur1 = (Joueur)param1;
                Joueur joueur2 = param2;
                if ((joueur1.Niveau_Spirituel > joueur2.Niveau_Spirituel) && !joueur2.ProtectionSpirituelle)
                    return true;
                else
                    return false;
            }
            else return false;
        }

        /// <summary>
        /// Weak means param2's team can kill param1 physically, or param2 is spiritually dangerous
        /// to param1.
        /// </summary>
        private Boolean JoueurIsWeak(object param1, Joueur param2)
        {
            if (param1 is Joueur)
            {
                Joueur joueur1 = (Joueur)param1;
                Joueur joueur2 = param2;
                // The arguments are swapped in the second call so that param2's level is tested
                // against param1's and param1's protection is checked.
                if (this.JoueurIsEnDangerPhysique(joueur1, joueur2) || this.JoueurIsDangerous(joueur2, joueur1))
                    return true;
                else
                    return false;
            }
            else return false;
        }





        #endregion
        /// <summary>
        /// change le type du joueur humain
        /// </summary>
        /// <param name="typeVar"></param>
        public void ChangerTypeDeJoueurHumain(int typeVar)
        {
            // The int is cast without a range check; C# keeps values that match no enum member.
            this.typeJoueurHumain = (Type_De_Joueur)typeVar;
        }
        /// <summary>
        ///  change le type du joueur non humain
        /// </summary>
        /// <param name="typeVar"></param>
        public void ChangerTypeDeJoueurNH(int typeVar)
        {
            this.typeJoueurNonHumain = (Type_De_Joueur)typeVar; //attention les valeurs de l'énumération doivent être les mêmes que celles sur le menu
        }
        /// <summary>
        /// change de niveau dependant de la valeur de l'index
        /// </summary>
        /// <param name="NouveauTheme">nouveau niveau</param>
        public void ChangerTheme(ThemeDeJeu NouveauTheme)
        {
            // Any theme other than Dark takes the light background and sets ScreenManager.isLight
            // to true.
            this.Theme = NouveauTheme;
            if (this.Theme == ThemeDeJeu.Dark)
            {
                MainMenuScreen.fondEcran = MainMenuScreen.fondEcranDark;
                ScreenManager.isLight = false;
            }
            else
            {
                MainMenuScreen.fondEcran = MainMenuScreen.fondEcranLight;
                ScreenManager.isLight = true;
            }
        }
        /// <summary>
        /// fonction qui retourne l'objet etape en fonction du type
        /// </summary>
        /// <param name="etape"></param>
        /// <returns></returns>
        private Etape getEtape(Type_Etape etape)
        {
            // A linear scan that returns the first step with a matching type.
            foreach (Etape e in this.etapesDeJeu)
                if (e.typeEtape == etape)
                    return e;
            // Throws a plain Exception when no step of that type has been created.
            throw new System.Exception("Pas d'étape correspondant");
        }
        /// <summary>
        /// change d'étape et quitte l'actuelle
        /// </summary>
        /// <param name="menuscreen"></param>
        /// <param name="typeEtape"></param>
        public void ChangerEtape(MenuScreen menuscreen, Type_Etape typeEtape)
        {
            // The menu that triggered the change exits before the new step activates, and
            // Etape_Courant already names the new step by then.
            this.Etape_Courant = typeEtape;
            menuscreen.ExitScreen();
            this.getEtape(typeEtape).Activer();
        }
        /// <summary>
        /// change d'étape mais n'est pas appelé par un bouton
        /// </summary>
        /// <param name="typeEtape"></param>
        public void ChangerEtape(Type_Etape typeEtape)
        {
            // Same as the overload above but without closing a menu, for changes not started from
            // a button.
            this.Etape_Courant = typeEtape;
            this.getEtape(typeEtape).Activer();
        }
        /// <summary>
        /// mis les équipage
        /// </summary>
        /// <param name="equipeVar"></param>
        public void EquipeAbandonne(Equipe equipeVar)
        {
            // The given team loses and the other wins. Any argument other than equipeDark, null
            // included, is treated as Light abandoning.
            if (equipeVar == this.equipeDark)
            {
                this.equipeLight.equipeGagne = true;
                this.equipeDark.equipeGagne = false;
            }
            else
            {
                this.equipeLight.equipeGagne = false;
                this.equipeDark.equipeGagne = true;
            }
        }
        /// <summary>
        /// arrete le jeu
        /// </summary>
        public void ArreterLeJeu()
        {
            // Ends the whole game through the host PlatformerGame.
            this.jeu_G.Exit();
        }
        /// <summary>
        /// retourn l'équipe non humaine
        /// </summary>
        /// <returns></returns>
        public Equipe EquipeNonHumain()
        {
            // Decided only from equipeDark.isHuman: if Dark is not human, Dark is returned.
            if (this.equipeDark.isHuman)
                return this.equipeLight;
            return this.equipeDark;
        }
        /// <summary>
        /// retourne l'équipe humaine
        /// </summary>
        /// <returns></returns>
        public Equipe EquipeHumain()
        {
            // Mirror of EquipeNonHumain, based on the same flag.
            if (this.equipeDark.isHuman)
                return this.equipeDark;
            return this.equipeLight;
        }

        /// <summary>
        /// cree le mode multiplayer et initialise les variables
        /// </summary>
        public void CreerNetworkSimple()
        {
            // Only sets network flags and a fresh knowledge base; no teams or players are created
            // here.
            PlatformerGame.jeu.EnLigne = true;
            PlatformerGame.isNetworkMoving = false;
            PlatformerGame.isOpponentBusy = false;

            OptionsMenuScreen.allowLife = true;
            knowledgebase = new KnowledgeBase();
        }

        /// <summary>
        /// cree les equipe et les joeurs du jeu solo
        /// </summary>
        public void CreerEquipeEtJoueurSimple()
        {
            // Builds both teams from scratch, so players from an earlier game are dropped.
            PlatformerGame.jeu.EnLigne = false;
            this.equipeDark = new Equipe(this, Type_Equipe.Dark);
            this.equipeLight = new Equipe(this, Type_Equipe.Light);

            Joueur j1, j2;
            enemy foe;

            // In the Light theme the human joins Light and the AI joins Dark; the else branch
            // swaps the sides.
            if (Theme == ThemeDeJeu.Light)
            {
                // The second human deck is used whenever DeckConstructionScreen2.isDeck2Active is
                // set.
                if (DeckConstructionScreen2.isDeck2Active)
                    j1 = new Joueur(GameParameters.humanPlayerIndex1Name, Type_De_Joueur.Human, this.equipeLight, gameData.deckHumain2);
                else
                    j1 = new Joueur(GameParameters.humanPlayerIndex1Name, Type_De_Joueur.Human, this.equipeLight, gameData.deckHumain);

                if (PlatformerGame.jeu.isCompagne)
                    foe = PlatformerGame.jeu.enemyCompagne;
                else
                    foe = GetEnemy(ThemeDeJeu.Dark);

                List<Carte> deckEnemy = gameData.ChoisirDeckNonHumain(foe);
                // The AI gets the configured non-human type, in Dark mode as well.
                j2 = new JoueurIA(foe, this.typeJoueurNonHumain, this.equipeDark, deckEnemy);
                // In a campaign the AI takes the foe's level as its spiritual level and
                // PointVieMaxLevel at that level as its life, so foe level 3 gives
                // PointVieMaxLevel[3] life. Outside a campaign the name gets " apprentice"
                // appended instead.
                if (PlatformerGame.jeu.isCompagne)
                {
                    j2.Niveau_Spirituel = foe.level;//overwrite to foe's level
                    j2.Point_De_Vie = GameData.PointVieMaxLevel[foe.level];
                }
                else
                    j2.Nom += " apprentice";

                this.equipeDark.AjouterJoueur(j2);//Player One est le joueur IA
                this.equipeLight.AjouterJoueur(j1);//Player Deux est le joueur Humain

                // These flags drive EquipeHumain and EquipeNonHumain, so they must agree with the
                // side the human player was added to.
                equipeLight.isHuman = true;
                equipeDark.isHuman = false;
            }
            else
            {
                if (DeckConstructionScreen2.isDeck2Active)
                    j1 = new Joueur(GameParameters.humanPlayerIndex1Name, Type_De_Joueur.Human, this.equipeDark, gameData.deckHumain2);
                else
                    j1 = new Joueur(GameParameters.humanPlayerIndex1Name, Type_De_Joueur.Human, this.equipeDark, gameData.deckHumain);

                if (PlatformerGame.jeu.isCompagne)
                    foe = PlatformerGame.jeu.enemyCompagne;
                else
                    foe = GetEnemy(ThemeDeJeu.Light);

                List<Carte> deckEnemy = gameData.ChoisirDeckNonHumain(foe);
                j2 = new JoueurIA(foe, this.typeJoueurNonHumain, this.equipeLight, deckEnemy);
                if (PlatformerGame.jeu.isCompagne)
                {
                    j2.Niveau_Spirituel = foe.level;//overwrite to foe's level
                    j2.Point_De_Vie = GameData.PointVieMaxLevel[foe.level];
                }
                else
                    j2.Nom += " apprentice";

                this.equipeDark.AjouterJoueur(j1);//Player One est le joueur Humain
                this.equipeLight.AjouterJoueur(j2);//Player Deux est le joueur IA

                equipeDark.isHuman = true;
                equipeLight.isHuman = false;
            }

            // Only the human gets a controller pad; the AI player is left without one.
            j1.AffecterPad(GameParameters.humanPlayerIndex1);
            knowledgebase = new KnowledgeBase();
        }

        /// <summary>
        /// The tutorial always puts the human on Light and the AI on Dark, whatever the theme, and
        /// uses the tutorial deck.
        /// </summary>
        public void CreerEquipeEtJoueurSimpleTuto()
        {
            PlatformerGame.jeu.EnLigne = false;
            this.equipeDark = new Equipe(this, Type_Equipe.Dark);
            this.equipeLight = new Equipe(this, Type_Equipe.Light);

            Joueur j1 = new Joueur(GameParameters.humanPlayerIndex1Name, Type_De_Joueur.Human, this.equipeLight, gameData.deckTuto);
            Joueur j2;

            enemy foe = GetTutoEnemy();

            List<Carte> deckEnemy = gameData.ChoisirDeckNonHumain(foe);
            j2 = new JoueurIA(foe, this.typeJoueurNonHumain, this.equipeDark, deckEnemy);

            // Both players rebuild their decks for the tutorial after construction and before
            // joining their teams.
            j1.CreerDeckTuto();
            j2.CreerDeckTuto();
            this.equipeDark.AjouterJoueur(j2);//Player One est le joueur IA
            this.equipeLight.AjouterJoueur(j1);//Player Deux est le joueur Humain
            equipeLight.isHuman = true;
            equipeDark.isHuman = false;
            
            j1.AffecterPad(GameParameters.humanPlayerIndex1);

            knowledgebase = new KnowledgeBase();
        }

        // SELECT TUTO ENEMY
        private enemy GetTutoEnemy()
        {
            return gameData.EnemyTuto.theEnemy;
        }

        /// <summary>
        /// The argument is the enemy's side: Dark reads enemyDarkList, anything else reads
        /// enemyLightList. Both are indexed by the highest level reached, so the list needs an
        /// entry at that index.
        /// </summary>
        private enemy GetEnemy(ThemeDeJeu themeVar)
        {
            enemy e = null;
            if (themeVar == ThemeDeJeu.Dark)
                e = this.gameData.enemyDarkList[PlatformerGame.jeu.jSerialized.NiveauAtteintMax].theEnemy;
            else
                e = this.gameData.enemyLightList[PlatformerGame.jeu.jSerialized.NiveauAtteintMax].theEnemy;
            return e;
        }
        /// <summary>
        /// reinitialise les info du joueur
        /// </summary>
        /// <param name="jVar"></param>
        private void ReinitialiserPointsXP(Joueur jVar)
        {
            // Clears the XP that RetirerJeu compares between players; the bonus actions call it
            // after each move.
            jVar.Point_XP = 0;
        }
    }
}
