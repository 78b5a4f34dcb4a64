/*
 * Drives the game's flow between menu screens and through a battle's turns. Etape binds one step
 * type to its screen and an optional activation hook; Activer runs that hook before adding the
 * screen to the screen manager. BoucleDeJeu is the battle step: its hook builds the gameplay
 * screen, a fresh spell manager, the turn order and a starting spell. Each phase change goes
 * through ChangerPhaseEvt into ChangerPhase, which runs the phase's work and either hands control
 * to the active player or raises the next phase itself. The turn counter and the game-started flag
 * are static and are reset when a battle is activated.
 */
using System;
using System.Linq;
using XELibrary;
using Microsoft.Xna.Framework;
using System.Threading;

namespace DarkAndLight
{
    /// <summary>
    /// Carries the phase that ChangerPhase switches on; it is set once in the constructor and
    /// exposed read-only.
    /// </summary>
    public class TypePhaseEventArgs : EventArgs
    {
        private Type_Phase phaseActive;
        public TypePhaseEventArgs(Type_Phase typePhase)
        {
            phaseActive = typePhase;
        }
        public Type_Phase PhaseActive
        {
            get { return phaseActive; }
        }
    }
    
    /// <summary>
    /// Wraps a Joueur for event handlers; the player is set in the constructor and only readable
    /// afterwards.
    /// </summary>
    public class EventJoueurArgs:EventArgs
    {
        Joueur joueur;
        public EventJoueurArgs(Joueur joueurVar)
        {
            joueur = joueurVar;
        }
        public Joueur LeJoueur
        {
            get { return joueur; }
        }
    }


    /// <summary>
    /// One step of the game flow, made of a step type, the screen shown for it and an optional hook
    /// run when the step is activated.
    /// </summary>
    public class Etape
    {
        public Type_Etape typeEtape;
        public Jeu jeu;
        public GameScreen screen;

        /// <summary>
        /// Assigned in the constructor only for PileOuFace and Affichage_Resultat, and by
        /// BoucleDeJeu for battles; for every other step it stays null and Activer skips it.
        /// </summary>
        protected OnActivateEtape onActivateEtape;
        public delegate void OnActivateEtape();
       

        /// <summary>
        /// typeEtape and screen are set only for step types that have a case here. Any other value,
        /// such as Type_Etape.BoucleDeJeu, leaves screen null and typeEtape at the enum default, so
        /// a subclass must fill both itself.
        /// </summary>
        public Etape(Jeu leJeu,Type_Etape etape,string image)
        {
            jeu = leJeu;
            switch (etape)
            {
                case Type_Etape.Choix_Type:
                    typeEtape = Type_Etape.Choix_Type;
                    screen = new PileOuFaceScreen(this);
                    break;
                case Type_Etape.Ecran_Principal:
                    typeEtape = Type_Etape.Ecran_Principal;
                    screen = new MainMenuScreen(this);
                    break;
                case Type_Etape.Ecran_Option:
                    typeEtape = Type_Etape.Ecran_Option;
                    screen = new OptionsMenuScreen(this);
                    break;
                case Type_Etape.Stats:
                    typeEtape = Type_Etape.Stats;
                    screen = new StatsMenuScreen(this);
                    break;
                case Type_Etape.Tutorial:
                    typeEtape = Type_Etape.Tutorial;
                    screen = new BonusScreen(this);
                    break;
                case Type_Etape.Ecran_Visualisation_Carte:
                    typeEtape = Type_Etape.Ecran_Visualisation_Carte;
                    screen = new DeckConstructionScreen(this);
                    break;
                case Type_Etape.Campagne:
                    typeEtape = Type_Etape.Campagne;
                    screen = new CampagneScreen(this);
                    break;
                case Type_Etape.Jeu:
                    typeEtape = Type_Etape.Jeu;
                    screen = new GameTypeChoiceScreen(this);
                    break;
                case Type_Etape.PileOuFace:
                    typeEtape = Type_Etape.PileOuFace;
                    screen = new DarkOrLightScreen(this);
                    onActivateEtape = OnActivateEtapePileOuFace;
                    break;
                case Type_Etape.Affichage_Resultat:
                    typeEtape = Type_Etape.Affichage_Resultat;
                    screen = new WinningScreen(this);
                    onActivateEtape = OnActivateEtapeResultat;
                    break;
                case Type_Etape.Intermediaire:
                    typeEtape = Type_Etape.Intermediaire;
                    screen = new IntermediaireScreen(this);
                    break;
            }
        }

        /// <summary>
        /// The hook runs before AddScreen, so a hook may create or replace the screen and the new
        /// one is the one pushed; BoucleDeJeu depends on this order because its screen is built
        /// only in its hook.
        /// </summary>
        public void Activer()
        {
            if (onActivateEtape != null)
            {
                onActivateEtape();
            }
            jeu.jeu_G.screenManager.AddScreen(screen, GameParameters.humanPlayerIndex1);
        }

        /// <summary>
        /// Teams and players are created here only for simple and match games; the other game types
        /// leave the teams as they were.
        /// </summary>
        private void OnActivateEtapePileOuFace()
        {
            if (jeu.gameParameters.typeDeJeu == TypeDeJeu.simple || jeu.gameParameters.typeDeJeu == TypeDeJeu.match)
            {
                jeu.CreerEquipeEtJoueurSimple();
            }
        }

        /// <summary>
        /// Updates the persisted player statistics when a battle's result screen opens, then saves
        /// them. Dark is checked first and light only in the else branch, so if both teams were
        /// flagged as winners only dark would be counted. Wins count only for a human winning team.
        /// </summary>
        private void OnActivateEtapeResultat()
        {
            if (PlatformerGame.jeu.equipeDark.equipeGagne)
            {
                if (PlatformerGame.jeu.equipeDark.isHuman)
                {
                    // A win counts as online only when the game was played online; campaign wins
                    // are counted separately just below.
                    if (PlatformerGame.jeu.EnLigne) PlatformerGame.jeu.jSerialized.NombreDeVictoireEnLigne += 1;
                    if (PlatformerGame.jeu.isCompagne)
                    {
                        // The highest level reached is stored as the beaten enemy's level plus
                        // one. For example, beating a level 3 campaign enemy records 4, unless 4
                        // or more is already stored.
                        if (PlatformerGame.jeu.jSerialized.NiveauAtteintMax < jeu.enemyCompagne.level + 1)
                        {
                            PlatformerGame.jeu.jSerialized.NiveauAtteintMax = jeu.enemyCompagne.level + 1;//The real number was being store
                        }
                        PlatformerGame.jeu.jSerialized.NombreDeVictoireHorsLigne += 1;
                    }
                }
            }
            else if (PlatformerGame.jeu.equipeLight.equipeGagne)
            {
                if (PlatformerGame.jeu.equipeLight.isHuman)
                {
                    if (PlatformerGame.jeu.EnLigne) PlatformerGame.jeu.jSerialized.NombreDeVictoireEnLigne += 1;
                    if (PlatformerGame.jeu.isCompagne)
                    {
                        if (PlatformerGame.jeu.jSerialized.NiveauAtteintMax < jeu.enemyCompagne.level + 1)
                        {
                            PlatformerGame.jeu.jSerialized.NiveauAtteintMax = jeu.enemyCompagne.level + 1; //The real number was being store
                        }
                        PlatformerGame.jeu.jSerialized.NombreDeVictoireHorsLigne += 1;
                    }

                }
            }
            // Counted for every result, including draws and games the human lost, before the save
            // is attempted.
            PlatformerGame.jeu.jSerialized.NombreTotalDePartieJouer++;
            SaveData();
        }
        
        /// <summary>
        /// Writes only for online or campaign games. Statistics changed after other offline games
        /// stay in memory and are not written by this call.
        /// </summary>
        public static void SaveData()
        {
            if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
            {
                // The serializer targets an array of JoueurSerialized and is handed to the
                // platform save helper together with the container and file names.
                System.Xml.Serialization.XmlSerializer jSerializer = new System.Xml.Serialization.XmlSerializer(typeof(JoueurSerialized[]));
                Utilities.SaveDataToXBOXPlayer(jSerializer, "AstralWar", "AstralWarGamers.sav");
                // Raised only after the save call, so the statistics screen is told about new data
                // only when something was actually written.
                StatsMenuScreen.haveChanged = true;
            }
        }
    }

    /// <summary>
    /// The battle step. It holds the two teams, swaps them at the end of each turn and runs each
    /// phase's rules when ChangerPhaseEvt is raised.
    /// </summary>
    public class BoucleDeJeu : Etape
    {
        /// <summary>
        /// Last phase passed to ChangerPhase; it is set before that phase's work runs.
        /// </summary>
        public Type_Phase Phase_Courant;
        /// <summary>
        /// The team whose turn it is; every phase except Debut_Jeu acts on it, and it is swapped
        /// with EquipeNonActif at the end of each completed turn.
        /// </summary>
        public Equipe EquipeActif;
        public Equipe EquipeNonActif;
        public GameplayScreen gameplayScreen;
        /// <summary>
        /// Static; reset with nombreDeTour at the start of each battle.
        /// </summary>
        private static bool bPhaseCount = true;

        /// <summary>
        /// Counts full rounds, not single turns. It starts at 1 and goes up on every second
        /// Fin_De_Tour, once both teams have played.
        /// </summary>
        public static int nombreDeTour; //Variables for entire GameScreens, and static because no other place should refer it
        public static string sDeck = ""; //Variable for current player. Information that needed by multiple and nested GameScreens.
        public static string deckAdva = "";
        /// <summary>
        /// False from battle activation until Debut_Jeu has dealt the opening hands and registered
        /// both players.
        /// </summary>
        public static bool bJeuCommencer;

        /// <summary>
        /// The constructor subscribes ChangerPhase, so raising this event runs the phase logic
        /// synchronously on the caller's thread.
        /// </summary>
        public event EventHandler<TypePhaseEventArgs> ChangerPhaseEvt;
        
        /// <summary>
        /// The base constructor gets Type_Etape.BoucleDeJeu, which has no case in Etape's switch,
        /// so screen stays null until activation and the step type is set here instead.
        /// </summary>
        public BoucleDeJeu(Jeu jeuVar)
            : base(jeuVar, Type_Etape.BoucleDeJeu, null)
        {
            jeu = jeuVar;
            typeEtape = Type_Etape.BoucleDeJeu;
            onActivateEtape = OnActivateBoucleDeJeu;
            ChangerPhaseEvt += ChangerPhase;
        }

        /// <summary>
        /// Runs inside Activer before AddScreen, so the GameplayScreen assigned to screen here is
        /// the one shown. A new GestionnaireSorts is created and registered as a game component for
        /// each battle.
        /// </summary>
        private void OnActivateBoucleDeJeu()
        {
            bJeuCommencer = false;
            gameplayScreen = new GameplayScreen(this);
            screen = gameplayScreen;
            jeu.gestionnaireSorts = new GestionnaireSorts(jeu, jeu.jeu_G);
            jeu.jeu_G.Components.Add(jeu.gestionnaireSorts);
            // The human team's FirstToGo flag alone decides the order; the other team goes first
            // whenever that flag is false.
            if (jeu.EquipeHumain().FirstToGo)
            {
                EquipeActif = jeu.EquipeHumain();
                EquipeNonActif = jeu.EquipeNonHumain();
            }
            else
            {
                EquipeActif = jeu.EquipeNonHumain();
                EquipeNonActif = jeu.EquipeHumain();
            }
            // Both static counters are reset here so a new battle does not inherit the round count
            // or parity of the previous one.
            nombreDeTour = 1;
            bPhaseCount = true;
            // The opening spell is owned by the first player's active Joueur and queued in the new
            // spell manager before the screen is shown.
            Sort sortStart = new Sort(30, "Start");
            sortStart.joueur = EquipeActif.JoueurActif();
            jeu.gestionnaireSorts.AddSort(sortStart);
        }

        /// <summary>
        /// Fills jeu.knowledgebase with facts about the board. The active player is first marked
        /// idle. Own-side rules are tested on each ally and then on the active player against the
        /// opposing player, and adverse rules do the same for the opposing side. Every rule that
        /// matches adds a relationship built from its condition's relationship and b.
        /// </summary>
        public void GetKnowledge(KnowledgeBase kb)
        {
            jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeActif.JoueurActif(), "is", "idle"));
            for (int indexCarte = 0; indexCarte < jeu.boucleDeJeu.EquipeActif.allies.Count(); indexCarte++)
            {
                foreach (Rule r in jeu.lesReglesOwn)
                {
                    if (r.fctRule(jeu.boucleDeJeu.EquipeActif.allies.CarteAt(indexCarte), jeu.boucleDeJeu.EquipeNonActif.JoueurActif()))
                    {
                        jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeActif.allies.CarteAt(indexCarte), r.condition.relationship, r.condition.b));
                    }
                }
            }
            foreach (Rule r in jeu.lesReglesOwn)
            {
                if (r.fctRule(jeu.boucleDeJeu.EquipeActif.JoueurActif(), jeu.boucleDeJeu.EquipeNonActif.JoueurActif()))
                {
                    jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeActif.JoueurActif(), r.condition.relationship, r.condition.b));
                }
            }

            int i;
            for (i = 0; i < jeu.boucleDeJeu.EquipeNonActif.allies.Count(); i++)
            {
                // Hidden opposing cards are not tested against any rule; only the fact that they
                // are hidden is recorded, so their other properties are left out.
                if (!jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i).estCacher)
                {
                    foreach (Rule a in jeu.lesReglesAdva)
                    {
                        if (a.fctRule(jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i), jeu.boucleDeJeu.EquipeActif.JoueurActif()))
                        {
                            jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i), a.condition.relationship, a.condition.b));
                        }
                    }
                }
                else
                {
                    jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeNonActif.allies.CarteAt(i), "is", "hide"));
                }
            }
            foreach (Rule a in jeu.lesReglesAdva)
            {
                if (a.fctRule(jeu.boucleDeJeu.EquipeNonActif.JoueurActif(), jeu.boucleDeJeu.EquipeActif.JoueurActif()))
                {
                    jeu.knowledgebase.Add(new Relationship(jeu.boucleDeJeu.EquipeNonActif.JoueurActif(), a.condition.relationship, a.condition.b));
                }
            }
        }


        /// <summary>
        /// Phase_Courant is set before the switch, so anything reached from here, including the
        /// nested phase changes raised below, sees the phase currently running.
        /// </summary>
        public void ChangerPhase(object sender,TypePhaseEventArgs e)
        {
            Phase_Courant = e.PhaseActive;
            switch (Phase_Courant)
            {
                case Type_Phase.Debut_Jeu:
                    // BattreLesJeuxPrincipaux is skipped for network games and the tutorial; in
                    // those cases the decks are used in their existing order.
                    if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network && !PlatformerGame.jeu.isTutorial)
                    {
                        EquipeActif.BattreLesJeuxPrincipaux();
                        EquipeNonActif.BattreLesJeuxPrincipaux();
                    }
                    // Both active players receive PiocherCarte(6) before their events and menu
                    // entries are registered, so the opening hands exist when the gameplay screen
                    // starts using them.
                    EquipeActif.JoueurActif().PiocherCarte(6);
                    EquipeNonActif.JoueurActif().PiocherCarte(6);
                    gameplayScreen.AjouterEvenements(EquipeActif);
                    gameplayScreen.AjouterEvenements(EquipeNonActif);
                    gameplayScreen.AjouterJoueurToMenu(EquipeActif.JoueurActif());
                    gameplayScreen.AjouterJoueurToMenu(EquipeNonActif.JoueurActif());
                    bJeuCommencer = true;
                    // Debut_Jeu does not run Avant_Pioche itself; it hands control to the first
                    // player's AvantPiochePhaseEvent.
                    EquipeActif.JoueurActif().AvantPiochePhaseEvent();
                    break;

                case Type_Phase.Avant_Pioche:
                    // Start-of-turn refresh for the active team only: its properties and attack
                    // points are reset, and its mana and life for the turn are added.
                    EquipeActif.ReinitialiserProprietes();
                    EquipeActif.ReinitialiserPointAttaque();
                    EquipeActif.AjouterManaTour();
                    EquipeActif.AjouterVieTour();
                    // Unlocks spells that the previous Fin_De_Tour locked with
                    // ActiverVerrouillageSorts.
                    jeu.gestionnaireSorts.DesactiverVerrouillageSorts();
                    EquipeActif.JoueurActif().bEffetVisuelActif = false;
                    // When more than one visual effect is queued, the list is reduced to the
                    // single effetNothing entry; for example, three effects become one.
                    if (PlatformerGame.jeu.boucleDeJeu.gameplayScreen.effets.Count > 1)
                    {
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.effets.Clear();
                        PlatformerGame.jeu.boucleDeJeu.gameplayScreen.effets.Add(PlatformerGame.effetNothing);
                    }
                    EquipeActif.JoueurActif().PiochePhaseEvent();
                    break;

                case Type_Phase.Pioche:
                    // Any exception in this draw phase is caught and dropped, and the finally
                    // block still calls AvantBataillePhaseEvent, so the turn moves on even if a
                    // step here fails.
                    try
                    {
                        // A card is drawn only while the hand holds fewer than Rules.MaxCard; with
                        // a full hand the draw is skipped without a message.
                        if (EquipeActif.JoueurActif().main.Count() < Rules.MaxCard)
                        {
                            EquipeActif.Piocher();
                        }
                        // Only entries of the objects zone that really are Objet launch their
                        // affecting spells; any other card in that zone is left alone.
                        for (int i = 0; i < EquipeActif.objets.Count(); i++)
                        {
                            if (EquipeActif.objets.CarteAt(i) is Objet)
                            {
                                EquipeActif.objets.CarteAt(i).sortsAffectes.Launch(true);
                            }
                        }


                        EquipeActif.JoueurActif().sortsAffectes.Launch(EquipeActif.JoueurActif());
                        // Allies that are Objet are skipped here; the other allies launch their
                        // affecting spells once per turn of their team.
                        for (int j = 0; j < PlatformerGame.jeu.boucleDeJeu.EquipeActif.allies.Count(); j++)
                        {
                            if (!(PlatformerGame.jeu.boucleDeJeu.EquipeActif.allies.CarteAt(j) is Objet))
                            {
                                PlatformerGame.jeu.boucleDeJeu.EquipeActif.allies.CarteAt(j).sortsAffectes.Launch(true);//Because Sorts are no longer Stored in Joueur class
                            }
                        }
                        // Clears the once-per-turn favour flag on the active team's living cards
                        // so their favour can be used again this turn.
                        for (int i = 0; i < EquipeActif.allies.Count(); i++)
                        {
                            if (EquipeActif.allies.CarteAt(i) is Carte_Vivant)
                            {
                                ((Carte_Vivant)EquipeActif.allies.CarteAt(i)).faveurDejaEffectue = false;
                            }
                        }

                        #region Update Valeur des Cartes*******************

                        // Characteristics are recomputed after the turn's spells have launched, so
                        // the values shown include this turn's effects.
                        if (EquipeActif.allies.Count() > 0)
                        {
                            for (int i = 0; i < EquipeActif.allies.Count(); i++)
                            {
                                EquipeActif.allies.CarteAt(i).UpdateKaracteristique();
                            }
                        }
                        if (EquipeActif.JoueurActif().main.Count() > 0)
                        {
                            for (int i = 0; i < EquipeActif.JoueurActif().main.Count(); i++)
                            {
                                EquipeActif.JoueurActif().main.CarteAt(i).UpdateKaracteristique();
                            }
                        }
                        // The opposing team's cards are recomputed only when its player has no
                        // pending visual spells.
                        if (EquipeNonActif.JoueurActif().sortsVisuelAffectes.isEmpty())//Very Important after AImilleu
                        {
                            if (EquipeNonActif.allies.Count() > 0)
                            {
                                for (int i = 0; i < EquipeNonActif.allies.Count(); i++)
                                {
                                    EquipeNonActif.allies.CarteAt(i).UpdateKaracteristique();
                                }
                            }
                            if (EquipeNonActif.JoueurActif().main.Count() > 0)
                            {
                                for (int i = 0; i < EquipeNonActif.JoueurActif().main.Count(); i++)
                                {
                                    EquipeNonActif.JoueurActif().main.CarteAt(i).UpdateKaracteristique();
                                }
                            }
                        }

                        #endregion

                        EquipeActif.JoueurActif().sortsVisuelAffectes.Launch(EquipeActif.JoueurActif());
                        // Each of the three AI action lists is rebuilt from jeu.lesActions with
                        // its own new ActionRule objects built from the same Condition, Fire and
                        // Poids, so a list can be changed during its phase without changing the
                        // template or the other two.
                        jeu.lesActionsIAAvantBataille.Clear();
                        foreach (ActionRule ar in jeu.lesActions)
                        {
                            jeu.lesActionsIAAvantBataille.Add(new ActionRule(ar.Condition, ar.Fire, ar.Poids));
                        }
                        jeu.lesActionsIABataille.Clear();
                        foreach (ActionRule ar in jeu.lesActions)
                        {
                            jeu.lesActionsIABataille.Add(new ActionRule(ar.Condition, ar.Fire, ar.Poids));
                        }
                        jeu.lesActionsIAApresBataille.Clear();
                        foreach (ActionRule ar in jeu.lesActions)
                        {
                            jeu.lesActionsIAApresBataille.Add(new ActionRule(ar.Condition, ar.Fire, ar.Poids));
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        EquipeActif.JoueurActif().AvantBataillePhaseEvent();
                    }

                    break;

                case Type_Phase.Avant_Bataille:
                    // In network games the end-of-turn flag of the gameplay screen is cleared at
                    // the start of the combat step.
                    if ( PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                    {
                        gameplayScreen.bFinTour = false;
                    }
                    // The static attacker and defender slots are cleared so no card or player from
                    // an earlier fight is reused in this one.
                    Rules.CarteAttaquante = null;
                    Rules.CarteDefendante = null;
                    Rules.JoueurAttaquant = null;
                    Rules.JoueurDefendant = null;
                    // Only an AI player is driven from here; a human acts through the gameplay
                    // screen.
                    if (EquipeActif.JoueurActif() is JoueurIA)
                    {
                        JoueurIA joueurIA = (JoueurIA)EquipeActif.JoueurActif();
                        joueurIA.ChangerPhase(Type_Phase.Avant_Bataille);
                    }
                    break;
                case Type_Phase.Bataille:
                    if (EquipeActif.JoueurActif() is JoueurIA)
                    {
                        JoueurIA joueurIA = (JoueurIA)EquipeActif.JoueurActif();
                        joueurIA.ChangerPhase(Type_Phase.Bataille);
                    }
                    break;
                case Type_Phase.Apres_Bataille:
                    // The combat slots are cleared again after the fight so later phases cannot
                    // see the finished combat.
                    Rules.CarteAttaquante = null;
                    Rules.CarteDefendante = null;
                    Rules.JoueurAttaquant = null;
                    Rules.JoueurDefendant = null;

                    if (EquipeActif.JoueurActif() is JoueurIA)
                    {
                        JoueurIA joueurIA = (JoueurIA)EquipeActif.JoueurActif();
                        joueurIA.ChangerPhase(Type_Phase.Apres_Bataille);
                    }

                    gameplayScreen.ClearBattleField();
                    break;

                case Type_Phase.Fin_De_Tour:
                    // Resolves pending spells until at most one launched spell remains. If the
                    // manager reports no spells while more than one launched entry is still
                    // listed, the list is cleared and the loop ends.
                    while (PlatformerGame.jeu.gestionnaireSorts.lesSortsLances.Count > 1)
                    {
                        if (PlatformerGame.jeu.gestionnaireSorts.Count() != 0)
                        {
                            PlatformerGame.jeu.gestionnaireSorts.UpdateManuel();
                        }
                        else
                        {
                            PlatformerGame.jeu.gestionnaireSorts.lesSortsLances.Clear();
                            break;
                        }
                    }
                    Thread.Sleep(0);
                    // When Rules10 rejects the hand, the turn does not end. For example, with 9
                    // cards and a MaxCard of 7 the message reports 2, and the phase goes back to
                    // Apres_Bataille so the player can act again.
                    if (!Rules.Rules10(EquipeActif.JoueurActif()))
                    {
                        int excesCard = EquipeActif.JoueurActif().main.Count() - Rules.MaxCard;
                        string messageDebordement = "You have " + excesCard + " more cards than your spiritual level can't handle";
                        gameplayScreen.Message(messageDebordement);
                        ChangerPhaseEvt(this, new TypePhaseEventArgs(Type_Phase.Apres_Bataille));
                        break;
                    }
                    // The field is cleaned up before Rules14 checks both teams for lost life, so
                    // the check sees the board as the turn leaves it.
                    GestionnaireEventCarte.EnleverDuTerrain();
                    gameplayScreen.ClearBattleField();
                    bool equipeActifSansVie = Rules.Rules14(EquipeActif);
                    bool equipeNonActifSansVie = Rules.Rules14(EquipeNonActif);

                    // A player out of life ends the game immediately and skips XP, turn counting and the
                    // team swap; the pending spells are cleared so none resolve after the result
                    // screen is chosen.
                    if (equipeActifSansVie || equipeNonActifSansVie)
                    {
                        jeu.gestionnaireSorts.ClearSort();
                        // The third test overrides the first two: when both teams are out of life,
                        // neither is flagged as the winner and the result is a draw.
                        if (equipeActifSansVie)
                        {
                            EquipeActif.equipeGagne = false;
                            EquipeNonActif.equipeGagne = true;
                        }
                        if (equipeNonActifSansVie)
                        {
                            EquipeActif.equipeGagne = true;
                            EquipeNonActif.equipeGagne = false;
                        }
                        if (equipeActifSansVie && equipeNonActifSansVie)
                        {
                            EquipeActif.equipeGagne = false;
                            EquipeNonActif.equipeGagne = false;
                        }

                        // The tutorial always ends at the main menu, whoever won, and its flag is
                        // cleared so the next battle is a normal one.
                        if (jeu.isTutorial)
                        {
                            jeu.isTutorial = false;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Ecran_Principal);
                            screen.ExitScreen();
                            break;
                        }
                        // Simple and network games go straight to the result screen; any other
                        // game type adds the win to the series tally and counts the game before
                        // going to the intermediate screen.
                        if (jeu.gameParameters.typeDeJeu == TypeDeJeu.simple || jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                        {
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Affichage_Resultat);
                        }
                        else
                        {
                            if (jeu.equipeDark.equipeGagne)
                            {
                                jeu.gameParameters.darkGagne += 1;
                            }
                            if (jeu.equipeLight.equipeGagne)
                            {
                                jeu.gameParameters.lightGagne += 1;
                            }
                            jeu.gameParameters.nombreDePartieJouer++;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Intermediaire);
                        }
                        break;
                    }
                    // XP is added only when nobody has run out of life. On a level-up, the current
                    // level's XPLevel entry is subtracted with a floor of 0; for example, 120 XP
                    // against an entry of 100 leaves 20.
                    EquipeActif.AjouterXPTour();
                    if (Rules.Rules19(EquipeActif.JoueurActif()))
                    {
                        EquipeActif.JoueurActif().Point_XP -= GameData.XPLevel[EquipeActif.JoueurActif().Niveau_Spirituel];
                        if (EquipeActif.JoueurActif().Point_XP < 0)
                        {
                            EquipeActif.JoueurActif().Point_XP = 0;
                        }
                        // The spiritual level stops at 7; XP is still taken off at that level, but
                        // the level does not rise any further.
                        if (EquipeActif.JoueurActif().Niveau_Spirituel < 7)
                            EquipeActif.JoueurActif().Niveau_Spirituel += 1;
                        // An AI levelling up gets BonusInvocation except in network games, while a
                        // human player gets the level-up message box instead.
                        if (EquipeActif.JoueurActif() is JoueurIA)
                        {
                            if (jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
                            {
                                JoueurIA joueurIA = (JoueurIA)EquipeActif.JoueurActif();
                                joueurIA.BonusInvocation();
                            }
                        }
                        else
                        {
                            gameplayScreen.MsgBoxXPPLUS(EquipeActif.JoueurActif());
                        }
                    }
                    // Spells stay locked between turns until the next Avant_Pioche unlocks them.
                    jeu.gestionnaireSorts.ActiverVerrouillageSorts();
                    EquipeActif.JoueurActif().sortsVisuelAffectes.Clear();
                    // The parity flag flips on every completed turn and the round count goes up
                    // only when it returns to true. Starting from 1 and true, the first turn's end
                    // leaves 1 and the second turn's end gives 2.
                    bPhaseCount = !bPhaseCount;
                    if (bPhaseCount)
                    {
                        nombreDeTour += 1;
                    }
                    gameplayScreen.lstCartesEntrees.Clear();
                    EquipeActif.ReinitialiserAttaque();
                    // The round limit is checked before the teams are swapped. A simple game ends
                    // as a draw with both flags false, while other types count the game without
                    // adding a win to either side.
                    if (!Rules.Rules11(nombreDeTour))
                    {
                        jeu.gestionnaireSorts.ClearSort();
                        if (jeu.gameParameters.typeDeJeu == TypeDeJeu.simple)
                        {
                            jeu.equipeLight.equipeGagne = false;
                            jeu.equipeDark.equipeGagne = false;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Affichage_Resultat);
                        }
                        else
                        {
                            jeu.gameParameters.nombreDePartieJouer += 1;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Intermediaire);
                        }
                        break;
                    }
                    // Ends the turn by swapping the teams, so the next Avant_Pioche acts on the
                    // other side.
                    Equipe temporare = EquipeActif;
                    EquipeActif = EquipeNonActif;
                    EquipeNonActif = temporare;
                    if (jeu.isTutorial)
                    {
                        // The tutorial ends after the swap once the round count reaches 2 and the
                        // new active team is not human; until then it keeps playing like a normal
                        // game.
                        if ((nombreDeTour >= 2) && !EquipeActif.isHuman)
                        {
                            jeu.isTutorial = false;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Ecran_Principal);
                            screen.ExitScreen();
                            break;
                        }
                        else
                        {
                            // The next turn starts synchronously inside this call by raising
                            // Avant_Pioche through the same event.
                            ChangerPhaseEvt(this, new TypePhaseEventArgs(Type_Phase.Avant_Pioche));
                        }
                    }
                    else
                    {
                        ChangerPhaseEvt(this, new TypePhaseEventArgs(Type_Phase.Avant_Pioche));
                    }
                    break;

                // Giving up is ignored during the tutorial. Otherwise pending spells are cleared
                // and the abandon is counted only for online or campaign games.
                case Type_Phase.Abandonner:
                    if (!jeu.isTutorial)
                    {
                        jeu.gestionnaireSorts.ClearSort();
                        if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne) PlatformerGame.jeu.jSerialized.NombreDePartieAbandonner += 1;
                        if (jeu.gameParameters.typeDeJeu == TypeDeJeu.simple || jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                        {
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Affichage_Resultat);
                        }
                        else
                        {
                            // No winner is set in this branch, so the tally uses whatever
                            // equipeGagne values the teams already hold.
                            if (jeu.equipeDark.equipeGagne)
                            {
                                jeu.gameParameters.darkGagne += 1;
                            }
                            if (jeu.equipeLight.equipeGagne)
                            {
                                jeu.gameParameters.lightGagne += 1;
                            }
                            jeu.gameParameters.nombreDePartieJouer += 1;
                            jeu.ChangerEtape((MenuScreen)screen, Type_Etape.Intermediaire);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Entry point for other code to move the battle to a phase; it raises ChangerPhaseEvt, so
        /// ChangerPhase runs before this method returns.
        /// </summary>
        public void RaiseChangerPhase(Type_Phase Phase)
        {
            ChangerPhaseEvt(this, new TypePhaseEventArgs(Phase));
        }
    }
}
