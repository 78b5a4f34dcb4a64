/*
 * Shows a popup band over the game that pages through a set of cards three at a time and lets a
 * controller pick one, passing the choice to a callback given at construction. Each constructor
 * copies the cards, positions every card on a single row per page, wires the card and button
 * events, then calls AddMenus to build the six visible entries of the active page: three card
 * slots followed by Previous, Ok and Next. HandleInput moves a cursor (ligne, colonne) over that
 * 2x3 grid, skipping dummy slots, and fires the entry under it; Draw highlights the same index. In
 * a network game the shared flag PlatformerGame.isNetworkMovingMsgBox keeps the popup open and
 * adds a countdown to the title; Ok and a successful pick clear it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using MyDataTypes;

namespace DarkAndLight
{
    class MsgBoxScreenPopUp : XELibrary.MenuScreen
    {
        /// <summary>
        /// Grid shape: three card slots on row 0 and the three buttons on row 1, so an entry's
        /// index is ligne * 3 + colonne, from 0 to 5.
        /// </summary>
        private const int NombreDeColonne = 3;
        private const int NombreDeLigne = 2;


        /// <summary>
        /// Private copy of the cards passed in; page p covers indexes 3p to 3p+2 of it.
        /// </summary>
        EnsembleDeCarte ensCartesAAfficher;
        /// <summary>
        /// Which of ActionProc, ActionProc2 or ActionProc3 is set depends on the constructor used;
        /// the other two stay null.
        /// </summary>
        ActionSelect ActionProc;
        Action2Select ActionProc2;
        Action3Select ActionProc3;

        /// <summary>
        /// LineSpacing feeds into screenHeight, hDecal is the drop from the band's top to the card
        /// row, and wDecal is both the gap between card slots and an extra left margin.
        /// </summary>
        const int LineSpacing = 62;
        const int hDecal = 70;
        const int wDecal = 45;

        /// <summary>
        /// Starts at 3 and is lowered to the remainder during layout when the last page is partial,
        /// keeping that value afterwards.
        /// </summary>
        int nbrCartesAAfficher;
        Vector2 dimCarte;
        /// <summary>
        /// Number of pages, the ceiling of the card count divided by 3; zero when there are no
        /// cards.
        /// </summary>
        int nbrEcranVisualisation;
        /// <summary>
        /// Zero-based page shown now, kept within 0 .. nbrEcranVisualisation - 1 by the Previous
        /// and Next handlers.
        /// </summary>
        int EcranVisualisationActif;

        XELibrary.MenuEntry precMenuEntry;
        XELibrary.MenuEntry okMenuEntry;
        XELibrary.MenuEntry nextMenuEntry;
        Texture2D gradientTexture;
        public static object dataObject = null;

        /// <summary>
        /// Static, so all instances share them and every constructor overwrites them; both depend
        /// only on whether the viewport is wider than 1280, so instances built for the same
        /// viewport agree.
        /// </summary>
        static int screenWitdh ;
        static int screenHeight ;


        /// <summary>
        /// Cursor column, 0 to 2, wrapped by droite_mvt and gauche_mvt; starts at 0.
        /// </summary>
        private int colonne;


        /// <summary>
        /// Cursor row: 0 is the card row, 1 the button row; starts at 0, so the cursor opens on the
        /// first card slot.
        /// </summary>
        private int ligne;

        /// <summary>
        /// Captured once in the constructor; the layout is not recomputed if the viewport changes
        /// later.
        /// </summary>
        Viewport viewport;

        /// <summary>
        /// When set, a picked living card is passed to ActionProc3 together with this card, and
        /// ActionProc and ActionProc2 are no longer consulted.
        /// </summary>
        public Carte_Vivant tempCarteVivant = null;

        Vector2 TitlePos;
        SpriteFont spriteFont;


        /// <summary>
        /// Constructor for choosing a living card: ActionProc receives the picked Carte_Vivant.
        /// </summary>
        public MsgBoxScreenPopUp(string strTitle, EnsembleDeCarte ensCartesVar, ActionSelect actionProcVar) : base(strTitle)
        {
            // The loops below index this copy up to ensCartesVar.Count(), so they rely on the copy
            // holding the same number of cards as the source.
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);


            ActionProc = actionProcVar;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            viewport = ScreenManager.GraphicsDevice.Viewport;

            const int additionalScreen = 50;

            // Two fixed layouts: wider than 1280 uses 320x522 cards in a 1920-wide band, otherwise
            // 200x326 cards in a 1280-wide band.
            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;
                dimCarte.Y = 522;
                // Band height is card height plus LineSpacing, 140 and 50: 522 + 62 + 140 + 50 =
                // 774 here, 326 + 62 + 140 + 50 = 578 in the other branch.
                screenHeight = (int)dimCarte.Y+ LineSpacing + 140 + additionalScreen;
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + additionalScreen;
                screenWitdh = 1280;
            }  

            // Horizontal distance of Previous and Next from the viewport centre; the title starts
            // at the same x as Previous.
            const int nextScreenDecall =200;

            // The band is centred vertically with its top at (viewport.Height - screenHeight) / 2,
            // and the title sits 5 pixels below that top.
            TitlePos = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2 +5 );


            // Buttons sit dimCarte.Y + 124 below the top of the card row, i.e. under the card
            // images.
            Vector2 entryPosition = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            precMenuEntry = new XELibrary.MenuEntry("Previous", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            okMenuEntry = new XELibrary.MenuEntry("Ok", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2 + nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            nextMenuEntry = new XELibrary.MenuEntry("Next", entryPosition);

            // Ok closes the popup; Previous and Next change EcranVisualisationActif and rebuild
            // the entries.
            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;


            // Every card on every page gets the pick handler (A through the menu) and the view
            // handler (right trigger), not only those of the first page.
            for (int i = 0; i < ensCartesVar.Count(); i++)
            {
                ensCartesAAfficher.CarteAt(i).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(i).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }



            EcranVisualisationActif = 0;
            nbrCartesAAfficher = NombreDeColonne;


            // Ceiling of count / 3: 7 cards give 2.33, floored to 2, and the nonzero remainder
            // raises it to 3; 6 cards give exactly 2.
            double fNbrEcranVizualisation = ((double)ensCartesVar.Count()) / nbrCartesAAfficher;

            nbrEcranVisualisation = (int)Math.Floor(fNbrEcranVizualisation);

            if (nbrEcranVisualisation - fNbrEcranVizualisation != 0)
            {
                nbrEcranVisualisation++;
            }

            // Left x of the first slot, centring three slots of width dimCarte.X + 140 + wDecal in
            // screenWitdh. At 1920: step 505, (1920 - 1515) / 2 + 45 = 247, so cards at 247, 752,
            // 1257; at 1280: step 385, 62 + 45 = 107, giving 107, 492, 877. A short last page
            // keeps this start and is not re-centred.
            int avant = (screenWitdh - (int)(dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                // Only the last page can be partial: with 7 cards, page 2 gives 3 + 6 > 7, so
                // nbrCartesAAfficher becomes 1 and only index 6 is placed.
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                // Each page reuses the same three x slots, so cards on different pages overlap in
                // position; AddMenus puts only the active page's cards in the menu.
                for (int j = i * NombreDeColonne; j < (i * NombreDeColonne) + nbrCartesAAfficher; j++)
                {
                    if (j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = avant;
                    }
                    else
                    {
                        // With j - i * 3 equal to zero this formula gives avant as well, so the
                        // first-column branch gives the same value.
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = ((j - i * NombreDeColonne) * (int)(dimCarte.X + 140 + wDecal)) + avant;
                    }

                    // Every card shares one y, hDecal below the band's top.
                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = ((viewport.Height - screenHeight) / 2 + hDecal);
                }
            }

            // Builds the entries for page 0.
            AddMenus();
        }

        /// <summary>
        /// Constructor for choosing an item: ActionProc2 receives the picked Objet. Layout matches
        /// the first constructor except that the title and the Previous and Next buttons sit 100
        /// pixels from centre instead of 200.
        /// </summary>
        public MsgBoxScreenPopUp(string strTitle, EnsembleDeCarte ensCartesVar, Action2Select actionProcVar) : base(strTitle)
        {
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);


            ActionProc2 = actionProcVar;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            viewport = ScreenManager.GraphicsDevice.Viewport;

            const int additionalScreen = 50;

            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;
                dimCarte.Y = 522;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + additionalScreen;
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + additionalScreen;
                screenWitdh = 1280;
            }

            const int nextScreenDecall = 100;

            TitlePos = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2+5);


            Vector2 entryPosition = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            precMenuEntry = new XELibrary.MenuEntry("Previous", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            okMenuEntry = new XELibrary.MenuEntry("Ok", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2 + nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            nextMenuEntry = new XELibrary.MenuEntry("Next", entryPosition);

            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;


            for (int i = 0; i < ensCartesVar.Count(); i++)
            {
                ensCartesAAfficher.CarteAt(i).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(i).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }



            EcranVisualisationActif = 0;
            nbrCartesAAfficher = NombreDeColonne;


            double fNbrEcranVizualisation = ((double)ensCartesVar.Count()) / nbrCartesAAfficher;

            nbrEcranVisualisation = (int)Math.Floor(fNbrEcranVizualisation);

            if (nbrEcranVisualisation - fNbrEcranVizualisation != 0)
            {
                nbrEcranVisualisation++;
            }

            int avant = (screenWitdh - (int)(dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                for (int j = i * NombreDeColonne; j < (i * NombreDeColonne) + nbrCartesAAfficher; j++)
                {
                    if (j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = avant;
                    }
                    else
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = ((j - i * NombreDeColonne) * (int)(dimCarte.X + 140 + wDecal)) + avant;
                    }

                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = ((viewport.Height - screenHeight) / 2 + hDecal);
                }
            }

            AddMenus();
        }

        /// <summary>
        /// Constructor for a two-card action: ActionProc3 receives tempCarteVivant and the picked
        /// living card, so tempCarteVivant must be set before a pick does anything. Layout matches
        /// the first constructor.
        /// </summary>
        public MsgBoxScreenPopUp(string strTitle, EnsembleDeCarte ensCartesVar, Action3Select actionProcVar) : base(strTitle)
        {
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);

            ActionProc3 = actionProcVar;
            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            viewport = ScreenManager.GraphicsDevice.Viewport;

            const int additionalScreen = 50;

            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;
                dimCarte.Y = 522;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + additionalScreen;
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + additionalScreen;
                screenWitdh = 1280;
            }

            const int nextScreenDecall = 200;

            TitlePos = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2+5 );

            Vector2 entryPosition = new Vector2(viewport.Width / 2 - nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            precMenuEntry = new XELibrary.MenuEntry("Previous", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            okMenuEntry = new XELibrary.MenuEntry("Ok", entryPosition);


            entryPosition = new Vector2(viewport.Width / 2 + nextScreenDecall, (viewport.Height - screenHeight) / 2 + hDecal + dimCarte.Y + 124);

            nextMenuEntry = new XELibrary.MenuEntry("Next", entryPosition);

            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;


            for (int i = 0; i < ensCartesVar.Count(); i++)
            {
                ensCartesAAfficher.CarteAt(i).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(i).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }

            

            EcranVisualisationActif = 0;
            nbrCartesAAfficher = NombreDeColonne;


            double fNbrEcranVizualisation = ((double)ensCartesVar.Count()) / nbrCartesAAfficher;

            nbrEcranVisualisation = (int)Math.Floor(fNbrEcranVizualisation);

            if (nbrEcranVisualisation - fNbrEcranVizualisation != 0)
            {
                nbrEcranVisualisation++;
            }

            int avant = (screenWitdh - (int)(dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                for (int j = i * NombreDeColonne; j < (i * NombreDeColonne) + nbrCartesAAfficher; j++)
                {
                    if(j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = avant;
                    }
                    else
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = ((j - i * NombreDeColonne) * (int)(dimCarte.X + 140 + wDecal)) +avant;
                    }
                   
                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = ((viewport.Height - screenHeight) / 2 + hDecal);
                }
            }

            AddMenus();
        }

        /// <summary>
        /// Right-trigger handler on a card: opens a full view of it in AfficheCarteBoxScreen,
        /// stacked on this popup for the same player.
        /// </summary>
        public void cardMenuViewCard(object sender, XELibrary.PlayerIndexEventArgs e)
        {
            CardG cardG = (CardG)sender;
            // A card can be viewed when its owner's team is human or when it is not hidden.
            if(cardG.carte.joueur.equipe.isHuman || !cardG.carte.estCacher)
            {
                // No view opens while the human team's active player has a visual effect running.
                if (!PlatformerGame.jeu.EquipeHumain().JoueurActif().bEffetVisuelActif)
                {
                    
                    AfficheCarteBoxScreen avc = new AfficheCarteBoxScreen(cardG);
                    ScreenManager.AddScreen(avc, e.PlayerIndex);
                }
              
            }


        }

        /// <summary>
        /// Rebuilds the six entries for the active page. Indexes 0-2 hold the page's cards, padded
        /// with MenuEntryDummy when the page is short or there are no cards, and indexes 3-5 hold
        /// Previous, Ok and Next. The fixed size keeps ligne * 3 + colonne valid for HandleInput
        /// and Draw. Example: 7 cards on page 2 give card 6, two dummies, then the buttons.
        /// </summary>
        private void AddMenus()
        {
            MenuEntries.Clear();

            for (int i = EcranVisualisationActif * NombreDeColonne; i < (EcranVisualisationActif + 1) * NombreDeColonne; i++)
            {
                if (i < ensCartesAAfficher.Count())
                {
                    MenuEntries.Add(ensCartesAAfficher.CarteAt(i).carte_g);
                }
                else
                {
                    MenuEntries.Add(new MenuEntryDummy("", Vector2.Zero));
                }
            }



            // Buttons always occupy indexes 3, 4 and 5, so row 1 never holds a dummy; the cursor
            // searches in HandleInput rely on this to terminate.
            MenuEntries.Add(precMenuEntry);
            MenuEntries.Add(okMenuEntry);
            MenuEntries.Add(nextMenuEntry);

        }



        /// <summary>
        /// Clears the shared network flag and removes the screen, as a successful pick does.
        /// </summary>
        void OkActionEntrySelected(object sender, XELibrary.PlayerIndexEventArgs e)
        {
            PlatformerGame.isNetworkMovingMsgBox = false;
            ScreenManager.RemoveScreen(this);

        }


        /// <summary>
        /// One page back; on page 0 nothing happens. The cursor is not reset, so it keeps its grid
        /// position.
        /// </summary>
        void PrecActionEntrySelected(object sender, XELibrary.PlayerIndexEventArgs e)
        {
            if (EcranVisualisationActif > 0)
            {
                --EcranVisualisationActif;
                AddMenus();
            }
        }

        /// <summary>
        /// One page forward, stopping at the last page; with no cards nbrEcranVisualisation is 0
        /// and nothing happens.
        /// </summary>
        void NextActionEntrySelected(object sender, XELibrary.PlayerIndexEventArgs e)
        {
            if (EcranVisualisationActif < (nbrEcranVisualisation - 1))
            {
                ++EcranVisualisationActif;
                AddMenus();
            }
        }
        




        /// <summary>
        /// Loads the band texture and takes the shared font; Draw needs both.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>("Textures\\black");
            spriteFont = ScreenManager.Font;
        }


        /// <summary>
        /// Draws the dimmed backdrop, the band, the title and the six entries, highlighting the
        /// entry at ligne * 3 + colonne.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Darkens the screens underneath at two thirds of the transition alpha, so the
            // backdrop fades with the popup.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // The band starts at x 0, is screenWitdh wide and screenHeight tall, centred
            // vertically; its alpha follows TransitionAlpha.
            Rectangle background = new Rectangle(0, (viewport.Height - screenHeight ) / 2, screenWitdh, screenHeight);
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, background, color);

            Vector2 position = new Vector2();

            position = Vector2.Zero;
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (PlatformerGame.isNetworkMovingMsgBox)
                {
                    // Seconds left in the network popup interval, truncated by the int cast, so
                    // 4.7 shows as 4.
                    int secondesRestantes = (int)(NetworkSessionComponent.msgBoxIntervalReset - NetworkSessionComponent.TotalElapsedTimeMsgBox);
                    spriteBatch.DrawString(spriteFont, menuTitle + "(" + secondesRestantes + ")", TitlePos, Color.White);
                }
                else
                {
                    spriteBatch.DrawString(spriteFont, menuTitle, TitlePos, Color.White);
                }
            }
            else
            {
                spriteBatch.DrawString(spriteFont, menuTitle, TitlePos, Color.White);
            }

            for (int i = 0; i < menuEntries.Count; i++)
            {
                XELibrary.MenuEntry menuEntry = menuEntries[i];

                // Cards are drawn 35 pixels up and left of their stored position, at dimCarte plus
                // 140 in each dimension.
                position.X = (menuEntry.Position.X - 35);
                position.Y = (menuEntry.Position.Y - 35);

                if (menuEntry is CardG)
                {
                    // The entry whose index equals the cursor index gets the highlighted draw.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        ((CardG) menuEntry).DrawAffiche(this, position, gameTime, (int)(dimCarte.X + 140), (int)(dimCarte.Y + 140), true);
                    }
                    else
                    {
                        ((CardG) menuEntry).DrawAffiche(this, position, gameTime, (int)(dimCarte.X + 140), (int)(dimCarte.Y + 140));
                    }
                }
                else
                {
                    // Entries that are not CardG draw at their own position, with the flag set
                    // only for the cursor index.
                    if (i == ligne * NombreDeColonne + colonne)
                    {
                        menuEntry.Draw(this, menuEntry.Position, true, gameTime);
                    }
                    else
                    {
                        menuEntry.Draw(this, menuEntry.Position, false, gameTime);
                    }
                }
            }

            spriteBatch.End();

        }

        /// <summary>
        /// Pick handler for cards. With tempCarteVivant null, a living card goes to ActionProc and
        /// an item to ActionProc2; with it set, only a living card goes to ActionProc3 alongside
        /// it. If the matching callback is null nothing happens and the popup stays open.
        /// </summary>
        public void cardMenuEntrySelected(object sender, XELibrary.PlayerIndexEventArgs e)
        {
            Carte cartemenu = ((CardG)sender).carte;

            if (tempCarteVivant == null)
            {
                if (cartemenu is Carte_Vivant)
                {
                    if (ActionProc != null)
                    {
                        // The popup is removed and the card's display state reset before the
                        // callback runs, then the network flag is cleared.
                        ScreenManager.RemoveScreen(this);
                        cartemenu.carte_g.ReinitialiseDrawAffiche();
                        ActionProc((DarkAndLight.Carte_Vivant)cartemenu);
                        PlatformerGame.isNetworkMovingMsgBox = false;
                        return;
                    }
                    
                }
                else if (cartemenu is Objet)
                {
                    if (ActionProc2 != null)
                    {
                        ScreenManager.RemoveScreen(this);
                        cartemenu.carte_g.ReinitialiseDrawAffiche();
                        ActionProc2((DarkAndLight.Objet)cartemenu);
                        PlatformerGame.isNetworkMovingMsgBox = false;
                        return;
                    }
                }
            }
            else
            {
                // In this branch an Objet or a null ActionProc3 leaves the popup open.
                if (cartemenu is Carte_Vivant)
                {
                    if (ActionProc3 != null)
                    {
                        ScreenManager.RemoveScreen(this);
                        cartemenu.carte_g.ReinitialiseDrawAffiche();
                        ActionProc3(tempCarteVivant, (DarkAndLight.Carte_Vivant)cartemenu);
                        PlatformerGame.isNetworkMovingMsgBox = false;
                    }
                }

            }


        }



        /// <summary>
        /// Moves the cursor over the 2x3 grid and fires entries. Each direction first steps with
        /// wraparound, then searches the new row for a slot that is not a MenuEntryDummy, switching
        /// rows when the row holds only dummies.
        /// </summary>
        public override void HandleInput(XELibrary.InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input null");

            

            // Left searches from colonne down to 0: with one card on the page and the cursor on
            // it, left wraps to column 2, then trying 2, 1 and 0 lands back on column 0.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();

                bool flag = false;

                // When the card row has no real entry (no cards), bas_mvt switches to the button
                // row, which always matches and ends the loop.
                while (!flag)
                {
                    for (int i = colonne; i >= 0; i--)
                    {
                        if (!(menuEntries[ligne * NombreDeColonne + i] is MenuEntryDummy))
                        {
                            colonne = i;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                        break;

                    bas_mvt();
                }

            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();

                bool flag = false;

                while (!flag)
                {
                    // Right search wraps with i % 3: from column 1 it tries 1, 2, then 0.
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int nouvCol = i % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                        break;

                    bas_mvt();
                }
            }

            // With two rows, Up and Down both just toggle the row; the search keeps the column if
            // it is filled, else tries the next columns with wraparound. Example: one card, cursor
            // on Next (row 1, column 2): Up gives row 0, column 2 is a dummy, column 0 holds the
            // card.
            if (input.IsMenuUp(ControllingPlayer))
            {
                bas_mvt();

                bool flag = false;

                while (!flag)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int nouvCol = i % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                        break;

                    bas_mvt();
                }
            }

            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();

                bool flag = false;

                while (!flag)
                {
                    for (int i = colonne; i < colonne + NombreDeColonne; i++)
                    {
                        int nouvCol = i % NombreDeColonne;

                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            flag = true;
                            break;
                        }
                    }

                    if (flag)
                        break;

                    haut_mvt();
                }
            }

            PlayerIndex playerIndex;

            // A fires the entry under the cursor: a card slot raises cardMenuEntrySelected, a
            // button its own handler.
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
            }

            // Shoulder buttons page forward and back from anywhere in the grid, even with the
            // cursor on a card.
            if(input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerIndex))
            {
                NextActionEntrySelected(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
            }

            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerIndex))
            {
                PrecActionEntrySelected(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
            }

        }

        /// <summary>
        /// Wraps column 2 to 0.
        /// </summary>
        private void droite_mvt()
        {
            colonne++;
            colonne %= NombreDeColonne;
        }

        /// <summary>
        /// Wraps column 0 to 2.
        /// </summary>
        private void gauche_mvt()
        {
            colonne--;
            if (colonne < 0)
            {
                colonne = NombreDeColonne - 1;
            }
        }

        /// <summary>
        /// With NombreDeLigne at 2, this and bas_mvt both toggle between rows 0 and 1.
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
            {
                ligne = NombreDeLigne - 1;
            }
        }

        /// <summary>
        /// In a network game the popup closes itself once the shared flag is false, whether Ok, a
        /// pick or other code cleared it.
        /// </summary>
        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if(!PlatformerGame.isNetworkMovingMsgBox)
                {
                    ExitScreen();
                }
            }
            
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

           
        }
    }
}
