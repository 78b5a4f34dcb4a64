/*
 * Shows one card list from the game data, either the object cards or the spell cards, as a paged 5
 * by 5 menu grid: four rows of up to twenty cards per page, then a fifth row of five navigation
 * entries. The constructor and the four page handlers each rebuild menuEntries as 25 slots: cards
 * first, MenuEntryDummy placeholders after them, then All cards, First, Last, Previous and Next.
 * HandleInput moves a row and column cursor over that grid, skipping placeholders. On a card, A, X
 * and Y go to the card events wired in the constructor: A opens an enlarged view, and X and Y try
 * to add a copy of the card to deck 1 or deck 2 through the shared DeckConstructionScreen2
 * instances. Draw renders into the main render target, enlarges the card under the cursor, and
 * steps back a page when the current page has no card left.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// The cursor indexes menuEntries as ligne * NombreDeColonne + colonne, so the list must hold
    /// NombreDeLigne * NombreDeColonne entries in row order. Every rebuild in this class adds 20
    /// card or placeholder slots and then exactly five special entries, which keeps that true.
    /// </summary>
    class DeckConstructionScreen3 : MenuScreen
    {

          /// <summary>
          /// Grid width in slots; the five special entries added after the cards fill exactly one
          /// row of this width.
          /// </summary>
          const int NombreDeColonne = 5;
          const int NombreDeLigne = 5;
          /// <summary>
          /// Vertical gap in pixels between card rows: row i starts at i * (card height + 60) +
          /// GameParameters.EcartV.
          /// </summary>
          const int ecartCarteDeck = 60;
          /// <summary>
          /// Horizontal step in pixels between successive special entries in the bottom row,
          /// starting at decalageHoriz.
          /// </summary>
          const int ecartMenu = 180;


        /// <summary>
        /// Source of the game data: the listed cards and the two decks checked by the add handlers
        /// both come from etape.jeu.gameData.
        /// </summary>
        Etape etape;
        MenuEntry previousMenuEntry;
        MenuEntry nextMenuEntry;
        MenuEntry endMenuEntry;
        MenuEntry firstMenuEntry;
        MenuEntry switchMenuEntry;
        /// <summary>
        /// The same List object that gameData holds, not a copy, so each page rebuild recounts it
        /// and sees cards added to or removed from it.
        /// </summary>
        List<Carte> cartesDeck;
        // Pour permettre à la méthode Draw de se refaire lors d'un retour d'une fenetre d'affichage agrandi
        bool bReinitialisation = false;
        /// <summary>
        /// Cursor column, kept between 0 and NombreDeColonne - 1 by droite_mvt and gauche_mvt.
        /// </summary>
        int colonne = 0;
        /// <summary>
        /// Cursor row, 0 to NombreDeLigne - 1; the last row holds the special entries.
        /// </summary>
        int ligne = 0;
        /// <summary>
        /// Current page, 1-based; grid slot s shows cartesDeck[s + (pageDeck - 1) * 20].
        /// </summary>
        int pageDeck = 1;
        /// <summary>
        /// Rows kept free of cards at the bottom of the grid for the special entries, leaving 5 - 1
        /// = 4 card rows, so 20 cards per page.
        /// </summary>
        int nombreLigneNonCartes = 1;
        /// <summary>
        /// Page count, the ceiling of count / 20, and 0 for an empty list; each page handler
        /// recomputes it.
        /// </summary>
        int NbrEcranDeck;
        /// <summary>
        /// Card count taken at the last rebuild; slots whose index reaches it get placeholders.
        /// </summary>
        int nombreDeCartesDansDeck;
        static Vector2 infosPosition = new Vector2();
        public static bool isDeck2Active = false;
        /// <summary>
        /// Picks the list at construction: true shows gameData.cartesObjets, false shows
        /// gameData.cartesSortileges.
        /// </summary>
        bool isObjets = false;
        /// <summary>
        /// Left margin that centres the five card columns in the 1920-pixel width; it is also the X
        /// of the first special entry.
        /// </summary>
        int decalageHoriz;
        /// <summary>
        /// Horizontal gap in pixels between card columns.
        /// </summary>
        static int espacementHoriz = 20;
        Vector2 tailleCarte = new Vector2();
        Vector2 tailleEcran = new Vector2();
        /// <summary>
        /// A single message box reused for all four help boxes in Draw; its Message and position
        /// are set before each of its Draw calls.
        /// </summary>
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;
        static DeckConstructionScreen3()
        {
            infosPosition.X = 30;
            infosPosition.Y = 1000;
        }

        /// <summary>
        /// Builds page 1 of the chosen list and wires each card's three events. The page handlers
        /// later reuse these same card objects and do not subscribe them again, so each card gets
        /// its handlers from this constructor only.
        /// </summary>
        public DeckConstructionScreen3(Etape etapeVar, bool bObject)
            : base("Deck construction")
        {

            etape = etapeVar;
            // Card size comes from CardG's full-HD constants, and the screen is fixed at
            // 1920x1080, the layout every position in this class is computed for.
            tailleCarte.X = CardG.WidthFullHD;
            tailleCarte.Y = CardG.HeightFullHD;
            tailleEcran.X = 1920;
            tailleEcran.Y = 1080;
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);

            isObjets = bObject;
            if (isObjets == true)
            {
                cartesDeck = etape.jeu.gameData.cartesObjets;
            }
            else
            {
                cartesDeck = etape.jeu.gameData.cartesSortileges;
            }

            // Page count is the ceiling of count / 20. For 45 cards, 45 / 20 = 2.25, the floor is
            // 2 and differs from 2.25, so NbrEcranDeck becomes 3; for 40 cards it stays 2, and for
            // 0 cards it is 0.
            double nbrEcran = (double)cartesDeck.Count / (NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes));
            NbrEcranDeck = (int)Math.Floor(nbrEcran);
            if (NbrEcranDeck - nbrEcran != 0)
            {
                NbrEcranDeck++;
            }
            nombreDeCartesDansDeck = cartesDeck.Count;

            int j;
            for (j = 0; j < nombreDeCartesDansDeck; j++)
            {
                // A on a card opens its enlarged view, X tries deck 1 and Y tries deck 2.
                cartesDeck[j].carte_g.Selected += new EventHandler<PlayerIndexEventArgs>(cardMenuEntrySelected);
                cartesDeck[j].carte_g.SelectedX += new EventHandler<PlayerIndexEventArgs>(cardToDeckSelected);
                cartesDeck[j].carte_g.SelectedY += new EventHandler<PlayerIndexEventArgs>(cardToDeck2Selected);
            }

            //Arrangement des entrees de menu
            decalageHoriz = (int)(tailleEcran.X - (tailleCarte.X * NombreDeColonne + espacementHoriz * (NombreDeColonne - 1))) / 2;
            int index;
            int i;
            int k;
            // The margin above is (1920 - (5 * card width + 4 * 20)) / 2, half the width left over
            // by five cards and four gaps. This loop fills slots 0 to 19 row by row for page 1,
            // with no page offset: slot i * 5 + k holds card i * 5 + k when it exists, otherwise a
            // placeholder, so cards always take the leftmost slots. With 7 cards, row 0 is full,
            // row 1 holds cards in columns 0 and 1, and the rest are placeholders.
            for (i = 0; i < NombreDeLigne - nombreLigneNonCartes; i++)
            {

                for (k = 0; k < NombreDeColonne; k++)
                {
                    index = i * NombreDeColonne + k;
                    if (index < nombreDeCartesDansDeck)
                    {
                        // Card X is k * (width + 20) + margin and Y is i * (height + 60) +
                        // GameParameters.EcartV; the position is written into the card's own CardG
                        // and stays there until the next rebuild places it again.
                        cartesDeck[index].carte_g.Position.X = k * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        cartesDeck[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(cartesDeck[index].carte_g);
                    }
                    else
                    {
                        // Placeholders keep the slot count at 20 so the special entries always
                        // start at index 20; HandleInput skips them and Draw uses them to detect a
                        // page with no card.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }



            }



            // les entrees de menu special
            Vector2 positionInitial = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            // The bottom row sits one card-row step below the last card row, at 4 * (height + 60)
            // + EcartV; the entries then go right in steps of 180 pixels from the margin.
            positionInitial.X = decalageHoriz;
            positionInitial.Y = (NombreDeLigne - nombreLigneNonCartes) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            switchMenuEntry = new MenuEntry("All cards", positionInitial);
            // All cards leaves this screen through the same OnCancel path as the Back button.
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);

            positionInitial.X += ecartMenu;
            firstMenuEntry = new MenuEntry("First", positionInitial);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);

            positionInitial.X += ecartMenu;
            endMenuEntry = new MenuEntry("Last", positionInitial);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);

            positionInitial.X += ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", positionInitial);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);

            positionInitial.X += ecartMenu;
            nextMenuEntry = new MenuEntry("Next", positionInitial);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);

        }

        public override void LoadContent()
        {
            // Only the blank texture is loaded through this manager. It is the fill texture for
            // the help boxes drawn in Draw. It is the game's shared content manager.
            ContentManager content = ScreenManager.Game.Content;
            // The help-box font comes from the ScreenManager; Draw uses it and blankTexture, so
            // LoadContent has to run before the first Draw.
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.NormalMoyen, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }

        /// <summary>
        /// Each direction first moves the cursor one step, then scans the new row for an entry that
        /// is not a placeholder, changing row until one is found. The bottom row holds five real
        /// entries, so every scan ends there at the latest.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input null");

            // Left wraps from column 0 to 4, then searches the row from that column toward column
            // 0 only. Cards sit at the left of a row, so in a row with two cards, moving left from
            // column 4 to 3 lands on column 1. A row with no card sends the search one row up, or
            // from row 0 to the bottom row.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();
                bool trouve = false;
                while (trouve == false)
                {
                    int j;
                    for (j = colonne; j >= 0; j--)
                    {
                        if (!(menuEntries[ligne * NombreDeColonne + j] is MenuEntryDummy))
                        {
                            colonne = j;
                            trouve = true;
                            break;
                        }

                    }
                    if (trouve == true)
                    {
                        break;
                    }
                    // The column is not reset, so the scan in the next row starts from the same
                    // column.
                    bas_mvt_boucle();
                }
            }

            // Right wraps from column 4 to 0, then scans the row rightward with wrap-around, so
            // all five columns are tried once, starting at the cursor.
            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();
                bool trouve = false;
                while (trouve == false)
                {
                    int j, t;
                    for (j = colonne; j < colonne + NombreDeColonne; j++)
                    {
                        // Example: with colonne 3, columns 3, 4, 0, 1, 2 are tested in that order;
                        // in a row with cards only in columns 0 and 1, the cursor lands on 0.
                        t = j % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + t] is MenuEntryDummy))
                        {
                            colonne = t;
                            trouve = true;
                            break;
                        }

                    }
                    if (trouve == true)
                    {
                        break;
                    }
                    bas_mvt_boucle();
                }
            }

            // Up lowers the row index (row 0 is at the top of the screen), stopping at 0, then
            // scans like Right. From row 0 it stays in row 0; only a row 0 without any card, as
            // with an empty list, sends the search to the bottom row.
            if (input.IsMenuUp(ControllingPlayer))
            {
                bas_mvt();
                bool trouve = false;
                while (trouve == false)
                {
                    int j, t;
                    for (j = colonne; j < colonne + NombreDeColonne; j++)
                    {
                        t = j % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + t] is MenuEntryDummy))
                        {
                            colonne = t;
                            trouve = true;
                            break;
                        }

                    }
                    if (trouve == true)
                    {
                        break;
                    }
                    bas_mvt_boucle();
                }
            }

            // Down raises the row index up to the bottom row and scans like Right; a row without
            // cards makes it go down again. With 7 cards, Down from row 1 skips the empty rows 2
            // and 3 and reaches the special row.
            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();
                bool trouve = false;
                while (trouve == false)
                {
                    int j, t;
                    for (j = colonne; j < colonne + NombreDeColonne; j++)
                    {
                        t = j % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + t] is MenuEntryDummy))
                        {
                            colonne = t;
                            trouve = true;
                            break;
                        }

                    }
                    if (trouve == true)
                    {
                        break;
                    }
                    // haut_mvt stops at the last row, whose entries are never placeholders, so
                    // this loop ends there at the latest.
                    haut_mvt();
                }
            }


            PlayerIndex playerIndex;
            // The shoulder buttons turn pages directly through the same handlers as Next and
            // Previous, which also move the cursor back to the top-left slot.
            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                nextDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));

            }
            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {

                previousDeckMenuEntrySelected(this, new PlayerIndexEventArgs(playerIndex));

            }

            // A, X and Y act only while a card is under the cursor. On a special entry, A triggers
            // its Selected handler instead.
            if (menuEntries[ligne * NombreDeColonne + colonne] is CardG)
            {
                // A goes through OnSelectEntry; cardMenuEntrySelected is the handler the
                // constructor attached to the card's Selected event.
                if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                {
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                }
                if (input.IsNewButtonPress(Buttons.X, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectX(playerIndex);
                }
                // Y goes through OnSelectY; cardToDeck2Selected is the handler the constructor
                // attached to SelectedY.
                if (input.IsNewButtonPress(Buttons.Y, ControllingPlayer, out playerIndex))
                {
                    ((CardG)menuEntries[ligne * NombreDeColonne + colonne]).OnSelectY(playerIndex);

                }
            }
            else
               if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
                {
                    // On a special entry, or on a placeholder such as slot 0 of an empty list, A
                    // runs that entry's own OnSelectEntry; the special entries were bound to the
                    // page handlers or OnCancel at the last rebuild.
                    menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
                }

            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                // Back leaves the screen through OnCancel, as the All cards entry does.
                OnCancel(playerIndex);

            }
        }

        /// <summary>
        /// Moves one column right, wrapping from 4 back to 0 through the modulo.
        /// </summary>
        void droite_mvt()
        {
            colonne++;
            colonne = colonne % NombreDeColonne;


        }

        /// <summary>
        /// Moves one column left, wrapping from 0 to the last column.
        /// </summary>
        void gauche_mvt()
        {
            colonne--;
            if (colonne < 0)
            {
                colonne = NombreDeColonne - 1;
            }

        }

        /// <summary>
        /// Used by Down: raises the row index, toward the bottom of the screen, and holds it at the
        /// last row without wrapping.
        /// </summary>
        void haut_mvt()
        {
            ligne++;
            if (ligne >= NombreDeLigne)
            {
                ligne = NombreDeLigne - 1;
            }


        }
        /// <summary>
        /// Used by Up: lowers the row index and holds it at 0 without wrapping.
        /// </summary>
        void bas_mvt()
        {
            ligne--;
            if (ligne < 0)
            {
                ligne = 0;
            }


        }
        /// <summary>
        /// Row step of the Left, Right and Up scans: a row 0 of placeholders only, on an empty
        /// page, wraps to the special row.
        /// </summary>
        void bas_mvt_boucle()
        {
            // The wrap is needed here. bas_mvt alone would keep row 0, and the scan loops that
            // call this method would repeat forever on a row of placeholders.
            if (ligne == 0)
            {
                ligne = NombreDeLigne - 1;
            }
            else
            {
                bas_mvt();
            }
        }


        /// <summary>
        /// Draws the page into PlatformerGame.mainRenderTarget, then copies that target to the back
        /// buffer in a second pass. Slots are drawn in index order. The card under the cursor is
        /// left out of the normal pass and drawn enlarged with its help boxes instead.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // The title shows page/total, for example 2/3; with an empty list it reads 1/0.
            string titre = pageDeck.ToString() + "/" + NbrEcranDeck.ToString();
            Vector2 positionTitre = new Vector2(0, font.LineSpacing + 5);

            // Centred horizontally on the 1920-pixel layout width by subtracting the measured text
            // width.
            positionTitre.X = (1920 - font.MeasureString(titre).X) / 2;


            bool isCartePresente = false;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080),
                    Color.White);

            // Blue on the Light theme, red on any other theme.
            spriteBatch.DrawString(font, titre, positionTitre, PlatformerGame.jeu.Theme == ThemeDeJeu.Light ? Color.Blue : Color.Red);
            CardG carteEnGrand = null;

            int i;
            for (i = 0; i < NombreDeLigne * NombreDeColonne; i++)
            {
                if (menuEntries[i] is CardG)
                {
                    // The cursor card is not drawn in the normal pass; it is kept for the enlarged
                    // drawing below.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        carteEnGrand = (CardG)menuEntries[i];

                    }
                    else
                    {
                        ((CardG)menuEntries[i]).DrawInDeckConstructionExt(this, menuEntries[i].Position,
                            false, gameTime, bReinitialisation);
                    }
                }
                else
                {
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        // Non-card entries, special or placeholder, get the highlight flag when
                        // they are under the cursor.
                        menuEntries[i].Draw(this, menuEntries[i].Position, true, gameTime);
                    }
                    else
                    {
                        menuEntries[i].Draw(this, menuEntries[i].Position, false, gameTime);
                    }
                }

                // This check sits inside the loop. Once the cursor card is found, it and its help
                // boxes are drawn at that pass and again at every later pass, so the last drawing
                // lies over all the slots.
                if (carteEnGrand != null)
                {
                    carteEnGrand.DrawInDeckConstruction(this, carteEnGrand.Position, true, gameTime);

                    // The second row of help boxes sits 55 pixels below the first; the right
                    // column is at 3.5 times the left X.
                    int decals = 55;
                    // Each Draw call of the shared box uses the message and position set just
                    // before it, so each of the four boxes needs its own three assignments in this
                    // order.
                    msgBoxDarkenInfos.Message = "To deck 1";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.XBoutton, fontMsgDarken, blankTexture);


                    msgBoxDarkenInfos.Message = "View";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X * 3.5f;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.RTBoutton, fontMsgDarken, blankTexture);


                    msgBoxDarkenInfos.Message = "To deck 2";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + decals;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.YBoutton, fontMsgDarken, blankTexture);


                    msgBoxDarkenInfos.Message = "LB/RB";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X * 3.5f;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + decals;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.EBoutton, fontMsgDarken, blankTexture);







                }
                // Any card slot on the page marks the page as having a card, whether or not it is
                // under the cursor.
                if (menuEntries[i] is CardG)
                {
                    isCartePresente = true;
                }
            }
            // If no slot on the page holds a card, the page is rebuilt one page earlier. This
            // happens, for example, when the list has shrunk below the current page. On page 1 it
            // is rebuilt in place. An empty list is left as it is, so the cursor is not sent back
            // to the top-left slot at each frame.
            if (isCartePresente == false && cartesDeck.Count > 0)
            {
                // The event argument passed is null; previousDeckMenuEntrySelected never reads it.
                // The call rebuilds menuEntries after the loop over them has finished.
                previousDeckMenuEntrySelected(this, null);
            }
            spriteBatch.End();

            // Second pass: back to the back buffer, then the off-screen frame is drawn into
            // mainRenderRegion with the first pass of effetNothing applied and opaque blending.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
            // bReinitialisation is passed to the card draws for one frame only and is cleared
            // here.
            bReinitialisation = false;
        }

        /// <summary>
        /// Recounts the list, steps one page back (never below 1), puts the cursor on the top-left
        /// slot and rebuilds all 25 entries. It does not clamp to the new page count. If the list
        /// shrank from 3 pages to 1 while on page 3, it lands on page 2, which has no card, and
        /// Draw calls it again on the next frame to reach page 1.
        /// </summary>
        void previousDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double nbrEcran = (double)cartesDeck.Count / (NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes));
            NbrEcranDeck = (int)Math.Floor(nbrEcran);
            if (NbrEcranDeck - nbrEcran != 0)
            {
                NbrEcranDeck++;
            }
            nombreDeCartesDansDeck = cartesDeck.Count;

            pageDeck--;
            if (pageDeck < 1)
            {
                pageDeck = 1;

            }
            // The cursor goes back to slot 0 because the new page may have fewer cards than the
            // old one, and an old position could fall on a placeholder.
            colonne = 0;
            ligne = 0;
            // menuEntries is emptied and refilled in the order the cursor indexing needs: 20 card
            // or placeholder slots, then the five special entries.
            menuEntries.Clear();
            //Arrangement des entrees de menu
            int index;
            int i;
            int k;
            for (i = 0; i < NombreDeLigne - nombreLigneNonCartes; i++)
            {

                for (k = 0; k < NombreDeColonne; k++)
                {

                    // Slot i * 5 + k of page p shows card i * 5 + k + (p - 1) * 20. On page 3 of
                    // 45 cards, slots 0 to 4 get cards 40 to 44 and slots 5 to 19 get
                    // placeholders.
                    index = i * NombreDeColonne + k + (pageDeck - 1) * NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes);
                    if (index < nombreDeCartesDansDeck)
                    {
                        cartesDeck[index].carte_g.Position.X = k * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        cartesDeck[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(cartesDeck[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }



            }



            // les entrees de menu special
            Vector2 positionInitial = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            positionInitial.X = decalageHoriz;
            positionInitial.Y = (NombreDeLigne - nombreLigneNonCartes) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            // The special entries are new objects at each rebuild, so each gets its handler once.
            // The card objects reused above keep the handlers from the constructor and are not
            // subscribed again.
            switchMenuEntry = new MenuEntry("All cards", positionInitial);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);

            positionInitial.X += ecartMenu;
            firstMenuEntry = new MenuEntry("First", positionInitial);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);

            positionInitial.X += ecartMenu;
            endMenuEntry = new MenuEntry("Last", positionInitial);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);

            positionInitial.X += ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", positionInitial);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);

            positionInitial.X += ecartMenu;
            nextMenuEntry = new MenuEntry("Next", positionInitial);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);

        }

        /// <summary>
        /// Goes forward one page, stopping at NbrEcranDeck. With an empty list NbrEcranDeck is 0,
        /// so pageDeck stays at 1 and only placeholders are added.
        /// </summary>
        void nextDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double nbrEcran = (double)cartesDeck.Count / (NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes));
            NbrEcranDeck = (int)Math.Floor(nbrEcran);
            if (NbrEcranDeck - nbrEcran != 0)
            {
                NbrEcranDeck++;
            }
            nombreDeCartesDansDeck = cartesDeck.Count;

            // Example with 45 cards: NbrEcranDeck is 3, so from page 3, Next keeps page 3 and only
            // rebuilds it, moving the cursor to the top-left slot.
            pageDeck++;
            if (pageDeck > NbrEcranDeck)
            {
                pageDeck = NbrEcranDeck;

            }
            // This clamp runs after the upper one: on an empty list the upper clamp sets pageDeck
            // to 0, and this one brings it back to 1.
            if (pageDeck < 1)
            {
                pageDeck = 1;
            }
            colonne = 0;
            ligne = 0;
            menuEntries.Clear();
            //Arrangement des entrees de menu
            int index;
            int i;
            int k;
            for (i = 0; i < NombreDeLigne - nombreLigneNonCartes; i++)
            {

                for (k = 0; k < NombreDeColonne; k++)
                {

                    // Same page offset as in previousDeckMenuEntrySelected: page p starts at card
                    // (p - 1) * 20.
                    index = i * NombreDeColonne + k + (pageDeck - 1) * NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes);
                    if (index < nombreDeCartesDansDeck)
                    {
                        cartesDeck[index].carte_g.Position.X = k * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        cartesDeck[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(cartesDeck[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }



            }



            // les entrees de menu special
            Vector2 positionInitial = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            positionInitial.X = decalageHoriz;
            positionInitial.Y = (NombreDeLigne - nombreLigneNonCartes) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            switchMenuEntry = new MenuEntry("All cards", positionInitial);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);

            positionInitial.X += ecartMenu;
            firstMenuEntry = new MenuEntry("First", positionInitial);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);

            positionInitial.X += ecartMenu;
            endMenuEntry = new MenuEntry("Last", positionInitial);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);

            positionInitial.X += ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", positionInitial);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);

            positionInitial.X += ecartMenu;
            nextMenuEntry = new MenuEntry("Next", positionInitial);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);



        }

        /// <summary>
        /// Jumps to page 1 after recounting the list; the layout matches the constructor's, with a
        /// zero page offset.
        /// </summary>
        void firstDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double nbrEcran = (double)cartesDeck.Count / (NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes));
            NbrEcranDeck = (int)Math.Floor(nbrEcran);
            if (NbrEcranDeck - nbrEcran != 0)
            {
                NbrEcranDeck++;
            }
            nombreDeCartesDansDeck = cartesDeck.Count;

            pageDeck = 1;
            colonne = 0;
            ligne = 0;
            menuEntries.Clear();
            //Arrangement des entrees de menu
            int index;
            int i;
            int k;
            for (i = 0; i < NombreDeLigne - nombreLigneNonCartes; i++)
            {

                for (k = 0; k < NombreDeColonne; k++)
                {

                    index = i * NombreDeColonne + k + (pageDeck - 1) * NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes);
                    if (index < nombreDeCartesDansDeck)
                    {
                        cartesDeck[index].carte_g.Position.X = k * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        cartesDeck[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(cartesDeck[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }



            }



            // les entrees de menu special
            Vector2 positionInitial = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            positionInitial.X = decalageHoriz;
            positionInitial.Y = (NombreDeLigne - nombreLigneNonCartes) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            switchMenuEntry = new MenuEntry("All cards", positionInitial);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);

            positionInitial.X += ecartMenu;
            firstMenuEntry = new MenuEntry("First", positionInitial);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);

            positionInitial.X += ecartMenu;
            endMenuEntry = new MenuEntry("Last", positionInitial);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);

            positionInitial.X += ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", positionInitial);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);

            positionInitial.X += ecartMenu;
            nextMenuEntry = new MenuEntry("Next", positionInitial);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }

        /// <summary>
        /// Jumps to the last page, NbrEcranDeck, after recounting; with 45 cards that is page 3,
        /// whose slots 0 to 4 show cards 40 to 44.
        /// </summary>
        void endDeckMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            double nbrEcran = (double)cartesDeck.Count / (NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes));
            NbrEcranDeck = (int)Math.Floor(nbrEcran);
            if (NbrEcranDeck - nbrEcran != 0)
            {
                NbrEcranDeck++;
            }
            nombreDeCartesDansDeck = cartesDeck.Count;

            pageDeck = NbrEcranDeck;
            // An empty list gives 0 pages. Page 1 keeps the page offset at 0; on page 0 it would
            // be -20, and indices from -20 would pass the index < count test.
            if (pageDeck < 1)
            {
                pageDeck = 1;
            }
            colonne = 0;
            ligne = 0;
            menuEntries.Clear();
            //Arrangement des entrees de menu
            int index;
            int i;
            int k;
            for (i = 0; i < NombreDeLigne - nombreLigneNonCartes; i++)
            {

                for (k = 0; k < NombreDeColonne; k++)
                {

                    index = i * NombreDeColonne + k + (pageDeck - 1) * NombreDeColonne * (NombreDeLigne - nombreLigneNonCartes);
                    if (index < nombreDeCartesDansDeck)
                    {
                        cartesDeck[index].carte_g.Position.X = k * (tailleCarte.X + espacementHoriz) + decalageHoriz;
                        cartesDeck[index].carte_g.Position.Y = i * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
                        MenuEntries.Add(cartesDeck[index].carte_g);
                    }
                    else
                    {
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0)));
                    }
                }



            }



            // les entrees de menu special
            Vector2 positionInitial = new Vector2(GameParameters.menuEnBasPosition.X, GameParameters.menuEnBasPosition.Y);
            positionInitial.X = decalageHoriz;
            positionInitial.Y = (NombreDeLigne - nombreLigneNonCartes) * (tailleCarte.Y + ecartCarteDeck) + GameParameters.EcartV;
            switchMenuEntry = new MenuEntry("All cards", positionInitial);
            switchMenuEntry.Selected += OnCancel;
            MenuEntries.Add(switchMenuEntry);

            positionInitial.X += ecartMenu;
            firstMenuEntry = new MenuEntry("First", positionInitial);
            firstMenuEntry.Selected += firstDeckMenuEntrySelected;
            MenuEntries.Add(firstMenuEntry);

            positionInitial.X += ecartMenu;
            endMenuEntry = new MenuEntry("Last", positionInitial);
            endMenuEntry.Selected += endDeckMenuEntrySelected;
            MenuEntries.Add(endMenuEntry);

            positionInitial.X += ecartMenu;
            previousMenuEntry = new MenuEntry("Previous", positionInitial);
            previousMenuEntry.Selected += previousDeckMenuEntrySelected;
            MenuEntries.Add(previousMenuEntry);

            positionInitial.X += ecartMenu;
            nextMenuEntry = new MenuEntry("Next", positionInitial);
            nextMenuEntry.Selected += nextDeckMenuEntrySelected;
            MenuEntries.Add(nextMenuEntry);
        }


        /// <summary>
        /// Pushes an AfficheCarteBoxScreen for the card that raised the event, for the player in
        /// the event arguments; e is dereferenced, so it must not be null here.
        /// </summary>
        public void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            AfficheCarteBoxScreen afficheCarteBoxScreen = new AfficheCarteBoxScreen((CardG)sender);
            ScreenManager.AddScreen(afficheCarteBoxScreen, e.PlayerIndex);

        }

        /// <summary>
        /// Handles X on a card. It checks, in order, the spiritual level, presence in deck 1,
        /// presence in deck 2, the card's side against the theme and, for objects, the object limit
        /// of deck 1. The first failed check shows its message box and nothing is added. On
        /// success, a copy of the card goes to the shared deck 1 screen and a confirmation is
        /// shown.
        /// </summary>
        public void cardToDeckSelected(object sender, PlayerIndexEventArgs e)
        {
            CardG cartg = (CardG)sender;
            int niveauSpiCarte = 0;
            // Any card that is not a Carte_Vivant is cast to Sort, so the card must be one of the
            // two; any other type makes the cast throw InvalidCastException.
            if (cartg.carte is Carte_Vivant)
            {
                niveauSpiCarte = ((Carte_Vivant)cartg.carte).NiveauSpirituel;
            }
            else
            {
                niveauSpiCarte = ((Sort)cartg.carte).NiveauSpirituel;

            }
            // Passes when the card's level is at most the highest level reached, or when the
            // highest level reached equals the campaign maximum, which lets every card through.
            if (niveauSpiCarte <= PlatformerGame.jeu.jSerialized.NiveauAtteintMax || PlatformerGame.jeu.jSerialized.NiveauAtteintMax == PlatformerGame.jeu.gameParameters.maxNiveauCompagne)
            {
                // Names are looked up in both decks, so a card name can be in only one of them;
                // deck 1 is checked first and gives the first message.
                if (!Utilities.estPresentDansListe(cartg.carte.Nom, etape.jeu.gameData.deckHumain))
                {
                    if (!Utilities.estPresentDansListe(cartg.carte.Nom, etape.jeu.gameData.deckHumain2))
                    {
                        // Rejects DoL 0 on the Light theme and DoL 1 on the Dark theme; the
                        // message calls DoL 0 dark and DoL 1 light.
                        if ((cartg.carte.DoL == 0 && PlatformerGame.jeu.Theme == ThemeDeJeu.Light) || (cartg.carte.DoL == 1 && PlatformerGame.jeu.Theme == ThemeDeJeu.Dark))
                        {

                            // Carte du camp opposé : ne rentre pas
                            MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " is a " + ((cartg.carte.DoL == 0) ? "dark creature" : "ligth creature"), false, "Ok", "");
                            ScreenManager.AddScreen(message, ControllingPlayer);
                        }
                        else
                        {
                            bool objetEnTrop = false;
                            if (cartg.carte is Objet)
                            {
                                // Counts the objects already in deck 1 and asks Rules.Rules22
                                // whether one more is allowed; the limit itself lives in Rules22,
                                // while the message text names 7.
                                int nbrObjetsDansDeck = 0;
                                foreach (Carte c in etape.jeu.gameData.deckHumain)
                                {
                                    if (c is Objet)
                                    {
                                        nbrObjetsDansDeck++;
                                    }
                                }
                                if (!Rules.Rules22(nbrObjetsDansDeck + 1))
                                {
                                    MessageBoxScreenExt message = new MessageBoxScreenExt("Already reaches 7 objects in deck #1", false, "Ok", "");
                                    ScreenManager.AddScreen(message, ControllingPlayer);
                                    objetEnTrop = true;
                                }
                            }
                            if (!objetEnTrop)
                            {
                                // The deck receives the object returned by Carte.Copy rather than
                                // this list's card, and the handlers below go on that object's
                                // carte_g.
                                Carte carteClone = Carte.Copy(cartg.carte);


                                // The deck 1 screen is created on first use and kept in
                                // DeckConstructionScreen's static fields, so later adds from this
                                // screen reach the same instance; the flag records that it exists.
                                if (!DeckConstructionScreen.bCreationDeckConstructionScreen2)
                                {
                                    DeckConstructionScreen.bCreationDeckConstructionScreen2 = true;
                                    DeckConstructionScreen.deckScreen = new DeckConstructionScreen2(etape, true);
                                }
                                // Selected and SelectedX on the copy are bound to the deck
                                // screen's cardMenuEntrySelected and cardToBiblioSelected before
                                // the copy is handed to that screen.
                                carteClone.carte_g.Selected += DeckConstructionScreen.deckScreen.cardMenuEntrySelected;
                                carteClone.carte_g.SelectedX += DeckConstructionScreen.deckScreen.cardToBiblioSelected;
                                DeckConstructionScreen.deckScreen.cardToDeckSelected(carteClone);
                                // Like every message box in this class, the confirmation is shown
                                // for ControllingPlayer, not for the player in e.
                                MessageBoxScreenExt message2 = new MessageBoxScreenExt(cartg.carte.Name + " >>> deck#1", false, "Ok", "");
                                ScreenManager.AddScreen(message2, ControllingPlayer);

                            }
                        }
                    }
                    else
                    {
                        MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " already in deck #2", false, "Ok", "");
                        ScreenManager.AddScreen(message, ControllingPlayer);

                    }
                }
                else
                {
                    MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " already in deck #1", false, "Ok", "");
                    ScreenManager.AddScreen(message, ControllingPlayer);

                }


            }
            else
            {
                MessageBoxScreenExt message = new MessageBoxScreenExt("Not enough spiritual level !", false, "Ok", "");
                ScreenManager.AddScreen(message, ControllingPlayer);
            }
        }

        /// <summary>
        /// Handles Y on a card with the same checks as cardToDeckSelected. Deck 2 is searched
        /// first, the object limit counts deck 2, and a successful copy goes to the shared deck 2
        /// screen, built as DeckConstructionScreen2(etape, false).
        /// </summary>
        public void cardToDeck2Selected(object sender, PlayerIndexEventArgs e)
        {
            CardG cartg = (CardG)sender;
            int niveauSpiCarte = 0;
            if (cartg.carte is Carte_Vivant)
            {
                niveauSpiCarte = ((Carte_Vivant)cartg.carte).NiveauSpirituel;
            }
            else
            {
                niveauSpiCarte = ((Sort)cartg.carte).NiveauSpirituel;

            }
            if (niveauSpiCarte <= PlatformerGame.jeu.jSerialized.NiveauAtteintMax || PlatformerGame.jeu.jSerialized.NiveauAtteintMax == PlatformerGame.jeu.gameParameters.maxNiveauCompagne)
            {
                // Deck 2 is searched first here, so a name present in both decks is reported as
                // already in deck 2.
                if (!Utilities.estPresentDansListe(cartg.carte.Nom, etape.jeu.gameData.deckHumain2))
                {
                    if (!Utilities.estPresentDansListe(cartg.carte.Nom, etape.jeu.gameData.deckHumain))
                    {
                        if ((cartg.carte.DoL == 0 && PlatformerGame.jeu.Theme == ThemeDeJeu.Light) || (cartg.carte.DoL == 1 && PlatformerGame.jeu.Theme == ThemeDeJeu.Dark))
                        {

                            MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " is a " + ((cartg.carte.DoL == 0) ? "dark creature" : "ligth creature"), false, "Ok", "");
                            ScreenManager.AddScreen(message, ControllingPlayer);
                        }
                        else
                        {
                            bool objetEnTrop = false;
                            if (cartg.carte is Objet)
                            {
                                int nbrObjetsDansDeck = 0;
                                // Only objects in deck 2 count toward this limit; deck 1 has its
                                // own count in cardToDeckSelected.
                                foreach (Carte c in etape.jeu.gameData.deckHumain2)
                                {
                                    if (c is Objet)
                                    {
                                        nbrObjetsDansDeck++;
                                    }
                                }
                                if (!Rules.Rules22(nbrObjetsDansDeck + 1))
                                {
                                    MessageBoxScreenExt message = new MessageBoxScreenExt("Already reaches 7 objects in deck #2", false, "Ok", "");
                                    ScreenManager.AddScreen(message, ControllingPlayer);
                                    objetEnTrop = true;
                                }
                            }
                            if (!objetEnTrop)
                            {
                                Carte carteClone = Carte.Copy(cartg.carte);


                                // The deck 2 screen has its own creation flag and static field,
                                // separate from those of deck 1.
                                if (!DeckConstructionScreen.bCreationDeckConstructionScreen2b)
                                {
                                    DeckConstructionScreen.bCreationDeckConstructionScreen2b = true;
                                    DeckConstructionScreen.deckScreen2 = new DeckConstructionScreen2(etape, false);
                                }
                                carteClone.carte_g.Selected += DeckConstructionScreen.deckScreen2.cardMenuEntrySelected;
                                carteClone.carte_g.SelectedX += DeckConstructionScreen.deckScreen2.cardToBiblioSelected;
                                // The copy, already bound to the deck 2 screen's handlers, is
                                // handed to that screen's cardToDeckSelected.
                                DeckConstructionScreen.deckScreen2.cardToDeckSelected(carteClone);
                                MessageBoxScreenExt message2 = new MessageBoxScreenExt(cartg.carte.Name + " >>> deck#2", false, "Ok", "");
                                ScreenManager.AddScreen(message2, ControllingPlayer);
                            }
                        }
                    }
                    else
                    {
                        MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " already in deck #1", false, "Ok", "");
                        ScreenManager.AddScreen(message, ControllingPlayer);

                    }
                }
                else
                {
                    MessageBoxScreenExt message = new MessageBoxScreenExt(cartg.carte.Name + " already in deck #2", false, "Ok", "");
                    ScreenManager.AddScreen(message, ControllingPlayer);
                }

            }
            else
            {
                MessageBoxScreenExt message = new MessageBoxScreenExt("Not enough spiritual level !", false, "Ok", "");
                ScreenManager.AddScreen(message, ControllingPlayer);
            }

        }
    }
}
