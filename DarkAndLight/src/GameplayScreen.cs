/*
 * Runs the main card-battle screen. The board is a 6-column by 7-row grid of menu entries, and
 * placeholder entries mark empty cells; the player avatars, hand cards and field cards are each
 * swapped into fixed cells. HandleInput moves a cursor over the occupied cells and, depending on
 * the mode (tutorial, network or local), either calls the selected entry's handlers directly or
 * writes the button press into a packet. In a network game, Update reads one packet per frame,
 * echoes the opponent's requests, mirrors their coordinates and replays them through the N, M and
 * O card events, and applies this console's own action only when its echo returns with the
 * matching SyncNumber. Draw renders the board off-screen, runs the effect list into a second
 * target, then composes text and hints and scales the result to the back buffer. The handlers
 * wired in the AjouterCarte methods connect card and avatar selections to the player objects and
 * to the shared Rules attacker and defender slots.
 */
namespace DarkAndLight;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using XELibrary;
using MyDataTypes;

#region Ecran de jeu
/// <summary>
/// Ecran de jeu principal : plateau, cartes, tutoriel et synchronisation réseau.
/// </summary>
public class GameplayScreen : MenuScreen
{
    #region Attribute
    /// <summary>
    /// Grid size: 6 columns by 7 rows gives 42 menu entries. A cell's entry index is ligne *
    /// NombreDeColonne + colonne, so row 6, column 2 is entry 38.
    /// </summary>
    public const int MaxSansReponse = 25;
    /// <summary>
    /// Column 0 is the opponent hand and column 5 the human hand, filled from the top. Columns 1 to
    /// 4 form the field, where rows 1 and 2 take opponent allies and rows 3 and 4 take human
    /// allies. The avatars sit in column 2, the opponent in row 0 and the human in row 6.
    /// </summary>
    public const int NombreDeColonne = 6;
    public const int NombreDeLigne = 7;

    /// <summary>
    /// These step counters are static, so every GameplayScreen instance shares them. A held
    /// direction moves the cursor once every pasMvt + 1 calls.
    /// </summary>
    static int DroitePasIncrement = 0;
    /// <summary>
    /// A counter is reset only by its own movement method, so pressing another direction does not
    /// clear it.
    /// </summary>
    static int GauchePasIncrement = 0;
    static int HautPasIncrement = 0;
    static int BasPasIncrement = 0;
    /// <summary>
    /// Highest SyncNumber the opponent has acknowledged through a synchronised message.
    /// </summary>
    int LastReceivedSyncNumber = -1;
    /// <summary>
    /// Highest SyncNumber received in an unsynchronised message. Update ignores a message whose
    /// number is not above this one.
    /// </summary>
    int LastReceivedNonSyncNumber2 = -1;
    /// <summary>
    /// Last "Phase|tour" string that triggered an opponent phase change. It stops a repeated RB
    /// message from advancing the phase twice.
    /// </summary>
    string lastInputParameter = "";

    /// <summary>
    /// Set to 0 in the constructor and each time a matching synchronised echo is accepted in
    /// Update.
    /// </summary>
    int nbrAttente = 0;
    /// <summary>
    /// Cursor column. With ligne it selects menuEntries[ligne * NombreDeColonne + colonne]; the
    /// constructor resets it to 0.
    /// </summary>
    int colonne = 2;
    /// <summary>
    /// Set when the echo of this console's own RB arrives in the after-battle or end-of-turn phase,
    /// which blocks network input. It is cleared when a busy reply arrives or when Update catches
    /// an exception.
    /// </summary>
    public bool bFinTour;
    /// <summary>
    /// Local sequence number written into every packet. It is incremented only when the opponent
    /// echoes the same number back.
    /// </summary>
    int SyncNumber = 0;
    /// <summary>
    /// Number read from the last received packet. Update compares it with SyncNumber for echoes and
    /// with LastReceivedNonSyncNumber2 for requests.
    /// </summary>
    int SyncNumberVar = 0;

    /// <summary>
    /// Created on the first Start press and then reused for every later Start press, in all three
    /// modes.
    /// </summary>
    OptionMsgBoxScreen msgOptionBox = null;
    

    bool isEndSession = false;
    /// <summary>
    /// How long the "network moving" and "opponent busy" locks last before Update releases them on
    /// its own. It is one second longer than the spell activation time.
    /// </summary>
    public static float presentationInterval = GestionnaireSorts.timeToActivate + 1f;
    
    /// <summary>
    /// Cursor row, from 0 at the top to NombreDeLigne - 1 at the bottom.
    /// </summary>
    int ligne = 0;
    /// <summary>
    /// Game loop passed to the constructor. It provides the current phase, the active team and the
    /// game object used by every handler.
    /// </summary>
    BoucleDeJeu etape;
    Texture2D blankTexture;
    /// <summary>
    /// Allies screens opened by JoueurAppelle, chosen by the calling player's team type.
    /// </summary>
    AlliesScreenDark alliesScreenDark;
    AlliesScreenLight alliesScreenLight;
    /// <summary>
    /// Draws the two player status lines composed in Draw.
    /// </summary>
    AfficheNombreTour afficheNbrTour;
    /// <summary>
    /// Scale applied to the card width and header height when the hand card sizes are computed.
    /// </summary>
    float pourcentageReductionMain = 0.6f;
    
    

    /// <summary>
    /// Labels drawn beside the attacker and defender during the battle phase.
    /// </summary>
    MessageBoxDarken msgBoxDarkenAtq;
    MessageBoxDarken msgBoxDarkenDef;
    /// <summary>
    /// A single box reused for every button hint. Draw changes its Message and position before each
    /// call.
    /// </summary>
    MessageBoxDarkenInfos infosMsgBox = null;
    SpriteFont fontMsgDarken;
    SpriteFont fontMessageNetworkDoingSomething;

    /// <summary>
    /// Reinitialised with the chosen card each time LancerAppel opens it.
    /// </summary>
    InvocationReflexe invocationReflexe;
    /// <summary>
    /// Effects that Draw applies in turn when it copies the board image into renderTarget2. The
    /// list is public, so other code can add entries.
    /// </summary>
    public List<Effect> effets = null;
    
    /// <summary>
    /// Both targets are created in LoadContent, so Draw depends on LoadContent having run first.
    /// </summary>
    RenderTarget2D renderTarget = null;
    RenderTarget2D renderTarget2 = null;
    
    /// <summary>
    /// Cards placed on the field through AjouterCarteSurTerrainHumain or
    /// AjouterCarteSurTerrainNonHumain. A card in this list does not trigger its favor function
    /// when selected outside the battle phase.
    /// </summary>
    public List<Carte> lstCartesEntrees = null;
    /// <summary>
    /// Reset by the constructor, by a busy reply and by every replayed action. Draw uses it for the
    /// busy countdown and Update uses it for the busy timeout.
    /// </summary>
    static public float TotalElapsedTime2 = 0;
    /// <summary>
    /// Whole seconds left on the busy lock, recomputed on each frame that shows the busy box.
    /// </summary>
    int TempsRestant = 0;
    /// <summary>
    /// Time since the last replayed action. Update clears isNetworkMoving once it passes
    /// presentationInterval.
    /// </summary>
    float TotalElapsedTime = 0;

    /// <summary>
    /// Bubble anchors for the tutorial. The constructor gives each one its rectangle, and
    /// DessinerTutorial picks one per step.
    /// </summary>
    Rectangle rectJoueurHumain  = new Rectangle();
    Rectangle rectJoueurNonHumain = new Rectangle();
    Rectangle rectMainHumain = new Rectangle();
    Rectangle rectMainNonHumain = new Rectangle();
    Rectangle rectLancelot = new Rectangle();
    Rectangle rectKnight24 = new Rectangle();
    Rectangle rectHumainWarrior1 = new Rectangle();

    /// <summary>
    /// One speech bubble per tutorial step. Jeu.numeroPhaseTuto values 0 to 23 index this array
    /// directly.
    /// </summary>
    const int nombreTutorialMax = 24;
    /// <summary>
    /// Filled in the constructor, so every index from 0 to nombreTutorialMax - 1 holds a bubble
    /// before Draw runs.
    /// </summary>
    BulleBD[] lesBulles = new BulleBD[nombreTutorialMax];

    /// <summary>
    /// Status boxes drawn in Draw. The busy box takes priority over the network-moving box.
    /// </summary>
    MessageBoxDarken msgNetworkDoingSomething = null;
    MessageBoxDarken msgOpponentBusy = null;

    /// <summary>
    /// Origin at which the background texture is drawn.
    /// </summary>
    Vector2 posVect = new Vector2(0);
    #endregion

    #region Constructeur
    /// <summary>
    /// Constructor.
    /// </summary>
    public GameplayScreen(BoucleDeJeu etapeJeu)
        : base("")
    {
        // Clears the shared lock, so a new screen does not start with input blocked from an
        // earlier game.
        PlatformerGame.isNetworkMoving = false;
        // The static busy timer restarts for each new screen.
        TotalElapsedTime2 = 0;
        
        SyncNumber = 0;
        nbrAttente = 0;
        colonne = 0;
        ligne = 0;
        // Keeps the game loop that supplies the phase, the teams and the game object to every
        // handler.
        etape = etapeJeu;

        Vector2 posVector = new Vector2(0.0f, 0.0f);

        // The board starts as 42 placeholder entries. Cards and players later replace single
        // cells, so the index arithmetic stays valid.
        this.MenuEntries.Clear();
        // Each cell starts at position (0,0). Real positions are set only when a player or card
        // takes the cell.
        for (int i = 0; i < NombreDeColonne * NombreDeLigne; i++)
            this.MenuEntries.Add(new MenuEntryDummy("", posVector));

        #region Chargement Texture
        ContentManager content = ScreenManager.Game.Content;
        // A blank texture used as the background of every message box drawn by this screen.
        blankTexture = content.Load<Texture2D>("Textures\\blank");

        // Fonts are fetched once here and reused by the message boxes in Draw.
        fontMsgDarken = ScreenManager.FontNiv(TypeFont.msgBoxDarken);
        fontMessageNetworkDoingSomething = ScreenManager.FontNiv(TypeFont.menuentryselected, 3);
        #endregion

        // The reflex summon screen is built once and reinitialised per card in LancerAppel.
        invocationReflexe = new InvocationReflexe(etape.jeu);
        afficheNbrTour = new AfficheNombreTour();
        alliesScreenDark = new AlliesScreenDark(etape);
        alliesScreenLight = new AlliesScreenLight(etape);

        // The attacker and defender labels have fixed text; Draw only changes where they appear.
        msgBoxDarkenAtq = new MessageBoxDarken("<Atq", 0, 0);
        msgBoxDarkenDef = new MessageBoxDarken("<Def", 0, 0);
        // Starts empty; Draw sets its text for each hint.
        infosMsgBox = new MessageBoxDarkenInfos("", 0, 0);

        effets = new List<Effect>();
        // effets always holds at least this pass-through effect, so Draw copies renderTarget into
        // renderTarget2 every frame.
        effets.Add(PlatformerGame.effetNothing); // Effect0 - Nothing

        // Starts empty for each new screen, so favor functions are available again in a new game.
        lstCartesEntrees = new List<Carte>();

        // Width and height shared by all tutorial bubble rectangles.
        int w = 500;
        int h = 230;
        // Tutorial bubble anchors, in full-HD coordinates. Each one is a 500x230 box placed next
        // to the element it points at.
        rectJoueurHumain = new Rectangle((GameParameters.WidthFullHD - w) / 2, (int)GameParameters.humanPlayerPosition.Y - h, w, h);
        // Sits below the opponent avatar: its top is at the avatar Y + 230 - 100, so 130 pixels
        // lower.
        rectJoueurNonHumain = new Rectangle((GameParameters.WidthFullHD - w) / 2, (int)GameParameters.opponentPlayerPosition.Y + h - 100, w, h);
        // Placed to the left of the human hand column and centred vertically: its top is
        // (HeightFullHD - 230) / 2.
        rectMainHumain = new Rectangle((int)GameParameters.MainHX - w, (GameParameters.HeightFullHD - h) / 2, w, h);
        // Starts just right of the opponent hand column, whose left edge is MainNHX.
        rectMainNonHumain = new Rectangle((int)(GameParameters.MainNHX + CardG.WidthFullHD), (GameParameters.HeightFullHD - h) / 2, w, h);
        // Lancelot and Knight bubbles sit left of the hand column, at different heights above the
        // human avatar row.
        rectLancelot = new Rectangle((int)GameParameters.MainHX - w, (int)GameParameters.humanPlayerPosition.Y - h, w, h);
        rectKnight24 = new Rectangle((int)GameParameters.MainHX - w, (int)GameParameters.humanPlayerPosition.Y - 300, w, h);
        // Fixed full-HD position used by the tutorial steps that point at the human's first ally.
        rectHumainWarrior1 = new Rectangle(290, 665,w, h);

        // Without this loop, DessinerTutorial would call Draw on null entries.
        for (int i = 0; i < nombreTutorialMax; i++)
            lesBulles[i] = new BulleBD();

        Vector2 posNetwork = new Vector2(0, 0);
        posNetwork.X = 860;
        // The network status boxes sit 50 pixels below the menu entry start, at a fixed X of 860.
        posNetwork.Y = GameParameters.MenuEntryPosition.Y + 50;

        msgNetworkDoingSomething = new MessageBoxDarken("Network gamer do something", (int)posNetwork.X, (int)posNetwork.Y);
        // Draw replaces this text every frame with the remaining seconds.
        msgOpponentBusy = new MessageBoxDarken("Opponent busy ( )", (int)posNetwork.X, (int)posNetwork.Y);
    }
    #endregion

    #region Loading / UnLoad Methods
    /// <summary>
    /// Both targets match the full-HD layout, so Draw can copy one onto the other at Vector2.Zero
    /// without scaling. They use the device's display format and presentation settings.
    /// </summary>
    public override void LoadContent()
    {
        // Two full-HD off-screen targets. The board is drawn into the first, the effects are
        // applied into the second, and the result is composed onto mainRenderTarget.
        renderTarget = new RenderTarget2D(
                ScreenManager.GraphicsDevice, GameParameters.WidthFullHD, GameParameters.HeightFullHD,
                false,
                ScreenManager.GraphicsDevice.DisplayMode.Format,
                ScreenManager.GraphicsDevice.PresentationParameters.DepthStencilFormat,
                ScreenManager.GraphicsDevice.PresentationParameters.MultiSampleCount,
                ScreenManager.GraphicsDevice.PresentationParameters.RenderTargetUsage);

        // The second target receives the effect passes, and its result is then drawn onto
        // mainRenderTarget.
        renderTarget2 = new RenderTarget2D(
                ScreenManager.GraphicsDevice, GameParameters.WidthFullHD, GameParameters.HeightFullHD,
                false,
                ScreenManager.GraphicsDevice.DisplayMode.Format,
                ScreenManager.GraphicsDevice.PresentationParameters.DepthStencilFormat,
                ScreenManager.GraphicsDevice.PresentationParameters.MultiSampleCount,
                ScreenManager.GraphicsDevice.PresentationParameters.RenderTargetUsage);
    }
    #endregion

    #region Slot
    /// <summary>
    /// Sous programme de retour dans le menu principale.
    /// </summary>
    /// <param name="playerIndex"></param>
    protected override void OnCancel(PlayerIndex playerIndex)
    {
    }
    #endregion

    #region Moteur d'entrée et de mise à jour

    /// <summary>
    /// Lets the game respond to player input. Unlike the Update method,
    /// this will only be called when the gameplay screen is active.
    /// </summary>
    public override void HandleInput(InputState input)
    {
        // Output of every button test. The handlers called below get the index of the pad that
        // pressed.
        PlayerIndex playerIndex;
        // Input handling runs inside one try block; the catch at the end only releases the network
        // lock.
        try
        {
            // Look up inputs for the active player profile.
            if (!Guide.IsVisible) // Pour eviter le bug pas de reconnaissance entre les 2joueurs, lorsque la guide s'affiche.
            {
                // Forces the input repeat threshold back to the gameplay value, because other
                // screens may change it.
                if (input.MaxButtonDown != GameParameters.pasInput)
                    input.MaxButtonDown = GameParameters.pasInput;

                if (input == null)
                    throw new ArgumentNullException("input null");

                #region Boutons pour Game play screen
                // Directions use IsButtonPress (held) rather than IsNewButtonPress, so holding a
                // direction keeps moving. The step counters throttle the speed.
                if (input.IsButtonPress(Buttons.DPadLeft, ControllingPlayer, out playerIndex) || input.IsButtonPress(Buttons.LeftThumbstickLeft, ControllingPlayer, out playerIndex))
                {
                    // Each direction is tested separately, so two directions held at once can both
                    // move the cursor in one frame, each throttled by its own counter.
                    gauche_mvt();
                }

                if (input.IsButtonPress(Buttons.DPadRight, ControllingPlayer, out playerIndex) || input.IsButtonPress(Buttons.LeftThumbstickRight, ControllingPlayer, out playerIndex))
                {
                    droite_mvt();
                }

                if (input.IsButtonPress(Buttons.DPadUp, ControllingPlayer, out playerIndex) || input.IsButtonPress(Buttons.LeftThumbstickUp, ControllingPlayer, out playerIndex))
                {
                    haut_mvt();
                }

                if (input.IsButtonPress(Buttons.DPadDown, ControllingPlayer, out playerIndex) || input.IsButtonPress(Buttons.LeftThumbstickDown, ControllingPlayer, out playerIndex))
                {
                    bas_mvt();
                }
                #endregion
                #region Si tutorial
                // The tutorial has its own table of allowed actions; network and local rules do
                // not apply in it.
                if (PlatformerGame.jeu.isTutorial)
                {
                    // Etape 0 à 4 = bA
                    bool bA = false;
                    bool bB = false;
                    bool bX = false;
                    bool bY = false;
                    bool bRB = false;
                    bool[,] cibles = new bool[NombreDeLigne, NombreDeColonne];
                    for (int i = 0; i < NombreDeLigne; i++)
                    {
                        for (int j = 0; j < NombreDeColonne; j++)
                            cibles[i, j] = false;
                    }

                    // Steps -2 and -1 open an explanatory message box. OneTimeTutorial is cleared
                    // after step -1, so these boxes are shown only once.
                    switch (Jeu.numeroPhaseTuto)
                    {
                        // Negative steps only open message boxes. The buttons do nothing there
                        // because all flags stay false.
                        case -2:
                            if (Jeu.OneTimeTutorial)
                            {
                                // Text of the first introduction box.
                                string strGame = "Astral War is a (trading) card game.\nIt's a turn-based game: each players plays alternately.\nThere are three main phases:\n* before battle phase\n* battle phase\n* After battle phase.";
                                MessageBoxScreen msgBox = new MessageBoxScreen(strGame, false);
                                // Both Accepted and Cancelled advance the step, so closing the box
                                // either way moves the tutorial on.
                                msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmTutorialMessageBoxAccepted);
                                msgBox.Cancelled += new EventHandler<PlayerIndexEventArgs>(ConfirmTutorialMessageBoxAccepted);
                                ScreenManager.AddScreen(msgBox, ControllingPlayer);
                            }
                            break;
                        case -1:
                            if (Jeu.OneTimeTutorial)
                            {
                                // Builds the mana gain for each player type from
                                // GameData.AugmentationMana, indexed by the Type_De_Joueur value.
                                string strGame = "You get mana each turn depending on your type of player :\n* warrior (+" + GameData.AugmentationMana[(int)Type_De_Joueur.Warrior] + ")\n" + 
                                    "* magician (+" + GameData.AugmentationMana[(int)Type_De_Joueur.Mage] + ")\n" +
                                    "* human (+" + GameData.AugmentationMana[(int)Type_De_Joueur.Human] + ")\nYou can summon 3 types of things :\n* Allied fighter\n* Spell\n* Object";
                                MessageBoxScreen msgBox = new MessageBoxScreen(strGame, false);
                                msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmTutorialMessageBoxAccepted);
                                msgBox.Cancelled += new EventHandler<PlayerIndexEventArgs>(ConfirmTutorialMessageBoxAccepted);
                                ScreenManager.AddScreen(msgBox, ControllingPlayer);
                            }
                            break;
                        case 0:
                            bA = true;
                            break;
                        case 1:
                            bA = true;
                            break;
                        case 2:
                            bA = true;
                            break;
                        case 3:
                            bA = true;
                            break;
                        // Target cell [6,5] is row 6, column 5: the bottom slot of the human hand
                        // column.
                        case 4: // Appel sur la dernière ligne et une colonne de l'endroit por invoquer Lancelot
                            bA = true;
                            cibles[6, 5] = true;
                            break;
                        case 5:
                            // Step 5 accepts only RB, and only on the human turn.
                            bRB = true;
                            break;
                        case 6:
                            bA = true;
                            // Row 3, column 1 is the first human ally cell, where
                            // AjouterCarteSurTerrainHumain puts the first summoned card.
                            cibles[3, 1] = true;
                            break;
                        case 7:
                            bA = true;
                            // Row 0, column 2 is the opponent avatar cell.
                            cibles[0, 2] = true;
                            break;
                        case 8:
                            // X needs no target, so an X press anywhere advances this step.
                            bX = true;
                            break;
                        // Melee attack
                        case 9:
                            bA = true;
                            // Row 6, column 2 is the human avatar cell.
                            cibles[6, 2] = true;
                            break;
                        case 10:
                            bA = true;
                            cibles[0, 2] = true;
                            break;
                        case 11:
                            bX = true;
                            break;
                        case 12:
                            bRB = true;
                            break;
                        // Step 13 enables all five flags but marks no target. A, Y and B therefore
                        // never advance it, while X anywhere or RB on the human turn does.
                        case 13:
                            bA = true;
                            bB = true;
                            bX = true;
                            bY = true;
                            bRB = true;
                            break;
                        case 14:
                            bA = true;
                            // Row 5, column 5 is the sixth human hand slot.
                            cibles[5, 5] = true;
                            break;
                        case 15:
                            bRB = true;
                            break;
                        case 16:
                            bA = true;
                            cibles[3, 1] = true;
                            break;
                        case 17:
                            bA = true;
                            cibles[0, 2] = true;
                            break;
                        case 18:
                            bX = true;
                            break;
                        // Melee attack
                        case 19:
                            bA = true;
                            cibles[6, 2] = true;
                            break;
                        case 20:
                            bA = true;
                            cibles[0, 2] = true;
                            break;
                        case 21:
                            bX = true;
                            break;
                        case 22:
                            bRB = true;
                            break;
                        case 23:
                            bRB = true;
                            break;
                    }
                    // A only works while the human team is active, so it cannot skip the
                    // opponent's scripted turn.
                    if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex) && PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                    {
                        // Steps 0 to 3 are information bubbles: any A press advances them. This
                        // check runs before the target test, so at step 3 the counter moves to 4
                        // first. Step 4 then needs a second press on [6,5].
                        if (Jeu.numeroPhaseTuto < 4)
                        {
                            Jeu.numeroPhaseTuto++;
                        }
                        // On vérifie que le joueur fait l'action demandé, car les 4 bulles bloquent une action bien précise
                        if (bA && cibles[ligne, colonne])
                        {
                            // The step is advanced before the action runs, so a handler that reads
                            // Jeu.numeroPhaseTuto already sees the next step.
                            Jeu.numeroPhaseTuto++;
                            // On a card, A calls OnSelectA. On an avatar, A calls OnSelect during
                            // battle and OnSelectEntry otherwise, the same as in a local game.
                            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                            {
                                ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectA(playerIndex);
                            }
                            if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                            {
                                if (etape.Phase_Courant == Type_Phase.Bataille)
                                {
                                    ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelect();
                                }
                                else
                                {
                                    ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectEntry(playerIndex);
                                }
                            }
                        }
                    }

                    // Y counts only on the step's target cell.
                    if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                    {
                        if (bY && cibles[ligne, colonne])
                        {
                            Jeu.numeroPhaseTuto++;
                            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                            {
                                ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY(playerIndex);
                            }
                            if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                            {
                                ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY();
                            }
                            // After the selection, an attacker with a chosen defender (card or
                            // player) also receives Y, so the attack resolves in the same press.
                            if (Rules.CarteAttaquante != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                Rules.CarteAttaquante.carte_g.OnSelectY(playerIndex);
                            else if (Rules.JoueurAttaquant != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                Rules.JoueurAttaquant.OnSelectY();
                        }
                    }

                    // X is checked without the target array, unlike A, Y and B.
                    if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                    {

                        if (bX)
                        {
                            Jeu.numeroPhaseTuto++;
                            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                            {
                                ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX(playerIndex);
                            }
                            if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                            {
                                ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX();
                            }
                            // As with Y, a pending attacker that has a defender also receives X,
                            // so the melee attack resolves in this press.
                            if (Rules.CarteAttaquante != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                Rules.CarteAttaquante.carte_g.OnSelectX(playerIndex);
                            else if (Rules.JoueurAttaquant != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                Rules.JoueurAttaquant.OnSelectX();
                        }
                    }

                    // The triggers open card views and work at any tutorial step, because they do
                    // not change the step.
                    if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectRightTrigger(playerIndex);
                        }
                    }
                    if (input.IsNewButtonPress(Buttons.LeftTrigger, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectedLeftTrigger(playerIndex);
                        }
                    }

                    // RB also needs the human team to be active, so the scripted opponent turn
                    // cannot be skipped.
                    if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
                    {
                        if (bRB && etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                        {
                            Jeu.numeroPhaseTuto++;
                            /*
                             * En principe il y a plus de test à faire avant de changer de phase
                             * il faut gérer le passage automatique de la battle phase à la phase après bataille, puis fin de tour
                             * puis il faut gérer la prise de cartes en mains
                             */
                            switch (etape.Phase_Courant)
                            {
                                case Type_Phase.Avant_Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().EnterBattleEvent();
                                    break;
                                case Type_Phase.Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().AfterBattleEvent();
                                    break;
                                case Type_Phase.Apres_Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().EndTurnEvent();
                                    break;
                            }
                        }
                    }

                    if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
                    {
                        // Like A and Y, B advances only on the marked cell. The attack slots are
                        // cleared only when it does.
                        if (bB && cibles[ligne, colonne])
                        {
                            Jeu.numeroPhaseTuto++;
                            if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                            {
                                ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectB();
                            }
                            else if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                            {
                                ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectB(playerIndex);
                            }
                            // B cancels any pending attack selection on both sides.
                            Rules.CarteAttaquante = Rules.CarteDefendante = null;
                            Rules.JoueurAttaquant = Rules.JoueurDefendant = null;
                        }

                    }

                    if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex))
                    {
                        // The options box is created once and pushed again on each later press.
                        if (msgOptionBox == null)
                            msgOptionBox = new OptionMsgBoxScreen();

                        ScreenManager.AddScreen(msgOptionBox, ControllingPlayer);
                    }
                    
                    // Only Accepted is handled, so cancelling simply closes the box and the
                    // tutorial continues.
                    if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                    {
                        // Yes/No confirmation. Accepting it runs
                        // ConfirmExitTutorialMessageBoxAccepted.
                        MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Are you sure you want to exit this tutorial ?", true, "Ok", "Cancel");
                        msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmExitTutorialMessageBoxAccepted);

                        ScreenManager.AddScreen(msgBox, playerIndex);
                    }
                }
                #endregion
                #region Si Réseau
                else if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    
                    #region Test Boutons
                    // Back is tested before the lock check, so the surrender prompt opens even
                    // while input is blocked.
                    if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                    {
                        JoueurAbandonne(this, new PlayerIndexEventArgs(playerIndex));
                    }
                    // Start is also outside the lock, so the options box stays reachable.
                    if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex))
                    {
                        if (msgOptionBox == null)
                            msgOptionBox = new OptionMsgBoxScreen();

                        ScreenManager.AddScreen(msgOptionBox, ControllingPlayer);
                    }
                    #endregion

                    // Local actions are blocked while a received action is being replayed, while
                    // the opponent is busy, or after an end-of-turn has been confirmed. This
                    // prevents both consoles from changing the board at once.
                    if (!PlatformerGame.isNetworkMoving && !PlatformerGame.isOpponentBusy && !bFinTour)
                    {
                        // Look up inputs for the active player profile.
                        #region Initialisation des boutons
                        bool bA = false;
                        bool bB = false;
                        bool bX = false;
                        bool bY = false;
                        bool bRB = false;
                        bool bResign = false;
                        #endregion

                        #region Il y a des boutons de pressés.

                        // Buttons are read only in the three playable phases. In any other phase
                        // nothing is sent.
                        if ((PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Avant_Bataille ||
                            PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille ||
                            PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Apres_Bataille))
                        {
                            #region Si c'est le tour du joueur humain
                            // A is sent for any cell; the receiver decides what it means there.
                            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                                bA = true;

                            // Y counts only in battle and only when the attacker card and attacker
                            // player are not both set, and the same holds for the defenders.
                            if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                                if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
                                {
                                    // Il ne faut pas que un des 2 joueurs soit selectionné
                                    if (Rules.CarteAttaquante == null || Rules.JoueurAttaquant == null)
                                        if (Rules.CarteDefendante == null || Rules.JoueurDefendant == null)
                                            bY = true;
                                }

                            // Outside battle X is always sent. In battle it uses the same slot
                            // condition as Y.
                            if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                            {
                                if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
                                {
                                    if ((Rules.CarteAttaquante == null || Rules.JoueurAttaquant == null) &&
                                        (Rules.CarteDefendante == null || Rules.JoueurDefendant == null))
                                        bX = true;
                                }
                                else
                                    bX = true; 
                            }
                            // The triggers only open local views, so they are handled directly and
                            // never sent over the network.
                            if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                            {
                                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                                {
                                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectRightTrigger(playerIndex);
                                }
                            }
                            if (input.IsNewButtonPress(Buttons.LeftTrigger, ControllingPlayer, out playerIndex))
                            {
                                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                                {
                                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectedLeftTrigger(playerIndex);
                                }
                            }
                            // RB is kept only on the human turn; the check below repeats this
                            // rule.
                            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
                            {
                                if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                                {
                                    bRB = true;
                                }
                            }

                            // B on the avatar during the human turn opens the surrender prompt.
                            // The press is also sent, because the filters below do not cover the
                            // avatar cells.
                            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
                            {
                                bB = true;

                                if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                                {
                                    // Abandon du joueur
                                    if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                                    {
                                        JoueurAbandonne(this, new PlayerIndexEventArgs(playerIndex));
                                    }
                                }
                            }

                            // A local surrender already recorded on the human player is forwarded
                            // with the next packet.
                            if (PlatformerGame.jeu.EquipeHumain().JoueurActif().aAbandonner == true)
                                bResign = true;

                            // B on the opponent hand column (column 0), or on the opponent ally
                            // rows 1 and 2, columns 1 to 4, is never sent.
                            if (bB && colonne == 0)
                                bB = false;

                            if (bB && ligne >= 1 && ligne <= 2 && colonne >= 1 && colonne <= 4)
                                bB = false;
                            #endregion
                            // During the opponent's battle phase, action buttons on any board
                            // column 1 to 4 are dropped. Hand-column presses still go through.
                            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille && PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman == false)
                            {
                                if (ligne >= 0 && ligne <= 6 && colonne >= 1 && colonne <= 4)
                                {
                                    // Les boutons ne sont activés que pour le joeur principal et sur ses cartes
                                    bA = false;
                                    bB = false;
                                    bX = false;
                                    bY = false;
                                } 
                            }

                            if (!PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                                bRB = false;

                            // Packet layout, shared by every sender and by Update: six button
                            // flags, row, column, an extra-message flag, SyncNumber, then a
                            // "Phase|tour" string. Changing the order or the types breaks Update's
                            // reader.
                            if (bA || bB || bX || bY || bRB || bResign)
                            {
                                // Fields go out in the order listed above; the first six are the
                                // button flags.
                                PlatformerGame.jeu.packetWriter.Write(bA);
                                PlatformerGame.jeu.packetWriter.Write(bB);
                                PlatformerGame.jeu.packetWriter.Write(bX);
                                PlatformerGame.jeu.packetWriter.Write(bY);
                                PlatformerGame.jeu.packetWriter.Write(bRB);
                                PlatformerGame.jeu.packetWriter.Write(bResign);
                                PlatformerGame.jeu.packetWriter.Write(ligne);
                                PlatformerGame.jeu.packetWriter.Write(colonne);
                                // false marks an original request. The receiver replies with the
                                // same content and true, and the sender applies the action only
                                // when that echo arrives.
                                PlatformerGame.jeu.packetWriter.Write(false);
                                // Carries this console's current number. The matching echo makes
                                // Update apply the action and increment SyncNumber.
                                PlatformerGame.jeu.packetWriter.Write(SyncNumber);
                                // Example: in the battle phase of turn 3 this gives "Bataille|3".
                                // On RB the receiver compares the part before "|" with its own
                                // phase.
                                string parameters = PlatformerGame.jeu.boucleDeJeu.Phase_Courant.ToString() + "|" + BoucleDeJeu.nombreDeTour.ToString();
                                PlatformerGame.jeu.packetWriter.Write(parameters);
                                // Sending assumes exactly one local gamer and one remote gamer in
                                // the session. An empty collection throws, and the catch clears
                                // isNetworkMoving.
                                LocalNetworkGamer gamer = PlatformerGame.jeu.networkSession.LocalGamers[0];
                                NetworkGamer gamerNet = PlatformerGame.jeu.networkSession.RemoteGamers[0];
                                // ReliableInOrder makes the library deliver each packet once and
                                // in sending order, which the echo matching needs.
                                gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, gamerNet);
                                PlatformerGame.jeu.packetWriter.Flush();
                                // Resets the waiting time for the reply.
                                PlatformerGame.timeWaiting = 0f;                          
                            }
                        }
                        #endregion
                    }
                    #region Réseau occupé
                    else
                    {
                        // While busy, only an A press on a spell card (Sort) may still be sent, so
                        // spells can respond during the opponent's action.
                        bool bAr = false;
                        bool bBr = false;
                        bool bXr = false;
                        bool bYr = false;
                        bool bRBr = false;
                        bool bResignr = false;

                        if ((PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Avant_Bataille ||
                        PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille ||
                        PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Apres_Bataille))
                        {
                            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                            {
                                // A counts only when the cursor is on a card whose game card is a
                                // Sort. Presses elsewhere are ignored while blocked.
                                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG && ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).carte is Sort)
                                    bAr = true;
                            }
                            
                            // Same layout and the same SyncNumber as a normal request, so the echo
                            // is matched the same way.
                            if (bAr)
                            {
                                PlatformerGame.jeu.packetWriter.Write(bAr);
                                PlatformerGame.jeu.packetWriter.Write(bBr);
                                PlatformerGame.jeu.packetWriter.Write(bXr);
                                PlatformerGame.jeu.packetWriter.Write(bYr);
                                PlatformerGame.jeu.packetWriter.Write(bRBr);
                                PlatformerGame.jeu.packetWriter.Write(bResignr);
                                PlatformerGame.jeu.packetWriter.Write(ligne);
                                PlatformerGame.jeu.packetWriter.Write(colonne);
                                PlatformerGame.jeu.packetWriter.Write(false);
                                PlatformerGame.jeu.packetWriter.Write(SyncNumber);
                                string parameters = PlatformerGame.jeu.boucleDeJeu.Phase_Courant.ToString() + "|" + BoucleDeJeu.nombreDeTour.ToString();
                                PlatformerGame.jeu.packetWriter.Write(parameters);
                                LocalNetworkGamer gamer = PlatformerGame.jeu.networkSession.LocalGamers[0];
                                NetworkGamer gamerNet = PlatformerGame.jeu.networkSession.RemoteGamers[0];
                                gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, gamerNet);
                                PlatformerGame.jeu.packetWriter.Flush();
                                PlatformerGame.timeWaiting = 0f;
                            }
                        }
                    }
                    #endregion
                }
                #endregion
                else // C'est une partie locale
                {
                    
                    #region Tous Autres cas
                    // Local game: actions apply immediately, with no packet or confirmation step.
                    if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                    {
                        // Local rules: A on a card calls OnSelectA, and A on an avatar selects it
                        // during battle or opens its entry action otherwise.
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectA(playerIndex);
                        }
                        if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                        {
                            if (etape.Phase_Courant == Type_Phase.Bataille)
                            {
                                ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelect();
                            }
                            else
                            {
                                ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectEntry(playerIndex);
                            }
                        }
                    }
                    // Y calls the selected entry's Y handler only. It has no extra call to resolve
                    // the attack as X does.
                    if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY(playerIndex);
                        }
                        if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                        {
                            ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY();
                        }
                    }
                    // After the cell's own X handler, a pending attacker with a chosen defender
                    // receives X as well, so the melee attack resolves in this press.
                    if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX(playerIndex);
                        }
                        if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                        {
                            ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX();
                        }
                        if (Rules.CarteAttaquante != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                            Rules.CarteAttaquante.carte_g.OnSelectX(playerIndex);
                        else if (Rules.JoueurAttaquant != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                            Rules.JoueurAttaquant.OnSelectX();
                    }
                    if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectRightTrigger(playerIndex);
                        }
                    }
                    if (input.IsNewButtonPress(Buttons.LeftTrigger, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectedLeftTrigger(playerIndex);
                        }
                    }
                    // The phase advances on the human turn only; the switch below matches the
                    // tutorial's.
                    if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
                    {
                        if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                        {
                            /*
                             * En principe il y a plus de test à faire avant de changer de phase
                             * il faut gérer le passage automatique de la battle phase à la phase après bataille, puis fin de tour
                             * puis il faut gérer la prise de cartes en mains
                             */

                            switch (etape.Phase_Courant)
                            {
                                case Type_Phase.Avant_Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().EnterBattleEvent();
                                    break;
                                case Type_Phase.Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().AfterBattleEvent();
                                    break;
                                case Type_Phase.Apres_Bataille:
                                    etape.jeu.boucleDeJeu.EquipeActif.JoueurActif().EndTurnEvent();
                                    break;
                            }
                        }
                    }

                    // B cancels any pending attack selection after the cell's own B handler has
                    // run.
                    if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
                    {
                        if (menuEntries[ligne * NombreDeColonne + colonne] is Joueur)
                        {
                            ((Joueur)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectB();
                        }
                        else if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                        {
                            ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectB(playerIndex);
                        }
                        Rules.CarteAttaquante = Rules.CarteDefendante = null;
                        Rules.JoueurAttaquant = Rules.JoueurDefendant = null;
                    }
                    if (input.IsNewButtonPress(Buttons.Start, ControllingPlayer, out playerIndex))
                    {
                        if (msgOptionBox == null)
                            msgOptionBox = new OptionMsgBoxScreen();

                        ScreenManager.AddScreen(msgOptionBox, ControllingPlayer);
                    }
                    // Accepting calls ConfirmSurrenderMessageBoxAccepted, which in a local game
                    // ends the match at once.
                    if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
                    {
                        MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Are you sure you want to surrender this game?", true, "Yes", "No");
                        msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmSurrenderMessageBoxAccepted);

                        ScreenManager.AddScreen(msgBox, playerIndex);
                    }
                    #endregion
                }
            }
        }
        catch(Exception)
        {
            // Any failure while reading input releases the network lock, so input does not stay
            // blocked.
            PlatformerGame.isNetworkMoving = false;
        }

    }

    /// <summary>
    /// Moves the cursor to the nearest occupied column on the right. Example: from row 6, column 2,
    /// if row 6, column 3 is a placeholder it checks rows 5, 6 and 7 of column 3, then 4 to 8, then
    /// 3 to 9, ignoring rows outside 0 to 6, and jumps to the first occupied cell. If column 3 has
    /// none within three rows, it tries column 4. If nothing is found, the cursor stays where it
    /// is.
    /// </summary>
    private void droite_mvt()
    {
        DroitePasIncrement++;
        // Example: with pasMvt = 3, the fourth consecutive call moves the cursor and resets the
        // counter.
        if (DroitePasIncrement > GameParameters.pasMvt)
        {
            DroitePasIncrement = 0;
            // Starts one column to the right and stops at the last column, so it never wraps.
            for (int i = colonne + 1; i < NombreDeColonne; i++)
            {
                // Takes the first non-placeholder cell to the right in the same row.
                if (!(menuEntries[ligne * NombreDeColonne + i] is MenuEntryDummy))
                {
                    colonne = i;
                    break;
                }
                else
                {
                    // On vérifie si il y a un emplacement libre
                    bool libre = false;

                    // If the row is empty in that column, the cursor looks up to 3 rows away.
                    // Above row 3 it checks the upper rows first; from row 3 down it checks the
                    // lower rows first. When it finds a cell, it jumps there and updates the row.
                    for (int l = 1; !libre && l < 4; l++)
                    {
                        int j;
                        // For rows 0 to 2 the window is scanned top to bottom; from row 3 on it is
                        // scanned bottom to top. The scan favours rows nearer the edge on each
                        // half of the board.
                        if (ligne < 3)
                        {
                            for (j = ligne - l; j <= ligne + l; j++)
                            {
                                if (j >= 0 && j < NombreDeLigne)
                                {
                                    if (!(menuEntries[j * NombreDeColonne + i] is MenuEntryDummy))
                                    {
                                        libre = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (j = ligne + l; j >= ligne - l; j--)
                            {
                                if (j >= 0 && j < NombreDeLigne)
                                {
                                    if (!(menuEntries[j * NombreDeColonne + i] is MenuEntryDummy))
                                    {
                                        libre = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // j still holds the row where the inner scan stopped, which is the
                        // occupied cell just found.
                        if (libre)
                        {
                            colonne = i;
                            ligne = j;
                            break;
                        }
                    }
                    // Ends the column scan once a cell is found; otherwise it continues with the
                    // next column.
                    if (libre)
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Mirrors droite_mvt to the left. It scans columns from colonne - 1 down to 0 with the same
    /// three-row search window and the same order.
    /// </summary>
    private void gauche_mvt()
    {
        GauchePasIncrement++;
        if (GauchePasIncrement > GameParameters.pasMvt)
        {
            GauchePasIncrement = 0;
            // Stops at column 0, so it never wraps to the right edge.
            for (int i = colonne - 1; i >= 0; i--)
            {
                if (!(menuEntries[ligne * NombreDeColonne + i] is MenuEntryDummy))
                {
                    colonne = i;
                    break;
                }
                else
                {
                    bool libre = false;
                    for (int l = 1; !libre && l < 4; l++)
                    {
                        int j;
                        if (ligne < 3)
                        {
                            for (j = ligne - l; j <= ligne + l; j++)
                            {
                                if (j >= 0 && j < NombreDeLigne)
                                {
                                    if (!(menuEntries[j * NombreDeColonne + i] is MenuEntryDummy))
                                    {
                                        libre = true;
                                        break;
                                    }
                                }
                            }
                        }
                        else
                        {
                            for (j = ligne + l; j >= ligne - l; j--)
                            {
                                if (j >= 0 && j < NombreDeLigne)
                                {
                                    if (!(menuEntries[j * NombreDeColonne + i] is MenuEntryDummy))
                                    {
                                        libre = true;
                                        break;
                                    }
                                }
                            }
                        }
                        // The found row replaces the current one, so a horizontal move may also
                        // change rows.
                        if (libre)
                        {
                            colonne = i;
                            ligne = j;
                            break;
                        }
                    }
                    if (libre)
                        break;
                }
            }
        }
    }

    private void haut_mvt()
    {
        HautPasIncrement++;
        if (HautPasIncrement > GameParameters.pasMvt)
        {
            HautPasIncrement = 0;
            // Vertical moves stay in the same column and skip placeholders. If no entry is found,
            // the cursor stays where it is.
            for (int i = ligne - 1; i >= 0; i--)
            {
                if (!(menuEntries[i * NombreDeColonne + colonne] is MenuEntryDummy))
                {
                    ligne = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Moves down to the next occupied row in the current column. Example: from row 3, column 2,
    /// with rows 4 and 5 empty, it jumps to row 6, the human avatar. With nothing below, it stays
    /// put.
    /// </summary>
    private void bas_mvt()
    {
        BasPasIncrement++;
        if (BasPasIncrement > GameParameters.pasMvt)
        {
            BasPasIncrement = 0;
            for (int i = ligne + 1; i < NombreDeLigne; i++)
            {
                if (!(menuEntries[i * NombreDeColonne + colonne] is MenuEntryDummy))
                {
                    ligne = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sends a notification with all six button flags false. The row field carries numFnct, and the
    /// receiver passes it and strVar to Sort.ExecuteNetworkNotification. Column is 0 and the
    /// extra-message flag is false, so the receiver treats it as a new request.
    /// </summary>
    public void SendNetworkNotification(int numFnct, string strVar)
    {
        bool bA = false;
        bool bB = false;
        bool bX = false;
        bool bY = false;
        bool bRB = false;
        bool bResign = false;
        // The row field carries the function number, so the receiver must not treat it as a cell.
        // With all six flags false it skips the board range check.
        int ligneVar = numFnct;
        int colonneVar = 0;
        bool bMessageEnPlus = false;
        string parametres = strVar;
        PlatformerGame.jeu.packetWriter.Write(bA);
        PlatformerGame.jeu.packetWriter.Write(bB);
        PlatformerGame.jeu.packetWriter.Write(bX);
        PlatformerGame.jeu.packetWriter.Write(bY);
        PlatformerGame.jeu.packetWriter.Write(bRB);
        PlatformerGame.jeu.packetWriter.Write(bResign);
        PlatformerGame.jeu.packetWriter.Write(ligneVar);
        PlatformerGame.jeu.packetWriter.Write(colonneVar);
        PlatformerGame.jeu.packetWriter.Write(bMessageEnPlus);
        // The number is sent but not advanced. Its echo is recognised as a notification, and
        // Update runs Sort.ExecuteNetworkNotification on this console too, so the notification
        // runs on both sides.
        PlatformerGame.jeu.packetWriter.Write(SyncNumber);
        PlatformerGame.jeu.packetWriter.Write(parametres);
        // Same single-session assumption as the button sender: the first local gamer sends to the
        // first remote gamer.
        LocalNetworkGamer gamer = PlatformerGame.jeu.networkSession.LocalGamers[0];
        NetworkGamer gamerNet = PlatformerGame.jeu.networkSession.RemoteGamers[0];
        gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, gamerNet);
        PlatformerGame.jeu.packetWriter.Flush();
    }
    #endregion

    #region metodes mise a jours et dessin Jeux
    /// <summary>
    /// Updates the state of the game and processes the messages
    /// received from the other player during a network game.
    /// </summary>
    public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
    {
        #region Si Network
        // Local and tutorial games skip all of this and only run the base update.
        if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
        {
            // Le serveur met à jour ses cartes, puis lorsque la mise et a jour est terminé envoi un message pour avertir du changement à l'autre joueur
            // l'autre joueur répond par un autre message pour annoncer qu'il a été informé.
            // Le processeur (client ou serveur verifie si il n'y a pas eu des messages envoyé par l'autre joueur durent l'execution des routines de ce jeu

            // Le résultat de ce genre de manipulation : plus de décallage dans les messages, si il y a un changement il faut que les 2 joueurs doivent le confirmer !
            /*
             * Fonctionnement préciser :
             * - si synchroniser = true (correspondant au front montant de A)
             * - on test que le message de l'autre joueur n'est pas arriver pendant l'affichage de ce jeu
             * - si le message n'est pas arrivé on envoi un message prévenant de la modif (avec synchro : true)
             * puis on attend la réponse du joueur
             * on confirme qu'on a pas eu de message dégueux durant la confirmation
             * (si les 2 message ont la meme synchro on execute le sous-programme, on incremente la synchro, sinon on reset la liaison
             * 
             */

            TotalElapsedTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // TotalElapsedTime2 is static and also drives the busy countdown shown in Draw.
            TotalElapsedTime2 += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Timeouts release the locks even if no reply arrives.
            if (PlatformerGame.isNetworkMoving && (TotalElapsedTime > presentationInterval))
            {
                PlatformerGame.isNetworkMoving = false;
            }
            if (PlatformerGame.isOpponentBusy && TotalElapsedTime2 > presentationInterval)
            {
                PlatformerGame.isOpponentBusy = false;
            }

            try
            {
                // Look up inputs for the active player profile.
                #region Variables
                LocalNetworkGamer gamer = PlatformerGame.jeu.networkSession.LocalGamers[0];

                bool bA = false;
                bool bB = false;
                bool bX = false;
                bool bY = false;
                bool bRB = false;
                bool bResign = false;
                int ligneVar = 0;
                int colonneVar = 0;
                bool bMessageEnPlus = false;
                #endregion

                #region Tests messages reçu
                // At most one packet is read per frame. Any remaining packets wait for the
                // following frames.
                if (gamer.IsDataAvailable)
                {
                    NetworkGamer sender;

                    // Fills the shared packet reader. sender tells whether the packet came from
                    // the opponent or is a local copy.
                    gamer.ReceiveData(PlatformerGame.jeu.packetReader, out sender);

                    // Read order must match the writers' order exactly: 6 booleans, 2 ints, 1
                    // boolean, 1 int, 1 string.
                    bA = PlatformerGame.jeu.packetReader.ReadBoolean();
                    bB = PlatformerGame.jeu.packetReader.ReadBoolean();
                    bX = PlatformerGame.jeu.packetReader.ReadBoolean();
                    bY = PlatformerGame.jeu.packetReader.ReadBoolean();
                    bRB = PlatformerGame.jeu.packetReader.ReadBoolean();
                    bResign = PlatformerGame.jeu.packetReader.ReadBoolean();
                    ligneVar = PlatformerGame.jeu.packetReader.ReadInt32();
                    colonneVar = PlatformerGame.jeu.packetReader.ReadInt32();
                    bMessageEnPlus = PlatformerGame.jeu.packetReader.ReadBoolean();
                    SyncNumberVar = PlatformerGame.jeu.packetReader.ReadInt32();
                    string parametres = PlatformerGame.jeu.packetReader.ReadString();

                    // Tous les boutons à vrai : l'autre joueur est occupé
                    if (bA && bB && bX && bY && bRB && bResign)
                    {
                        if (bMessageEnPlus)
                        {
                            PlatformerGame.isOpponentBusy = true;
                            TotalElapsedTime2 = 0;
                            bFinTour = false;
                        }
                        // Returning early skips the rest of this frame's message handling, but the
                        // base update still runs.
                        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                        return;
                    }
                    else
                    {
                        bool bautres;
                        bautres = false;
                        // All six flags false marks a spell notification rather than a button
                        // action.
                        if (bA == false && bB == false && bX == false && bY == false && bRB == false && bResign == false)
                        {
                            bautres = true;
                        }

                        // Les actions des boutons désignent une case du plateau : elle doit exister
                        if (!bautres && !EstCaseDuPlateau(ligneVar, colonneVar))
                        {
                            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                            return;
                        }

                        // true means this packet is the echo of a request sent from here.
                        if (bMessageEnPlus == true)
                        {
                            // Any echo ends the opponent-busy state, even before its number is
                            // checked.
                            PlatformerGame.isOpponentBusy = false;
                            // Ici on exécute la fonction disant quoi faire en attendant la fin de la routine sur l'autre console envoi
                            if (bautres)
                            {
                                // The notification echo runs the same notification on the console
                                // that sent it.
                                Sort.ExecuteNetworkNotification(ligneVar, parametres);
                            }
                            else if (SyncNumberVar == SyncNumber)
                            {
                                // On confirme l'affichage de l'autre joueur
                                LastReceivedSyncNumber = SyncNumberVar;
                                nbrAttente = 0;
                                SyncNumber++;
                                PlayerIndex pIndex;
                                // Replayed handlers always receive PlayerIndex.One, whatever pad
                                // pressed the button.
                                pIndex = PlayerIndex.One;
                                #region Input principal
                                if (bRB)
                                {
                                    // Fin de tour
                                    if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Apres_Bataille || PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Fin_De_Tour)
                                        bFinTour = true;

                                    switch (etape.Phase_Courant)
                                    {
                                        case Type_Phase.Avant_Bataille:
                                            // On lui fait
                                            etape.jeu.EquipeNonHumain().JoueurActif().EnterBattleEvent();
                                            break;
                                        case Type_Phase.Bataille:
                                            etape.jeu.EquipeNonHumain().JoueurActif().AfterBattleEvent();
                                            break;
                                        case Type_Phase.Apres_Bataille:
                                            etape.jeu.EquipeNonHumain().JoueurActif().EndTurnEvent();
                                            break;
                                    }
                                }

                                #endregion
                                // The echo carries this console's own coordinates unchanged,
                                // because the receiver writes them back before mirroring. So no
                                // mirroring is needed here.
                                if (bA)
                                {
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                    {
                                        ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectA(pIndex);
                                    }
                                    else if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is JoueurNet)
                                    {
                                        if (etape.Phase_Courant == Type_Phase.Bataille)
                                        {
                                            ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelect();
                                        }
                                    }
                                    else if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur)
                                    {
                                        // Outside battle, an avatar's entry action runs only on
                                        // the human turn.
                                        if (etape.Phase_Courant == Type_Phase.Bataille)
                                            ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelect();
                                        else if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                                            ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectEntry(pIndex);
                                    }
                                }
                                // B acts only on cards; the attack slots are cleared either way.
                                if (bB)
                                {
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                    {
                                        ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectB(pIndex);
                                    }
                                    Rules.CarteAttaquante = Rules.CarteDefendante = null;
                                    Rules.JoueurAttaquant = Rules.JoueurDefendant = null;
                                }
                                if (bX)
                                {
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                    {
                                        ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectX(pIndex);
                                    }
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur)
                                    {
                                        ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectX();
                                    }
                                    // The same follow-up as in local play: a pending attacker with
                                    // a chosen defender receives X, so the attack resolves.
                                    if (Rules.CarteAttaquante != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                        Rules.CarteAttaquante.carte_g.OnSelectX(pIndex);
                                    else if (Rules.JoueurAttaquant != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                        Rules.JoueurAttaquant.OnSelectX();
                                }
                                if (bY)
                                {
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                    {
                                        ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectY(pIndex);
                                    }
                                    if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur)
                                    {
                                        ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectY();
                                    }
                                }
                                if (bResign)
                                {
                                    // The echo of this player's own surrender.
                                    etape.jeu.EquipeAbandonne(etape.jeu.EquipeHumain());
                                    etape.RaiseChangerPhase(Type_Phase.Abandonner);
                                }
                            }
                            else // Reset the session
                            {
                                NetworkSessionComponent.LeaveSessionWithoutMsg();
                            }
                        }
                        else
                        {
                            // Requests from the opponent: reply and replay.
                            if (!sender.IsLocal)
                            {
                                // On fais la routine du sous programme actuel, on répond que sa été lue.
                                // On lit (et on respond) jusqu'à ce que le message n'est plus rien à envoyé, à savoir que toute les informations ont été synchronisé, et que l'on n'a pas loupé des mises à jours du terrain suite au réaffichage de l'écran

                                bool bSend = false;

                                #region Non Synchronise
                                // The action is refused when another screen covers this one, when
                                // the number has already been handled, while a replay or spell is
                                // running, or while a phase change is queued. Notifications are
                                // still executed and acknowledged.
                                if (!isScreenOnTop() || LastReceivedNonSyncNumber2 >= SyncNumberVar || PlatformerGame.isNetworkMoving || PlatformerGame.jeu.gestionnaireSorts.VerrouillerSorts || PlatformerGame.jeu.gestionnaireSorts.CountSuperNet() || PlatformerGame.jeu.gestionnaireSorts.CountChangementPhase())
                                {
                                    if (bautres)
                                    {
                                        // Non synchronize data, execute !
                                        Sort.ExecuteNetworkNotification(ligneVar, parametres);

                                        // On confirme la réception du message
                                        PlatformerGame.jeu.packetWriter.Write(bA);
                                        PlatformerGame.jeu.packetWriter.Write(bB);
                                        PlatformerGame.jeu.packetWriter.Write(bX);
                                        PlatformerGame.jeu.packetWriter.Write(bY);
                                        PlatformerGame.jeu.packetWriter.Write(bRB);
                                        PlatformerGame.jeu.packetWriter.Write(bResign);
                                        PlatformerGame.jeu.packetWriter.Write(ligneVar);
                                        PlatformerGame.jeu.packetWriter.Write(colonneVar);
                                        PlatformerGame.jeu.packetWriter.Write(true);
                                        PlatformerGame.jeu.packetWriter.Write(SyncNumberVar);
                                        PlatformerGame.jeu.packetWriter.Write(parametres);
                                        gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, sender);
                                        PlatformerGame.jeu.packetWriter.Flush();
                                    }
                                    else
                                    {
                                        #region Survol
                                        // The opponent sees the board mirrored. Rows swap 0↔6, 1↔3
                                        // and 2↔4; hand columns 0 and 5 keep their row. Columns
                                        // swap 0↔5 everywhere. In rows 0 and 6, columns 1↔4 also
                                        // swap. Example: (row 1, column 2) becomes (row 3, column
                                        // 2).
                                        int ligneSurvol = ligneVar;
                                        int colonneSurvol = colonneVar;

                                        switch (colonneSurvol)
                                        {
                                            case 0: break;
                                            case 5: break;
                                            default:
                                                switch (ligneSurvol)
                                                {
                                                    case 0:
                                                        ligneSurvol = 6;
                                                        break;
                                                    case 1:
                                                        ligneSurvol = 3;
                                                        break;
                                                    case 2:
                                                        ligneSurvol = 4;
                                                        break;
                                                    case 3:
                                                        ligneSurvol = 1;
                                                        break;
                                                    case 4:
                                                        ligneSurvol = 2;
                                                        break;
                                                    case 6:
                                                        ligneSurvol = 0;
                                                        break;
                                                }
                                                break;
                                        }


                                        // Rows 0 and 6 hold the avatars in column 2. Their other
                                        // columns are flipped left to right.
                                        if (ligneSurvol == 0 || ligneSurvol == 6)
                                        {
                                            // Retournement de la droite
                                            switch (colonneSurvol)
                                            {
                                                case 0:
                                                    colonneSurvol = 5;
                                                    break;
                                                case 1:
                                                    colonneSurvol = 4;
                                                    break;
                                                case 2:
                                                    colonneSurvol = 2;
                                                    break;
                                                case 3:
                                                    colonneSurvol = 3;
                                                    break;
                                                case 4:
                                                    colonneSurvol = 1;
                                                    break;
                                                case 5:
                                                    colonneSurvol = 0;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // On the ally rows the field columns keep their index;
                                            // only the hand columns swap sides.
                                            switch (colonneSurvol)
                                            {
                                                case 0:
                                                    colonneSurvol = 5;
                                                    break;
                                                case 1:
                                                    colonneSurvol = 1;
                                                    break;
                                                case 2:
                                                    colonneSurvol = 2;
                                                    break;
                                                case 3:
                                                    colonneSurvol = 3;
                                                    break;
                                                case 4:
                                                    colonneSurvol = 4;
                                                    break;
                                                case 5:
                                                    colonneSurvol = 0;
                                                    break;
                                            }
                                        }
                                        #endregion

                                        #region Test carte sort
                                        // A spell card selected with A has already sent its own
                                        // message, so no busy reply is sent here. Execution then
                                        // continues into the synchronised branch.
                                        if (bA && menuEntries[ligneSurvol * NombreDeColonne + colonneSurvol] is CardG && ((CardG)menuEntries[ligneSurvol * NombreDeColonne + colonneSurvol]).carte is Sort)
                                        {
                                            // Cas particulier on ne envoyé rien, le message a déjà été envoyé par le sort lui même
                                            // On ne refait donc pas l'envoi ici
                                            bSend = true;
                                        }
                                        #endregion

                                        // The busy reply keeps the incoming coordinates and number
                                        // so the sender can match it.
                                        if (!bSend)
                                        {
                                            // On va pré-vérifier les préconditions, at si ça envoi un message normal ça va écrasé le message envoyé par le sort non réalisé
                                            // On ne peux pas vérifier les préconditions car on a pas la carte sélectionné

                                            // Pour faire dire à l'autre joueur toujours ceci
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            PlatformerGame.jeu.packetWriter.Write(ligneVar);
                                            PlatformerGame.jeu.packetWriter.Write(colonneVar);
                                            PlatformerGame.jeu.packetWriter.Write(true);
                                            // The incoming number is returned, not this console's
                                            // own, so the sender can match the reply.
                                            PlatformerGame.jeu.packetWriter.Write(SyncNumberVar);
                                            PlatformerGame.jeu.packetWriter.Write(parametres);
                                            gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, sender);
                                            PlatformerGame.jeu.packetWriter.Flush();
                                        }

                                    }
                                    // After a busy reply the request is dropped here, with no
                                    // state change.
                                    if (!bSend)
                                    {
                                        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
                                        return;
                                    }
                                }
                                #endregion
                                #region Synchronize
                                // Accepted notifications are executed first and then acknowledged.
                                if (bautres)
                                {
                                    // C'est le message du sort, on l'exécute donc
                                    Sort.ExecuteNetworkNotification(ligneVar, parametres);

                                    // On confirme la réception du message et la bonne exécution du sous programme
                                    PlatformerGame.jeu.packetWriter.Write(bA);
                                    PlatformerGame.jeu.packetWriter.Write(bB);
                                    PlatformerGame.jeu.packetWriter.Write(bX);
                                    PlatformerGame.jeu.packetWriter.Write(bY);
                                    PlatformerGame.jeu.packetWriter.Write(bRB);
                                    PlatformerGame.jeu.packetWriter.Write(bResign);
                                    PlatformerGame.jeu.packetWriter.Write(ligneVar);
                                    PlatformerGame.jeu.packetWriter.Write(colonneVar);
                                    PlatformerGame.jeu.packetWriter.Write(true);
                                    PlatformerGame.jeu.packetWriter.Write(SyncNumberVar);
                                    PlatformerGame.jeu.packetWriter.Write(parametres);
                                    gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, sender);
                                    PlatformerGame.jeu.packetWriter.Flush();
                                }
                                else
                                {
                                    // On confirme la réception du message d'abord
                                    PlatformerGame.jeu.packetWriter.Write(bA);
                                    PlatformerGame.jeu.packetWriter.Write(bB);
                                    PlatformerGame.jeu.packetWriter.Write(bX);
                                    PlatformerGame.jeu.packetWriter.Write(bY);
                                    PlatformerGame.jeu.packetWriter.Write(bRB);
                                    PlatformerGame.jeu.packetWriter.Write(bResign);
                                    PlatformerGame.jeu.packetWriter.Write(ligneVar);
                                    PlatformerGame.jeu.packetWriter.Write(colonneVar);
                                    PlatformerGame.jeu.packetWriter.Write(true);
                                    PlatformerGame.jeu.packetWriter.Write(SyncNumberVar);
                                    PlatformerGame.jeu.packetWriter.Write(parametres);
                                    gamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, sender);
                                    PlatformerGame.jeu.packetWriter.Flush();

                                    // Records the number so a repeated copy of this request is
                                    // ignored.
                                    LastReceivedNonSyncNumber2 = SyncNumberVar;

                                    // La position dépend de l'endroit où on est par rapport à l'autre personne.
                                    #region Survol
                                    switch (colonneVar)
                                    {
                                        case 0: break;
                                        case 5: break;
                                        default:
                                            switch (ligneVar)
                                            {
                                                case 0:
                                                    ligneVar = 6;
                                                    break;
                                                case 1:
                                                    ligneVar = 3;
                                                    break;
                                                case 2:
                                                    ligneVar = 4;
                                                    break;
                                                case 3:
                                                    ligneVar = 1;
                                                    break;
                                                case 4:
                                                    ligneVar = 2;
                                                    break;
                                                case 6:
                                                    ligneVar = 0;
                                                    break;
                                            }
                                            break;
                                    }
                                    

                                    if (ligneVar == 0 || ligneVar == 6)
                                    {
                                        // Retournement de la droite
                                        switch (colonneVar)
                                        {
                                            case 0:
                                                colonneVar = 5;
                                                break;
                                            case 1:
                                                colonneVar = 4;
                                                break;
                                            case 2:
                                                colonneVar = 2;
                                                break;
                                            case 3:
                                                colonneVar = 3;
                                                break;
                                            case 4:
                                                colonneVar = 1;
                                                break;
                                            case 5:
                                                colonneVar = 0;
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        switch (colonneVar)
                                        {
                                            case 0:
                                                colonneVar = 5;
                                                break;
                                            case 1:
                                                colonneVar = 1;
                                                break;
                                            case 2:
                                                colonneVar = 2;
                                                break;
                                            case 3:
                                                colonneVar = 3;
                                                break;
                                            case 4:
                                                colonneVar = 4;
                                                break;
                                            case 5:
                                                colonneVar = 0;
                                                break;
                                        }
                                    }
                                    #endregion

                                    // On execute les actions

                                    PlayerIndex pIndex;
                                    // Replayed handlers always receive PlayerIndex.One.
                                    pIndex = PlayerIndex.One;
                                    // An exception thrown by a replayed handler is caught here, so
                                    // the outer catch does not leave the session.
                                    try
                                    {
                                        // Each replayed action sets the network lock and restarts
                                        // both timers. Local input then stays blocked for
                                        // presentationInterval seconds.
                                        if (bRB)
                                        {
                                            #region Miniature
                                            // On le verrouille le temps de l'exécution normale
                                            PlatformerGame.isNetworkMoving = true;
                                            TotalElapsedTime = 0;
                                            TotalElapsedTime2 = 0;
                                            // The phase change is replayed only on the opponent's
                                            // turn. On the human turn, an RB packet just sets the
                                            // lock.
                                            if (!PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                                            {
                                                // The phase name sent with RB has to match the local
                                                // phase. A different phase means the two games
                                                // disagree, and the session is closed.
                                                string[] param = parametres.Split('|');
                                                if (etape.Phase_Courant.ToString() == param[0])
                                                {
                                                    // The same "Phase|tour" string is applied only once,
                                                    // even if it arrives again.
                                                    if (lastInputParameter != parametres)
                                                    {
                                                        lastInputParameter = parametres;
                                                        // Switches on the local phase, which has just been
                                                        // checked equal to the sender's, and raises the
                                                        // matching event on the opponent's active player.
                                                        switch (etape.Phase_Courant)
                                                        {
                                                            case Type_Phase.Avant_Bataille:
                                                                // On lui fait
                                                                etape.jeu.EquipeNonHumain().JoueurActif().EnterBattleEvent();
                                                                break;
                                                            case Type_Phase.Bataille:
                                                                etape.jeu.EquipeNonHumain().JoueurActif().AfterBattleEvent();
                                                                break;
                                                            case Type_Phase.Apres_Bataille:
                                                                etape.jeu.EquipeNonHumain().JoueurActif().EndTurnEvent();
                                                                break;
                                                        }

                                                    }
                                                }
                                                // Erreur de synchronisation entre J1 et J2, on vide tout et on déconnecte pour éviter les problèmes
                                                else
                                                {
                                                    NetworkSessionComponent.LeaveSessionWithoutMsg();
                                                }
                                            }
                                            #endregion
                                        }
                                        // The A replay locks local input first, so the handlers
                                        // below run without the local player changing the board.
                                        if (bA)
                                        {
                                            // On le verrouille le temps de l'exécution normale
                                            PlatformerGame.isNetworkMoving = true;
                                            TotalElapsedTime = 0;
                                            TotalElapsedTime2 = 0;

                                            // Replays use the N, M and O variants for cards. Those
                                            // events are wired to the opponent-side handlers in
                                            // AjouterCarteEnMainNonHumain and
                                            // AjouterCarteSurTerrainNonHumain.
                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                            {
                                                ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectN(pIndex);
                                            }
                                            else if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is JoueurNet)
                                            {
                                                // A network avatar is selected only in battle; its
                                                // entry action is never replayed.
                                                if (etape.Phase_Courant == Type_Phase.Bataille)
                                                {
                                                    ((JoueurNet)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelect();
                                                }
                                            }
                                            else if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur && etape.Phase_Courant == Type_Phase.Bataille)
                                            {
                                                ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelect();
                                            }
                                        }
                                        // The B replay calls the card's B event and always clears
                                        // the attack slots, as locally.
                                        if (bB)
                                        {
                                            // On le verrouille le temps de l'exécution normale
                                            PlatformerGame.isNetworkMoving = true;
                                            TotalElapsedTime = 0;
                                            TotalElapsedTime2 = 0;

                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                            {
                                                ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectB(pIndex);
                                            }
                                            Rules.CarteAttaquante = Rules.CarteDefendante = null;
                                            Rules.JoueurAttaquant = Rules.JoueurDefendant = null;
                                        }
                                        // X uses the M event for cards. For avatars it calls
                                        // OnSelectX directly.
                                        if (bX)
                                        {
                                            // On le verrouille le temps de l'exécution normale
                                            PlatformerGame.isNetworkMoving = true;
                                            TotalElapsedTime = 0;
                                            TotalElapsedTime2 = 0;

                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                            {
                                                ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectM(pIndex);
                                            }
                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur)
                                            {
                                                ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectX();
                                            }
                                            // In battle, the replay resolves a pending attack the
                                            // same way as a local X press.
                                            if (etape.Phase_Courant == Type_Phase.Bataille)
                                            {
                                                if (Rules.CarteAttaquante != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                                    Rules.CarteAttaquante.carte_g.OnSelectX(pIndex);
                                                else if (Rules.JoueurAttaquant != null && (Rules.CarteDefendante != null || Rules.JoueurDefendant != null))
                                                    Rules.JoueurAttaquant.OnSelectX();
                                            }
                                        }
                                        // Y uses the O event for cards.
                                        // AjouterCarteSurTerrainNonHumain wires it to the
                                        // spiritual attack of opponent cards.
                                        if (bY)
                                        {
                                            // On le verrouille le temps de l'exécution normale
                                            PlatformerGame.isNetworkMoving = true;
                                            TotalElapsedTime = 0;
                                            TotalElapsedTime2 = 0;

                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is CardG)
                                            {
                                                ((CardG)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectO(pIndex);
                                            }
                                            if (menuEntries[ligneVar * NombreDeColonne + colonneVar] is Joueur)
                                            {
                                                ((Joueur)menuEntries[ligneVar * NombreDeColonne + colonneVar]).OnSelectY();
                                            }
                                        }
                                        // Inside this branch the sender is remote, so the opponent
                                        // team is recorded as surrendering before the phase moves
                                        // to Abandonner.
                                        if (bResign)
                                        {
                                            if (!sender.IsLocal)
                                                etape.jeu.EquipeAbandonne(etape.jeu.EquipeNonHumain());
                                            else
                                                etape.jeu.EquipeAbandonne(etape.jeu.EquipeHumain());
                                            etape.RaiseChangerPhase(Type_Phase.Abandonner);
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception)
            {
                // Any read or protocol error leaves the session and clears the end-of-turn block.
                NetworkSessionComponent.LeaveSessionWithoutMsg();
                // Releases the end-of-turn block, so input is not left locked after leaving.
                bFinTour = false;
            }

        }
        #endregion

        // Runs for every mode and for the frames without a packet.
        base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
    }

    /// <summary>
    /// Example: (6, 5) is on the board and gives entry 41; (7, 0) and (0, 6) are not.
    /// </summary>
    private static bool EstCaseDuPlateau(int ligneCase, int colonneCase)
    {
        return ligneCase >= 0 && ligneCase < NombreDeLigne && colonneCase >= 0 && colonneCase < NombreDeColonne;
    }

    /// <summary>
    /// Writes an echo in the same field order as the other senders.
    /// </summary>
    private void RenvoieSynchronisation(LocalNetworkGamer localGamer, NetworkGamer gamerNet,
        bool Abutton, bool Bbutton, bool Xbutton, bool Ybutton, bool RBbutton,
        bool Resign, int ligneMenu, int colonneMenu, int SyncNumberVar, string Parameters)
    {
        PlatformerGame.jeu.packetWriter.Write(Abutton);
        PlatformerGame.jeu.packetWriter.Write(Bbutton);
        PlatformerGame.jeu.packetWriter.Write(Xbutton);
        PlatformerGame.jeu.packetWriter.Write(Ybutton);
        PlatformerGame.jeu.packetWriter.Write(RBbutton);
        PlatformerGame.jeu.packetWriter.Write(Resign);
        PlatformerGame.jeu.packetWriter.Write(ligneMenu);
        PlatformerGame.jeu.packetWriter.Write(colonneMenu);
        // The true flag marks the packet as an echo, as in the inline replies in Update.
        PlatformerGame.jeu.packetWriter.Write(true);
        PlatformerGame.jeu.packetWriter.Write(SyncNumberVar);
        PlatformerGame.jeu.packetWriter.Write(Parameters);
        localGamer.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, gamerNet);
        PlatformerGame.jeu.packetWriter.Flush();
    }

    /// <summary>
    /// Draws the board, the cards, the hints and the player informations.
    /// </summary>
    public override void Draw(GameTime gameTime)
    {
        // Drawing runs inside one try block, and the catch chooses between presenting the last
        // image and closing the screen.
        try
        {
            // The board is drawn into renderTarget first, on a white background.
            ScreenManager.GraphicsDevice.SetRenderTarget(renderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            #region Draw Wallpaper
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            
            int indexSelection = 0;
            int iGrossissementfnt = PlatformerGame.iGrossissement;
            // The background pass has its own Begin and End, so it is drawn even before the game
            // starts.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // The tutorial always uses the Light background and emblem, whatever the human team
            // is.
            if (PlatformerGame.jeu.isTutorial)
            {
                spriteBatch.Draw(PlatformerGame.BackgroundTextureLight, posVect, Color.White);
                Joueur.DrawAllegance(Type_Equipe.Light);
            }
            else if (etape.jeu.EquipeHumain().Type == Type_Equipe.Dark)
            {
                spriteBatch.Draw(PlatformerGame.BackgroundTextureDark, posVect, Color.White);
                Joueur.DrawAllegance(Type_Equipe.Dark);
            }
            else
            {
                spriteBatch.Draw(PlatformerGame.BackgroundTextureLight, posVect, Color.White);
                Joueur.DrawAllegance(Type_Equipe.Light);
            }
            spriteBatch.End();

            #endregion

            #region Draw Cards and menu
            // Before the game starts, only the background is drawn.
            if (BoucleDeJeu.bJeuCommencer)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // Draw each menu entry in turn.
                for (int i = 0; i < MenuEntries.Count; i++)
                {
                    // The selected cell is drawn highlighted, and its index is kept in indexSelection for
                    // the hints below.
                    if (i == (ligne) * NombreDeColonne + colonne)
                    {
                        // The selected entry is drawn in the loop and then again after the hints,
                        // so the cursor stays on top.
                        indexSelection = i;
                        MenuEntries[i].Draw(this, MenuEntries[i].Position, true, gameTime);
                        
                    }
                    else
                    {
                        MenuEntries[i].Draw(this, MenuEntries[i].Position, false, gameTime);
                    }
                }
                // The row of the selected cell chooses which button hints appear. Row 0 is the
                // opponent's top row, rows 1 to 2 and 3 to 5 are board rows, and row 6 is the
                // bottom row. Hints are skipped for column 0.
                int iligneHand = indexSelection / NombreDeColonne;
                #region Draw car infos
                // ecart is the vertical gap between hint rows; decalage moves a hint into the
                // second column.
                int ecart = 45;
                int decalage = 320;
                if (colonne != 0)
                {
                    switch (iligneHand)
                    {
                        #region Household
                        // Among the placements this class makes, a row 0 cell outside column 0
                        // holds a card only in the human hand column. Living cards show Call, Hide
                        // and Discard outside battle; other cards show Select and Discard.
                        case 0:
                            if (menuEntries[indexSelection] is CardG)
                            {
                                CardG chouCard;
                                chouCard = (CardG)menuEntries[indexSelection];
                                if (chouCard.carte is Carte_Vivant)
                                {
                                    if (etape.Phase_Courant != Type_Phase.Bataille)
                                    {
                                        infosMsgBox.Message = "Call";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Hide";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                }
                                else if (chouCard.carte is Carte_Non_Vivant)
                                {
                                    infosMsgBox.Message = "Select";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Discard";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                }
                            }
                            break;
                        #endregion
                        #region Hand
                        // Row 6 holds the last human hand slot or the human avatar. For the
                        // avatar, battle shows the attack hints, and the other phases show
                        // Surrender (B) and the ally call (A).
                        case 6:
                            // On verifie si il n'est pas en phase de bataille
                            if (menuEntries[indexSelection] is CardG)
                            {
                                CardG chouCard;
                                chouCard = (CardG)menuEntries[indexSelection];
                                if (chouCard.carte is Carte_Vivant)
                                {
                                    infosMsgBox.Message = "Call";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Hide";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Discard";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                }
                                else if (chouCard.carte is Carte_Non_Vivant)
                                {
                                    infosMsgBox.Message = "Select";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Discard";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                }
                            }
                            else if (menuEntries[indexSelection] is Joueur)
                            {
                                if (etape.Phase_Courant == Type_Phase.Bataille)
                                {
                                    infosMsgBox.Message = "Melee Atq";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Spiritual Atq";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.YBoutton, fontMsgDarken, blankTexture);
                                }
                                else
                                {
                                    infosMsgBox.Message = "Surrender";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);

                                    infosMsgBox.Message = "Invoque ally";
                                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                    infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);
                                    
                                }
                            }
                            break;
                        #endregion
                        #region Allies
                        // Rows 1 and 2: column 5 is the human hand, columns 1 to 4 are opponent
                        // allies. Opponent allies show only the attack hints, and only in battle.
                        case 1:
                        case 2:
                            if (colonne == 5)
                            {
                                // Joueur Car ou Joueur Perso
                                if (menuEntries[indexSelection] is CardG)
                                {
                                    CardG chouCard;
                                    chouCard = (CardG)menuEntries[indexSelection];
                                    if (chouCard.carte is Carte_Vivant)
                                    {
                                        infosMsgBox.Message = "Call";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Hide";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                    else if (chouCard.carte is Carte_Non_Vivant)
                                    {
                                        infosMsgBox.Message = "Select";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                }
                            }
                            else
                            {
                                if (menuEntries[indexSelection] is CardG)
                                {
                                    CardG chouCard;
                                    chouCard = (CardG)menuEntries[indexSelection];
                                    if (chouCard.carte is Carte_Vivant)
                                    {
                                        if (etape.Phase_Courant == Type_Phase.Bataille)
                                        {
                                            // Phase de combat
                                            if (colonne >= 1 && colonne < 5)
                                            {
                                                infosMsgBox.Message = "Melee Atq";
                                                infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                                infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                                infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                                infosMsgBox.Message = "Spiritual Atq";
                                                infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                                infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                                infosMsgBox.Draw(spriteBatch, PlatformerGame.YBoutton, fontMsgDarken, blankTexture);
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        #endregion
                        #region Deployer
                        // Rows 3 to 5: column 5 is the human hand, the other columns are human
                        // allies. Outside battle a living ally shows Select and Uncall; B on it
                        // calls cardSurTerrainUncall.
                        case 3:
                        case 4:
                        case 5:
                            if (colonne == 5)
                            {
                                // Joueur Perso
                                if (menuEntries[indexSelection] is CardG)
                                {
                                    CardG chouCard;
                                    chouCard = (CardG)menuEntries[indexSelection];

                                    if (chouCard.carte is Carte_Vivant)
                                    {
                                        infosMsgBox.Message = "Call";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Hide";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                    else if (chouCard.carte is Carte_Non_Vivant)
                                    {
                                        infosMsgBox.Message = "Select";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                }
                            }
                            else
                            {
                                //Joueur Car
                                if (menuEntries[indexSelection] is CardG)
                                {
                                    CardG chouCard;
                                    chouCard = (CardG)menuEntries[indexSelection];
                                    if (chouCard.carte is Carte_Vivant)
                                    {
                                        #region Attaques
                                        if ((etape.Phase_Courant == Type_Phase.Bataille))
                                        {
                                            if (colonne >= 1 && colonne < 6)
                                            {
                                                // Phase de combat
                                                infosMsgBox.Message = "Melee Atq";
                                                infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                                infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                                infosMsgBox.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                                                infosMsgBox.Message = "Spiritual Atq";
                                                infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                                infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                                infosMsgBox.Draw(spriteBatch, PlatformerGame.YBoutton, fontMsgDarken, blankTexture);
                                            }
                                        }
                                        #endregion
                                        #region Selection
                                        else
                                        {
                                            infosMsgBox.Message = "Select";
                                            infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                            infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                            infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                            infosMsgBox.Message = "Uncall";
                                            infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                            infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                                            infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                        }
                                        #endregion
                                    }
                                    else if (chouCard.carte is Carte_Non_Vivant)
                                    {
                                        infosMsgBox.Message = "Select";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                                        infosMsgBox.Message = "Discard";
                                        infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                                        infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                                        infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken, blankTexture);
                                    }
                                }
                            }
                            break;
                        #endregion
                    }
                }
                // Affiche toujours ce message, il y a differente phase
                if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                {
                    infosMsgBox.Message = "Next Phase";
                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X + decalage;
                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                    infosMsgBox.Draw(spriteBatch, PlatformerGame.RBBoutton, fontMsgDarken, blankTexture);
                }
                infosMsgBox.Message = "View";
                // The View hint's X is twice infosPosition.X plus the human avatar's X.
                infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X * 2 + GameParameters.humanPlayerPosition.X;
                infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                infosMsgBox.Draw(spriteBatch, PlatformerGame.RTBoutton, fontMsgDarken, blankTexture);
                #endregion

                // En dernier on redessine l'image du curseur pour qu'elle apparaisse au dessus de tout le reste
                menuEntries[indexSelection].Draw(this, menuEntries[indexSelection].Position, true, gameTime);

                
                if (etape.Phase_Courant == Type_Phase.Bataille)
                {
                    // Il faut afficher ici la bulle de texte détaillant l'attaque de chaque joueur s'il y a lieu

                    Vector2 topLeft = new Vector2(0f);
                    // Each label is placed right of its card, at the card's top edge.
                    if (Rules.CarteAttaquante != null)
                    {
                        topLeft.X = Rules.CarteAttaquante.carte_g.Position.X + CardG.WidthFullHD;
                        topLeft.Y = Rules.CarteAttaquante.carte_g.Position.Y;
                        msgBoxDarkenAtq.Draw(spriteBatch, ScreenManager.FontNiv(TypeFont.msgBoxDarken), topLeft, blankTexture);
                    }
                    if (Rules.CarteDefendante != null)
                    {
                        topLeft.X = Rules.CarteDefendante.carte_g.Position.X + CardG.WidthFullHD;
                        topLeft.Y = Rules.CarteDefendante.carte_g.Position.Y;
                        msgBoxDarkenDef.Draw(spriteBatch, ScreenManager.FontNiv(TypeFont.msgBoxDarken), topLeft, blankTexture);
                    }
                }

                // Closes the board batch before switching targets; SetRenderTarget is called only
                // outside an open batch.
                spriteBatch.End();
                #endregion
                #region Draw Sorts
                // Application des effets sur le shader
                ScreenManager.GraphicsDevice.SetRenderTarget(renderTarget2);
                ScreenManager.GraphicsDevice.Clear(Color.White);
                // Each effect pass redraws the whole board image into renderTarget2. With several
                // effects, the last one drawn covers the earlier ones.
                if (this.effets.Count > 0)
                {
                    foreach (Effect effet in effets)
                    {
                        effet.CurrentTechnique.Passes[0].Apply();

                        // Opaque blending makes each pass replace the pixels underneath rather
                        // than blend with them.
                        spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Opaque);
                        EffectPass pass = effet.CurrentTechnique.Passes[0];
                        pass.Apply();
                        spriteBatch.Draw(renderTarget, Vector2.Zero, Color.White);
                        spriteBatch.End();
                    }
                }
                #endregion

                #region draw final

                // Target de sortie
                ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
                ScreenManager.GraphicsDevice.Clear(Color.White);

                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                // The effect result is the base layer; the texts, avatars and labels are drawn
                // over it.
                spriteBatch.Draw(renderTarget2, Vector2.Zero, Color.White);

                #region Dessin Textes
                string strPhase = etape.Phase_Courant.ToString();
                // Casts the next enum value. For the last phase this gives the numeric text
                // instead of a name.
                string nextstrPhase = ((Type_Phase)((int)etape.Phase_Courant + 1)).ToString();


                // The status lines always show the human first and the opponent second.
                Joueur pMoi;
                Joueur pOpponent;

                // pMoi is always the human side, whichever team is active.
                if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                {
                    pMoi = etape.jeu.boucleDeJeu.EquipeActif.JoueurActif();
                    pOpponent = etape.jeu.boucleDeJeu.EquipeNonActif.JoueurActif();
                }
                else
                {
                    pMoi = etape.jeu.boucleDeJeu.EquipeNonActif.JoueurActif();
                    pOpponent = etape.jeu.boucleDeJeu.EquipeActif.JoueurActif();
                }


                #region Gestion textes Joueurs
                // Example: attack 2, life 15, spiritual level 0, mana 5 and XP 0 give "2/15 - (0)
                // - [5] - 0/" followed by GameData.XPLevel[0] and " XP". The level indexes XPLevel
                // directly, so it must be a valid index.
                string s = "" + pMoi.Point_Attaque_Physique + "/" + pMoi.Point_De_Vie + " - (" + pMoi.Niveau_Spirituel + ") - [" + pMoi.PointMana.ToString() + "] - " +
                    pMoi.Point_XP + "/" + GameData.XPLevel[pMoi.Niveau_Spirituel] + " XP";
                afficheNbrTour.Draw(gameTime, ScreenManager.FontNiv(TypeFont.menuentryselected, iGrossissementfnt), s, true);
                s = "" + pOpponent.Point_Attaque_Physique + "/" + pOpponent.Point_De_Vie + " - (" + pOpponent.Niveau_Spirituel + ") - [" + pOpponent.PointMana.ToString() + "] - " +
                    pOpponent.Point_XP + "/" + GameData.XPLevel[pOpponent.Niveau_Spirituel] + " XP";
                afficheNbrTour.Draw(gameTime, ScreenManager.FontNiv(TypeFont.menuentryselected, iGrossissementfnt), s, false);
                #endregion

                #region Attaque Physique

                // Entries 40 (row 6, column 4) and 1 (row 0, column 1) are drawn again after the
                // board image, so they appear on top.
                if (indexSelection == 40)
                    menuEntries[40].Draw(this, menuEntries[40].Position, true, gameTime);
                else
                    menuEntries[40].Draw(this, menuEntries[40].Position, false, gameTime);

                if (indexSelection == 1)
                    menuEntries[1].Draw(this, menuEntries[1].Position, true, gameTime);
                else
                    menuEntries[1].Draw(this, menuEntries[1].Position, false, gameTime);

                // Avatar labels sit Joueur.Width + 5 to the right and Joueur.Height / 2 + 10 below
                // the avatar's position.
                if (etape.Phase_Courant == Type_Phase.Bataille)
                {
                    Vector2 topLeft = new Vector2(0f);
                    if (Rules.JoueurAttaquant != null)
                    {
                        topLeft.X = Rules.JoueurAttaquant.Position.X + Joueur.Width + 5;
                        topLeft.Y = Rules.JoueurAttaquant.Position.Y + Joueur.Height / 2 + 10;
                        msgBoxDarkenAtq.Draw(spriteBatch, ScreenManager.FontNiv(TypeFont.msgBoxDarken), topLeft, blankTexture);
                    }
                    if (Rules.JoueurDefendant != null)
                    {
                        topLeft.X = Rules.JoueurDefendant.Position.X + Joueur.Width + 5;
                        topLeft.Y = Rules.JoueurDefendant.Position.Y + Joueur.Height / 2 + 10;
                        msgBoxDarkenDef.Draw(spriteBatch, ScreenManager.FontNiv(TypeFont.msgBoxDarken), topLeft, blankTexture);
                    }
                }
                #endregion

                // Tutorial bubbles are drawn last among the texts, above the board and the labels.
                if (PlatformerGame.jeu.isTutorial == true)
                    DessinerTutorial(spriteBatch, ScreenManager.FontNiv(TypeFont.tutoriel, 3), Jeu.numeroPhaseTuto);

                if (PlatformerGame.isOpponentBusy)
                {
                    // Whole seconds left on the busy lock. Example: with presentationInterval at 5
                    // and 2.3 s elapsed, it shows 5 - 2 = 3.
                    TempsRestant = (int)(presentationInterval - Math.Floor(TotalElapsedTime2));
                    msgOpponentBusy.Message = "Opponent busy (" + TempsRestant.ToString() + ")";
                    msgOpponentBusy.Draw(spriteBatch, fontMessageNetworkDoingSomething, blankTexture);
                }
                else if (PlatformerGame.isNetworkMoving == true)
                {
                    msgNetworkDoingSomething.Draw(spriteBatch, fontMessageNetworkDoingSomething, blankTexture);
                }
                // Closes the composition batch before the target switches to the back buffer.
                spriteBatch.End();
                #endregion
                #endregion
            }
            #region Ecran de sortie
            // The final image is scaled from the full-HD mainRenderTarget into mainRenderRegion on
            // the back buffer.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            // The scaling pass uses the effect that leaves pixels unchanged.
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            // Draw To Screen
            spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Opaque); // depth effect ce n'est pas ce qu'on veut !
            EffectPass pass1 = PlatformerGame.effetNothing.CurrentTechnique.Passes[0];
            pass1.Apply();
            // mainRenderRegion is the destination rectangle on the back buffer, so the full-HD
            // image is stretched to it.
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();

            #endregion
        }
        catch (Exception e)
        {
            // A cast failure mid-frame closes the open batch and still presents the last composed
            // image. Any other error closes this screen.
            if (e is InvalidCastException)
            {
                // Ends the batch open when the cast failed, then presents the last content of
                // mainRenderTarget.
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                spriteBatch.End();
                ScreenManager.GraphicsDevice.SetRenderTarget(null);
                ScreenManager.GraphicsDevice.Clear(Color.White);
                PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

                // Draw Render Target To Screen
                spriteBatch.Begin(SpriteSortMode.FrontToBack, BlendState.Opaque);
                EffectPass pass1 = PlatformerGame.effetNothing.CurrentTechnique.Passes[0];
                pass1.Apply();
                spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
                spriteBatch.End();
            }
            else
            {
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                // End throws when no batch is open. The empty catch ignores that, and finally
                // still calls ExitScreen.
                try
                {
                    spriteBatch.End();
                }
                catch
                {

                }
                finally
                {
                    base.ExitScreen();
                }
            }

        }
    }

    /// <summary>
    /// Opens the same surrender confirmation as JoueurAbandonne.
    /// </summary>
    private void OnSurrender(object sender, PlayerIndexEventArgs e)
    {
        MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Are you sure you want to surrender this game?", true, "Yes", "No");
        msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmSurrenderMessageBoxAccepted);

        ScreenManager.AddScreen(msgBox, e.PlayerIndex);
    }

    /// <summary>
    /// The flag is set first in every mode, so a network game sends it through the bResign check in
    /// HandleInput.
    /// </summary>
    private void ConfirmSurrenderMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
    {
        // On abandonne notre perso humaint
        etape.jeu.EquipeHumain().JoueurActif().aAbandonner = true;
        // In a network game the surrender goes with the next packet and the game ends on its echo.
        if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            return;
        // In local and tutorial games the human team surrenders immediately and the phase moves to
        // Abandonner.
        etape.jeu.EquipeAbandonne(etape.jeu.EquipeHumain());
        etape.RaiseChangerPhase(Type_Phase.Abandonner);
    }
    #endregion

    #region Manipulations Cartes/Joueurs sur l'UI

    /// <summary>
    /// Procédure permettant d'ajouter le(s) joueur dans le menu
    /// </summary>
    public void AjouterJoueurToMenu(Joueur joueurVar)
    {
        // Equals 2, the opponent avatar cell at row 0, column 2.
        int ligneVar = (1 + 1);
        if (joueurVar.equipe.isHuman)
        {
            // Human player cell: 6 * 7 - 4 = 38, which is row 6, column 2. The opponent uses index
            // 2, which is row 0, column 2.
            menuEntries[6 * NombreDeLigne - 4] = joueurVar;
            menuEntries[6 * NombreDeLigne - 4].Position = GameParameters.humanPlayerPosition;
        }
        else
        {
            menuEntries[ligneVar] = joueurVar;
            menuEntries[ligneVar].Position = GameParameters.opponentPlayerPosition;
        }
    }

    /// <summary>
    /// Wires the active player's X, Y, B and Selected events to the melee, spiritual, surrender and
    /// allies handlers. Calling it twice for the same player subscribes each handler twice.
    /// </summary>
    public void AjouterEvenements(Equipe equipeVar)
    {
        equipeVar.JoueurActif().SelectedX += new EventHandler<PlayerIndexEventArgs>(JoueurAttaquePhysique);
        equipeVar.JoueurActif().SelectedY += new EventHandler<PlayerIndexEventArgs>(JoueurAttaqueSpirituel);
        equipeVar.JoueurActif().SelectedB += new EventHandler<PlayerIndexEventArgs>(JoueurAbandonne);
        equipeVar.JoueurActif().Selected += new EventHandler<PlayerIndexEventArgs>(JoueurAppelle);
    }

    /// <summary>
    /// AjouterCarteEnMainHumain
    /// </summary>
    /// <param name="cardGVar"></param>
    public void AjouterCarteEnMainHumain(CardG cardGVar)
    {
        #region Déclaration des variables
        Vector2 taillecartereduit;
        taillecartereduit = new Vector2(0);

        Vector2 taillecarte;
        taillecarte = new Vector2(0);

        // These sizes are computed from the card dimensions and the hand scale.
        taillecartereduit.X = CardG.WidthFullHD * pourcentageReductionMain;
        taillecartereduit.Y = CardG.HeightHeadAfficheFullHD * pourcentageReductionMain;

        taillecarte.X = GameParameters.WidthFullHD;
        taillecarte.Y = GameParameters.HeightFullHD;
        #endregion

        // The human hand is column 5. The card takes the first free row from the top; if all 7
        // rows are taken, it is not placed.
        int noLigne = -1;
        // On cherche s'il y a un emplacement libre pour la carte à poser
        for (int i = 0; i < NombreDeLigne; i++)
        {
            // On vérifie si c'est un dummy ou si c'est une carte ou un joueur
            if (menuEntries[i * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy)
            {
                // The first placeholder from the top wins. Because discards compact the hand
                // upward, this is the slot right after the last card.
                noLigne = i;
                break;
            }
        }

        if (noLigne != -1)
        {

            menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1] = cardGVar;
            // Human hand cards are always shown face up.
            cardGVar.carte.estCacher = false;
            // Example: row 2 gives Y = EcartV + 2 * card height.
            menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1].Position.Y = GameParameters.EcartV + (noLigne) * CardG.HeightFullHD;

            // On ajoutes les evenements correctements aux cartes
            ((CardG)menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1]).SelectedA += new EventHandler<PlayerIndexEventArgs>(cardInHandHSelected);
            ((CardG)menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1]).SelectedX += new EventHandler<PlayerIndexEventArgs>(cardInHandHSelectedHide);
            ((CardG)menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1]).SelectedRightTrigger += new EventHandler<PlayerIndexEventArgs>(cardMenuViewCard);
            ((CardG)menuEntries[noLigne * NombreDeColonne + NombreDeColonne - 1]).SelectedB += new EventHandler<PlayerIndexEventArgs>(cardDiscardAction);
        }

        // On vérifie que toutes les positions en X sont correctement placer
        for (int i = 0; i < NombreDeLigne; i++)
        {
            if (!(menuEntries[i * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy))
            {
                // La carte doit être placé complétement à droite
                menuEntries[i * NombreDeColonne + NombreDeColonne - 1].Position.X = GameParameters.MainHX;

            }
        }
    }


    /// <summary>
    /// Adds each card of the player's hand through the single-card overload. Example: a hand of 7
    /// or more adds none, because the count test fails before the first card.
    /// </summary>
    public void AjouterCarteEnMainHumain(Joueur joueurVar)
    {
        // Cards are added only while the hand holds fewer than 7. A full hand adds nothing.
        for (int i = 0; i < joueurVar.main.Count() && joueurVar.main.Count() < 7; i++)
        {
            AjouterCarteEnMainHumain(joueurVar.main.CarteAt(i).carte_g);
        }
    }
    #region Partie NonHumain

    /// <summary>
    /// AjouterCarteEnMainAdversaire
    /// </summary>
    /// <param name="cardGVar"></param>
    public void AjouterCarteEnMainNonHumain(CardG cardGVar)
    {
        // Cacher la carte
        cardGVar.carte.estCacher = true;

        #region Déclaration des variables
        Vector2 taillecartereduit;
        taillecartereduit = new Vector2(0);

        Vector2 taillecarte;
        taillecarte = new Vector2(0);

        taillecartereduit.X = CardG.WidthFullHD * pourcentageReductionMain;
        taillecartereduit.Y = CardG.HeightHeadAfficheFullHD * pourcentageReductionMain;

        taillecarte.X = GameParameters.WidthFullHD;
        taillecarte.Y = GameParameters.HeightFullHD;
        #endregion

        // Same top-first search as the human hand, but in column 0.
        int noLigne = -1;
        // On cherche s'il y a un emplacement libre pour la carte à poser
        for (int i = 0; i < NombreDeLigne; i++)
        {
            // On vérifie si c'est un dummy ou si c'est une carte ou un joueur
            if (menuEntries[i * NombreDeColonne + 0] is MenuEntryDummy)
            {
                noLigne = i;
                break;
            }
        }

        if (noLigne != -1)
        {
            menuEntries[noLigne * NombreDeColonne + 0] = cardGVar;
            menuEntries[noLigne * NombreDeColonne + 0].Position.Y = GameParameters.EcartV + (noLigne) * CardG.HeightFullHD;

            // In network games, opponent hand cards also answer the replay events N and B.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                ((CardG)menuEntries[noLigne * NombreDeColonne + 0]).SelectedB += new EventHandler<PlayerIndexEventArgs>(cardDiscardAction2);
                ((CardG)menuEntries[noLigne * NombreDeColonne + 0]).SelectedN += new EventHandler<PlayerIndexEventArgs>(cardInHandNHSelectedNetwork);
            }

            ((CardG)menuEntries[noLigne * NombreDeColonne + 0]).SelectedM += new EventHandler<PlayerIndexEventArgs>(cardInHandNHSelectedHide);
        }

        // On vérifie que toutes les positions en X sont correctement placer
        for (int i = 0; i < NombreDeLigne; i++)
        {
            if (!(menuEntries[i * NombreDeColonne + 0] is MenuEntryDummy))
            {
                // La carte doit être placé complétement à gauche
                menuEntries[i * NombreDeColonne + 0].Position.X = GameParameters.MainNHX;
            }
        }
    }

    /// <summary>
    /// Same rule as the human overload: a hand of 7 or more cards adds nothing.
    /// </summary>
    public void AjouterCarteEnMainNonHumain(Joueur joueurVar)
    {
        for (int i = 0; i < joueurVar.main.Count() && joueurVar.main.Count() < 7; i++)
        {
            AjouterCarteEnMainNonHumain(joueurVar.main.CarteAt(i).carte_g);
        }
    }
    #endregion


    /// <summary>
    /// AjouterCarteSurTerrainHumain
    /// </summary>
    /// <param name="cardGVar"></param>
    public void AjouterCarteSurTerrainHumain(CardG cardGVar, bool bEstCacher)
    {
        // Cards cannot enter the field during the battle phase. This call then does nothing.
        if (etape.Phase_Courant != Type_Phase.Bataille)
        {
            #region Déclaration des variables
            // Recorded before placement, so the card is listed even when no ally slot is free.
            this.lstCartesEntrees.Add(cardGVar.carte);
            cardGVar.carte.estCacher = bEstCacher;

            Vector2 taillecartereduit;
            taillecartereduit = new Vector2(0);

            Vector2 taillecarte;
            taillecarte = new Vector2(0);

            taillecartereduit.X = CardG.WidthFullHD;
            taillecartereduit.Y = CardG.HeightFullHD;

            taillecarte.X = GameParameters.WidthFullHD;
            taillecarte.Y = GameParameters.HeightFullHD;

            Vector2 posDernierEmplacement = new Vector2(0, 0);
            #endregion

            #region Gestion du positionnement dans la main du joueur
            #region On enleve la carte de la main
            // The hand card is matched by Nom, so the first card with that name is removed.
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] = new MenuEntryDummy("", posDernierEmplacement);
                        break;
                    }
                }
            }
            #endregion
            #region on remonte les cartes non dummy
            // Moves the remaining hand cards up so the free slots stay at the bottom.
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy)
                {
                    for (int l = ligne + 1; l < NombreDeLigne; l++)
                    {
                        if (!(menuEntries[l * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy))
                        {
                            // on doit permuter la ligne et l
                            MenuEntry tmpMenuEntry;
                            tmpMenuEntry = menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1];
                            menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] = menuEntries[l * NombreDeColonne + NombreDeColonne - 1];
                            menuEntries[l * NombreDeColonne + NombreDeColonne - 1] = tmpMenuEntry;
                            menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1].Position.Y = GameParameters.EcartV + (ligne) * CardG.HeightFullHD;
                            break;
                        }
                    }
                }
            } 
            #endregion
            #endregion

            #region Gestion de la position dans l'espace fixe de jeu de nos alliés
            // On cherche l'emplacement libre que l'on veut
            Vector2 emplacementLibre = new Vector2(0);
            bool bTrouve = false;
            // Human allies use rows 3 and 4, columns 1 to 4, in reading order. Because these rows
            // are never 0, X == 0 below means no free slot, and the card is not placed.
            for (int ligne = 3; ligne <= 4 && !bTrouve; ligne++)
            {
                for (int colonne = 1; colonne < NombreDeColonne - 1; colonne++)
                {
                    if (menuEntries[ligne * NombreDeColonne + colonne] is MenuEntryDummy)
                    {
                        emplacementLibre.X = ligne;
                        emplacementLibre.Y = colonne;
                        bTrouve = true;
                        break;
                    }
                }
            }
            // Mise en place de la carte
            if (emplacementLibre.X != 0)
            {
                int i = (int)(emplacementLibre.X * NombreDeColonne + emplacementLibre.Y);

                menuEntries[i] = cardGVar;
                // The X position is the allies origin plus the column index times the card width.
                menuEntries[i].Position.X = GameParameters.AlliesH.X + emplacementLibre.Y * CardG.WidthFullHD;
                // Row 3 sits at AlliesH.Y and row 4 one card height lower.
                menuEntries[i].Position.Y = GameParameters.AlliesH.Y + CardG.HeightFullHD * Math.Abs(3 - (int)emplacementLibre.X);

                ((CardG)menuEntries[i]).SelectedA -= new EventHandler<PlayerIndexEventArgs>(cardInHandHSelected);
                ((CardG)menuEntries[i]).SelectedX -= new EventHandler<PlayerIndexEventArgs>(cardInHandHSelectedHide);
                ((CardG)menuEntries[i]).SelectedB -= new EventHandler<PlayerIndexEventArgs>(cardDiscardAction);

                // In network games the N event, used for replayed A presses, selects the field
                // card.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    ((CardG)menuEntries[i]).SelectedN += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainSelected2);
                }
                ((CardG)menuEntries[i]).SelectedA += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainSelected);
                ((CardG)menuEntries[i]).SelectedX += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainAttaque);
                ((CardG)menuEntries[i]).SelectedY += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainAttaqueSpirituel);
                ((CardG)menuEntries[i]).SelectedB += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainUncall);
                ((CardG)menuEntries[i]).carte.EstDetruit += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainDetruit);
            }
           
            #endregion
        }
    }

    /// <summary>
    /// AjouterCarteSurTerrainNonHumain
    /// </summary>
    /// <param name="cardGVar"></param>
    public void AjouterCarteSurTerrainNonHumain(CardG cardGVar, bool bEstCacher)
    {
        // Same battle-phase rule as for the human side: during battle the call does nothing.
        if (etape.Phase_Courant != Type_Phase.Bataille)
        {
            #region Déclaration des variables
            lstCartesEntrees.Add(cardGVar.carte);
            cardGVar.carte.estCacher = bEstCacher;

            Vector2 taillecartereduit;
            taillecartereduit = new Vector2(0);

            Vector2 taillecarte;
            taillecarte = new Vector2(0);

            taillecartereduit.X = CardG.WidthFullHD;
            taillecartereduit.Y = CardG.HeightFullHD;

            taillecarte.X = GameParameters.WidthFullHD;
            taillecarte.Y = GameParameters.HeightFullHD;

            Vector2 posDernierEmplacement = new Vector2(0, 0);
            #endregion

            #region Gestion du positionnement dans la main du joueur
            #region On enleve la carte de la main
            // Same removal as on the human side, but in column 0.
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + 0] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + 0]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + 0] = new MenuEntryDummy("", posDernierEmplacement);
                        break;
                    }
                }
            }
            #endregion
            #region on remonte les cartes non dummy
            // Same upward compaction as on the human side.
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + 0] is MenuEntryDummy)
                {
                    for (int l = ligne + 1; l < NombreDeLigne; l++)
                    {
                        if (!(menuEntries[l * NombreDeColonne + 0] is MenuEntryDummy))
                        {
                            // on doit permuter la ligne et l
                            MenuEntry tmpMenuEntry;
                            tmpMenuEntry = menuEntries[ligne * NombreDeColonne + 0];
                            menuEntries[ligne * NombreDeColonne + 0] = menuEntries[l * NombreDeColonne + 0];
                            menuEntries[l * NombreDeColonne + 0] = tmpMenuEntry;
                            menuEntries[ligne * NombreDeColonne + 0].Position.Y = GameParameters.EcartV + (ligne) * CardG.HeightFullHD;
                            break;
                        }
                    }
                }
            } 
            #endregion
            #endregion

            #region Gestion de la position dans l'espace fixe de jeu de nos alliés
            // On cherche l'emplacement libre que l'on veut
            Vector2 emplacementLibre = new Vector2(0);
            bool bTrouve = false;
            // Opponent allies use rows 1 and 2. Row 1 is placed one card height above AlliesNH.Y,
            // and row 2 two heights above.
            for (int ligne = 1; ligne <= 2 && !bTrouve; ligne++)
            {
                for (int colonne = 1; colonne < NombreDeColonne - 1; colonne++)
                {
                    if (menuEntries[ligne * NombreDeColonne + colonne] is MenuEntryDummy)
                    {
                        emplacementLibre.X = ligne;
                        emplacementLibre.Y = colonne;
                        bTrouve = true;
                        break;
                    }
                }
            }
            // Mise en place de la carte
            if (emplacementLibre.X != 0)
            {
                int i = (int)(emplacementLibre.X * NombreDeColonne + emplacementLibre.Y);

                menuEntries[i] = cardGVar;
                // X position is the opponent allies origin plus the column index times the card
                // width.
                menuEntries[i].Position.X = GameParameters.AlliesNH.X + emplacementLibre.Y * CardG.WidthFullHD;
                menuEntries[i].Position.Y = GameParameters.AlliesNH.Y - CardG.HeightFullHD * emplacementLibre.X;

                // In network games the hand replay bindings are removed and N selects the card on
                // the field.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    ((CardG)menuEntries[i]).SelectedN -= new EventHandler<PlayerIndexEventArgs>(cardInHandNHSelectedNetwork);
                    ((CardG)menuEntries[i]).SelectedB -= new EventHandler<PlayerIndexEventArgs>(cardDiscardAction2);
                    ((CardG)menuEntries[i]).SelectedM -= new EventHandler<PlayerIndexEventArgs>(cardInHandNHSelectedHide);

                    ((CardG)menuEntries[i]).SelectedN += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainSelected2);
                }
                ((CardG)menuEntries[i]).SelectedA += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainSelected);
                ((CardG)menuEntries[i]).SelectedX -= new EventHandler<PlayerIndexEventArgs>(cardInHandNHSelectedHide);

                // Only network games bind X, O and B on opponent field cards, for the replayed
                // melee, spiritual and uncall actions.
                if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                {
                    ((CardG)menuEntries[i]).SelectedX += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainAttaque);
                    ((CardG)menuEntries[i]).SelectedO += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainAttaqueSpirituelN);
                    ((CardG)menuEntries[i]).SelectedB += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainUncall);
                }
                ((CardG)menuEntries[i]).carte.EstDetruit += new EventHandler<PlayerIndexEventArgs>(cardSurTerrainDetruit);
                ((CardG)menuEntries[i]).SelectedRightTrigger -= new EventHandler<PlayerIndexEventArgs>(cardMenuViewCard);
                ((CardG)menuEntries[i]).SelectedRightTrigger += new EventHandler<PlayerIndexEventArgs>(cardMenuViewCard);
            }
           
            #endregion
        }
    }

    /// <summary>
    /// EnleverCarteHumainTerrain
    /// </summary>
    /// <param name="cardGVar"></param>
    public void EnleverCarteHumain(CardG cardGVar)
    {
        // Position given to the placeholder that replaces the removed card.
        Vector2 posDernierEmplacement = new Vector2(0, 0);

        // Searches only the human ally cells, rows 3 to 4 and columns 1 to 4, and clears the first
        // card whose Nom matches.
        for (int ligne = 3; ligne <= 4; ligne++)
        {
            for (int colonne = 1; colonne < NombreDeColonne - 1; colonne++)
            {
                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + colonne]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + colonne] = new MenuEntryDummy("", posDernierEmplacement);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// EnleverCarteNonHumainTerrain
    /// </summary>
    /// <param name="cardGVar"></param>
    public void EnleverCarteNonHumain(CardG cardGVar)
    {
        // Position given to the placeholder that replaces the removed card.
        Vector2 posDernierEmplacement = new Vector2(0, 0);

        // Searches only the opponent ally cells, rows 1 to 2.
        for (int ligne = 1; ligne <= 2; ligne++)
        {
            for (int colonne = 1; colonne < NombreDeColonne - 1; colonne++)
            {
                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + colonne]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + colonne] = new MenuEntryDummy("", posDernierEmplacement);
                        return;
                    }
                }
            }
        }
    }

    #region Event humain
    /// <summary>
    /// A on a human hand card. The choice is made by card type, and placement also depends on the
    /// turn and the phase.
    /// </summary>
    public void cardInHandHSelected(object sender, PlayerIndexEventArgs e)
    {
        // The sender is the CardG whose A event fired.
        CardG cardGVar = (CardG)sender;

        /*
         * Pertinent ici car on se met dans la peau d'un perso joueur humain
         * Pour faire fonction une IA, il faut mettre ce code dans un cas où c'est le tour du joeur non humain
         * et mettre un code équivalent pour l'autre (humain / non humain)
         */

        if (cardGVar.carte.joueur is JoueurIA) // Non Valide pour le moment
        {
            // On ne fait rien

        }
        else if (cardGVar.carte is Sort)
        {
            // Objects are placed on the field only on the human turn. Other spells are cast at any
            // time, and other cards only outside the battle phase.
            if (cardGVar.carte is Objet)
            {
                if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                    etape.jeu.EquipeHumain().JoueurActif().PoserSurTerrainCarte(cardGVar.carte, false);
            }
            else
                etape.jeu.EquipeHumain().JoueurActif().InvoquerSort((Sort)cardGVar.carte);
        }
        else
        {
            // Non-spell cards cannot be placed during battle or on the opponent's turn.
            if (etape.Phase_Courant != Type_Phase.Bataille)
            {
                if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
                    etape.jeu.EquipeHumain().JoueurActif().PoserSurTerrainCarte(cardGVar.carte, false);
            }
        }
    }

    /// <summary>
    /// X on a human hand card: only living cards, and only on the human turn, are placed face down.
    /// </summary>
    public void cardInHandHSelectedHide(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;
        if (etape.jeu.boucleDeJeu.EquipeActif.isHuman)
            if (cardGVar.carte is Carte_Vivant)
                etape.jeu.EquipeHumain().JoueurActif().PoserSurTerrainCarte(cardGVar.carte, true);
    }

    /// <summary>
    /// Removes a card from a hand column (5 for the human, 0 for the opponent) and closes the gap.
    /// The card's game state is handled by the caller.
    /// </summary>
    public void CardDiscard(bool bEstHumain, CardG cardGVar)
    {
        #region Déclaration des variables
        // Sizes computed from the card dimensions.
        Vector2 taillecartereduit;
        taillecartereduit = new Vector2(0);

        Vector2 taillecarte;
        taillecarte = new Vector2(0);

        taillecartereduit.X = CardG.WidthFullHD;
        taillecartereduit.Y = CardG.HeightFullHD;

        taillecarte.X = GameParameters.WidthFullHD;
        taillecarte.Y = GameParameters.HeightFullHD;
        #endregion

        // bEstHumain chooses column 5 (human) or column 0 (opponent). Both branches remove the
        // first card with a matching Nom and then compact upward.
        if (bEstHumain)
        {
            Vector2 posDernierEmplacement = new Vector2(0, 0);
            #region On enleve la carte de la main
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] = new MenuEntryDummy("", posDernierEmplacement);
                        break;
                    }
                }
            }
            #endregion
            #region on remonte les cartes non dummy
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy)
                {
                    for (int l = ligne + 1; l < NombreDeLigne; l++)
                    {
                        if (!(menuEntries[l * NombreDeColonne + NombreDeColonne - 1] is MenuEntryDummy))
                        {
                            // on doit permuter la ligne et l
                            MenuEntry tmpMenuEntry;
                            tmpMenuEntry = menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1];
                            menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1] = menuEntries[l * NombreDeColonne + NombreDeColonne - 1];
                            menuEntries[l * NombreDeColonne + NombreDeColonne - 1] = tmpMenuEntry;
                            menuEntries[ligne * NombreDeColonne + NombreDeColonne - 1].Position.Y = GameParameters.EcartV + (ligne) * CardG.HeightFullHD;
                            break;
                        }
                    }
                }
            }
            #endregion
        }
        else
        {
            Vector2 posDernierEmplacement = new Vector2(0, 0);
            #region On enleve la carte de la main
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + 0] is CardG)
                {
                    if (((CardG)menuEntries[ligne * NombreDeColonne + 0]).carte.Nom == cardGVar.carte.Nom) // we found it !
                    {
                        // Call datas in this lignes...
                        menuEntries[ligne * NombreDeColonne + 0] = new MenuEntryDummy("", posDernierEmplacement);
                        break;
                    }
                }
            }
            #endregion
            #region on remonte les cartes non dummy
            for (int ligne = 0; ligne < NombreDeLigne; ligne++)
            {
                if (menuEntries[ligne * NombreDeColonne + 0] is MenuEntryDummy)
                {
                    for (int l = ligne + 1; l < NombreDeLigne; l++)
                    {
                        if (!(menuEntries[l * NombreDeColonne + 0] is MenuEntryDummy))
                        {
                            // on doit permuter la ligne et l
                            MenuEntry tmpMenuEntry;
                            tmpMenuEntry = menuEntries[ligne * NombreDeColonne + 0];
                            menuEntries[ligne * NombreDeColonne + 0] = menuEntries[l * NombreDeColonne + 0];
                            menuEntries[l * NombreDeColonne + 0] = tmpMenuEntry;
                            menuEntries[ligne * NombreDeColonne + 0].Position.Y = GameParameters.EcartV + (ligne) * CardG.HeightFullHD;
                            break;
                        }
                    }
                }
            }
            #endregion
        }
    }

    /// <summary>
    /// A discard goes through the card's owner, so the discard rules live in the player object.
    /// </summary>
    public void cardDiscardAction(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;

        cardGVar.carte.joueur.DefausserCarte(cardGVar.carte);
    }

    /// <summary>
    /// Same body as cardDiscardAction. It is the handler wired to opponent hand cards in network
    /// games.
    /// </summary>
    public void cardDiscardAction2(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;

        cardGVar.carte.joueur.DefausserCarte(cardGVar.carte);
    }
    #endregion
    #region Event non humain
    /// <summary>
    /// Acts only on the opponent turn. It casts the opponent's active player to JoueurIA, so it
    /// needs that player type.
    /// </summary>
    public void cardInHandNHSelected(object sender, PlayerIndexEventArgs e)
    {
        // On vérifie que c'est bien un non humain
        CardG cardGVar = (CardG)sender;
        if (etape.jeu.boucleDeJeu.EquipeActif.isHuman == false)
        {
            JoueurIA j = (JoueurIA)etape.jeu.EquipeNonHumain().JoueurActif();
            // Objects and ordinary cards go on the field face up; other spells are cast.
            if (cardGVar.carte is Objet)
                j.PoserSurTerrainCarte_IA(cardGVar.carte, false);
            else if (cardGVar.carte is Sort)
                j.InvoquerSort((Sort)cardGVar.carte);
            else
                j.PoserSurTerrainCarte_IA(cardGVar.carte, false);
        }

    }

    public void cardInHandNHSelectedNetwork(object sender, PlayerIndexEventArgs e)
    {
        // The cast to JoueurIA happens first, before the card type is checked.
        CardG cardGVar = (CardG)sender;
        JoueurIA j = (JoueurIA)etape.jeu.EquipeNonHumain().JoueurActif();

        // si l'equipe actif n'est pas l'équipe humaine alors cest bien l'équipe non humaine qui peut effectuer une action
        if (cardGVar.carte is Objet)
        {
            // Opponent cards and objects are placed only on the opponent's turn. Spells may be
            // cast at any time.
            if (PlatformerGame.jeu.boucleDeJeu.EquipeActif == j.equipe)
                j.PoserSurTerrainCarte_IA(cardGVar.carte, false);
        }
        else if (cardGVar.carte is Sort)
            j.InvoquerSort((Sort)cardGVar.carte);
        else
        {
            if (PlatformerGame.jeu.boucleDeJeu.EquipeActif == j.equipe)
                j.PoserSurTerrainCarte_IA(cardGVar.carte, false);
        }
    }

    /// <summary>
    /// A living opponent hand card is placed face down only on the opponent turn.
    /// </summary>
    public void cardInHandNHSelectedHide(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;
        if (etape.jeu.boucleDeJeu.EquipeActif.isHuman == false)
            if (cardGVar.carte is Carte_Vivant)
            {
                JoueurIA j = (JoueurIA)etape.jeu.EquipeNonHumain().JoueurActif();
                j.PoserSurTerrainCarte_IA(cardGVar.carte, true);
            }
    }
    #endregion

    #region Event carte terrain
    /// <summary>
    /// Field-card selection for replays and for the opponent side. Unlike cardSurTerrainSelected,
    /// in battle it does not require the human turn.
    /// </summary>
    public void cardSurTerrainSelected2(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;

        // Outside network games, a card of the active team that has already attacked cannot be
        // selected again.
        if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network && cardGVar.carte.AAttaquer && cardGVar.carte.joueur.equipe == etape.EquipeActif)
        {
            // Cette carte est dejà indisponible
            return;
        }

        // Rules.Rules7 can veto any selection, in or out of battle.
        if (!Rules.Rules7(cardGVar.carte))
        {
            return;
        }

        if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
        {
            #region Phase Bataille
            // In battle, only cards currently in either team's ally list can be selected. The
            // active team's card becomes the attacker and any other card becomes the defender.
            bool carteEnJeu = false;
            for (int i = 0; i < PlatformerGame.jeu.equipeDark.allies.Count(); i++)
            {
                if (PlatformerGame.jeu.equipeDark.allies.CarteAt(i).Nom == cardGVar.carte.Nom)
                {
                    carteEnJeu = true;
                    break;
                }
            }
            if (!carteEnJeu)
            {
                for (int i = 0; i < PlatformerGame.jeu.equipeLight.allies.Count(); i++)
                {
                    if (PlatformerGame.jeu.equipeLight.allies.CarteAt(i).Nom == cardGVar.carte.Nom)
                    {
                        carteEnJeu = true;
                        break;
                    }
                }
            }
            if (carteEnJeu)
            {
                if (cardGVar.carte.joueur.equipe == etape.EquipeActif)
                {
                    Rules.CarteAttaquante = cardGVar.carte;
                    Rules.JoueurAttaquant = null;
                }
                else
                {
                    Rules.CarteDefendante = cardGVar.carte;
                    Rules.JoueurDefendant = null;
                }
            } 
            #endregion
        }
        // Faveur badasse
        else if (cardGVar.carte is Carte_Vivant && !lstCartesEntrees.Contains(cardGVar.carte) && !((Carte_Vivant)cardGVar.carte).faveurDejaEffectue)
        {
            // il sert à rien de faire l'invokation à chaque fois, une foi suffit
            ((Carte_Vivant)cardGVar.carte).faveurDejaEffectue = true;
            if (((Carte_Vivant)cardGVar.carte).favorFunction != null)
            {
                cardGVar.carte.estCacher = false;
                ((Carte_Vivant)cardGVar.carte).favorFunction(cardGVar.carte);
            }
        }
    }

    /// <summary>
    /// Local selection of a field card. In battle it fills the attack slots only on the human turn;
    /// outside battle it may trigger the card's favor once.
    /// </summary>
    public void cardSurTerrainSelected(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;

        /*
         * Pertinent ici car on se met dans la peau d'un perso joueur humain
         * Pour faire fonction une IA, il faut mettre ce code dans un cas où c'est le tour du joeur non humain
         * et mettre un code équivalent pour l'autre (humain / non humain)
         */

        if (PlatformerGame.jeu.gameParameters.typeDeJeu != TypeDeJeu.network)
        {
            // Outside network games, a card of the active team that has already attacked cannot be
            // selected again.
            if (cardGVar.carte.AAttaquer && cardGVar.carte.joueur.equipe == etape.EquipeActif)
            {
                // Cette carte est dejà indisponible
                return;
            }
        }

        // Same Rules.Rules7 veto as in cardSurTerrainSelected2.
        if (!Rules.Rules7(cardGVar.carte))
        {
            return;
        }

        if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
        {
            if (etape.EquipeActif.isHuman)
            {
                if (cardGVar.carte.joueur.equipe == etape.EquipeActif)
                {
                    // Selecting an attacker that has already attacked clears the attacker slot
                    // instead of filling it.
                    if (cardGVar.carte.AAttaquer)
                        Rules.CarteAttaquante = null;
                    else
                        Rules.CarteAttaquante = cardGVar.carte;
                    Rules.JoueurAttaquant = null;
                }
                else
                {
                    // A card of the other team becomes the defender and clears the defending
                    // avatar slot.
                    Rules.CarteDefendante = cardGVar.carte;
                    Rules.JoueurDefendant = null;
                }
            }
        }
        // Faveur badasse
        else if (cardGVar.carte is Carte_Vivant && !lstCartesEntrees.Contains(cardGVar.carte) && !((Carte_Vivant)cardGVar.carte).faveurDejaEffectue)
        {
            // il sert à rien de faire l'invokation à chaque fois, une foi suffit
            ((Carte_Vivant)cardGVar.carte).faveurDejaEffectue = true;
            // The card is revealed before its favor function runs.
            if (((Carte_Vivant)cardGVar.carte).favorFunction != null)
            {
                cardGVar.carte.estCacher = false;
                ((Carte_Vivant)cardGVar.carte).favorFunction(cardGVar.carte);
            }
        }

    }

    /// <summary>
    /// Opens the card viewer for RT presses.
    /// </summary>
    public void cardMenuViewCard(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;

        // Hidden opponent cards cannot be viewed.
        if (cardGVar.carte.joueur.equipe.isHuman || cardGVar.carte.estCacher == false)
        {
            // Blocked while the human player's visual effect flag is set.
            if (!PlatformerGame.jeu.EquipeHumain().JoueurActif().bEffetVisuelActif)
            {
                // Ne se déclenche pas si il y a un message ou une image bloquante sur l'écran
                AfficheCarteBoxScreen cardVar = new AfficheCarteBoxScreen((CardG)sender);
                ScreenManager.AddScreen(cardVar, e.PlayerIndex);
            }
        }
    }

    /// <summary>
    /// Runs on the human turn, or when the event's pad index is the opponent player's pIndex.
    /// </summary>
    public void cardSurTerrainAttaque(object sender, PlayerIndexEventArgs e)
    {
        if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman || e.PlayerIndex == PlatformerGame.jeu.EquipeNonHumain().JoueurActif().pIndex)
        {
            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
            {
                // Il n'est pas possible d'utiliser les méthodes joueur.... directement
                CardG cardGVar = (CardG)sender;

                // The attack resolves only when X is pressed on the selected attacker itself,
                // which must not have attacked yet and must belong to the active team.
                if (Rules.CarteAttaquante != null && !Rules.CarteAttaquante.AAttaquer && cardGVar.carte.joueur.equipe == etape.EquipeActif && cardGVar.carte == Rules.CarteAttaquante)
                {
                    // A defending card takes priority over a defending avatar.
                    if (Rules.CarteDefendante != null)
                        cardGVar.carte.joueur.FaireAttaquerCarte(Rules.CarteAttaquante, Rules.CarteDefendante);
                    else if (Rules.JoueurDefendant != null)
                        cardGVar.carte.joueur.FaireAttaquerCarte(Rules.CarteAttaquante, Rules.JoueurDefendant);
                }
            }
        }
    }

    /// <summary>
    /// Melee attack by the avatar. It needs the avatar to be the chosen attacker of the active team
    /// and not to have attacked yet.
    /// </summary>
    public void JoueurAttaquePhysique(object sender, PlayerIndexEventArgs e)
    {
        Joueur joueurVar = (Joueur)sender;
        if (!joueurVar.AAttaquer && joueurVar.equipe == etape.EquipeActif && joueurVar == Rules.JoueurAttaquant)
        {
            if (Rules.CarteDefendante != null)
                joueurVar.AttaquerCarte(Rules.CarteDefendante);
            else if (Rules.JoueurDefendant != null)
                joueurVar.AttaquerJoueur(Rules.JoueurDefendant);
        }
    }

    /// <summary>
    /// Same rule as JoueurAttaquePhysique, but only for JoueurNet avatars.
    /// </summary>
    public void JoueurAttaquePhysiqueN(object sender, PlayerIndexEventArgs e)
    {
        Joueur joueurVar = (Joueur)sender;
        if (joueurVar is JoueurNet)
        {
            if (!joueurVar.AAttaquer && joueurVar.equipe == etape.EquipeActif && joueurVar == Rules.JoueurAttaquant)
            {
                if (Rules.CarteDefendante != null)
                    joueurVar.AttaquerCarte(Rules.CarteDefendante);
                else if (Rules.JoueurDefendant != null)
                    joueurVar.AttaquerJoueur(Rules.JoueurDefendant);
            }
        }
    }

    /// <summary>
    /// Serves both sides. The active team's avatar attacks; the defending avatar pressing Y
    /// triggers the pending spiritual attack against itself.
    /// </summary>
    public void JoueurAttaqueSpirituel(object sender, PlayerIndexEventArgs e)
    {
        Joueur joueurVar = (Joueur)sender;

        if (joueurVar.equipe == etape.EquipeActif)
        {
            // Attaque normal
            if (!joueurVar.AAttaquer && joueurVar == Rules.JoueurAttaquant)
            {
                if (Rules.CarteDefendante != null)
                    joueurVar.AttaquerCarteSpirituel(Rules.CarteDefendante);
                else if (Rules.JoueurDefendant != null)
                    joueurVar.AttaquerJoueurSpirituel(Rules.JoueurDefendant);
            }
        }
        else // Défenseur
        {
            // Défense
            if (joueurVar == Rules.JoueurDefendant)
            {
                // Attaquant un joueur car
                if (Rules.CarteAttaquante != null && !Rules.CarteAttaquante.AAttaquer)
                    Rules.CarteAttaquante.joueur.FaireAttaquerCarteJoueurSpirituel(Rules.CarteAttaquante, Rules.JoueurDefendant);
                // Attaquant le joueur
                else if (Rules.JoueurAttaquant != null && !Rules.JoueurAttaquant.AAttaquer)
                    Rules.JoueurAttaquant.AttaquerJoueurSpirituel(Rules.JoueurDefendant);
            }

        }
    }

    /// <summary>
    /// Attaque seulement durant le tour de l'équipe active
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void JoueurAttaqueSpirituelN(object sender, PlayerIndexEventArgs e)
    {
        Joueur joueurVar = (Joueur)sender;

        if (joueurVar is JoueurNet)
        {

            // Attaque normal
            if (!joueurVar.AAttaquer && joueurVar.equipe == etape.EquipeActif && joueurVar == Rules.JoueurAttaquant)
            {
                if (Rules.CarteDefendante != null)
                    joueurVar.AttaquerCarteSpirituel(Rules.CarteDefendante);
                else if (Rules.JoueurDefendant != null)
                    joueurVar.AttaquerJoueurSpirituel(Rules.JoueurDefendant);
            }
        }
    }

    /// <summary>
    /// Wired to the avatar's B event and to Back in network games. Accepting ends in
    /// ConfirmSurrenderMessageBoxAccepted.
    /// </summary>
    public void JoueurAbandonne(object sender, PlayerIndexEventArgs e)
    {
        MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Are you sure you want to surrender this game?", true, "Yes", "No");
        msgBox.Accepted += new EventHandler<PlayerIndexEventArgs>(ConfirmSurrenderMessageBoxAccepted);

        ScreenManager.AddScreen(msgBox, e.PlayerIndex);
    }

    /// <summary>
    /// Opens the Dark or Light allies screen matching the calling player's team.
    /// </summary>
    public void JoueurAppelle(object sender, PlayerIndexEventArgs e)
    {
        Joueur joueurVar = (Joueur)sender;

        // The allies screen opens only on the human turn and when no visual effect is running.
        if (!joueurVar.bEffetVisuelActif && PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
        {
            if (joueurVar.equipe.Type == Type_Equipe.Dark)
                ScreenManager.AddScreen(alliesScreenDark, e.PlayerIndex);
            else
                ScreenManager.AddScreen(alliesScreenLight, e.PlayerIndex);
        }
    }

    /// <summary>
    /// A card attacker goes first. An attacking avatar can only target a card, never the other
    /// avatar, through this handler.
    /// </summary>
    public void cardSurTerrainAttaqueSpirituel(object sender, PlayerIndexEventArgs e)
    {
        if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman || e.PlayerIndex == PlatformerGame.jeu.EquipeNonHumain().JoueurActif().pIndex)
        {
            CardG cardGVar = (CardG)sender;

            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
            {
                if (Rules.CarteAttaquante != null && !Rules.CarteAttaquante.AAttaquer)
                {
                    if (Rules.CarteAttaquante.joueur.equipe == etape.EquipeActif)
                    {
                        if (Rules.CarteAttaquante != null && Rules.CarteDefendante != null)
                            Rules.CarteAttaquante.joueur.FaireAttaquerCarteSpirituel(Rules.CarteAttaquante, Rules.CarteDefendante);
                        else if (Rules.CarteAttaquante != null && Rules.JoueurDefendant != null)
                            Rules.CarteAttaquante.joueur.FaireAttaquerCarteJoueurSpirituel(Rules.CarteAttaquante, Rules.JoueurDefendant);
                    }
                }
                else if (Rules.JoueurAttaquant != null && !Rules.JoueurAttaquant.AAttaquer)
                {
                    if (Rules.JoueurAttaquant.equipe == etape.EquipeActif && Rules.CarteDefendante != null)
                        Rules.JoueurAttaquant.AttaquerCarteSpirituel(Rules.CarteDefendante);
                }
            }
        }
    }

    /// <summary>
    /// Replay variant bound to the O event. It has no pad check and runs only on the opponent turn.
    /// </summary>
    public void cardSurTerrainAttaqueSpirituelN(object sender, PlayerIndexEventArgs e)
    {
        if (!PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
        {
            CardG cardGVar = (CardG)sender;

            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant == Type_Phase.Bataille)
            {
                if (Rules.CarteAttaquante != null && !Rules.CarteAttaquante.AAttaquer)
                {
                    if (Rules.CarteAttaquante.joueur.equipe == etape.EquipeActif)
                    {
                        if (Rules.CarteAttaquante != null && Rules.CarteDefendante != null)
                            Rules.CarteAttaquante.joueur.FaireAttaquerCarteSpirituel(Rules.CarteAttaquante, Rules.CarteDefendante);
                        else if (Rules.CarteAttaquante != null && Rules.JoueurDefendant != null)
                            Rules.CarteAttaquante.joueur.FaireAttaquerCarteJoueurSpirituel(Rules.CarteAttaquante, Rules.JoueurDefendant);
                    }
                }
                else if (Rules.JoueurAttaquant != null && !Rules.JoueurAttaquant.AAttaquer)
                {
                    if (Rules.JoueurAttaquant.equipe == etape.EquipeActif && Rules.CarteDefendante != null)
                        Rules.JoueurAttaquant.AttaquerCarteSpirituel(Rules.CarteDefendante);
                }
            }
        }
    }

    /// <summary>
    /// Uncall works outside battle, and only for cards of the active team.
    /// </summary>
    public void cardSurTerrainUncall(object sender, PlayerIndexEventArgs e)
    {
        if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman || e.PlayerIndex == PlatformerGame.jeu.EquipeNonHumain().JoueurActif().pIndex)
        {
            if(PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
            {
                CardG cardGVar = (CardG)sender;
                if (cardGVar.carte.joueur.equipe == etape.EquipeActif)
                    cardGVar.carte.joueur.UncallAlly(cardGVar.carte);
            }
        }
    }

    /// <summary>
    /// Here the sender is the game card (Carte), not its CardG, because this handler is bound to
    /// the card's EstDetruit event.
    /// </summary>
    public void cardSurTerrainDetruit(object sender, PlayerIndexEventArgs e)
    {
        Carte carteVar = (Carte)sender;

        Sort pfnt = new Sort(95, carteVar.Name + " is dying", carteVar); // 95 = pfnt, last words 
        // The spell is queued in the game's spell manager, not run immediately.
        carteVar.joueur.equipe.jeu.gestionnaireSorts.AddSort(pfnt);
    }

    /// <summary>
    /// Toggles the CardG's deployed flag each time the event fires.
    /// </summary>
    public void cardSurTerrainDeployer(object sender, PlayerIndexEventArgs e)
    {
        CardG cardGVar = (CardG)sender;
        cardGVar.estDeployer = !cardGVar.estDeployer;
    }
    #endregion
    #endregion

    #region Messages

    /// <summary>
    /// Shows an OK-only box for the controlling player.
    /// </summary>
    public void Message(string strVar)
    {
        MessageBoxScreenExt msgBox = new MessageBoxScreenExt(strVar, false, "Ok", "");
        ScreenManager.AddScreen(msgBox, ControllingPlayer);
    }

    /// <summary>
    /// The XP box opens for the player's own pad index.
    /// </summary>
    public void MsgBoxXPPLUS(Joueur leJoueur)
    {
        XPMsgBoxScreen XPboite = new XPMsgBoxScreen(leJoueur);
        ScreenManager.AddScreen(XPboite, leJoueur.pIndex);
    }

    /// <summary>
    /// Shows a message box with no OK button.
    /// </summary>
    public void MessageSansOk(string strVar)
    {
        MessageBoxScreen msgBox = new MessageBoxScreen(strVar, false);
        ScreenManager.AddScreen(msgBox, ControllingPlayer);
    }

    /// <summary>
    /// Lance l'écran d'invocation réflexe pour la carte à invoquer
    /// </summary>
    /// <param name="e"></param>
    /// <param name="carteAInvoquer"></param>
    public void LancerAppel(PlayerIndexEventArgs e, Carte carteAInvoquer)
    {
        // The reflex screen is reset with the card and its owner's spiritual level, then pushed
        // again.
        invocationReflexe.Reinitialiser(carteAInvoquer, carteAInvoquer.joueur.Niveau_Spirituel);

        ScreenManager.AddScreen(invocationReflexe, e.PlayerIndex);
    }

    /// <summary>
    /// Each rule error shows a box only when the player is on the human team; other players get no
    /// message.
    /// </summary>
    public void ErrorRules3(Joueur jVar)
    {
        if (jVar.equipe.isHuman)
        {
            MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Not enough mana !", false, "Ok", "");
            ScreenManager.AddScreen(msgBox, ControllingPlayer);
        }
    }

    public void ErrorRules4(Joueur jVar)
    {
        if (jVar.equipe.isHuman)
        {
            MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Not enough spiritual level !", false, "Ok", "");
            ScreenManager.AddScreen(msgBox, ControllingPlayer);
        }
    }

    public void ErrorRules5(Joueur jVar)
    {
        if (jVar.equipe.isHuman)
        {
            MessageBoxScreenExt msgBox = new MessageBoxScreenExt("You can handle 8 cards only in field !", false, "Ok", "");
            ScreenManager.AddScreen(msgBox, ControllingPlayer);
        }
    }

    public void ErrorRules6(Joueur jVar)
    {
        if (jVar.equipe.isHuman)
        {
            MessageBoxScreenExt msgBox = new MessageBoxScreenExt("Not enough life point !", false, "Ok", "");
            ScreenManager.AddScreen(msgBox, ControllingPlayer);
        }
    }
    #endregion

    #region Tutoriel

    /// <summary>
    /// Draws the bubble of the current step on the human turn. Steps -2 and -1 draw nothing,
    /// because they use message boxes.
    /// </summary>
    public void DessinerTutorial(SpriteBatch spBatch, SpriteFont spFont, int numPhase)
    {
        if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
        {
            switch (numPhase)
            {
                #region Messages d'introduction
                case -2:
                    break;
                case -1:
                    break;
                #endregion
                case 0:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "You are at the bottom of the screen : you have 2 attack points/15 life points (0 spiritual LVL) and [5] mana.",
                        TypeBulle.bas, Buttons.A);
                    break;
                case 1:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurNonHumain, "Your foe is on top of the screen (3 attack points/15 life points). Your goal is to reduce his life point to 0.",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 2:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectMainHumain, "Your allies are at the rigth of the screen",
                        TypeBulle.droite, Buttons.A);
                    break;
                case 3:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectMainNonHumain, "Foe's allies are at the left of the screen (they are hidden for you)",
                        TypeBulle.gauche, Buttons.A);
                    break;
                case 4:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectLancelot, "Invoke 'Sir Lancelot' : move the selection (red rectangle) to surround the card and press A",
                        TypeBulle.droite, Buttons.A);
                    break;
                case 5:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "To go to the next phase : the 'Battle phase' press RB",
                        TypeBulle.bas, Buttons.RightShoulder);
                    break;
                case 6:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectHumainWarrior1, "Select 'Sir Lancelot' as attacker (Atk)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 7:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurNonHumain, "Select the foe as defender (Def)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 8:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Finalize the attack by pressing X button for a melee attack",
                        TypeBulle.bas, Buttons.X);
                    break;
                case 9:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "The foe don't have any attack points : it's time to attack by yourself : select your avatar",
                        TypeBulle.bas, Buttons.A);
                    break;
                case 10:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurNonHumain, "Select the foe as defender (Def)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 11:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Finalize your attack by pressing X button for a melee attack (you deal no damage to your lifepoint !)",
                        TypeBulle.bas, Buttons.X);
                    break;
                case 12:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "To go to the next phase press RB",
                        TypeBulle.bas, Buttons.RightShoulder);
                    break;
                case 13:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "To end your turn press RB (you don't have enough mana to do something)",
                        TypeBulle.bas, Buttons.RightShoulder);
                    break;
                case 14:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectKnight24, "Invoke 'Knight #24' to battlefield to fight for you (select this card and press A)",
                        TypeBulle.droite, Buttons.A);
                    break;
                case 15:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Press RB to go to the battle phase",
                        TypeBulle.bas, Buttons.RightShoulder);
                    break;
                case 16:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectHumainWarrior1, "Select 'Knight #24' as attacker (Atk)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 17:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurNonHumain, "Select the foe as defender (Def)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 18:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Finalize the attack by pressing X button for a melee attack",
                        TypeBulle.bas, Buttons.X);
                    break;
                case 19:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "The foe has made an error by attacking you during his turn. It's your turn to attack : select your avatar",
                        TypeBulle.bas, Buttons.A);
                    break;
                case 20:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurNonHumain, "Select the foe as defender (Def)",
                        TypeBulle.haut, Buttons.A);
                    break;
                case 21:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Finalize your attack by pressing X button for a melee attack",
                        TypeBulle.bas, Buttons.X);
                    break;
                case 22:
                    lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Press RB to go to the next phase",
                        TypeBulle.bas, Buttons.RightShoulder);
                    break;
                case 23:
                    // The last bubble text depends on whether the non-active team's player has 0
                    // or fewer life points.
                    if(PlatformerGame.jeu.boucleDeJeu.EquipeNonActif.JoueurActif().Point_De_Vie <= 0)
                        lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Congratulation, you have to finish the turn to win this combat (press RB) [End of the tutorial]",
                            TypeBulle.bas, Buttons.RightShoulder);
                    else
                        lesBulles[numPhase].Draw(spBatch, spFont, this.rectJoueurHumain, "Press RB [End of the tutorial]",
                            TypeBulle.bas, Buttons.RightShoulder);
                    break;
            }
        }
    }

    /// <summary>
    /// Example: accepting at step -2 gives -1; accepting at -1 clears OneTimeTutorial and gives
    /// step 0.
    /// </summary>
    private void ConfirmTutorialMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
    {
        // The second intro box clears OneTimeTutorial, so the intro boxes do not reopen.
        if (Jeu.numeroPhaseTuto == -1)
            Jeu.OneTimeTutorial = false;
        
        Jeu.numeroPhaseTuto++;

    }

    /// <summary>
    /// Replaces defeated living cards on the field with placeholders at position (0,0).
    /// </summary>
    public void ClearBattleField()
    {
        // Clears ally cells (rows 1 to 4, columns 1 to 4) that hold living cards with 0 or fewer
        // life points.
        for (int ligne = 1; ligne <= 4; ligne++)
        {
            for (int colonne = 1; colonne < NombreDeColonne - 1; colonne++)
            {
                if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
                {
                    CardG cardGVar = (CardG)menuEntries[ligne * NombreDeColonne + colonne];
                    if (cardGVar.carte is Carte_Vivant && ((Carte_Vivant)cardGVar.carte).Point_De_Vie <= 0) // we found it_! // Call datas in this lignes...
                    {
                        menuEntries[ligne * NombreDeColonne + colonne] = new MenuEntryDummy("", new Vector2(0.0f, 0.0f));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaves the tutorial: clears the tutorial flag, settles the spells, then closes the screen
    /// and returns to the main menu.
    /// </summary>
    private void ConfirmExitTutorialMessageBoxAccepted(object sender, PlayerIndexEventArgs e)
    {
        etape.jeu.isTutorial = false;

        // Pending spells are resolved until at most one remains, or the queue is cleared when the
        // manager reports none, before the screen exits.
        while (PlatformerGame.jeu.gestionnaireSorts.lesSortsLances.Count > 1)
        {
            if (PlatformerGame.jeu.gestionnaireSorts.Count() > 0)
            {
                PlatformerGame.jeu.gestionnaireSorts.UpdateManuel2();
            }
            else
            {
                PlatformerGame.jeu.gestionnaireSorts.lesSortsLances.Clear();
                break;
            }
        }
        Thread.Sleep(0);

        etape.jeu.gestionnaireSorts.ClearSort();
        
        // Exits the screen referenced by the game loop, then changes the game step to the main
        // screen.
        etape.jeu.boucleDeJeu.gameplayScreen.ExitScreen();
        PlatformerGame.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);
        
    }
    #endregion

    /// <summary>
    /// Returns true only when the gameplay screen is the last entry in the screen list, so no other
    /// screen is stacked above it.
    /// </summary>
    public bool isScreenOnTop()
    {
        GameScreen[] ecrans = ScreenManager.GetScreens();
        bool trouve = false;
        int i;
        for (i = 0; i < ecrans.Length; i++)
        {
            if (ecrans[i] is GameplayScreen)
            {
                trouve = true;
                break;
            }
        }
        if (trouve)
        {
            // Example: with three screens and this one at index 1, 1 <= 1 gives false; at index 2
            // it gives true. Only the first GameplayScreen found is considered.
            if (i <= ecrans.Length - 2)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        return false;
    }
}
#endregion
