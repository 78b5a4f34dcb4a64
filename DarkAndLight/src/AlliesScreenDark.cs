/*
 * Shows the dark team's demon cards as pages of 15 in a 5 by 3 grid, with a fixed bottom row of
 * five navigation entries, and lets the player view a card or put it on the field. The constructor
 * copies the game data's demon cards into LstDemons, counts the pages and lays out page 1. Each
 * page handler rebuilds menuEntries the same way: 15 card or dummy slots in row-major order, then
 * Return, First, Last, Previous and Next. HandleInput moves a static row and column cursor over
 * those 20 entries, skipping dummies, and dispatches RT, X, A, B and the shoulder buttons. Draw
 * renders into a shared render target that is then drawn to the screen, and the A and X card
 * handlers close the screen once placement succeeds.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using XELibrary;
using MyDataTypes;

namespace DarkAndLight
{
    class AlliesScreenDark : MenuScreen
    {
        /// <summary>
        /// The five bottom-row entries; every page change replaces them with new objects, so these
        /// fields point at the current page's row.
        /// </summary>
        MenuEntry backMenuEntry;
        MenuEntry previousMenuEntry;
        MenuEntry nextMenuEntry;
        MenuEntry endMenuEntry;
        MenuEntry firstMenuEntry;

        /// <summary>
        /// Five columns and four rows of cursor positions. Rows 0 to 2 hold cards and row 3 holds
        /// the five navigation entries, so an entry's index in menuEntries is ligne * 5 + colonne,
        /// from 0 to 19, and a page shows 5 * (4 - 1) = 15 cards.
        /// </summary>
        const int NombreDeColonne = 5;
        const int NombreDeLigne = 4;


        /// <summary>
        /// These fields are static, so the cursor and the page are shared by every instance and
        /// kept between openings. The constructor always lays out the first 15 cards and sets the
        /// page back to 1, but does not reset the cursor.
        /// </summary>
        private static int colonne = 0;
        /// <summary>
        /// Row 0 is the top card row, since card Y grows with the row index, and row 3 is the
        /// navigation row.
        /// </summary>
        private static int ligne = 0;
        /// <summary>
        /// One-based page number: page p shows LstDemons from index (p - 1) * 15.
        /// </summary>
        private static int pageEcran = 1;

        /// <summary>
        /// Gives access to jeu, which supplies the game data cards and the dark team used by the
        /// card handlers.
        /// </summary>
        Etape etape;

        /// <summary>
        /// Horizontal gap in pixels between card columns, used by every layout pass and by the left
        /// margin.
        /// </summary>
        static int espacementHoriz = 20;
        /// <summary>
        /// Vertical gap in pixels between card rows; it also places the navigation row below the
        /// third card row.
        /// </summary>
        const int ecartCarteDeck = 60;

        /// <summary>
        /// Static, so the first LoadContent creates one ContentManager and later instances reuse
        /// it.
        /// </summary>
        static ContentManager content;
        /// <summary>
        /// Passed to each button hint box in Draw.
        /// </summary>
        Texture2D blankTexture;

        /// <summary>
        /// A single info box reused for all three button hints; Draw rewrites its message and
        /// position before each draw call.
        /// </summary>
        MessageBoxDarkenInfos msgBoxDarkenInfos;

        /// <summary>
        /// Page count, the ceiling of the card count divided by 15, recomputed by each constructor;
        /// 0 when there are no cards.
        /// </summary>
        static int NbrEcran;
        /// <summary>
        /// Fixed 1920 by 1080 layout size used only to centre the grid, whatever the window size.
        /// </summary>
        Vector2 tailleEcran;
        /// <summary>
        /// Left margin that centres the five card columns within tailleEcran.
        /// </summary>
        int decalageHoriz;

        /// <summary>
        /// Card size in full-HD units taken from CardG, used for all card positions and for the
        /// navigation row's height.
        /// </summary>
        Vector2 tailleCarte;

        #region Initialization

        //Liste des cartes à afficher
        List<Demon> LstDemons;


        //Constructor.
        public AlliesScreenDark(Etape etapeVar)
            : base("Dark allies")
        {
            tailleEcran = new Vector2();
            tailleCarte = new Vector2();
            LstDemons = new List<Demon>();

            etape = etapeVar;
            pageEcran = 1;

            tailleCarte.X = CardG.WidthFullHD;
            tailleCarte.Y = CardG.HeightFullHD;

            tailleEcran.X = 1920;
            tailleEcran.Y = 1080;

            // On calcule le nombre d'écrans nécessaires
            double nbrEcranReel = etape.jeu.gameData.cartesDemons.Count / 15.0;
            // Ceiling done by flooring, then adding one when there is a remainder: 32 cards give
            // 2.13, floored to 2, then 3 pages; 30 cards give exactly 2; 0 cards give 0.
            NbrEcran = (int)Math.Floor(nbrEcranReel);
            if (NbrEcran - nbrEcranReel != 0.0) { NbrEcran++; }

            //On remplie la liste avec les cartes du joueur dark
            for (int i = 0; i < etape.jeu.gameData.cartesDemons.Count; i++)
            {
                // Each entry becomes a new Demon built from the game data card; the active flag
                // and the handlers below are set on these objects.
                LstDemons.Add(new Demon((Demon)etape.jeu.gameData.cartesDemons[i]));
            }

            for (int i = 0; i < LstDemons.Count; i++)
            {
                //Les cartes sont placées sur le terrain pendant la partie donc pas actives au deck building
                LstDemons[i].active = false;

                // Selected is attached under every theme; HandleInput reaches it through
                // OnSelectEntry when RT is pressed on a card.
                LstDemons[i].carte_g.Selected += new EventHandler<PlayerIndexEventArgs>(cardMenuEntrySelected);

                // The call and hide handlers are attached only under the Dark theme. Under any
                // other theme, A and X on a card have no summon handler from this screen.
                if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                {
                    LstDemons[i].carte_g.SelectedA += new EventHandler<PlayerIndexEventArgs>(cardMenuEntrySelectedA);
                    LstDemons[i].carte_g.SelectedX += new EventHandler<PlayerIndexEventArgs>(cardCallSelectedHide);
                }
            }


            //Tout d'abord on va placer toutes les cartes disponibles
            decalageHoriz = (int)((tailleEcran.X - tailleCarte.X * NombreDeColonne - espacementHoriz * (NombreDeColonne - 1))) / 2;

            // This first layout fills the page-1 grid from LstDemons[0..14]. Slots past the last
            // card get a MenuEntryDummy, as on the other pages.
            for (int j = 0; j < NombreDeLigne - 1; j++)
            {
                for (int i = 0; i < NombreDeColonne; i++)
                {
                    // j * 5 + i is the slot number, which on page 1 is also the card's index in
                    // LstDemons.
                    if (j * NombreDeColonne + i < LstDemons.Count)
                    {
                        // X steps by card width plus 20 from the left margin, which is (1920 - 5 *
                        // width - 80) / 2. With a width of 300, for example, the margin is 170 and
                        // the columns start at 170, 490, 810, 1130 and 1450. Y steps by height
                        // plus 60 below a top offset of twice EcartV.
                        LstDemons[j * NombreDeColonne + i].carte_g.Position.X = i * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        LstDemons[j * NombreDeColonne + i].carte_g.Position.Y = j * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
                        // Adding in row-major order keeps menuEntries[ligne * 5 + colonne] in
                        // HandleInput and Draw equal to the slot under the cursor.
                        MenuEntries.Add(LstDemons[j * NombreDeColonne + i].carte_g);
                    }
                    else
                    {
                        // Dummy fillers keep exactly 15 card slots, so the navigation row always
                        // starts at index 15; HandleInput steps over them.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            // The navigation row starts at the grid's left margin and sits where a fourth card row
            // would be.
            Vector2 menuEnBasPosition = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            menuEnBasPosition.X = decalageHoriz;
            //Maintenant on créé les menu "entries"
            //Ligne du bas
            menuEnBasPosition.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;

            //Premier : retour
            backMenuEntry = new MenuEntry("Return", menuEnBasPosition);
            // Return uses the same OnCancel as the B button.
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //Second : Premier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            // Each entry sits 160 pixels right of the one before, giving Return, First, Last,
            // Previous and Next as columns 0 to 4 of row 3.
            firstMenuEntry = new MenuEntry("First", menuEnBasPosition);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);

            //Troisième : Dernier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            endMenuEntry = new MenuEntry("Last", menuEnBasPosition);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);

            //Quatrième : précédent
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            previousMenuEntry = new MenuEntry("Previous", menuEnBasPosition);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);

            //Cinquième : Suivant
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            nextMenuEntry = new MenuEntry("Next", menuEnBasPosition);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);

            // Created empty; Draw fills in the message and position every frame.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
        }
        #endregion

        #region Load

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            // The static manager is created only once, rooted at "Content", while blankTexture is
            // loaded again by each instance through it.
            if (content == null)
                content = new ContentManager(ScreenManager.Game.Services, "Content");
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }
        #endregion


        #region Handle Input
        /// <summary>
        /// Responds to user input
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // we cancel the current menu screen if the user presses the back button

            if (input == null)
                throw new ArgumentNullException("input null");

            // Left moves one column left with wrap, then scans leftwards, without wrapping, for
            // the nearest non-dummy slot in the row. Cards fill a row from column 0, so any row
            // with a card succeeds. An empty row makes bas_mvt move up one row, wrapping from row
            // 0 to row 3, and the scan repeats from the same column. Row 3 is always five real
            // entries, so the loop ends.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();
                bool trouve = false;
                while (!trouve)
                {
                    for (int i = colonne; i >= 0; i--)
                    {
                        if (!(menuEntries[ligne * NombreDeColonne + i] is MenuEntryDummy))
                        {
                            colonne = i;
                            trouve = true;
                            break;
                        }
                    }
                    if (trouve)
                    {
                        break;
                    }
                    else
                    {
                        bas_mvt();
                    }
                }
            }

            // Right moves one column right with wrap, then scans from there, wrapping past column
            // 4 to 0, for a real slot. With 7 cards on a page, row 1 holds columns 0 and 1; from
            // column 1 the cursor tries 2, finds 2, 3 and 4 empty and lands on column 0. An
            // all-dummy row sends the cursor up a row.
            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();
                bool trouve = false;
                while (!trouve)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int icolonne = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + icolonne] is MenuEntryDummy))
                        {
                            colonne = icolonne;
                            trouve = true;
                            break;
                        }
                    }
                    if (trouve)
                    {
                        break;
                    }
                    else
                    {
                        bas_mvt();
                    }
                }
            }

            // Up decrements the row through bas_mvt, so row 0 wraps to the navigation row. It
            // keeps the column when that slot is real, otherwise takes the next real slot to its
            // right with wrap, and keeps moving up past empty rows.
            if (input.IsMenuUp(ControllingPlayer))
            {
                bas_mvt();
                bool trouve = false;
                while (!trouve)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int icolonne = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + icolonne] is MenuEntryDummy))
                        {
                            colonne = icolonne;
                            trouve = true;
                            break;
                        }
                    }
                    if (trouve)
                    {
                        break;
                    }
                    else
                    {
                        bas_mvt();
                    }
                }
            }

            // Down increments the row through haut_mvt and keeps moving down past empty rows,
            // wrapping from row 3 to row 0. With 7 cards, Down from row 1 column 1 passes the
            // empty row 2 and lands on row 3 column 1, the First entry.
            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();
                bool trouve = false;
                while (!trouve)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int icolonne = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + icolonne] is MenuEntryDummy))
                        {
                            colonne = icolonne;
                            trouve = true;
                            break;
                        }
                    }
                    if (trouve)
                    {
                        break;
                    }
                    else
                    {
                        haut_mvt();
                    }
                }
            }


            PlayerIndex playerIndex;

            // The shoulders change page directly. The page handlers rebuild menuEntries and reset
            // the cursor to 0,0, so the checks below already see the new page.
            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                nextDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {
                previousDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
            

            //RT du controller
            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
            {
                // On a card, RT calls OnSelectEntry, X calls OnSelectX and A calls OnSelectA. Only
                // one of the three fires per frame, in that order of priority.
                if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                {
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                }
                else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX(playerIndex);
                }
                else if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectA(playerIndex);
                }
            }
            else
            {
                // On a navigation entry or a dummy, only A acts, calling the entry's
                // OnSelectEntry, for example First or Next.
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                {
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                }
            }

            //B du controller
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                // B is checked after every other button and applies whatever slot the cursor is
                // on.
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// droite_mvt and gauche_mvt move the column by one with wrap in both directions, keeping
        /// it within 0 to 4.
        /// </summary>
        private void droite_mvt()
        {
            colonne++;
            colonne %= NombreDeColonne;
        }
        private void gauche_mvt()
        {
            colonne--;
            if (colonne < 0)
                colonne = NombreDeColonne - 1;
        }

        /// <summary>
        /// haut_mvt increments the row, moving down on screen, and bas_mvt decrements it, moving
        /// up; both wrap within 0 to 3.
        /// </summary>
        private void haut_mvt()
        {
            ligne++;
            ligne %= NombreDeLigne;
        }
        private void bas_mvt()
        {
            ligne--;
            if (ligne < 0)
                ligne = NombreDeLigne - 1;
        }
        #endregion


        #region Draw

        /// <summary>
        /// Draws the whole screen into PlatformerGame.mainRenderTarget in one batch, then copies
        /// that target to the back buffer in a second batch.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = GameScreen.ScreenManager.SpriteBatch;
            SpriteFont font = GameScreen.ScreenManager.Font;
            GraphicsDevice device = GameScreen.ScreenManager.GraphicsDevice;

            device.SetRenderTarget(PlatformerGame.mainRenderTarget);
            device.Clear(Color.White);


            // Page counter such as "2/3", centred horizontally on the 1920-pixel layout width at
            // height EcartV.
            string pageString = pageEcran.ToString() + "/" + NbrEcran.ToString();
            Vector2 position = new Vector2(0.0f, GameParameters.EcartV);
            position.X = (1920f - font.MeasureString(pageString).X) / 2;

            // Deferred sorting draws in call order, so later draws appear on top of earlier ones.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Draw the background rectangle to make the writing
            // easier to read.
            spriteBatch.Draw(
                PlatformerGame.WhiteTexture,
                new Rectangle(0, 0, (int)GameParameters.Screen.X, (int)GameParameters.Screen.Y),
                Color.White);

            // Draw the background rectangle to make the writing
            // easier to read.
            spriteBatch.Draw(
                PlatformerGame.BlackTexture,
                new Rectangle((int)GameParameters.EcartH, (int)GameParameters.EcartV / 2, (int)(GameParameters.Screen.X - 2 * GameParameters.EcartH), (int)(GameParameters.Screen.Y - GameParameters.EcartV)),
                Color.White);

            spriteBatch.DrawString(font, pageString, position, Color.White);

            // Holds the card under the cursor so that it can be drawn after every other entry,
            // over its neighbours, with the highlight flag set.
            CardG carteInfos = null;


            //On affiche les cartes
            for (int i = 0; i < menuEntries.Count; i++)
            {
                if (menuEntries[i] is CardG)
                {
                    // The cursor's slot is ligne * 5 + colonne, matching the row-major order in
                    // which the layout passes add entries.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        carteInfos = (CardG)menuEntries[i];
                    }
                    else
                    {
                        ((CardG)menuEntries[i]).DrawInDeckConstruction(this, menuEntries[i].Position, false, gameTime);
                    }
                }
                else
                {
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        menuEntries[i].Draw(this, menuEntries[i].Position, true, gameTime);
                    }
                    else
                    {
                        menuEntries[i].Draw(this, menuEntries[i].Position, false, gameTime);

                    }
                }
            }

            // Hint offsets: 55 pixels between the two rows of hints and 320 pixels between the two
            // columns.
            int taillebloc = 55;
            int taille2blocs = 320;

            // Hints appear only when the cursor is on a card: A "Call" and X "Hide" are stacked in
            // the left column, and RT "View" is on the second row of the right column, matching
            // the A, X and RT dispatch in HandleInput.
            if (carteInfos != null)
            {
                carteInfos.DrawInDeckConstruction(this, carteInfos.Position, true, gameTime);


                // The same box is drawn three times; its message and position are overwritten
                // before each call, and the first hint's X carries over to the second.
                msgBoxDarkenInfos.Message = "Call";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, font, blankTexture);

                msgBoxDarkenInfos.Message = "Hide";
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + taillebloc;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.XBoutton, font, blankTexture);

                msgBoxDarkenInfos.Message = "View";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X + taille2blocs;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + taillebloc;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.RTBoutton, font, blankTexture);
            }

            spriteBatch.End();

            // Switches to the back buffer, applies the first pass of effetNothing, and draws the
            // finished target into mainRenderRegion with opaque blending.
            device.SetRenderTarget(null);
            device.Clear(Color.White);

            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);

            spriteBatch.End();
        }
        #endregion




        #region Handle Deck

        //Gestion des menus avec le nombre de decks
        void previousDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Previous page, clamped at 1. Every page change resets the cursor to the top-left
            // slot and rebuilds all 20 entries. The card slots reuse each card's existing carte_g
            // at a new position, while the five navigation entries are new objects with freshly
            // attached handlers.
            pageEcran--;
            if (pageEcran < 1)
            {
                pageEcran = 1;
            }
            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            //On affiche les cartes
            int i, j;
            int numeroCarte;

            for (j = 0; j < (NombreDeLigne - 1); j++)
            {
                for (i = 0; i < NombreDeColonne; i++)
                {
                    // Row j, column i of page p maps to card j * 5 + i + (p - 1) * 15; on page 2,
                    // row 1 column 3 gives 5 + 3 + 15 = 23. Indices past the last card become
                    // dummies, padding the final page to 15 slots.
                    numeroCarte = j * NombreDeColonne + i + (pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 1);

                    if (numeroCarte < LstDemons.Count)
                    {
                        LstDemons[numeroCarte].carte_g.Position.X = i * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        LstDemons[numeroCarte].carte_g.Position.Y = j * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
                        MenuEntries.Add(LstDemons[numeroCarte].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            // The navigation row is built exactly as in the constructor, so Return through Next
            // stay at indices 15 to 19.
            Vector2 menuEnBasPosition = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            menuEnBasPosition.X = decalageHoriz;
            //Maintenant on créé les menu "entries"
            //Ligne du bas
            menuEnBasPosition.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;

            //Premier : retour
            backMenuEntry = new MenuEntry("Return", menuEnBasPosition);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //Second : Premier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            firstMenuEntry = new MenuEntry("First", menuEnBasPosition);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);

            //Troisième : Dernier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            endMenuEntry = new MenuEntry("Last", menuEnBasPosition);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);

            //Quatrième : précédent
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            previousMenuEntry = new MenuEntry("Previous", menuEnBasPosition);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);

            //Cinquième : Suivant
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            nextMenuEntry = new MenuEntry("Next", menuEnBasPosition);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);

        }


        /// <summary>
        /// Next page. On the last page the clamp keeps the page where it is, but the list is
        /// rebuilt anyway, which moves the cursor back to the top-left slot.
        /// </summary>
        void nextDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran++;
            // The page is clamped to NbrEcran. With no cards at all NbrEcran is 0, so the page
            // stays at 1.
            if (pageEcran > NbrEcran)
            {
                pageEcran = NbrEcran;
            }
            if (pageEcran < 1)
            {
                pageEcran = 1;
            }
            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            //On affiche les cartes
            int i, j;
            int numeroCarte;

            for (j = 0; j < (NombreDeLigne - 1); j++)
            {
                for (i = 0; i < NombreDeColonne; i++)
                {
                    numeroCarte = j * NombreDeColonne + i + (pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 1);

                    if (numeroCarte < LstDemons.Count)
                    {
                        LstDemons[numeroCarte].carte_g.Position.X = i * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        LstDemons[numeroCarte].carte_g.Position.Y = j * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
                        MenuEntries.Add(LstDemons[numeroCarte].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 menuEnBasPosition = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            menuEnBasPosition.X = decalageHoriz;
            //Maintenant on créé les menu "entries"
            //Ligne du bas
            menuEnBasPosition.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;

            //Premier : retour
            backMenuEntry = new MenuEntry("Return", menuEnBasPosition);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //Second : Premier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            firstMenuEntry = new MenuEntry("First", menuEnBasPosition);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);

            //Troisième : Dernier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            endMenuEntry = new MenuEntry("Last", menuEnBasPosition);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);

            //Quatrième : précédent
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            previousMenuEntry = new MenuEntry("Previous", menuEnBasPosition);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);

            //Cinquième : Suivant
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            nextMenuEntry = new MenuEntry("Next", menuEnBasPosition);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);

        }

        /// <summary>
        /// Jumps to the last page, NbrEcran, or to 1 when there are no cards, then rebuilds the
        /// same way as the other page handlers.
        /// </summary>
        void endDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran = NbrEcran;
            if (pageEcran < 1)
            {
                pageEcran = 1;
            }
            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            //On affiche les cartes
            int i, j;
            int numeroCarte;

            for (j = 0; j < (NombreDeLigne - 1); j++)
            {
                for (i = 0; i < NombreDeColonne; i++)
                {
                    // On the last page of 32 cards, page 3 starts at card 30, so only slots 0 and
                    // 1 hold cards and the other 13 are dummies.
                    numeroCarte = j * NombreDeColonne + i + (pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 1);

                    if (numeroCarte < LstDemons.Count)
                    {
                        LstDemons[numeroCarte].carte_g.Position.X = i * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        LstDemons[numeroCarte].carte_g.Position.Y = j * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
                        MenuEntries.Add(LstDemons[numeroCarte].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 menuEnBasPosition = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            menuEnBasPosition.X = decalageHoriz;
            //Maintenant on créé les menu "entries"
            //Ligne du bas
            menuEnBasPosition.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;

            //Premier : retour
            backMenuEntry = new MenuEntry("Return", menuEnBasPosition);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //Second : Premier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            firstMenuEntry = new MenuEntry("First", menuEnBasPosition);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);

            //Troisième : Dernier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            endMenuEntry = new MenuEntry("Last", menuEnBasPosition);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);

            //Quatrième : précédent
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            previousMenuEntry = new MenuEntry("Previous", menuEnBasPosition);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);

            //Cinquième : Suivant
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            nextMenuEntry = new MenuEntry("Next", menuEnBasPosition);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);

        }

        /// <summary>
        /// Returns to page 1 with the cursor at the top-left slot; the rebuild matches the
        /// constructor's first layout.
        /// </summary>
        void firstDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran = 1;
            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            //On affiche les cartes
            int i, j;
            int numeroCarte;

            for (j = 0; j < (NombreDeLigne - 1); j++)
            {
                for (i = 0; i < NombreDeColonne; i++)
                {
                    numeroCarte = j * NombreDeColonne + i + (pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 1);

                    if (numeroCarte < LstDemons.Count)
                    {
                        LstDemons[numeroCarte].carte_g.Position.X = i * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        LstDemons[numeroCarte].carte_g.Position.Y = j * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;
                        MenuEntries.Add(LstDemons[numeroCarte].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 menuEnBasPosition = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            menuEnBasPosition.X = decalageHoriz;
            //Maintenant on créé les menu "entries"
            //Ligne du bas
            menuEnBasPosition.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV * 2;

            //Premier : retour
            backMenuEntry = new MenuEntry("Return", menuEnBasPosition);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);

            //Second : Premier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            firstMenuEntry = new MenuEntry("First", menuEnBasPosition);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);

            //Troisième : Dernier deck
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            endMenuEntry = new MenuEntry("Last", menuEnBasPosition);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);

            //Quatrième : précédent
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            previousMenuEntry = new MenuEntry("Previous", menuEnBasPosition);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);

            //Cinquième : Suivant
            menuEnBasPosition.X = menuEnBasPosition.X + 160;
            nextMenuEntry = new MenuEntry("Next", menuEnBasPosition);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);

        }

        /// <summary>
        /// Attached to each card's Selected: pushes a view screen for the sending CardG, owned by
        /// the player who pressed.
        /// </summary>
        public void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            //Ouvre la fenêtre d'affichage de la carte
            AfficheCarteBoxScreen boxInfos = new AfficheCarteBoxScreen((CardG)sender);
            GameScreen.ScreenManager.AddScreen(boxInfos, e.PlayerIndex);
        }

        /// <summary>
        /// Attached to SelectedA under the Dark theme. Does nothing when the card's Demon is
        /// flagged active.
        /// </summary>
        public void cardMenuEntrySelectedA(object sender, PlayerIndexEventArgs e)
        {
            CardG carteJoueur = (CardG)sender;
            //On pose sur le terrain la carte
            if (!((Demon)carteJoueur.carte).active)
            {
                // The card is given to the dark team's active player. That player then places the
                // card found in allCards under this card's name, with false as the second
                // argument. The screen closes only when placement returns true; otherwise it stays
                // open.
                carteJoueur.carte.joueur = etape.jeu.equipeDark.JoueurActif();
                if (etape.jeu.equipeDark.JoueurActif().PoserSurTerrainCarteAngeDemon(PlatformerGame.jeu.gameData.allCards.isPresentCopy(carteJoueur.carte.Nom), false))
                {
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Attached to SelectedX under the Dark theme: the same steps as the A handler, but it
        /// passes true, matching the "Hide" hint that Draw shows for X.
        /// </summary>
        public void cardCallSelectedHide(object sender, PlayerIndexEventArgs e)
        {
            CardG carteJoueur = (CardG)sender;
            //On pose sur le terrain la carte
            if (!((Demon)carteJoueur.carte).active)
            {
                carteJoueur.carte.joueur = etape.jeu.equipeDark.JoueurActif();
                if (etape.jeu.equipeDark.JoueurActif().PoserSurTerrainCarteAngeDemon(PlatformerGame.jeu.gameData.allCards.isPresentCopy(carteJoueur.carte.Nom), true))
                {
                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Asks the dark team's active player to switch deck; this screen's entries are not
        /// rebuilt.
        /// </summary>
        private void SwitchMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Permet de changer de deck
            etape.jeu.equipeDark.JoueurActif().SwitchDeck();
        }

        #endregion
    }
}
