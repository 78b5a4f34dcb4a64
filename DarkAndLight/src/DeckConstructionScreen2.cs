/*
 * Shows one deck as pages of 15 cards on a 5 by 5 grid of menu entries, and lets a gamepad move a
 * cursor over it, view a card, send a card back to the collection, page through the deck and save
 * it to storage. The top three grid rows hold card slots padded with MenuEntryDummy placeholders,
 * the fourth holds Save (plus Activate for the second deck) and the fifth holds the paging
 * buttons, so the cursor's entry is found at index ligne * NombreDeColonne + colonne. HandleInput
 * moves the cursor while skipping placeholders, then raises the chosen entry's events. The paging
 * handlers, cardToBiblioSelected and cardToDeckSelected recompute the page count from humanDeck
 * and rebuild the whole entry list for pageDeck. Draw renders the page into a full-HD render
 * target, copies it to the screen, and steps back a page when the current one has no cards left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Xml.Serialization;
using MyDataTypes;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// The deck screen shows the cards of the player's deck page by page
    /// and lets the user view them, send them back to the collection
    /// and save the deck.
    /// </summary>
    class DeckConstructionScreen2 : MenuScreen
    {
        #region Constantes

        /// <summary>
        /// Horizontal step in pixels between successive buttons of the two lower rows; the fifth
        /// button of the bottom row sits 4 * 180 = 720 pixels right of the first.
        /// </summary>
        const int ecartMenu = 180;    
        /// <summary>
        /// Columns of the grid. Every rebuild gives each row exactly this many entries, which is
        /// what keeps the index ligne * NombreDeColonne + colonne pointing at the right entry.
        /// </summary>
        const int NombreDeColonne = 5;
        /// <summary>
        /// Rows of the grid: the top NombreDeLigne - 2 rows are card slots, so a page holds 5 * 3 =
        /// 15 cards, and the last two rows hold buttons.
        /// </summary>
        const int NombreDeLigne = 5;
        #endregion

        #region Fields

        /// <summary>
        /// Vertical gap in pixels below each grid row; row y, buttons included, starts at y * (card
        /// height + 60) + GameParameters.EcartV.
        /// </summary>
        const int ecartCarteDeck = 60;

        /// <summary>
        /// Source of the game data; only read in the constructor to pick which deck list is edited.
        /// </summary>
        Etape etape;
        /// <summary>
        /// Handles to the button entries; every rebuild replaces them with new objects and new
        /// handlers.
        /// </summary>
        MenuEntry previousMenuEntry;
        MenuEntry nextMenuEntry;
        MenuEntry endMenuEntry;
        MenuEntry firstMenuEntry;
        MenuEntry switchMenuEntry;
        MenuEntry activeMenuEntry;
        MenuEntry saveMenuEntry;
        /// <summary>
        /// The deck this screen shows and edits, taken from deckHumain or deckHumain2 of the game
        /// data; cards are removed from and added to this list.
        /// </summary>
        List<Carte> humanDeck;
        /// <summary>
        /// True only from a card being sent back until the end of the next Draw, which passes it to
        /// each card's DrawInDeckConstructionExt and then clears it.
        /// </summary>
        bool bReinitialisation = false;

        /// <summary>
        /// Cursor column, kept in 0 to NombreDeColonne - 1 by the move helpers.
        /// </summary>
        int colonne;
        /// <summary>
        /// Cursor row, 0 to NombreDeLigne - 1; rows 3 and 4 are the two button rows.
        /// </summary>
        int ligne;
        /// <summary>
        /// Page shown, counted from 1; page p shows deck indices (p - 1) * 15 up to p * 15 - 1.
        /// </summary>
        int pageDeck = 1;
        /// <summary>
        /// Page count, the ceiling of humanDeck.Count / 15, recomputed by every rebuild; 0 for an
        /// empty deck.
        /// </summary>
        int NbrEcranDeck;
        /// <summary>
        /// Deck size saved by the last rebuild and used as the bound when filling card slots.
        /// </summary>
        int nombreDeCartesDansDeck;
        static Vector2 infosPosition = new Vector2();

        /// <summary>
        /// Static, so the Activate/Deactivate state is shared by every instance and outlives this
        /// screen; each rebuild reads it to label the button.
        /// </summary>
        public static bool isDeck2Active = false;
        /// <summary>
        /// True when the screen edits deckHumain; false for deckHumain2, which also gets the
        /// Activate button and saves under the number 2.
        /// </summary>
        bool isPrincipal;

        /// <summary>
        /// Left margin that centers the five card columns, computed once in the constructor.
        /// </summary>
        int decalageHoriz;
        /// <summary>
        /// Horizontal gap in pixels between card columns.
        /// </summary>
        static int espacementHoriz = 20;
        /// <summary>
        /// Card size in layout pixels, from the full-HD dimensions of CardG.
        /// </summary>
        Vector2 tailleCarte = new Vector2();
        /// <summary>
        /// Layout size; every position on this screen is in this 1920 by 1080 space, drawn into
        /// mainRenderTarget.
        /// </summary>
        Vector2 tailleEcran = new Vector2();

        /// <summary>
        /// A single hint box reused by Draw, which sets its message and position before each draw.
        /// </summary>
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;

        #endregion

        #region Initialization

        static DeckConstructionScreen2()
        {
            infosPosition.X = 30;
            infosPosition.Y = 1000;
        }

        /// <summary>
        /// Builds the first page: it picks the deck, hooks the view and send-back handlers on every
        /// card of the deck, not only those on page one, and lays out the 25 entries. pageDeck
        /// starts at 1, so no page offset is added to the card indices here.
        /// </summary>
        public DeckConstructionScreen2(Etape etapeVar, bool bPrincipal)
            : base("Deck construction")
        {
            etape = etapeVar;

            tailleCarte.X = CardG.WidthFullHD;
            tailleCarte.Y = CardG.HeightFullHD;

            // Fixed full-HD layout size; the scaling to the real output happens at the end of
            // Draw.
            tailleEcran.X = 1920;
            tailleEcran.Y = 1080;

            // Message and position are filled in by Draw before each use.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);

            // Create our menu entries.

            isPrincipal = bPrincipal;

            // bPrincipal chooses which of the two decks of the game data is edited.
            if (isPrincipal)
                humanDeck = etape.jeu.gameData.deckHumain;
            else
                humanDeck = etape.jeu.gameData.deckHumain2;

            // Page count as a ceiling division done in double: 31 cards give 31 / 15 = 2.07, floor
            // 2, and since 2 - 2.07 is not zero the count becomes 3; 30 cards give exactly 2.0 and
            // stay at 2; an empty deck gives 0.
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            // Saved for the fill loop below, which stops placing cards at this count.
            nombreDeCartesDansDeck = humanDeck.Count;
            int i;

            // Handlers are attached here for the cards present at construction; the rebuild
            // methods only move cards in and out of the grid and attach no card handlers.
            for (i = 0; i < humanDeck.Count; i++)
            {
                // HandleInput calls OnSelectEntry on RightTrigger and OnSelectX on X for the card
                // under the cursor, which is how these two handlers are reached.
                humanDeck[i].carte_g.Selected += new EventHandler<PlayerIndexEventArgs>(cardMenuEntrySelected);
                humanDeck[i].carte_g.SelectedX += new EventHandler<PlayerIndexEventArgs>(cardToBiblioSelected);
            }

            // Centers the grid: its width is 5 card widths plus 4 gaps of 20; with a card 300 wide
            // that is 1580, leaving (1920 - 1580) / 2 = 170 on each side.
            decalageHoriz = ((int)((tailleEcran.X - ((tailleCarte.X * NombreDeColonne) + espacementHoriz * (NombreDeColonne - 1)))) / 2);
            int indice;
            // Fills the three card rows row by row; slots past the end of the deck get a
            // MenuEntryDummy so each row still has five entries.
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    // Slot index on page 1: row 2, column 4 is 2 * 5 + 4 = 14, the fifteenth card.
                    indice = y * NombreDeColonne + x;

                    if (indice < nombreDeCartesDansDeck)
                    {
                        // Positions are written into the card's own entry, so the same CardG is
                        // moved each time a page holding it is rebuilt.
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        // The card's CardG is itself the menu entry, so the cursor, drawing and
                        // events all act on that card object.
                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        // HandleInput's cursor scans treat these placeholders as holes to skip.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            // Fourth grid row: the same formula as a card row with y = 3.
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            // The second deck gets an Activate/Deactivate toggle, Save and three placeholders; the
            // first deck gets Save and four placeholders. Both make five entries, so the bottom
            // row always starts at index 20.
            if (!isPrincipal)
            {
                // Label follows the static toggle, so a newly built screen shows the current
                // choice.
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                // Pads row 3 to five entries: 2 buttons plus 3 placeholders.
                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                // Pads row 3 to five entries: 1 button plus 4 placeholders.
                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }

            vectBouton.X = decalageHoriz;
            // Fifth and last row, y = 4; its five buttons are never placeholders, which is what
            // lets the cursor scans in HandleInput stop.
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            // All cards leaves the screen through OnCancel, the same path the B button takes.
            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            // Entries are added in column order, so First is at column 1, Last at 2, Previous at 3
            // and Next at 4 of the bottom row.
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        #endregion

        #region LoadContent

        /// <summary>
        /// The texture comes from the game's shared content manager, so loading again reuses it.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameScreen.ScreenManager.Game.Content;
            // Font for the hint boxes drawn under the selected card.
            fontMsgDarken = GameScreen.ScreenManager.FontNiv(TypeFont.MenuAjouterCarte, 0);
            blankTexture = content.Load<Texture2D>(@"Textures\blank");
        }

        #endregion

        #region HandleInput

        /// <summary>
        /// Responds to user input, changing the selected entry and accepting
        /// or cancelling the menu.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null) throw new ArgumentNullException("input null");

            // Left: step one column left with wrap, then scan from there down to column 0 for a
            // real entry; if the row has none, move up a row and scan again from the same column.
            // Example, page of 7 cards, cursor at row 1 column 0: colonne becomes 4, columns 4, 3
            // and 2 are placeholders and column 1 holds card 6, so the cursor stops there.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();

                bool bSortieVoulue = false;

                while (!bSortieVoulue)
                {
                    for (int x = colonne; x >= 0; x--)
                    {
                        // This scan runs leftward only and does not wrap past column 0.
                        if (!(menuEntries[ligne * NombreDeColonne + x] is MenuEntryDummy))
                        {
                            colonne = x;
                            bSortieVoulue = true;
                            break;
                        }
                    }
                    // Nothing real to the left in this row: go up a row, from row 0 to row 4,
                    // where column 0 is always All cards, so the loop ends.
                    if (bSortieVoulue) break;
                    bas_mvt_boucle();
                }
            }

            // Right: step one column right with wrap, then scan the whole row cyclically from that
            // column; a row of only placeholders sends the cursor up a row to scan again. Example,
            // page of 7 cards, cursor at row 1 column 1: Right tries columns 2, 3 and 4, wraps,
            // and lands on column 0.
            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();

                bool bSortieVoulue = false;
                while (!bSortieVoulue)
                {
                    for (int x = colonne; x < colonne + NombreDeColonne; x++)
                    {
                        // Keeps the scan inside the row: x runs from colonne to colonne + 4 and
                        // the modulo maps it back to 0..4.
                        int indiceCol = x % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + indiceCol] is MenuEntryDummy))
                        {
                            colonne = indiceCol;
                            bSortieVoulue = true;
                            break;
                        }
                    }
                    if (bSortieVoulue) break;
                    // The whole row is placeholders: go up a row, wrapping from row 0 to row 4.
                    bas_mvt_boucle();
                }
            }

            // Up: decrease the row, stopping at row 0, and land on the first real entry found
            // cyclically from the current column; a row of only placeholders sends the scan
            // further up, and from row 0 on to row 4.
            if (input.IsMenuUp(ControllingPlayer))
            {
                bas_mvt();

                bool bSortieVoulue = false;
                while (!bSortieVoulue)
                {
                    for (int x = colonne; x < colonne + NombreDeColonne; x++)
                    {
                        int indiceCol = x % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + indiceCol] is MenuEntryDummy))
                        {
                            colonne = indiceCol;
                            bSortieVoulue = true;
                            break;
                        }
                    }
                    if (bSortieVoulue) break;
                    bas_mvt_boucle();
                }
            }

            // Down: increase the row, stopping at row 4, and scan cyclically. Example, first deck,
            // page of 3 cards, cursor at row 0 column 2: rows 1 and 2 are all placeholders and are
            // passed, then on row 3 columns 2, 3 and 4 are placeholders and the wrap lands on Save
            // at column 0.
            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();

                bool bSortieVoulue = false;
                while (!bSortieVoulue)
                {
                    for (int x = colonne; x < colonne + NombreDeColonne; x++)
                    {
                        int indiceCol = x % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + indiceCol] is MenuEntryDummy))
                        {
                            colonne = indiceCol;
                            bSortieVoulue = true;
                            break;
                        }
                    }
                    if (bSortieVoulue) break;
                    // Unlike the other scans this one keeps going down; haut_mvt stops at row 4,
                    // whose buttons always end the loop.
                    haut_mvt();
                }
            }

            PlayerIndex playerIndex;

            // RightShoulder acts like the Next button and LeftShoulder like Previous; each
            // rebuilds the grid and puts the cursor on the top-left slot before the checks below
            // read it.
            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
                nextDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));

            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
                previousDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));

            // Actions depend on what the cursor is on: on a card, RightTrigger views it and X
            // sends it back; on any other entry, placeholders included, A selects it. A does
            // nothing on a card.
            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
            {
                if (input.IsNewButtonPress(Buttons.RightTrigger, ControllingPlayer, out playerIndex))
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                else if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                    ((CardG)(menuEntries[ligne * NombreDeColonne + colonne])).OnSelectX(playerIndex);
            }
            else
            {
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
            }

            // B leaves the screen whatever the cursor is on.
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Moves the cursor one column right, wrapping from 4 to 0.
        /// </summary>
        private void droite_mvt()
        {
            colonne++;
            colonne %= NombreDeColonne;
        }

        /// <summary>
        /// Moves the cursor one column left, wrapping from 0 to 4.
        /// </summary>
        private void gauche_mvt()
        {
            colonne--;
            if (colonne < 0)
                colonne = (NombreDeColonne - 1);
        }

        /// <summary>
        /// Increases the row, which moves the cursor down the screen, and stops at the last row
        /// instead of wrapping.
        /// </summary>
        private void haut_mvt()
        {
            ligne++;
            if (ligne >= NombreDeLigne) ligne = (NombreDeLigne - 1);
        }

        /// <summary>
        /// Decreases the row, which moves the cursor up the screen, and stops at row 0.
        /// </summary>
        private void bas_mvt()
        {
            ligne--;
            if (ligne < 0) ligne = 0;
        }

        /// <summary>
        /// Row step of the Left, Right and Up scans: a row 0 of placeholders only, on an empty
        /// page, wraps to the bottom row.
        /// </summary>
        private void bas_mvt_boucle()
        {
            if (ligne == 0) ligne = (NombreDeLigne - 1);
            else bas_mvt();
        }


        #endregion

        #region Draw

        /// <summary>
        /// Draws the deck screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // The page is first drawn into mainRenderTarget in layout coordinates; the end of Draw
            // copies that target to the screen.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            SpriteBatch spriteBatch = GameScreen.ScreenManager.SpriteBatch;

            SpriteFont font = GameScreen.ScreenManager.Font;

            // Page counter such as 2/3; an empty deck reads 1/0 because pageDeck is kept at 1 or
            // more while the page count is 0.
            string pageMessage = pageDeck.ToString() + "/" + NbrEcranDeck.ToString();
            Vector2 position = new Vector2(0, font.LineSpacing + 5);
            // Centers the counter on the 1920-wide layout, one line spacing plus 5 pixels from the
            // top.
            position.X = (tailleEcran.X - font.MeasureString(pageMessage).X) / 2.0f;

            // Set once any of the 25 entries turns out to be a card; if it stays false the page
            // shows no card.
            bool bCartePresente = false;

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            // Background stretched over the whole layout area before any entry is drawn.
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, (int)tailleEcran.X, (int)tailleEcran.Y), Color.White);
            // Counter color follows the theme: blue for Light, red for any other theme.
            spriteBatch.DrawString(font, pageMessage, position, (PlatformerGame.jeu.Theme == ThemeDeJeu.Light) ? Color.Blue : Color.Red);
            // The card under the cursor is held here and drawn in the block below rather than in
            // the normal slot pass.
            CardG carteSelect = null;

            // Walks all 25 entries in index order, button rows included.
            for (int x = 0; x < NombreDeLigne * NombreDeColonne; x++)
            {
                if (menuEntries[x] is CardG)
                {
                    // This index is the cursor's entry; row 1, column 3 is index 8.
                    if (x == ligne * NombreDeColonne + colonne)
                    {
                        carteSelect = (CardG)(menuEntries[x]);
                    }
                    else
                    {
                        ((CardG)(menuEntries[x])).DrawInDeckConstructionExt(this, menuEntries[x].Position, false, gameTime, bReinitialisation);
                    }
                }
                else
                {
                    // Non-card entries, placeholders and buttons alike, are drawn with the
                    // selected flag when under the cursor.
                    if (x == ligne * NombreDeColonne + colonne)
                        menuEntries[x].Draw(this, menuEntries[x].Position, true, gameTime);
                    else
                        menuEntries[x].Draw(this, menuEntries[x].Position, false, gameTime);
                }
                //**************************
                //On affiche la carte en GM
                //**************************
                if (carteSelect != null)
                {
                    // This block sits inside the loop, so once the cursor's card has been met it
                    // is drawn again after each later slot, ending up above every other entry; the
                    // hint boxes are drawn along with it.
                    carteSelect.DrawInDeckConstructionExt(this, carteSelect.Position, true, gameTime, bReinitialisation);

                    // The hint box is shared, so its message and position are set before each
                    // draw; this one marks X as sending the card back, at infosPosition.
                    msgBoxDarkenInfos.Message = "To biblio";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);

                    msgBoxDarkenInfos.
                    Message = "View";
                    // View hint for RightTrigger, on the same line at 3.5 times the X of
                    // infosPosition.
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X * 3.5f;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.RTBoutton, fontMsgDarken, blankTexture);

                    // Vertical offset in pixels of the paging hint below the first two hints.
                    int EcartChangement = 55;

                    msgBoxDarkenInfos.Message = "LB/RB";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + EcartChangement;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.EBoutton, fontMsgDarken, blankTexture);
                }

                // Only records that a card was seen; the flag is read after the loop.
                if (menuEntries[x] is CardG)
                    bCartePresente = true;
            }

            // If the page has no cards, for example after the last card of the final page was sent
            // back, Draw steps back one page and rebuilds the grid. An empty deck is left as it is,
            // so the cursor is not sent back to the top-left slot at each frame. This uses a null
            // event argument, which previousDeckMenuEntrySelected never reads.
            if (!bCartePresente && humanDeck.Count > 0)
                previousDeckMenuEntrySelected(this, null);

            spriteBatch.End();

            // Back to the screen: the layout image is drawn into mainRenderRegion, which sets
            // where and at what size the 1920 by 1080 page appears.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            // Opaque blending, so the target's pixels replace the white the screen was just
            // cleared to.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();

            // Cleared after one full frame, so a flag set by cardToBiblioSelected reaches the
            // cards in exactly one Draw.
            bReinitialisation = false;
        }

        #endregion

        #region Handle menu selection


        /// <summary>
        /// Event handler for when the Activate menu entry is selected.
        /// </summary>
        public void activeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Only the second deck can be toggled; on the first deck this handler changes nothing.
            // The flag is static, so later screens and any other reader of isDeck2Active see the
            // change.
            if (!isPrincipal)
            {
                isDeck2Active = !isDeck2Active;

                // Only this instance's label changes here; later rebuilds read the flag for their
                // new button.
                if (isDeck2Active)
                    activeMenuEntry.Text = "Deactivate";
                else
                    activeMenuEntry.Text = "Activate";
            }


        }

        /// <summary>
        /// Event handler for when the Save menu entry is selected.
        /// </summary>
        public void saveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Any exception from the save path, serializer and storage call included, becomes a
            // Not saved ! message instead of leaving the handler.
            try
            {
                // In trial mode nothing is written and a purchase message is shown instead.
                if (!PlatformerGame.isTrialModeNew)
                {
                    // Player-name part of the storage key; it stays empty when there is no
                    // serialized player or no name, so the key then has nothing between the theme
                    // and the deck number.
                    string nomGamer = "";

                    if (PlatformerGame.jeu.jSerialized != null)
                        if (PlatformerGame.jeu.jSerialized.Nom != null)
                        {
                            nomGamer = PlatformerGame.jeu.jSerialized.Nom;
                            nomGamer.Replace(' ', '_');
                            nomGamer.ToUpper();
                        }

                    // The key is built from theme, player name and deck number, 1 for the first
                    // deck and 2 for the second. What is written is the static GameData deck of
                    // the current theme converted to a deckBiblio array, not humanDeck itself.
                    if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                    {
                        if (isPrincipal)
                        {
                            XmlSerializer serializerDark = new XmlSerializer(typeof(deckBiblio[]));
                            // In each branch the converted array is stored back on GameData before
                            // writing, so the biblio field matches what was saved.
                            GameData.deckDarkBiblio = Utilities.convertToBiblio(GameData.deckDark);
                            Utilities.SaveDataToXBOX(serializerDark, "AstralWar", "AstralWarDeckDark" + nomGamer + "1", GameData.deckDarkBiblio);
                        }
                        else
                        {
                            XmlSerializer serializerDark = new XmlSerializer(typeof(deckBiblio[]));
                            GameData.deckDarkBiblio2 = Utilities.convertToBiblio(GameData.deckDark2);
                            Utilities.SaveDataToXBOX(serializerDark, "AstralWar", "AstralWarDeckDark" + nomGamer + "2", GameData.deckDarkBiblio2);
                        }
                    }
                    else
                    {
                        if (isPrincipal)
                        {
                            XmlSerializer serializerLight = new XmlSerializer(typeof(deckBiblio[]));
                            GameData.deckLightBiblio = Utilities.convertToBiblio(GameData.deckLight);
                            Utilities.SaveDataToXBOX(serializerLight, "AstralWar", "AstralWarDeckLight" + nomGamer + "1", GameData.deckLightBiblio);
                        }
                        else
                        {
                            XmlSerializer serializerLight = new XmlSerializer(typeof(deckBiblio[]));
                            GameData.deckLightBiblio2 = Utilities.convertToBiblio(GameData.deckLight2);
                            Utilities.SaveDataToXBOX(serializerLight, "AstralWar", "AstralWarDeckLight" + nomGamer + "2", GameData.deckLightBiblio2);
                        }
                    }

                    // Confirmation is a separate screen added for the player who pressed the
                    // button.
                    MessageBoxScreen messageBoxScreen = new MessageBoxScreen("Saved !", false);
                    ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
                }
                else
                {
                    MessageBoxScreen messageBoxScreen = new MessageBoxScreen("Purchase the game to save the deck", false);
                    ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
                }
            }
            catch (Exception)
            {
                MessageBoxScreen messageBoxScreen = new MessageBoxScreen("Not saved !", false);
                ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
            }
        }

        /// <summary>
        /// Event handler for when the Previous menu entry is selected.
        /// </summary>
        void previousDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Page count and deck size are recomputed from humanDeck first, since cards may have
            // been added or removed since the last rebuild; the ceiling rule is the one used in
            // the constructor.
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            nombreDeCartesDansDeck = humanDeck.Count;

            // Only the lower bound is enforced, so on page 1 this rebuilds page 1. Draw relies on
            // this handler to leave a page past the end: with 15 cards and pageDeck 2, one call
            // shows page 1.
            pageDeck--;
            if (pageDeck < 1) pageDeck = 1;

            // Every rebuild puts the cursor on the top-left slot, which holds a card on any page
            // that has at least one.
            colonne = 0;
            ligne = 0;

            // The whole list is dropped and all 25 entries are made again, buttons included, with
            // new handlers.
            menuEntries.Clear();

            int indice;
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    // Deck index for a slot: row y, column x of page p is y * 5 + x + (p - 1) *
                    // 15; page 2, row 1, column 3 gives 5 + 3 + 15 = 23.
                    indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                    // Slots past the last card become placeholders, so a short page keeps 25
                    // entries: 31 cards on page 3 give one card at slot 0 and 14 placeholders.
                    if (indice < nombreDeCartesDansDeck)
                    {
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            // The two button rows are rebuilt exactly as in the constructor, so their entries stay
            // at indices 15 to 24.
            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            if (!isPrincipal)
            {
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }



            // The bottom row restarts at the left margin, one grid row lower.
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Event handler for when the Next menu entry is selected.
        /// </summary>
        void nextDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            nombreDeCartesDansDeck = humanDeck.Count;

            // On the last page this rebuilds the same page, with the cursor sent back to the
            // top-left slot; 31 cards on page 3 stay on page 3.
            pageDeck++;
            // With an empty deck, NbrEcranDeck is 0, so pageDeck stays at 1 and every slot
            // becomes a placeholder.
            if (pageDeck > NbrEcranDeck) pageDeck = NbrEcranDeck;
            if (pageDeck < 1) pageDeck = 1;

            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            int indice;
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    // Same slot formula as in previousDeckMenuEntrySelected; on page 3 the first
                    // slot is deck index 30.
                    indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                    if (indice < nombreDeCartesDansDeck)
                    {
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            // The button rows are identical for every page; only the card rows above depend on
            // pageDeck.
            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            if (!isPrincipal)
            {
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }

            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Event handler for when the First menu entry is selected.
        /// </summary>
        void firstDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // NbrEcranDeck is refreshed so the page counter drawn by Draw matches the deck as it
            // is now.
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            nombreDeCartesDansDeck = humanDeck.Count;


            // Page 1 needs no clamping: its indices start at 0, and an empty deck simply fills
            // every slot with placeholders.
            pageDeck = 1;

            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            int indice;
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                    if (indice < nombreDeCartesDansDeck)
                    {
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            if (!isPrincipal)
            {
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }



            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Event handler for when the Last menu entry is selected.
        /// </summary>
        void endDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            nombreDeCartesDansDeck = humanDeck.Count;

            // The last page number equals the page count: 31 cards give page 3. An empty deck
            // gives 0, raised to 1 so (pageDeck - 1) * 15 never goes negative.
            pageDeck = NbrEcranDeck;
            if (pageDeck < 1) pageDeck = 1;

            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            int indice;
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    // On the last page the first slot is (NbrEcranDeck - 1) * 15, which is below
                    // the deck size, so the page shows at least one card unless the deck is empty.
                    indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                    if (indice < nombreDeCartesDansDeck)
                    {
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            if (!isPrincipal)
            {
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }

            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Event handler for when a card is selected to be viewed.
        /// </summary>
        public void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The sender is the CardG whose event fired; a card view screen for it is added to the
            // screen manager for the pressing player.
            AfficheCarteBoxScreen afficheCarteBoxScreen = new AfficheCarteBoxScreen((CardG)sender);
            ScreenManager.AddScreen(afficheCarteBoxScreen, e.PlayerIndex);
        }

        /// <summary>
        /// Event handler for when a card is sent back to the collection.
        /// </summary>
        public void cardToBiblioSelected(object sender, PlayerIndexEventArgs e)
        {
            try
            {
                // Where the sender sits among the current page's entries.
                int indiceEntree = menuEntries.IndexOf((CardG)sender);

                // The card goes back only while the deck holds more cards than Rules.Rules1()
                // returns; at or below that count the press is ignored and nothing is rebuilt.
                if (humanDeck.Count > Rules.Rules1())
                {
                    // Tells the next Draw to pass the reinitialisation flag to each card it draws.
                    bReinitialisation = true;

                    // Removes the card's Carte from the deck list; the CardG keeps the handlers
                    // the constructor attached.
                    humanDeck.Remove(((CardG)sender).carte);

                    menuEntries[indiceEntree] = new MenuEntryDummy("", new Vector2(0));

                    // Page count after the removal: going from 16 cards to 15 gives 1 page instead
                    // of 2.
                    double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
                    NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
                    if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                        NbrEcranDeck++;

                    nombreDeCartesDansDeck = humanDeck.Count;

                    // Cursor back to the top-left slot, as in the paging handlers.
                    colonne = 0;
                    ligne = 0;

                    menuEntries.Clear();

                    int indice;
                    for (int y = 0; y < NombreDeLigne - 2; y++)
                    {
                        for (int x = 0; x < NombreDeColonne; x++)
                        {
                            // pageDeck is kept, so later cards slide back one slot. Removing the
                            // only card of page 2 from a 16-card deck leaves 15 cards; page 2 then
                            // starts at index 15 and gets only placeholders, and Draw, finding no
                            // card, calls previousDeckMenuEntrySelected to show page 1.
                            indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                            if (indice < nombreDeCartesDansDeck)
                            {
                                humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                                humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                                MenuEntries.Add(humanDeck[indice].carte_g);
                            }
                            else
                            {
                                MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                            }
                        }
                    }

                    Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
                    vectBouton.X = decalageHoriz;
                    vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                    if (!isPrincipal)
                    {
                        if (isDeck2Active)
                            activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                        else
                            activeMenuEntry = new MenuEntry("Activate", vectBouton);

                        activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                        MenuEntries.Add(activeMenuEntry);

                        vectBouton.X = vectBouton.X + ecartMenu;
                        saveMenuEntry = new MenuEntry("Save", vectBouton);
                        saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                        MenuEntries.Add(saveMenuEntry);

                        for (int x = 0; x < NombreDeLigne - 2; x++)
                        {
                            MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                        }
                    }
                    else
                    {
                        saveMenuEntry = new MenuEntry("Save", vectBouton);
                        saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                        MenuEntries.Add(saveMenuEntry);

                        for (int y = 0; y < NombreDeLigne - 1; y++)
                        {
                            MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                        }
                    }

                    vectBouton.X = decalageHoriz;
                    vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                    switchMenuEntry = new MenuEntry("All cards", vectBouton);
                    switchMenuEntry.Selected += OnCancel;
                    MenuEntries.Add(switchMenuEntry);
                    vectBouton.X = vectBouton.X + ecartMenu;
                    firstMenuEntry = new MenuEntry("First", vectBouton);
                    firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
                    MenuEntries.Add(firstMenuEntry);
                    vectBouton.X = vectBouton.X + ecartMenu;
                    endMenuEntry = new MenuEntry("Last", vectBouton);
                    endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
                    MenuEntries.Add(endMenuEntry);
                    vectBouton.X = vectBouton.X + ecartMenu;
                    previousMenuEntry = new MenuEntry("Previous", vectBouton);
                    previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
                    MenuEntries.Add(previousMenuEntry);
                    vectBouton.X = vectBouton.X + ecartMenu;
                    nextMenuEntry = new MenuEntry("Next", vectBouton);
                    nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
                    MenuEntries.Add(nextMenuEntry);
                }
            }
            catch (Exception)
            {
                // Any failure in the removal or rebuild only clears the static flag
                // bCreationDeckConstructionScreen2 on DeckConstructionScreen; the exception goes
                // no further.
                DeckConstructionScreen.bCreationDeckConstructionScreen2 = false;
            }
        }

        /// <summary>
        /// Adds a card from the collection to the deck.
        /// </summary>
        public void cardToDeckSelected(Carte carteVar)
        {
            //On ajoute au nouveau deck la carte
            if (humanDeck.Count < Rules.Rules2())
            {
                // The card is appended at the end of the deck only while it holds fewer cards than
                // Rules.Rules2() returns; a deck at that count is left as it is, but the page
                // below is still rebuilt.
                humanDeck.Add(carteVar);
            }

            // Page count after the addition: a 15-card deck that gains a card goes from 1 page to
            // 2.
            double d_NbrEcranDeck = humanDeck.Count / ((double)(NombreDeColonne * (NombreDeLigne - 2)));
            NbrEcranDeck = (int)(Math.Floor(d_NbrEcranDeck));
            if ((NbrEcranDeck - d_NbrEcranDeck) != 0)
                NbrEcranDeck++;

            nombreDeCartesDansDeck = humanDeck.Count;

            // Moves one page forward, capped at the last page: on page 1 of a deck that has just
            // reached 16 cards this shows page 2, with the new card at slot 0. From page 1 of a
            // deck that has just reached 41 cards, page 2 is shown while the new card, index 40,
            // is on page 3.
            pageDeck++;
            if (pageDeck > NbrEcranDeck) pageDeck = NbrEcranDeck;

            // Cursor reset, then the same 25-entry rebuild the paging handlers perform.
            colonne = 0;
            ligne = 0;

            menuEntries.Clear();

            int indice;
            for (int y = 0; y < NombreDeLigne - 2; y++)
            {
                for (int x = 0; x < NombreDeColonne; x++)
                {
                    indice = y * NombreDeColonne + x + ((pageDeck - 1) * NombreDeColonne * (NombreDeLigne - 2));

                    if (indice < nombreDeCartesDansDeck)
                    {
                        humanDeck[indice].carte_g.Position.X = x * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        humanDeck[indice].carte_g.Position.Y = y * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

                        // The added card enters the grid through its existing carte_g, like every
                        // other card.
                        MenuEntries.Add(humanDeck[indice].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }
            }

            Vector2 vectBouton = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 2) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            if (!isPrincipal)
            {
                if (isDeck2Active)
                    activeMenuEntry = new MenuEntry("Deactivate", vectBouton);
                else
                    activeMenuEntry = new MenuEntry("Activate", vectBouton);

                activeMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(activeMenuEntrySelected);
                MenuEntries.Add(activeMenuEntry);

                vectBouton.X = vectBouton.X + ecartMenu;
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int x = 0; x < NombreDeLigne - 2; x++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }
            else
            {
                saveMenuEntry = new MenuEntry("Save", vectBouton);
                saveMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(saveMenuEntrySelected);
                MenuEntries.Add(saveMenuEntry);

                for (int y = 0; y < NombreDeLigne - 1; y++)
                {
                    MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                }
            }

            vectBouton.X = decalageHoriz;
            vectBouton.Y = (NombreDeLigne - 1) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;

            switchMenuEntry = new MenuEntry("All cards", vectBouton);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            firstMenuEntry = new MenuEntry("First", vectBouton);
            firstMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(firstDeckMenuEntrySelected);
            MenuEntries.Add(firstMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            endMenuEntry = new MenuEntry("Last", vectBouton);
            endMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(endDeckMenuEntrySelected);
            MenuEntries.Add(endMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", vectBouton);
            previousMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(previousDeckMenuEntrySelected);
            MenuEntries.Add(previousMenuEntry);
            vectBouton.X = vectBouton.X + ecartMenu;
            nextMenuEntry = new MenuEntry("Next", vectBouton);
            nextMenuEntry.Selected += new EventHandler<PlayerIndexEventArgs>(nextDeckMenuEntrySelected);
            MenuEntries.Add(nextMenuEntry);
        }

        #endregion
    }
}
