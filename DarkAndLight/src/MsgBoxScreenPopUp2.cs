using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using XELibrary;

using Microsoft.Xna.Framework.Net;


namespace DarkAndLight
{
    //-------------------------------------------------------------------//
    //Protoype date 16/06/2014
    //Dialog box where you choose an object, and execute an action
    //Actions is store in variable ActionProc
    //Actions depend of the parameters of the constructor 
    //Here it's for objet in element from player human
    //-------------------------------------------------------------------//

    class MsgBoxScreenPopUp2 : MenuScreen
    {
        /// <summary>
        /// Three columns match the three card slots per page.
        /// </summary>
        private const int NombreDeColonne = 3;
        /// <summary>
        /// Row 0 is the cards and row 1 is Previous, Ok and Next.
        /// </summary>
        private const int NombreDeLigne = 2;

        private const int LineSpacing = 62;

        private const int hDecal = 70; //Espace en haut 70 pixels + Espace en bas 70 pixels
        private const int wDecal = 45; //Espace à gauche et à droite

        //Vrai list de carte à utiliser + carte pour le menu
        //Listes des cartes affichées par l'écran 
        private EnsembleDeCarte ensCartesAAfficher;

        //stockage de l'action à appeler après la validation de la boîte
        private ActionSelect ActionProc;
        //stockage de l'action à appeler après la validation de la boîte
        private Action2Select ActionProc2;
        //stockage de l'action à appeler après la validation de la boîte
        private Action3Select ActionProc3;

        //Nombre de carte à afficher
        private int nbrCartesAAfficher; //=3 pour le moment, le jeu proprement dit nécessitera un autre affichage

        //Dimension d'une carte_g, 163x264 est la hauteur et la largeur de la carte*CST_Const == taille relle*CST_Const/CST_Const==taille réelle
        //nombre trouvé par moi. En théorie le facteur d'échelle est entre [0.38,0.62] pour une carte plein écran
        private Vector2 dimCarte;

        //Nombre d'écran de visualisation nécssaire pour tout voir
        private int nbrEcranVisualisation;

        //Défini l'écran actif
        private int EcranVisualisationActif;

        //Pour garder en mémoire les 3 menuEntry Previous, Ok et Next
        private MenuEntry precMenuEntry;
        private MenuEntry okMenuEntry;
        private MenuEntry nextMenuEntry;

        // Backdrop texture
        private Texture2D gradientTexture;

        /// <summary>
        /// These are static, so every instance shares the size of the most recently built box.
        /// </summary>
        private static int screenWitdh;
        private static int screenHeight;


        private int colonne;
        private int ligne;

        //Viewport
        private Viewport viewport;

        //Utile surtout pour la carte que l'on met en jeu
        public Carte_Vivant tempCarteVivant;

        private Vector2 TitlePos;

        private SpriteFont spriteFont;

        public MsgBoxScreenPopUp2(string strTitle, EnsembleDeCarte ensCartesVar, ActionSelect actionProcVar) : base(strTitle)
        {
            // The displayed set is a new EnsembleDeCarte built from the argument. The event
            // handlers and positions below are set through this set's cards.
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);
            ActionProc = actionProcVar;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            //Viewport pour adapter les dimensions en fonction de la réslution
            viewport = ScreenManager.GraphicsDevice.Viewport;

            // The title line height is reserved in the box height. At 1280: 326 + 62 + 140 + 50 =
            // 578 pixels. At 1920: 522 + 62 + 140 + 50 = 774 pixels.
            const int fontHauteurMax = 50;

            //Taille de la screen suivant le viewport
            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;                                    //Largeur d'une carte
                dimCarte.Y = 522;                                    //Hauteur d'une carte
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;    //Ordonné en haut à gauche, Largeur fenètre, Hauteur fenètre
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;
                screenWitdh = 1280;
            }

            int decal = 200;
            // The title is placed 5 pixels below the top of the box, which is centred vertically
            // in the viewport.
            TitlePos = new Vector2(viewport.Width / 2 - decal, (viewport.Height - screenHeight) / 2 + 5);


            // The buttons sit below the cards: box top + hDecal + card height + 124. Previous and
            // Next are decal pixels on either side of the centre.
            Vector2 position = new Vector2(viewport.Width / 2 - decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            precMenuEntry = new MenuEntry("Previous", position);

            position = new Vector2(viewport.Width / 2, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            okMenuEntry = new MenuEntry("Ok", position);

            position = new Vector2(viewport.Width / 2 + decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            nextMenuEntry = new MenuEntry("Next", position);


            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;

            //Permet d'attribuer un menuEntry à une carte
            //pour et parall ablement aider à la gestion du menu
            for (int j = 0; j < ensCartesVar.Count(); j++)
            {
                // Each card gets both handlers: A chooses the card, and the right trigger opens
                // the full view.
                ensCartesAAfficher.CarteAt(j).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(j).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }


            //On initialise le tout
            EcranVisualisationActif = 0;
            // Page count is the card count divided by three, rounded up: 7 cards give 2.33,
            // floored to 2, plus 1 for the remainder, so 3 pages; 6 cards give exactly 2; an empty
            // set gives 0 pages, and no card is positioned.
            nbrCartesAAfficher = NombreDeColonne;
            double div = (double)ensCartesVar.Count() / nbrCartesAAfficher;
            nbrEcranVisualisation = (int)Math.Floor(div);
            if (nbrEcranVisualisation - div != 0)
            {
                nbrEcranVisualisation += 1;
            }

            //Centrage des cartes selon écran et résolution
            int distance_x = (int)(screenWitdh - (dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            //On charge les cartes PositionActuel pour l'écran avec le bon décalage de position == pas trop éloigné
            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                //Dernier écran avec nombre de carte < 3
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    // On the last page only the remainder is placed: with 7 cards, page 2 gets 7 -
                    // 6 = 1 card. On full pages nbrCartesAAfficher stays 3.
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                for (int j = i * NombreDeColonne; j < i * NombreDeColonne + nbrCartesAAfficher; j++)
                {
                    if (j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = distance_x;
                    }
                    else
                    {
                        // Each column sits one card width plus the 140 pixel frame plus the wDecal
                        // gap to the right of the previous one. Cards on every page share these x
                        // positions, because only one page is shown at a time.
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = (j - i * NombreDeColonne) * (dimCarte.X + 140 + wDecal) + distance_x;
                    }
                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = (viewport.Height - screenHeight) / 2 + hDecal;
                }
            }
            AddMenus();
        }

        public MsgBoxScreenPopUp2(string strTitle, EnsembleDeCarte ensCartesVar, Action2Select actionProcVar)
            : base(strTitle)
        {
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);
            ActionProc2 = actionProcVar;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            //Viewport pour adapter les dimensions en fonction de la réslution
            viewport = ScreenManager.GraphicsDevice.Viewport;

            const int fontHauteurMax = 50;

            //Taille de la screen suivant le viewport
            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;                                    //Largeur d'une carte
                dimCarte.Y = 522;                                    //Hauteur d'une carte
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;    //Ordonné en haut à gauche, Largeur fenètre, Hauteur fenètre
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;
                screenWitdh = 1280;
            }

            // This constructor spaces the buttons and title 100 pixels apart instead of 200.
            int decal = 100;
            TitlePos = new Vector2(viewport.Width / 2 - decal, (viewport.Height - screenHeight) / 2 + 5);



            Vector2 position = new Vector2(viewport.Width / 2 - decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            precMenuEntry = new MenuEntry("Previous", position);

            position = new Vector2(viewport.Width / 2, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            okMenuEntry = new MenuEntry("Ok", position);

            position = new Vector2(viewport.Width / 2 + decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            nextMenuEntry = new MenuEntry("Next", position);


            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;

            //Permet d'attribuer un menuEntry à une carte
            //pour et parall ablement aider à la gestion du menu
            for (int j = 0; j < ensCartesVar.Count(); j++)
            {
                ensCartesAAfficher.CarteAt(j).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(j).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }


            //On initialise le tout
            EcranVisualisationActif = 0;
            nbrCartesAAfficher = NombreDeColonne;
            double div = (double)ensCartesVar.Count() / nbrCartesAAfficher;
            nbrEcranVisualisation = (int)Math.Floor(div);
            if (nbrEcranVisualisation - div != 0)
            {
                nbrEcranVisualisation += 1;
            }

            //Centrage des cartes selon écran et résolution
            int distance_x = (int)(screenWitdh - (dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            //On charge les cartes PositionActuel pour l'écran avec le bon décalage de position == pas trop éloigné
            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                //Dernier écran avec nombre de carte < 3
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                for (int j = i * NombreDeColonne; j < i * NombreDeColonne + nbrCartesAAfficher; j++)
                {
                    if (j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = distance_x;
                    }
                    else
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = (j - i * NombreDeColonne) * (dimCarte.X + 140 + wDecal) + distance_x;
                    }
                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = (viewport.Height - screenHeight) / 2 + hDecal;
                }
            }
            AddMenus();
        }

        public MsgBoxScreenPopUp2(string strTitle, EnsembleDeCarte ensCartesVar, Action3Select actionProcVar)
            : base(strTitle)
        {
            ensCartesAAfficher = new EnsembleDeCarte(ensCartesVar);
            ActionProc3 = actionProcVar;

            IsPopup = true;
            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            //Viewport pour adapter les dimensions en fonction de la réslution
            viewport = ScreenManager.GraphicsDevice.Viewport;

            const int fontHauteurMax = 50;

            //Taille de la screen suivant le viewport
            if (viewport.Width > 1280)
            {
                dimCarte.X = 320;                                    //Largeur d'une carte
                dimCarte.Y = 522;                                    //Hauteur d'une carte
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;    //Ordonné en haut à gauche, Largeur fenètre, Hauteur fenètre
                screenWitdh = 1920;
            }
            else
            {
                dimCarte.X = 200;
                dimCarte.Y = 326;
                screenHeight = (int)dimCarte.Y + LineSpacing + 140 + fontHauteurMax;
                screenWitdh = 1280;
            }

            int decal = 200;
            TitlePos = new Vector2(viewport.Width / 2 - decal, (viewport.Height - screenHeight) / 2 + 5);

            Vector2 position = new Vector2(viewport.Width / 2 - decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            precMenuEntry = new MenuEntry("Previous", position);

            position = new Vector2(viewport.Width / 2, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            okMenuEntry = new MenuEntry("Ok", position);

            position = new Vector2(viewport.Width / 2 + decal, ((viewport.Height - screenHeight) / 2) + hDecal + dimCarte.Y + 124);
            nextMenuEntry = new MenuEntry("Next", position);


            precMenuEntry.Selected += PrecActionEntrySelected;
            okMenuEntry.Selected += OkActionEntrySelected;
            nextMenuEntry.Selected += NextActionEntrySelected;

            //Permet d'attribuer un menuEntry à une carte
            //pour et parall ablement aider à la gestion du menu
            for (int j = 0; j < ensCartesVar.Count(); j++)
            {
                ensCartesAAfficher.CarteAt(j).carte_g.Selected += cardMenuEntrySelected;
                ensCartesAAfficher.CarteAt(j).carte_g.SelectedRightTrigger += cardMenuViewCard;
            }


            //On initialise le tout
            EcranVisualisationActif = 0;
            nbrCartesAAfficher = NombreDeColonne;
            double div = (double)ensCartesVar.Count() / nbrCartesAAfficher;
            nbrEcranVisualisation = (int)Math.Floor(div);
            if (nbrEcranVisualisation - div != 0)
            {
                nbrEcranVisualisation += 1;
            }

            //Centrage des cartes selon écran et résolution
            int distance_x = (int)(screenWitdh - (dimCarte.X + 140 + wDecal) * nbrCartesAAfficher) / 2 + wDecal;

            //On charge les cartes PositionActuel pour l'écran avec le bon décalage de position == pas trop éloigné
            for (int i = 0; i < nbrEcranVisualisation; i++)
            {
                //Dernier écran avec nombre de carte < 3
                if (nbrCartesAAfficher + i * NombreDeColonne > ensCartesVar.Count())
                {
                    nbrCartesAAfficher = ensCartesVar.Count() - i * NombreDeColonne;
                }

                for (int j = i * NombreDeColonne; j < i * NombreDeColonne + nbrCartesAAfficher; j++)
                {
                    if (j == i * NombreDeColonne)
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = distance_x;
                    }
                    else
                    {
                        ensCartesAAfficher.CarteAt(j).carte_g.Position.X = (j - i * NombreDeColonne) * (dimCarte.X + 140 + wDecal) + distance_x;
                    }
                    ensCartesAAfficher.CarteAt(j).carte_g.Position.Y = (viewport.Height - screenHeight) / 2 + hDecal;
                }
            }
            AddMenus();
        }

        //On appel la fenêtre d'affichage d'1 seul carte
        public void cardMenuViewCard(object sender, PlayerIndexEventArgs e)
        {
            CardG actCarte = (CardG)sender;
            // A card can be enlarged if it belongs to the human team or is not hidden. It is not
            // shown while the active human player has visual effects running.
            if (actCarte.carte.joueur.equipe.isHuman || !actCarte.carte.estCacher)
            {
                //Si les effets sont actifs, on a pas le droit d'afficher la carte
                if (!(PlatformerGame.jeu.EquipeHumain().JoueurActif().bEffetVisuelActif))
                {
                    AfficheCarteBoxScreen aCarte = new AfficheCarteBoxScreen(actCarte);
                    ScreenManager.AddScreen(aCarte, e.PlayerIndex);
                }
            }
        }

        //Permet d'ajouter les menuEntry avec suivant l'écran de visualisation
        private void AddMenus()
        {
            //Clear du menu avant d'ajouter les nouveaux éléments
            this.MenuEntries.Clear();
            // The menu always holds exactly six entries: three card slots, then Previous, Ok and
            // Next. HandleInput and Draw find an entry as ligne * NombreDeColonne + colonne, so row 0 is the
            // cards and row 1 is the buttons.
            for (int i = EcranVisualisationActif * NombreDeColonne; i < (EcranVisualisationActif + 1) * NombreDeColonne; i++)
            {
                if (i < ensCartesAAfficher.Count())
                {
                    this.MenuEntries.Add(ensCartesAAfficher.CarteAt(i).carte_g);
                }
                else
                {
                    // Empty slots on a short or empty page are filled with dummies instead of
                    // being left out, so the buttons stay at indexes 3 to 5. Navigation skips the
                    // dummies.
                    this.MenuEntries.Add(new MenuEntryDummy("", new Vector2()));
                }                
            }

            this.MenuEntries.Add(precMenuEntry);
            this.MenuEntries.Add(okMenuEntry);
            this.MenuEntries.Add(nextMenuEntry);
        }

        private void OkActionEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            PlatformerGame.isNetworkMovingMsgBox = false;

            ScreenManager.RemoveScreen(this);
        }

        private void PrecActionEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // The page index is held within 0 to nbrEcranVisualisation - 1. The menu is rebuilt
            // only when the page really changes.
            if (EcranVisualisationActif > 0)
            {
                EcranVisualisationActif -= 1;
                AddMenus();
            }
        }

        private void NextActionEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // With zero pages, nbrEcranVisualisation - 1 is -1, so Next does nothing.
            if (EcranVisualisationActif < nbrEcranVisualisation - 1)
            {
                EcranVisualisationActif += 1;
                AddMenus();
            }
        }


        //--------------------------------------------------------------------------------//
        //Fonction à utiliser pour affichage de type grille
        //--------------------------------------------------------------------------------//
        #region Drawing Grid


        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // Use the default font
            gradientTexture = content.Load<Texture2D>(@"Textures\black");

            spriteFont = ScreenManager.Font;
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch AgarSpriteBatch = ScreenManager.SpriteBatch;


            // Fade the popup alpha during transitions
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the box in the viewport
            Rectangle background = new Rectangle(0, (viewport.Height - screenHeight) / 2, screenWitdh, screenHeight);

            // Fade the popup alpha during transitions
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            AgarSpriteBatch.Begin();


            // Draw the background rectangle.
            AgarSpriteBatch.Draw(gradientTexture, background, color);

            // Draw the MessageBox text.
            Vector2 AgarTextPosition = new Vector2();

            AgarSpriteBatch.DrawString(spriteFont, menuTitle, TitlePos, Color.White);




            // Draw each menu entry in turn.


            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // Cards are drawn 35 pixels up and left of their position, in a frame 140 pixels
                // larger than the card. This matches the 140 added to the spacing in the
                // constructors.
                AgarTextPosition.X = menuEntry.Position.X - 35;
                AgarTextPosition.Y = menuEntry.Position.Y - 35;

                if (menuEntry is CardG)
                {
                    // The highlighted entry is found with the same ligne * NombreDeColonne + colonne index that
                    // A uses.
                    if (i == (ligne * NombreDeColonne + colonne))
                    {
                        ((CardG)menuEntry).DrawAffiche(this, AgarTextPosition, gameTime,
                    (int)(dimCarte.X + 140), (int)(dimCarte.Y + 140), true);
                    }
                    else
                    {
                        ((CardG)menuEntry).DrawAffiche(this, AgarTextPosition, gameTime,
                    (int)(dimCarte.X + 140), (int)(dimCarte.Y + 140));
                    }
                }
                else
                {
                    if (i == (ligne * NombreDeColonne + colonne))
                    {
                        menuEntry.Draw(this, menuEntry.Position, true, gameTime);
                    }
                    else
                    {
                        menuEntry.Draw(this, menuEntry.Position, false,  gameTime);
                    }
                }
            }


            AgarSpriteBatch.End();
        }


        public void cardMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            //Transforme l'objet menuEntryCarte en une carte
            Carte actCarte = ((CardG)sender).carte;

            // A null tempCarteVivant means a single-card choice: a Carte_Vivant goes to ActionProc
            // and an Objet to ActionProc2. A set tempCarteVivant means a pair: it is passed to
            // ActionProc3 together with the chosen card. Each constructor sets only one of the
            // three delegates, so in that mode a card whose delegate is unset does nothing and the
            // box stays open.
            if (tempCarteVivant == null)
            {
                //On vérifie que la carte sélectionnée peux-etre utilisé et est un objet ou un carte_g vivant
                if (actCarte is Carte_Vivant)
                {
                    //Sélection action pour les cartes
                    if (ActionProc != null)
                    {
                        // The box removes itself before the action runs, so a screen that the
                        // action opens is not stacked beneath this popup.
                        ScreenManager.RemoveScreen(this);
                        actCarte.carte_g.ReinitialiseDrawAffiche();
                        //On appel l'action associée
                        ActionProc((Carte_Vivant)actCarte);
                        // The network flag is cleared only after the action has run. Ok clears it
                        // the same way.
                        PlatformerGame.isNetworkMovingMsgBox = false;

                        return;
                    }
                }

                if (actCarte is Objet)
                {
                    //Sélection action pour les objets
                    if (ActionProc2 != null)
                    {
                        ScreenManager.RemoveScreen(this);
                        actCarte.carte_g.ReinitialiseDrawAffiche();
                        //On appel l'action associée
                        ActionProc2((Objet)actCarte);
                        PlatformerGame.isNetworkMovingMsgBox = false;

                        return;
                    }
                }
            }
            else
            {
                //On vérifie que la carte sélectionnée peux-etre utilisé et est un objet ou un carte_g vivant
                if (actCarte is Carte_Vivant)
                {
                    //Sélection action pour les cartes
                    if (ActionProc3 != null)
                    {
                        ScreenManager.RemoveScreen(this);
                        actCarte.carte_g.ReinitialiseDrawAffiche();
                        //On appel l'action associée
                        ActionProc3(tempCarteVivant, (Carte_Vivant)actCarte);
                        PlatformerGame.isNetworkMovingMsgBox = false;
                        return;
                    }
                }
            }
        }
        #endregion



        //--------------------------------------------------------------------------------//
        //Fonction appelée lors de l'interraction avec les menus
        //--------------------------------------------------------------------------------//

        public override void HandleInput(InputState input)
        {
            if (input == null)
                throw new ArgumentNullException("input null");

            // Move to the previous menu entry?
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();

                bool t = false;

                // This scans left from the current column for a real card. If the row holds only
                // dummies, it moves to the other row and tries again. The button row never holds
                // dummies, so the loop always ends, even when the set is empty.
                while (!t)
                {
                    for (int l = colonne; l >= 0; l--)
                    {
                        if (!(menuEntries[ligne * NombreDeColonne + l] is MenuEntryDummy))
                        {
                            colonne = l;
                            t = true;
                            break;
                        }
                    }

                    if (t)
                        break;

                    bas_mvt();
                }
            }

            // Move to the next menu entry?
            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();

                bool t = false;

                while (!t)
                {
                    // The scan wraps with modulo 3. Starting at column 2, it checks 2, 0, 1.
                    for (int l = colonne; l < colonne + NombreDeColonne; l++)
                    {
                        int nouvCol = l % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            t = true;
                            break;
                        }
                    }

                    if (t)
                        break;

                    bas_mvt();
                }
            }

            // Move to the next menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Up uses bas_mvt and Down uses haut_mvt. With only two rows, both just switch
                // between the card row and the button row.
                bas_mvt();

                bool t = false;

                // After the row change, this keeps the column if its slot holds a real entry.
                // Otherwise it takes the next real one to the right, wrapping around.
                while (!t)
                {
                    for (int l = colonne; l < colonne + NombreDeColonne; l++)
                    {
                        int nouvCol = l % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            t = true;
                            break;
                        }
                    }

                    if (t)
                        break;

                    bas_mvt();
                }
            }

            // Move to the previous menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();

                bool t = false;

                while (!t)
                {
                    for (int l = colonne; l < colonne + NombreDeColonne; l++)
                    {
                        int nouvCol = l % NombreDeColonne;
                        if (!(menuEntries[ligne * NombreDeColonne + nouvCol] is MenuEntryDummy))
                        {
                            colonne = nouvCol;
                            t = true;
                            break;
                        }
                    }

                    if (t)
                        break;

                    haut_mvt();
                }
            }

            PlayerIndex playerA;

            //---------------------------------------------
            //Sélection des cartes
            //---------------------------------------------
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerA))
            {
                //On appel l'event correspondant(A,B);
                menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerA);
            }

            //---------------------------------------------
            //Gestion des écrans
            //---------------------------------------------

            if (input.IsNewButtonPress(Buttons.RightShoulder, ControllingPlayer, out playerA))
            {
                NextActionEntrySelected(this, new PlayerIndexEventArgs(playerA));
            }

            if (input.IsNewButtonPress(Buttons.LeftShoulder, ControllingPlayer, out playerA))
            {
                PrecActionEntrySelected(this, new PlayerIndexEventArgs(playerA));
            }
        }

        //-----------------------------------------------------------------------------//
        //Gestion du menu
        //-----------------------------------------------------------------------------//

        private void droite_mvt()
        {
            colonne = colonne + 1;
            // Moving right wraps from column 2 back to 0.
            colonne = (colonne) % NombreDeColonne;
        }

        private void gauche_mvt()
        {
            colonne = colonne - 1;
            // Moving left wraps from column 0 to column 2.
            if (colonne < 0)
                colonne = NombreDeColonne - 1;
        }

        private void haut_mvt()
        {
            ligne = ligne + 1;
            // With NombreDeLigne = 2, this alternates between row 0 and row 1.
            ligne = ligne % NombreDeLigne;
        }

        private void bas_mvt()
        {
            ligne = ligne - 1;
            // Going below row 0 wraps to the last row.
            if (ligne < 0)
                ligne = NombreDeLigne - 1;
        }

        public static object dataObject = null;
    }
}
