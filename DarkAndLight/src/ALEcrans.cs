/*
 * Builds three screens of the game's menu system. BonusScreen lays the collectable bonus cards out
 * as a grid of MenuEntries, padded with MenuEntryDummy placeholders so the list is always a full
 * 3x4 grid. It moves a cursor (colonne, ligne) over that grid, skipping placeholders, and opens a
 * card screen when a card is chosen. WinningScreen picks an end-of-game message from the teams'
 * equipeGagne flags; on cancel it leaves any network session and returns to the main stage.
 * NetworkErrorScreen turns a network exception into message text, and the two menu screens draw at
 * full-HD coordinates into PlatformerGame.mainRenderTarget before copying it onto the back buffer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;


namespace DarkAndLight
{
    /// <summary>
    /// The bonus screen, display collectables cards.
    /// </summary>
    class BonusScreen : MenuScreen
    {
        /// <summary>
        /// Cursor cells are addressed as ligne * NombreDeColonne + colonne. The first NombreDeLigne
        /// - 1 rows hold cards and the last row holds Back in column 0 plus dummies, so with 4
        /// columns and 3 rows only the first 8 bonuses get a cell and the rest of bonusList is not
        /// shown.
        /// </summary>
        private const int NombreDeColonne = 4;
        private const int NombreDeLigne = 3; //IMPORTANT : ne pas modifier cette constante
        Etape etape;

        MenuEntry backMenuEntry;
        /// <summary>
        /// Static, so the cursor is shared by every BonusScreen and a new instance reopens on the
        /// cell the previous one left; it starts at row 0, column 0.
        /// </summary>
        static int colonne; //position actuel du curseur
        static int ligne; //position actuel du curseur
        Vector2 tailleEcran; //Taille de l'écran en pixels
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        /// <summary>
        /// Static and loaded only once in LoadContent; later instances reuse it.
        /// </summary>
        static Texture2D BordureBlack;
        SpriteFont fontMsgDarken;

        public BonusScreen(Etape etapeVar)
            : base("Illustrations")
        {
            etape = etapeVar;
            int bonusInterval = 50; //On choisit la taille de l'intervale entre chaque carte et cela donne le reste (voir plus bas) 
            int Coté_du_menu = bonusMenu.WidthFullHD; //On teste la longueur des côtés d'un bonusMenu
            tailleEcran.X = GameParameters.WidthFullHD;
            tailleEcran.Y = GameParameters.HeightFullHD;
            // Centres a four-card row: margin = (screen width - (4 card widths + 3 gaps)) / 2, so
            // for instance a 1920-pixel screen with 400-pixel cards and 50-pixel gaps gives (1920
            // - 1750) / 2 = 85.
            int marge = (int)((tailleEcran.X - (Coté_du_menu * 4 + bonusInterval * 3)) / 2.0f); //Calcul du coté de la marge

            //Nous ajoutons la méthode qui se déclenche à la sélection d'une carte
            int i;
            // Hooks the static handler to every bonus in the list, including those past the eighth
            // that get no grid cell, so a chosen card raises it with itself as sender.
            for (i = 0; i < etape.jeu.gameData.bonusList.Count; i++)
            {
                etape.jeu.gameData.bonusList[i].Selected += bonusMenuEntrySelected;
            }

            //display the bonus cards
            int c, l;
            // Fills the card rows in row order: cell l * NombreDeColonne + c takes bonus i when it
            // exists and a dummy otherwise, so each entry's list index equals its cursor cell
            // index.
            for (l = 0; l < NombreDeLigne - 1; l++)
            {
                for (c = 0; c < NombreDeColonne; c++)
                {
                    i=l*NombreDeColonne+c;
                    if (i < etape.jeu.gameData.bonusList.Count)
                    {
                        //Calcul des x et y de chaque carte pour avoir un jolie affichage
                        etape.jeu.gameData.bonusList[i].Position.X = c * (Coté_du_menu + bonusInterval) + marge;
                        // Rows are 300 pixels apart starting at Y 100, while X steps from the
                        // margin by card width plus gap.
                        etape.jeu.gameData.bonusList[i].Position.Y = l * 300 + 100; //Ecart entre 2 lignes de 300 en Y
                        MenuEntries.Add(etape.jeu.gameData.bonusList[i]);
                    }
                    else
                    { //dummy
                        // Placeholders keep the grid rectangular; the navigation in HandleInput
                        // skips them.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            // List entries.

            Vector2 SelectPoint = new Vector2((int)GameParameters.menuEnBasPosition.X, (int)GameParameters.menuEnBasPosition.Y);
            // Back lands at index (NombreDeLigne - 1) * NombreDeColonne, column 0 of the last row,
            // but is drawn at GameParameters.menuEnBasPosition rather than in the card layout.
            backMenuEntry = new MenuEntry("Back", SelectPoint);

            backMenuEntry.Selected += OnCancel;

            MenuEntries.Add(backMenuEntry);

            // Pads the last row to NombreDeColonne entries so every ligne * NombreDeColonne +
            // colonne index stays inside menuEntries.
            for (i = 0; i < NombreDeColonne - 1; i++)
            { //dummy
                MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
            }

            //messageBox with text to choice a card
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
        }

        /// <summary>
        /// The hint font and blank texture are loaded on every call, while the black caption
        /// background is loaded only while the static field is still null, from
        /// MainMenuScreen.content rather than this game's ContentManager.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameScreen.ScreenManager.Game.Content;
            fontMsgDarken = GameScreen.ScreenManager.FontNiv(TypeFont.Mono, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");

            if (BordureBlack == null)
            {
                BordureBlack = MainMenuScreen.content.Load<Texture2D>("Textures\\black");
            }
        }

        /// <summary>
        /// Une image est selectionnée.
        /// </summary>
        public static void bonusMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The sender is cast to bonusMenu, so a sender of another type throws; the chosen card
            // is pushed as an AfficheBonusBoxScreen on top of this screen.
            bonusMenu mnu = (bonusMenu)sender;
            AfficheBonusBoxScreen screen = new AfficheBonusBoxScreen(mnu);

            GameScreen.ScreenManager.AddScreen(screen, e.PlayerIndex);
        }

        /// <summary>
        /// Traitement des touches
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null) { throw new ArgumentNullException("input null"); }

            // Move to the next element to the left when DpadLeft/left on the left stick
            //  is pressed.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                // Left: step the column left with wrap-around, then scan from that column down to
                // 0 for a real entry; if none is found, move up a row (bas_mvt lowers ligne) and
                // rescan with the same column. On the last row Back sits in column 0, so the scan
                // finds it from any column. Each direction is tested separately, so several can
                // apply in one call.
                gauche_mvt();
                bool otherLigne = false;
                while (otherLigne == false)
                {
                    for (int i = colonne; i >= 0; i--)
                    {
                        if (!(menuEntries[ligne * NombreDeColonne + i] is MenuEntryDummy))
                        {
                            colonne = i;
                            otherLigne = true;
                            break;
                        }
                    }
                    if (otherLigne == true) { break; }
                    bas_mvt();
                }

            }
            if (input.IsMenuRight(ControllingPlayer))
            {
                // Right: step the column right with wrap-around, then scan the row cyclically from
                // it, moving up a row when all are dummies. Example: on row 1 holding only bonus
                // 4, at column 0, Right gives column 1, cells 5, 6 and 7 are dummies, the scan
                // wraps to cell 4 and the cursor stays at column 0.
                droite_mvt();
                bool otherLigne = false;
                while (otherLigne == false)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int i2 = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + i2] is MenuEntryDummy))
                        {
                            colonne = i2;
                            otherLigne = true;
                            break;
                        }
                    }
                    if (otherLigne == true) { break; }
                    bas_mvt();
                }

            }

            // Move to the next element to the top when DpadUp/left on the left stick
            //  is pressed.
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Up: bas_mvt lowers ligne, clamped at 0, then the cyclic scan finds a real entry
                // in that row, keeping the column when it can; an all-dummy row sends the cursor
                // up once more.
                bas_mvt();
                bool otherLigne = false;
                while (otherLigne == false)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int i2 = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + i2] is MenuEntryDummy))
                        {
                            colonne = i2;
                            otherLigne = true;
                            break;
                        }
                    }
                    if (otherLigne == true) { break; }
                    bas_mvt();
                }
            }
            if (input.IsMenuDown(ControllingPlayer))
            {
                // Down: haut_mvt raises ligne, clamped at the last row, then the same cyclic scan
                // runs. Example: from column 3 of row 0 with row 1 empty, row 1 yields nothing,
                // the cursor drops to row 2, cell 11 is a dummy and the scan wraps to Back in
                // column 0.
                haut_mvt();
                bool otherLigne = false;
                while (otherLigne == false)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int i2 = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + i2] is MenuEntryDummy))
                        {
                            colonne = i2;
                            otherLigne = true;
                            break;
                        }
                    }
                    if (otherLigne == true) { break; }
                    haut_mvt();
                }
            }

            // Accept or cancel the menu? We pass in our ControllingPlayer, which may
            // either be null (to accept input from any player) or a specific index.
            // If we pass a null controlling player, the InputState helper returns to
            // us which player actually provided the input. We pass that through to
            // OnSelectEntry and OnCancel, so they can tell which player triggered them.         

            PlayerIndex playerIndex;

            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                // Selection goes to the entry under the cursor, found by its cell index.
                menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
            }

            // B and Back both cancel the screen.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        private void droite_mvt()
        {
            colonne++;
            // The modulo wraps the last column back to 0.
            colonne %= NombreDeColonne;
        }

        private void gauche_mvt()
        {
            colonne--;
            // Column 0 wraps to the last column.
            if (colonne < 0) { colonne = NombreDeColonne - 1; }
        }
        private void haut_mvt()
        {
            // Clamps at the last row instead of wrapping.
            ligne++;
            if (ligne >= NombreDeLigne) { ligne = NombreDeLigne - 1; }
        }

        private void bas_mvt()
        {
            // Clamps at row 0 instead of wrapping.
            ligne--;
            if (ligne < 0) { ligne = 0; }
        }

        /// <summary>
        /// Affichage de l'écran
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            SpriteBatch spriteBatch = GameScreen.ScreenManager.SpriteBatch;
            SpriteFont font = GameScreen.ScreenManager.Font;

            Vector2 menuTitlePosition = new Vector2(0, 20);

            // Draws at full-HD coordinates into the shared render target; the second pass below
            // copies it to the screen.
            GameScreen.ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            GameScreen.ScreenManager.GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, GameParameters.WidthFullHD, GameParameters.HeightFullHD), Color.White);
            {
                for (int i = 0; i < menuEntries.Count; i++)
                {
                    // Only the entry whose index equals the cursor cell is drawn as selected, and
                    // only then are the Select and Move hints drawn, so they appear once per frame
                    // and are absent when the cursor rests on a dummy.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        if (menuEntries[i] is bonusMenu)
                        {
                            //faire un encadré pour le FullHD en fonction de la longueur de la chaine
                            String chaine = menuEntries[i].Text;
                            Vector2 vectCadre = font.MeasureString(chaine);
                            // Centres the caption under the card: the X offset is (card width +
                            // scale - text width) / 2, and Y sits a 16:9 card height plus scale
                            // below the card's top. The black rectangle behind it has exactly the
                            // measured text size.
                            menuTitlePosition.X = menuEntries[i].Position.X + (bonusMenu.WidthFullHD + bonusMenu.scale - vectCadre.X) / 2.0f;
                            menuTitlePosition.Y = menuEntries[i].Position.Y + (bonusMenu.WidthFullHD * 9 / 16) + bonusMenu.scale;

                            spriteBatch.Draw(BordureBlack, new Rectangle((int)menuTitlePosition.X, (int)menuTitlePosition.Y, (int)vectCadre.X, (int)vectCadre.Y), Color.White);
                            spriteBatch.DrawString(font, chaine, menuTitlePosition, Color.White);

                        }
                            // For the selected card, the card is drawn after its caption and with
                            // the highlight flag set.
                            menuEntries[i].Draw(this, menuEntries[i].Position, true, gameTime);
                        // Vertical gap in pixels between the two hint boxes.
                        int ecart = 45;

                        msgBoxDarkenInfos.Message = "Select";
                        msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                        msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y ;
                        msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

                        msgBoxDarkenInfos.Message = "Move";
                        msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecart;
                        msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.DBoutton, fontMsgDarken, blankTexture);
                    }
                    else
                    {
                        // Unselected entries, dummies included, draw with the highlight flag off;
                        // bonus cards then get the same caption as the selected one.
                        menuEntries[i].Draw(this, menuEntries[i].Position, false, gameTime);
                        if (menuEntries[i] is bonusMenu)
                        {
                            String chaine = menuEntries[i].Text;


                            Vector2 vectCadre = font.MeasureString(chaine);
                            menuTitlePosition.X = menuEntries[i].Position.X + (bonusMenu.WidthFullHD + bonusMenu.scale - vectCadre.X) / 2.0f;
                            menuTitlePosition.Y = menuEntries[i].Position.Y + (bonusMenu.WidthFullHD * 9 / 16) + bonusMenu.scale;

                            spriteBatch.Draw(BordureBlack, new Rectangle((int)menuTitlePosition.X, (int)menuTitlePosition.Y, (int)vectCadre.X, (int)vectCadre.Y), Color.White);
                            spriteBatch.DrawString(font, chaine, menuTitlePosition, Color.White);

                        }
                    }
                }
            }


            spriteBatch.End();

            GameScreen.ScreenManager.GraphicsDevice.SetRenderTarget(null);
            GameScreen.ScreenManager.GraphicsDevice.Clear(Color.White);
            // Applies the effect's first pass, then draws the full-HD target into mainRenderRegion
            // with opaque blending.
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
        }

    }

    /// <summary>
    /// Result screen with a single Main entry whose selection runs the overridden OnCancel below.
    /// </summary>
    class WinningScreen : MenuScreen
    {
        Etape etape;
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;

        public WinningScreen(Etape etapeVar)
            : base("Result")
        {
            etape = etapeVar;
            Vector2 SelectPoint = new Vector2(100.0f, 150.0f);
            MenuEntry backMenuEntry = new MenuEntry("Main", SelectPoint);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //messageBox with text
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
        }

        public override void LoadContent()
        {
            ContentManager content = GameScreen.ScreenManager.Game.Content;
            fontMsgDarken = GameScreen.ScreenManager.FontNiv(TypeFont.Mono, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // The network session is left first when the game type is network; then the stage
            // switches back to the main screen.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network) {
                NetworkSessionComponent.LeaveSessionWithoutMsg();
            }
            etape.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);
        }
        /// <summary>
        /// Affichage de l'écran
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = GameScreen.ScreenManager.SpriteBatch;

            GameScreen.ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            GameScreen.ScreenManager.GraphicsDevice.Clear(Color.White);

            String chaine;
            Vector2 posMsg = new Vector2(0.0f);

            // Dark is tested first, so if both teams had equipeGagne set the dark message wins;
            // the wording then depends on whether the winning team is the one EquipeHumain
            // returns.
            if (etape.jeu.equipeDark.equipeGagne == true)
            {
                if(etape.jeu.EquipeHumain() == etape.jeu.equipeDark){
                    chaine = "The dark win, darkness is almighty than the light";
                }
                else
                {
                    chaine = "The dark win, come with us to dominate the world";
                }
            }
            else if (etape.jeu.equipeLight.equipeGagne == true)
            {
                if (etape.jeu.EquipeHumain() == etape.jeu.equipeLight)
                {
                    chaine = "The light win, let the light still reign in your heart";
                }
                else
                {
                    chaine = "The light win, the light always win against evil";
                }
            }
            else//pas de gagnant
            {
                chaine = "No winner !";
            }
            // Centres the text horizontally, e.g. a 1920-pixel screen and an 800-pixel message
            // give X = 560, with Y fixed at 540.
            posMsg.X = (GameParameters.WidthFullHD - fontMsgDarken.MeasureString(chaine).X) / 2.0f;
            posMsg.Y = 540.0f;

            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, GameParameters.WidthFullHD, GameParameters.HeightFullHD), Color.White);

            msgBoxDarkenInfos.Message = chaine;
            msgBoxDarkenInfos.vectBoxPosition.X = posMsg.X;
            msgBoxDarkenInfos.vectBoxPosition.Y = posMsg.Y;
            msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

            spriteBatch.End();

            GameScreen.ScreenManager.GraphicsDevice.SetRenderTarget(null);
            GameScreen.ScreenManager.GraphicsDevice.Clear(Color.White);
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
        }
    }


    /// <summary>
    /// Message box whose text is chosen once, at construction, from the exception passed in.
    /// </summary>
    class NetworkErrorScreen : MessageBoxScreen
    {
        public NetworkErrorScreen(Exception exception)
            : base(GetErrorMessage(exception), false)
        { }

        /// <summary>
        /// Tests run from specific to general types, so an exception matching an earlier test never
        /// reaches the plain NetworkException branch. A join error other than the three listed
        /// leaves the switch and falls through to the unknown message, as does any unlisted
        /// exception type.
        /// </summary>
        static String GetErrorMessage(Exception exception)
        {
            if (exception is Microsoft.Xna.Framework.GamerServices.GamerPrivilegeException)
            {
                // A privilege error is reported as a trial-mode error when the game runs in trial
                // mode.
                if (Microsoft.Xna.Framework.GamerServices.Guide.IsTrialMode == true)
                {
                    return "Error Trial Mode";
                }
                else
                {
                    return "Error GamerPrivilege";
                }
            }
            else if (exception is Microsoft.Xna.Framework.Net.NetworkSessionJoinException)
            {
                switch (((Microsoft.Xna.Framework.Net.NetworkSessionJoinException)exception).JoinError)
                {
                    case Microsoft.Xna.Framework.Net.NetworkSessionJoinError.SessionFull:
                        return "Error Session Full";
                    case Microsoft.Xna.Framework.Net.NetworkSessionJoinError.SessionNotFound:
                        return "Error Session Not Found";
                    case Microsoft.Xna.Framework.Net.NetworkSessionJoinError.SessionNotJoinable:
                        return "Error Session Not Joinable";
                }
            }
            else if (exception is Microsoft.Xna.Framework.GamerServices.NetworkNotAvailableException)
            {
                return "Error Network Not Available";
            }
            else if (exception is Microsoft.Xna.Framework.GamerServices.NetworkException)
            {
                return "Error Network";
            }
            return "Error Unknown";
        }
    }
}
