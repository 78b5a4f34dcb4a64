/*
 * Shows the player's card library as pages of fifteen cards on a five-by-five grid of menu
 * entries, and lets the player send cards to one of two decks. The constructor and each page
 * handler fill rows 0 to 2 with the current page's cards, padding empty cells with MenuEntryDummy.
 * They put Deck 1, Deck 2, Objects, Spells and a dummy in row 3, and Back, First, Last, Previous
 * and Next in row 4. HandleInput moves a static (ligne, colonne) cursor over that grid, skipping
 * dummies, and sends trigger and face buttons either to the card under the cursor or to the
 * selected menu entry. X and Y on a card run cardToDeckSelected or cardToDeck2Selected, which
 * check level, duplicates, theme and object count before passing a copy to a lazily built
 * DeckConstructionScreen2 held in a static field. Draw lays everything out in fixed 1920 by 1080
 * coordinates on PlatformerGame.mainRenderTarget, then draws that target into the game's output
 * region.
 */
using System;
using XELibrary;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace DarkAndLight
{
    /// <summary>
    /// The constructor and each page handler add 25 entries, addressed everywhere as ligne *
    /// NombreDeColonne + colonne. HandleInput and Draw both rely on this layout, so inserting or
    /// removing an entry in any one of the five building blocks shifts every later cell and breaks
    /// navigation and the cursor highlight.
    /// </summary>
    class DeckConstructionScreen : MenuScreen
    {
        #region pages

        /// <summary>
        /// Grid width in cells. Card rows hold 5 cards each, and with three card rows a page shows
        /// 15 cards, which is the 15.0 divisor used for NbrEcran.
        /// </summary>
        const int NombreDeColonne = 5;
        /// <summary>
        /// Grid height in cells. The last two rows are kept for the two rows of buttons, which is
        /// why every card loop stops at NombreDeLigne - 2, so only rows 0 to 2 hold cards.
        /// </summary>
        const int NombreDeLigne = 5;
        /// <summary>
        /// Vertical gap in pixels added after each card height. The button rows at 3 and 4 steps
        /// use the same step, so they line up directly under the card rows.
        /// </summary>
        const int ecartCarteDeck = 60;

        /// <summary>
        /// Gives access to etape.jeu.gameData, which holds the library list and both human decks,
        /// and to the screen manager used to push the sub-screens.
        /// </summary>
        Etape etape;

        /// <summary>
        /// Deck 1 screen, static so cardToDeckSelected and switchMenuEntrySelected share one
        /// instance. Whichever of the two runs first builds it and sets
        /// bCreationDeckConstructionScreen2.
        /// </summary>
        public static DeckConstructionScreen2 deckScreen;
        /// <summary>
        /// Deck 2 screen, built on first need by switchMenuEntrySelected2 or cardToDeck2Selected
        /// and shared by both through this static field.
        /// </summary>
        public static DeckConstructionScreen2 deckScreen2; 
        /// <summary>
        /// Objects and Spells screens, built the first time their buttons are selected and reused
        /// afterwards while their static flags stay true.
        /// </summary>
        DeckConstructionScreen3 deckObjetScreen;
        DeckConstructionScreen3 deckSortilegeScreen;

        MenuEntry backMenuEntry;
        MenuEntry previousMenuEntry;
        MenuEntry nextMenuEntry;
        MenuEntry endMenuEntry;
        MenuEntry firstMenuEntry;
        MenuEntry switchMenuEntry;
        MenuEntry switchMenuEntry2;
        MenuEntry ObjetMenuEntry;
        MenuEntry SortilegeMenuEntry;

        /// <summary>
        /// Cursor cell, static so it is shared by all instances and kept across frames. The page
        /// handlers reset it to (0, 0), but the constructor leaves it where it was.
        /// </summary>
        static int colonne = 0;
        static int ligne = 0;

        /// <summary>
        /// Each flag records that its sub-screen has been built. The lazy builders in the event
        /// handlers test and set them, and the constructor clears all four.
        /// </summary>
        public static bool bCreationDeckConstructionScreen2=false;
        public static bool bCreationDeckConstructionScreen2b = false;
        public static bool bCreationObjectEcran = false;
        public static bool bCreationSortilegeEcran = false;
        

        /// <summary>
        /// Current page, 1-based. The page handlers keep it between 1 and NbrEcran, and the
        /// constructor resets it to 1.
        /// </summary>
        static int pageEcran=1;
        static int NbrEcran;
        static Vector2 infosPosition = new Vector2();
        Vector2 tailleEcran = new Vector2();

        /// <summary>
        /// One message box reused for the four control hints drawn under a selected card. Draw
        /// changes its Message and position before each of its Draw calls.
        /// </summary>
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;
        /// <summary>
        /// Left margin that centres the five card columns on the 1920-pixel width. Both button rows
        /// also start at this X.
        /// </summary>
        int decalageHoriz;
        /// <summary>
        /// Horizontal gap in pixels between card columns. There are four gaps for five columns in
        /// the centring formula.
        /// </summary>
        static int espacementHoriz = 20;
        Vector2 tailleCarte = new Vector2();

        static DeckConstructionScreen()
        {
            // positionnement des informations de niveau
            infosPosition.X = 30;
            infosPosition.Y = 1000;
        }

        /// <summary>
        /// Builds page 1 of the library, wires every library card's selection events to this
        /// screen, then adds the two button rows, giving 25 entries.
        /// </summary>
        public DeckConstructionScreen(Etape etapeVar)
            : base("Deck construction")
        {
            // Kept for the lifetime of the screen; every handler reads the library and decks
            // through it rather than through a copy.
            etape = etapeVar;
            // A new game builds a new screen: its deck, object and spell screens are made anew.
            bCreationDeckConstructionScreen2 = bCreationDeckConstructionScreen2b = false;
            bCreationObjectEcran = bCreationSortilegeEcran = false;

            // Card size at full HD. It sets both the column step (width plus espacementHoriz) and
            // the row step (height plus ecartCarteDeck).
            tailleCarte.X = CardG.WidthFullHD;
            tailleCarte.Y = CardG.HeightFullHD;
            tailleEcran.X = 1920;
            tailleEcran.Y = 1080;

            msgBoxDarkenInfos = new MessageBoxDarkenInfos("",0,0);

            // Page count is the card count divided by 15, rounded up. For 32 cards, 32 / 15.0 =
            // 2.133, Floor gives 2, and the nonzero difference adds one, so there are 3 pages. For
            // exactly 30 cards it stays 2.
            double nbrEcran = (etape.jeu.gameData.cartesSansAD.Count / 15.0);
            NbrEcran = (int)(System.Math.Floor(nbrEcran));
            if (NbrEcran - nbrEcran != 0) NbrEcran += 1;


            // Every library card's carte_g is wired once here. Selected opens the card viewer,
            // SelectedX tries deck 1 and SelectedY tries deck 2. HandleInput raises them through
            // RT, X and Y.
            for (int i = 0; i < etape.jeu.gameData.cartesSansAD.Count; i++)
            {
                etape.jeu.gameData.cartesSansAD[i].carte_g.Selected += new EventHandler<PlayerIndexEventArgs>(cardMenuEntrySelected);
                etape.jeu.gameData.cartesSansAD[i].carte_g.SelectedX += new EventHandler<PlayerIndexEventArgs>(cardToDeckSelected);
                etape.jeu.gameData.cartesSansAD[i].carte_g.SelectedY += new EventHandler<PlayerIndexEventArgs>(cardToDeck2Selected);
            }

            // Total grid width is 5 card widths plus 4 gaps of 20, and half the leftover width
            // becomes the margin. For example, a 300-pixel card gives (1920 - 1580) / 2 = 170.
            decalageHoriz = (int)(tailleEcran.X - (tailleCarte.X * NombreDeColonne + espacementHoriz * (NombreDeColonne - 1))) / 2;

            // The first page is laid out here directly, so the page offset term in index below is
            // zero and index equals i * NombreDeColonne + j.
            pageEcran = 1;
            for (int i = 0; i < NombreDeLigne - 2; i++)
            {
                for (int j = 0; j < NombreDeColonne; j++)
                {
                    // The page offset is (pageEcran - 1) * 15 cards. Cells past the end of the
                    // library become dummies so the grid always holds 15 card cells.
                    int index = i * NombreDeColonne + j + ((pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 2));
                    if (index < etape.jeu.gameData.cartesSansAD.Count)
                    {
                        // Positions are written onto the library card's own carte_g, so they stay
                        // on that object until a page handler lays the same card out again.
                        etape.jeu.gameData.cartesSansAD[i * NombreDeColonne + j].carte_g.Position.X = j * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        etape.jeu.gameData.cartesSansAD[i * NombreDeColonne + j].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(etape.jeu.gameData.cartesSansAD[i * NombreDeColonne + j].carte_g);
                    }
                    else
                    {
                        // Empty cells still take a slot, so the button rows always start at index
                        // 15 and 20 whatever the card count.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                    }
                }
            }

            // Create our menu entries.
            Vector2 vect = new Vector2(GameParameters.menuEnBasPosition.X,GameParameters.menuEnBasPosition.Y);
            // Both coordinates taken from menuEnBasPosition are replaced at once. Button row 3
            // starts at the left margin, exactly three card steps below the top offset EcartV.
            vect.X = decalageHoriz;
            vect.Y = 3 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            switchMenuEntry = new MenuEntry("Deck 1",vect);
            switchMenuEntry.Selected += switchMenuEntrySelected;
            MenuEntries.Add(switchMenuEntry);
            // Buttons in a row are spaced a fixed 160 pixels apart, independent of card size.
            vect.X = vect.X + 160;
            switchMenuEntry2 = new MenuEntry("Deck 2", vect);
            switchMenuEntry2.Selected += switchMenuEntrySelected2;
            MenuEntries.Add(switchMenuEntry2);
            vect.X = vect.X + 160;
            ObjetMenuEntry = new MenuEntry("Objects", vect);
            ObjetMenuEntry.Selected += ObjetMenuEntrySelected;
            MenuEntries.Add(ObjetMenuEntry);
            vect.X = vect.X + 160;
            SortilegeMenuEntry = new MenuEntry("Spells", vect);
            SortilegeMenuEntry.Selected += SortilegeMenuEntrySelected;
            MenuEntries.Add(SortilegeMenuEntry);

            // This single dummy fills column 4 of row 3, so Back lands at index 20, the start of
            // row 4. Navigation skips it like any other dummy.
            for (int i = 0; i < 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
            }

            vect.X = decalageHoriz;
            // Row 4 sits one more card step lower, directly under the row 3 buttons.
            vect.Y = 4 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            backMenuEntry = new MenuEntry("Back",vect);
            // Back calls the same OnCancel as the B and Back buttons in HandleInput.
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            vect.X = vect.X + 160;
            firstMenuEntry = new MenuEntry("First", vect);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);
            vect.X = vect.X + 160;
            endMenuEntry = new MenuEntry("Last", vect);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);
            vect.X = vect.X + 160;
            previousMenuEntry = new MenuEntry("Previous", vect);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);
            vect.X = vect.X + 160;
            nextMenuEntry = new MenuEntry("Next",vect);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Loads the hint font and the blank texture used by msgBoxDarkenInfos. Draw only needs
        /// them once a card is under the cursor, so they must be loaded before the first such
        /// frame.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.Info, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }

        /// <summary>
        /// Handles four directional moves, page shoulders, card actions and cancel. Each move first
        /// shifts the cursor one cell, then searches until it rests on an entry that is not a
        /// MenuEntryDummy.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input null");

            // Move to the previous menu entry?
            if (input.IsMenuLeft(ControllingPlayer))
            {
                // Left wraps from column 0 to column 4. The scan then walks leftwards from there
                // to column 0 on the same row.
                gauche_mvt();
                // assure que la nouvelle entrée selectionnée n'est pas une entrée muette
                bool bOut=false;
                while (!bOut)
                {
                    // Example from Deck 1 in row 3 column 0: the wrap goes to column 4, which is
                    // the dummy, so the scan continues to column 3 and stops on Spells.
                    for (int i = colonne; i >= 0;i--)
                    {
                        if ( !(menuEntries[ligne*NombreDeColonne+i] is MenuEntryDummy))
                        {
                            colonne = i;
                            bOut = true;
                            break;
                        }
                    }
                    if (bOut) break;
                    // If every cell from colonne down to 0 is a dummy, the cursor moves one row up
                    // and the scan repeats with the same colonne.
                    bas_mvt();
                }

            }

            // Move to the next menu entry?
            if (input.IsMenuRight(ControllingPlayer))
            {
                // Right wraps from column 4 to column 0. The scan then checks all five columns
                // cyclically starting at the new one.
                droite_mvt();
                // assure que la nouvelle entrée selectionnée n'est pas une entrée muette
                bool bOut = false;
                while (!bOut)
                {
                    // The modulo keeps j within 0 to 4. From Spells at column 3, moving right
                    // lands on the dummy at column 4, and the scan wraps to column 0, which is
                    // Deck 1.
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int j = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + j] is MenuEntryDummy))
                        {
                            colonne = j;
                            bOut = true;
                            break;
                        }
                    }
                    if (bOut) break;
                    bas_mvt();
                }
            }

            // Move to the previous row?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // bas_mvt lowers ligne, and since row Y grows with ligne, that is the row above on
                // screen. If the whole row is dummies, it keeps climbing.
                bas_mvt();

                // assure que la nouvelle entrée selectionnée n'est pas une entrée muette
                bool bOut = false;
                while (!bOut)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int j = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + j] is MenuEntryDummy))
                        {
                            colonne = j;
                            bOut = true;
                            break;
                        }
                    }
                    // Example on a last page with two cards: going up from row 3 finds rows 2 and
                    // 1 all dummies and settles on row 0.
                    if (bOut) break;
                    bas_mvt();
                }
            }

            // Move to the next row?
            if (input.IsMenuDown(ControllingPlayer))
            {
                // haut_mvt raises ligne, which is the row below on screen. Empty card rows are
                // passed over one at a time until a row with a real entry is found.
                haut_mvt();

                // assure que la nouvelle entrée selectionnée n'est pas une entrée muette
                bool bOut = false;
                while (!bOut)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int j = i % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + j] is MenuEntryDummy))
                        {
                            colonne = j;
                            bOut = true;
                            break;
                        }
                    }
                    // Example on a last page with two cards: going down from row 0 passes the
                    // empty rows 1 and 2 and stops on Deck 1 in row 3.
                    if (bOut) break;
                    haut_mvt();
                }
            }

            PlayerIndex playerIndex;

            // si pages suivantes et précédentes
            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                // The shoulder buttons run the same handlers as the Next and Previous entries.
                // They rebuild the list and reset the cursor to (0, 0) before the selection checks
                // below read the current cell.
                nextDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
            // si pages suivantes et précédentes
            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {
                previousDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));
            }
            // Vérifie si des boutons ont été pressées sur une entrée spécifique 
            if ( menuEntries[ligne * NombreDeColonne + colonne] is CardG)
            {
                // visualise avec RT, ajoute au deck avec X ou Y
                if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                {
                    // On a card, RT raises Selected, which opens the viewer through
                    // cardMenuEntrySelected. X and Y raise SelectedX and SelectedY for deck 1 and
                    // deck 2, and A does nothing.
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                }
                else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX(playerIndex);
                }
                else if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY(playerIndex);
                }
            }
            else if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                // On a button, A raises its Selected event, which runs the handler attached when
                // the rows were built.
                menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
            }


            // B cancels the screen. This is checked after the other buttons, so a press that
            // reaches here runs alongside any action above.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }

            // The Back button cancels as well, like B and the Back entry.
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Gestion des flèches en rotation
        /// </summary>

        private void droite_mvt()
        {
            // Wraps past column 4 back to 0.
            colonne++;
            colonne %= NombreDeColonne;
        }

        private void gauche_mvt()
        {
            colonne--;
            // Wraps past column 0 back to 4.
            if (colonne < 0) colonne = NombreDeColonne-1;
        }

        /// <summary>
        /// Does not wrap: it stops at the last row (4), so a down search started on row 4 ends on
        /// row 4.
        /// </summary>
        private void haut_mvt()
        {
            ligne++;
            if (ligne >= NombreDeLigne) ligne = NombreDeLigne-1;

        }

        /// <summary>
        /// Does not wrap: it stops at row 0.
        /// </summary>
        private void bas_mvt()
        {
            ligne--;
            if (ligne < 0) ligne = 0;
        }

        #endregion

        #region rendering

        /// <summary>
        /// Draws the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Everything is first drawn in fixed 1920 by 1080 coordinates onto the shared main
            // render target, then scaled to the window in the second pass.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;
            
            string strPage;
            // Page label such as "2/3", built from pageEcran and the page count.
            strPage = pageEcran.ToString() + "/" + NbrEcran.ToString();
            Vector2 position2 = new Vector2(0, font.LineSpacing + 5);
            // The label is centred horizontally by subtracting its measured width from the
            // 1920-pixel width and halving, and sits one line below the top.
            position2.X = (1920 - font.MeasureString(strPage).X) / 2.0f;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

            // Draw the background.
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);

            // The label is blue under the Light theme and red otherwise.
            spriteBatch.DrawString(font, strPage, position2, PlatformerGame.jeu.Theme==ThemeDeJeu.Light ? Color.Blue : Color.Red);

            // The card under the cursor is held back in the loop and drawn after all others. With
            // Deferred sorting, later draws land on top, so a selected card that overlaps its
            // neighbours is not hidden.
            CardG carteOut = null;
            // Draw each menu entry in turn.
            for (int i = 0; i < menuEntries.Count; i++)
            {
                if (menuEntries[i] is CardG)
                {
                    // The cursor cell is computed the same way HandleInput does, so only the card
                    // under the cursor is held back.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        carteOut = (CardG)menuEntries[i];
                    }
                    else
                    {
                        ((CardG)menuEntries[i]).DrawInDeckConstruction(
                            this, menuEntries[i].Position, false, gameTime);
                    }
                }
                else
                {
                    // Non-card entries, dummies included, get their highlight flag from the cursor
                    // cell.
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
            if (carteOut != null)
            {
                // The highlighted card is drawn last, and the four hints are drawn only when a
                // card, not a button, is under the cursor.
                carteOut.DrawInDeckConstruction(this, carteOut.Position, true, gameTime);
                int interligne = 55;

                // Hints are laid out in two rows 55 pixels apart. The left column is at
                // infosPosition.X and the right column at 3.5 times that X, each with its button
                // icon.
                msgBoxDarkenInfos.Message = "To deck 1";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                msgBoxDarkenInfos.Message = "View";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X*3.5f;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.RTBoutton, fontMsgDarken, blankTexture);

                msgBoxDarkenInfos.Message = "To deck 2";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + interligne;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.YBoutton, fontMsgDarken, blankTexture);

                // The shoulder hint uses EBoutton for its icon, with the text LB/RB naming the
                // page buttons.
                msgBoxDarkenInfos.Message = "LB/RB";
                msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X * 3.5f;
                msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + interligne;
                msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.EBoutton, fontMsgDarken, blankTexture);

            }

            spriteBatch.End();

            // Sets the main render target to null now that we're done with it
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            // The render target is unset first because a target still bound for drawing cannot be
            // used as a texture. The back buffer is then cleared before the scaled copy is drawn
            // into mainRenderRegion.
            ScreenManager.GraphicsDevice.Clear(Color.White);
            // Applies the effect
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            // Starts a new sprite batch
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

            // Draws the main render target
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);

            // Ends and closes the sprite batch
            spriteBatch.End();
        }
        #endregion // rendering

        #region evenements

        /// <summary>
        /// The deck screen is built on the first use in this game only and reused afterwards. The
        /// static flag and field let cardToDeckSelected add to the same instance.
        /// </summary>
        void switchMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!bCreationDeckConstructionScreen2)
            {
                bCreationDeckConstructionScreen2 = true;
                deckScreen = new DeckConstructionScreen2(etape, true);
            }
            // The screen is pushed for humanPlayerIndex1 whichever controller made the selection.
            // The event arguments are not read.
            etape.jeu.jeu_G.screenManager.AddScreen(deckScreen, GameParameters.humanPlayerIndex1);
        }

        /// <summary>
        /// Deck 2 counterpart of switchMenuEntrySelected. It builds DeckConstructionScreen2 with
        /// false once per game and pushes that same instance on every call.
        /// </summary>
        void switchMenuEntrySelected2(object sender, PlayerIndexEventArgs e)
        {
            if (!bCreationDeckConstructionScreen2b)
            {
                bCreationDeckConstructionScreen2b = true;
                deckScreen2 = new DeckConstructionScreen2(etape,false);
            }
            etape.jeu.jeu_G.screenManager.AddScreen(deckScreen2, GameParameters.humanPlayerIndex1);
        }

        /// <summary>
        /// Builds the Objects screen (DeckConstructionScreen3 with true) on first use, then pushes
        /// it on every call.
        /// </summary>
        void ObjetMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!bCreationObjectEcran)
            {
                bCreationObjectEcran = true;
                deckObjetScreen = new DeckConstructionScreen3(etape,true);
            }
            etape.jeu.jeu_G.screenManager.AddScreen(deckObjetScreen, GameParameters.humanPlayerIndex1);
        }
        /// <summary>
        /// Builds the Spells screen (DeckConstructionScreen3 with false) on first use, then pushes
        /// it on every call.
        /// </summary>
        void SortilegeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (!bCreationSortilegeEcran)
            {
                bCreationSortilegeEcran = true;
                deckSortilegeScreen = new DeckConstructionScreen3(etape,false);
            }
            etape.jeu.jeu_G.screenManager.AddScreen(deckSortilegeScreen, GameParameters.humanPlayerIndex1);
        }


        /// <summary>
        /// Goes back one page, stopping at page 1, then rebuilds all 25 entries for that page and
        /// puts the cursor at (0, 0).
        /// </summary>
        void previousDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran--;
            if (pageEcran < 1) pageEcran = 1;
            // Cell (0, 0) holds the page's first card, at index (pageEcran - 1) * 15. That index
            // is below the count whenever the library is not empty and the page is within
            // NbrEcran.
            DeckConstructionScreen.colonne = 0;
            DeckConstructionScreen.ligne = 0;

            // The whole list is rebuilt instead of swapping only the card cells, so the button
            // entries are new MenuEntry objects after each page change.
            menuEntries.Clear();
            for (int i = 0; i < NombreDeLigne - 2; i++)
            {
                for (int j = 0; j < NombreDeColonne; j++)
                {
                    // Example with 32 cards on page 3: the offset is 30, row 0 holds cards 30 and
                    // 31, and index 32 onwards gives 13 dummies.
                    int index = i * NombreDeColonne + j + ((pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 2));
                    if (index < etape.jeu.gameData.cartesSansAD.Count)
                    {
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.X = j * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(etape.jeu.gameData.cartesSansAD[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                    }
                }
            }



            // Create our menu entries.
            Vector2 vect = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vect.X = decalageHoriz;
            vect.Y = 3 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            // The button rows are rebuilt exactly as in the constructor, so indices 15 to 24 keep
            // the same meaning on every page.
            switchMenuEntry = new MenuEntry("Deck 1", vect);
            switchMenuEntry.Selected += switchMenuEntrySelected;
            MenuEntries.Add(switchMenuEntry);
            vect.X = vect.X + 160;
            switchMenuEntry2 = new MenuEntry("Deck 2", vect);
            switchMenuEntry2.Selected += switchMenuEntrySelected2;
            MenuEntries.Add(switchMenuEntry2);
            vect.X = vect.X + 160;
            ObjetMenuEntry = new MenuEntry("Objects", vect);
            ObjetMenuEntry.Selected += ObjetMenuEntrySelected;
            MenuEntries.Add(ObjetMenuEntry);
            vect.X = vect.X + 160;
            SortilegeMenuEntry = new MenuEntry("Spells", vect);
            SortilegeMenuEntry.Selected += SortilegeMenuEntrySelected;
            MenuEntries.Add(SortilegeMenuEntry);
            for (int i = 0; i < 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
            }


            vect.X = decalageHoriz;
            vect.Y = 4 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            backMenuEntry = new MenuEntry("Back", vect);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            vect.X = vect.X + 160;
            firstMenuEntry = new MenuEntry("First", vect);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);
            vect.X = vect.X + 160;
            endMenuEntry = new MenuEntry("Last", vect);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);
            vect.X = vect.X + 160;
            previousMenuEntry = new MenuEntry("Previous", vect);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);
            vect.X = vect.X + 160;
            nextMenuEntry = new MenuEntry("Next", vect);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Goes forward one page, stopping at NbrEcran, then rebuilds the grid like
        /// previousDeckMenuEntrySelected.
        /// </summary>
        void nextDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran++;
            // Example with 3 pages: on page 3, Next or the right shoulder sets pageEcran to 4,
            // which this clamps back to 3.
            if (pageEcran > NbrEcran) pageEcran = NbrEcran;
            DeckConstructionScreen.colonne = 0;
            DeckConstructionScreen.ligne = 0;

            menuEntries.Clear();
            for(int i=0;i<NombreDeLigne - 2;i++)
            {
                for (int j = 0; j < NombreDeColonne; j++)
                {
                    int index = i * NombreDeColonne + j + ((pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 2));
                    if (index < etape.jeu.gameData.cartesSansAD.Count)
                    {
                        // Only the cards of the new page get positions written, and cards of other
                        // pages keep whatever positions they last had.
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.X = j * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(etape.jeu.gameData.cartesSansAD[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                    }
                }
            }
  

 
           // Create our menu entries.
            Vector2 vect = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vect.X = decalageHoriz;
            vect.Y = 3 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            // Button handlers are attached to fresh entries here. The old entries dropped by Clear
            // keep their own handlers but are no longer in the list.
            switchMenuEntry = new MenuEntry("Deck 1", vect);
            switchMenuEntry.Selected += switchMenuEntrySelected;
            MenuEntries.Add(switchMenuEntry);
            vect.X = vect.X + 160;
            switchMenuEntry2 = new MenuEntry("Deck 2", vect);
            switchMenuEntry2.Selected += switchMenuEntrySelected2;
            MenuEntries.Add(switchMenuEntry2);
            vect.X = vect.X + 160;
            ObjetMenuEntry = new MenuEntry("Objects", vect);
            ObjetMenuEntry.Selected += ObjetMenuEntrySelected;
            MenuEntries.Add(ObjetMenuEntry);
            vect.X = vect.X + 160;
            SortilegeMenuEntry = new MenuEntry("Spells", vect);
            SortilegeMenuEntry.Selected += SortilegeMenuEntrySelected;
            MenuEntries.Add(SortilegeMenuEntry);
            for (int i = 0; i < 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
            }


            vect.X = decalageHoriz;
            vect.Y = 4 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            backMenuEntry = new MenuEntry("Back", vect);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            vect.X = vect.X + 160;
            firstMenuEntry = new MenuEntry("First", vect);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);
            vect.X = vect.X + 160;
            endMenuEntry = new MenuEntry("Last", vect);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);
            vect.X = vect.X + 160;
            previousMenuEntry = new MenuEntry("Previous", vect);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);
            vect.X = vect.X + 160;
            nextMenuEntry = new MenuEntry("Next", vect);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Jumps straight to the last page, NbrEcran, then rebuilds the grid and resets the cursor.
        /// </summary>
        void endDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran = NbrEcran;
            DeckConstructionScreen.colonne = 0;
            DeckConstructionScreen.ligne = 0;

            menuEntries.Clear();
            for (int i = 0; i < NombreDeLigne - 2; i++)
            {
                for (int j = 0; j < NombreDeColonne; j++)
                {
                    // On the last page the offset is (NbrEcran - 1) * 15. For 32 cards that is 30,
                    // so only cells 0 and 1 hold cards.
                    int index = i * NombreDeColonne + j + ((pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 2));
                    if (index < etape.jeu.gameData.cartesSansAD.Count)
                    {
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.X = j * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(etape.jeu.gameData.cartesSansAD[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                    }
                }
            }



            // Create our menu entries.
            Vector2 vect = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vect.X = decalageHoriz;
            vect.Y = 3 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            // Same button rows as every other page builder, keeping Deck 1 at index 15 and Back at
            // index 20.
            switchMenuEntry = new MenuEntry("Deck 1", vect);
            switchMenuEntry.Selected += switchMenuEntrySelected;
            MenuEntries.Add(switchMenuEntry);
            vect.X = vect.X + 160;
            switchMenuEntry2 = new MenuEntry("Deck 2", vect);
            switchMenuEntry2.Selected += switchMenuEntrySelected2;
            MenuEntries.Add(switchMenuEntry2);
            vect.X = vect.X + 160;
            ObjetMenuEntry = new MenuEntry("Objects", vect);
            ObjetMenuEntry.Selected += ObjetMenuEntrySelected;
            MenuEntries.Add(ObjetMenuEntry);
            vect.X = vect.X + 160;
            SortilegeMenuEntry = new MenuEntry("Spells", vect);
            SortilegeMenuEntry.Selected += SortilegeMenuEntrySelected;
            MenuEntries.Add(SortilegeMenuEntry);
            for (int i = 0; i < 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
            }


            vect.X = decalageHoriz;
            vect.Y = 4 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            backMenuEntry = new MenuEntry("Back", vect);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            vect.X = vect.X + 160;
            firstMenuEntry = new MenuEntry("First", vect);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);
            vect.X = vect.X + 160;
            endMenuEntry = new MenuEntry("Last", vect);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);
            vect.X = vect.X + 160;
            previousMenuEntry = new MenuEntry("Previous", vect);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);
            vect.X = vect.X + 160;
            nextMenuEntry = new MenuEntry("Next", vect);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);

        }

        /// <summary>
        /// Jumps to page 1, then rebuilds the grid and resets the cursor like the other page
        /// handlers.
        /// </summary>
        void firstDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            pageEcran=1;
            DeckConstructionScreen.colonne = 0;
            DeckConstructionScreen.ligne = 0;

            menuEntries.Clear();
            for (int i = 0; i < NombreDeLigne - 2; i++)
            {
                for (int j = 0; j < NombreDeColonne; j++)
                {
                    // With pageEcran at 1 the offset is zero, giving the same layout the
                    // constructor builds.
                    int index = i * NombreDeColonne + j + ((pageEcran - 1) * NombreDeColonne * (NombreDeLigne - 2));
                    if (index < etape.jeu.gameData.cartesSansAD.Count)
                    {
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.X = j * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        etape.jeu.gameData.cartesSansAD[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(etape.jeu.gameData.cartesSansAD[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                    }
                }
            } 

            // Create our menu entries.
            Vector2 vect = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vect.X = decalageHoriz;
            vect.Y = 3 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            // Same button rows as the other page builders, with the same handlers attached to new
            // entries.
            switchMenuEntry = new MenuEntry("Deck 1", vect);
            switchMenuEntry.Selected += switchMenuEntrySelected;
            MenuEntries.Add(switchMenuEntry);
            vect.X = vect.X + 160;
            switchMenuEntry2 = new MenuEntry("Deck 2", vect);
            switchMenuEntry2.Selected += switchMenuEntrySelected2;
            MenuEntries.Add(switchMenuEntry2);
            vect.X = vect.X + 160;
            ObjetMenuEntry = new MenuEntry("Objects", vect);
            ObjetMenuEntry.Selected += ObjetMenuEntrySelected;
            MenuEntries.Add(ObjetMenuEntry);
            vect.X = vect.X + 160;
            SortilegeMenuEntry = new MenuEntry("Spells", vect);
            SortilegeMenuEntry.Selected += SortilegeMenuEntrySelected;
            MenuEntries.Add(SortilegeMenuEntry);
            for (int i = 0; i < 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
            }


            vect.X = decalageHoriz;
            vect.Y = 4 * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            backMenuEntry = new MenuEntry("Back", vect);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            vect.X = vect.X + 160;
            firstMenuEntry = new MenuEntry("First", vect);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);
            vect.X = vect.X + 160;
            endMenuEntry = new MenuEntry("Last", vect);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);
            vect.X = vect.X + 160;
            previousMenuEntry = new MenuEntry("Previous", vect);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);
            vect.X = vect.X + 160;
            nextMenuEntry = new MenuEntry("Next", vect);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Evenement qui permet de visualiser une carte
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        public static void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Static so it can be attached without an instance. The sender must be a CardG, which
            // is the card shown in the new box screen.
            AfficheCarteBoxScreen afficheCarteBoxScreen = new AfficheCarteBoxScreen(((CardG)sender));
            GameScreen.ScreenManager.AddScreen(afficheCarteBoxScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Tries to put a copy of the selected library card into deck 1. It refuses, with a message
        /// box, on too low a spiritual level, on a card already in either deck, on the opposing
        /// theme, or on a full object quota. Otherwise it hands the copy to the deck 1 screen.
        /// </summary>
        public void cardToDeckSelected(object sender, PlayerIndexEventArgs e)
        {
            CardG c = (CardG)sender;
            int ns=0;
            // A Carte_Vivant gives its own NiveauSpirituel. Any other card is read as a Sort.
            if (c.carte is Carte_Vivant)
            {
                ns = ((Carte_Vivant)c.carte).NiveauSpirituel;
            }
            else
            {
                ns = ((Sort)c.carte).NiveauSpirituel;
            }
            // The card is allowed if its level is at most the highest level reached. Once that
            // highest level equals maxNiveauCompagne, every card passes whatever its level.
            if (ns <= PlatformerGame.jeu.jSerialized.NiveauAtteintMax || PlatformerGame.jeu.jSerialized.NiveauAtteintMax == PlatformerGame.jeu.gameParameters.maxNiveauCompagne)
            {
                // Presence is tested by Nom in both decks, so a card name can be in at most one of
                // the two decks. Deck 1 is checked first, so its message wins if both would match.
                if (!Utilities.estPresentDansListe(c.carte.Nom, etape.jeu.gameData.deckHumain))
                {
                    if (!Utilities.estPresentDansListe(c.carte.Nom, etape.jeu.gameData.deckHumain2))
                    {
                        // A dark card is refused under the Light theme, and a light card under the
                        // Dark theme.
                        if ((c.carte.DoL == 0 && PlatformerGame.jeu.Theme == ThemeDeJeu.Light) || (c.carte.DoL == 1 && PlatformerGame.jeu.Theme == ThemeDeJeu.Dark))
                        {
                            MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name+" is a "+(c.carte.DoL == 0 ? "dark creature" : "ligth creature"), false, "Ok", "");
                            GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                        }
                        else
                        {
                            //Si on ajoute 1 objet on vérifie le nombre
                            if (c.carte is Objet)
                            {
                                // Only cards of type Objet already in deck 1 are counted. Rules22
                                // receives the count after this addition, so with 6 objects
                                // present it is asked about 7.
                                int nbr=0;
                                foreach (Carte cr in etape.jeu.gameData.deckHumain)
                                {
                                    if (cr is Objet) nbr++;
                                }

                                if (!Rules.Rules22(nbr + 1))
                                {
                                    MessageBoxScreenExt m = new MessageBoxScreenExt("Already reaches 7 objects in deck #1", false, "Ok", "");
                                    GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                                    return;
                                }
                            }
                            // The deck gets a copy made by Carte.Copy, not the library card
                            // itself.
                            Carte crt = Carte.Copy(c.carte);
                            // The deck 1 screen must exist before its handlers are attached below,
                            // so it is built here if neither this method nor
                            // switchMenuEntrySelected has built it yet.
                            if (!bCreationDeckConstructionScreen2)
                            {
                                bCreationDeckConstructionScreen2 = true;
                                deckScreen = new DeckConstructionScreen2(etape, true);
                            }
                            // In the deck screen, selecting the copy opens its view and X runs
                            // cardToBiblioSelected.
                            crt.carte_g.Selected += deckScreen.cardMenuEntrySelected;
                            crt.carte_g.SelectedX += deckScreen.cardToBiblioSelected;
                           
                            // The deck 1 screen's own cardToDeckSelected performs the insertion.
                            // The confirmation box follows only on that path.
                            deckScreen.cardToDeckSelected(crt);
                            MessageBoxScreenExt m2 = new MessageBoxScreenExt(c.carte.Name + " >>> deck#1", false, "Ok", "");
                            GameScreen.ScreenManager.AddScreen(m2, ControllingPlayer);
                        }
                    }
                    else
                    {
                        MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name + " already in deck #2", false, "Ok", "");
                        GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                    }
                }
                else
                {
                    MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name + " already in deck #1", false, "Ok", "");
                    GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                }
            }
            else
            {
                MessageBoxScreenExt m = new MessageBoxScreenExt("Not enough spiritual level !", false, "Ok", "");
                GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
            }
        }

        /// <summary>
        /// Deck 2 counterpart of cardToDeckSelected, with the same checks in the same order except
        /// that deck 2 is tested for duplicates before deck 1.
        /// </summary>
        public void cardToDeck2Selected(object sender, PlayerIndexEventArgs e)
        {
            CardG c = (CardG)sender;
            int ns = 0;
            if (c.carte is Carte_Vivant)
            {
                ns = ((Carte_Vivant)c.carte).NiveauSpirituel;
            }
            else
            {
                ns = ((Sort)c.carte).NiveauSpirituel;
            }
            // Same level rule as for deck 1: a card passes if its level is at most the highest
            // reached, or once the campaign maximum has been reached.
            if (ns <= PlatformerGame.jeu.jSerialized.NiveauAtteintMax || PlatformerGame.jeu.jSerialized.NiveauAtteintMax == PlatformerGame.jeu.gameParameters.maxNiveauCompagne)
            {
                if (!Utilities.estPresentDansListe(c.carte.Nom, etape.jeu.gameData.deckHumain2))
                {
                    if (!Utilities.estPresentDansListe(c.carte.Nom, etape.jeu.gameData.deckHumain))
                    {
                        if ((c.carte.DoL == 0 && PlatformerGame.jeu.Theme == ThemeDeJeu.Light) || (c.carte.DoL == 1 && PlatformerGame.jeu.Theme == ThemeDeJeu.Dark))
                            {
                            MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name + " is a " + (c.carte.DoL == 0 ? "dark creature" : "ligth creature"), false, "Ok", "");
                            GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                        }
                        else
                        {
                            //Si on ajoute 1 objet on vérifie le nombre
                            if (c.carte is Objet)
                            {
                                int nbr = 0;
                                // Objects are counted in deck 2 only, so each deck has its own
                                // object quota.
                                foreach (Carte cr in etape.jeu.gameData.deckHumain2)
                                {
                                    if (cr is Objet) nbr++;
                                }

                                if (!Rules.Rules22(nbr + 1))
                                {
                                    MessageBoxScreenExt m = new MessageBoxScreenExt("Already reaches 7 objects in deck #2", false, "Ok", "");
                                    GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                                    return;
                                }
                            }
                            // As for deck 1, the copy, not the library card, gets the deck 2
                            // screen's handlers, and that screen is built first if it does not
                            // exist yet.
                            Carte crt = Carte.Copy(c.carte);
                            if (!bCreationDeckConstructionScreen2b)
                            {
                                bCreationDeckConstructionScreen2b = true;
                                deckScreen2 = new DeckConstructionScreen2(etape,false);
                            }
                            crt.carte_g.Selected += deckScreen2.cardMenuEntrySelected;
                            crt.carte_g.SelectedX += deckScreen2.cardToBiblioSelected;
                            // Insertion is delegated to the deck 2 screen, and the confirmation
                            // names deck#2.
                            deckScreen2.cardToDeckSelected(crt);
                            MessageBoxScreenExt m2 = new MessageBoxScreenExt(c.carte.Name + " >>> deck#2", false, "Ok", "");
                            GameScreen.ScreenManager.AddScreen(m2, ControllingPlayer);
                        }
                    }
                    else
                    {
                        MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name + " already in deck #1", false, "Ok", "");
                        GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                    }
                }
                else
                {
                    MessageBoxScreenExt m = new MessageBoxScreenExt(c.carte.Name + " already in deck #2", false, "Ok", "");
                    GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
                }
            }
            else
            {
                MessageBoxScreenExt m = new MessageBoxScreenExt("Not enough spiritual level !", false, "Ok", "");
                GameScreen.ScreenManager.AddScreen(m, ControllingPlayer);
            }
        }
        #endregion // evenements

    }
}
