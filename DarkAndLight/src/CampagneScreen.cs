/*
 * Shows the campaign opponents as a grid of 5 columns and 3 rows, lets the player move a highlight
 * across it, and starts a match against the chosen opponent. The constructor fills exactly 15
 * slots: two rows of opponents or placeholder dummies, then a row holding Back followed by four
 * dummies. Because every row is full, slot index always equals row * 5 + column. HandleInput moves
 * the static row and column and skips dummy slots, and the A button activates the slot at that
 * index. For an opponent, that activation reaches enemyMenuEntrySelected. Draw renders the grid
 * and the hints into an off-screen 1920x1080 target and then copies that target to the screen.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using MyDataTypes;

namespace DarkAndLight
{
    /// <summary>
    /// Ecran de campagne permettant de choisir l'ennemi à affronter
    /// </summary>
    class CampagneScreen : MenuScreen
    {
        private const int NombreDeColonne = 5;
        private const int NombreDeLigne = 3;
        private Etape etape;
        private MenuEntry backMenuEntry;
        private MessageBoxDarkenInfos msgBoxDarkenInfos;
        private Texture2D blankTexture;
        private SpriteFont fontMsgDarken;
        /// <summary>
        /// The row and column are static, so the highlight survives when this screen closes and a
        /// new CampagneScreen is built. They must stay within 0..NombreDeLigne-1 and
        /// 0..NombreDeColonne-1 because they index menuEntries directly.
        /// </summary>
        private static int colonne;
        private static int ligne;
        /// <summary>
        /// This is the logical layout size, and only its width feeds the tile-size calculation
        /// below.
        /// </summary>
        private Vector2 tailleEcran;

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="etapeVar"></param>
        public CampagneScreen(Etape etapeVar)
            : base("Campagne")
        {
            this.etape = etapeVar;
            int ecart = 10;
            tailleEcran.X = 1920f;
            tailleEcran.Y = 1080f;
            // The width left after the two side margins and one 10-pixel gap per opponent is
            // shared equally among the opponents. The result goes into enemyMenu's static size, so
            // every enemy tile uses it.
            enemyMenu.MenuWidth = (int)(tailleEcran.X - GameParameters.EcartH * 2f - ecart * GameData.NombreEnemiesCompagne) / GameData.NombreEnemiesCompagne;
            // Tiles keep a 1.26 height-to-width ratio; for example, a 300-pixel width gives a
            // height of 378.
            enemyMenu.MenuHeight = (int)(enemyMenu.MenuWidth * 1.26);
            // A single info box is reused; Draw changes its message and position before each use.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);

            // Le joueur de la lumière affronte les ennemis des ténèbres et inversement
            var enemies = etape.jeu.Theme == ThemeDeJeu.Light ? etape.jeu.gameData.enemyDarkList : etape.jeu.gameData.enemyLightList;

            // Only the first NombreEnemiesCompagne opponents are hooked to the selection handler,
            // so the list must hold at least that many.
            for (int i = 0; i < GameData.NombreEnemiesCompagne; i++)
            {
                enemies[i].Selected += enemyMenuEntrySelected;
            }
            // Only the first NombreDeLigne - 1 rows hold opponents, because the last row is
            // reserved for Back. Slots past the end of the list get a dummy, so every row stays
            // exactly NombreDeColonne wide and the row * 5 + column indexing stays valid.
            for (int l = 0; l < NombreDeLigne - 1; l++)
            {
                for (int c = 0; c < NombreDeColonne; c++)
                {
                    int index = l * NombreDeColonne + c;
                    if (index < enemies.Count)
                    {
                        // Columns are spaced by the tile width plus the 10-pixel gap, starting at
                        // the left margin.
                        enemies[index].Position.X = c * (enemyMenu.MenuWidth + ecart) + GameParameters.EcartH;
                        enemies[index].Position.Y = GameParameters.EcartV;
                        MenuEntries.Add(enemies[index]);
                    }
                    else
                    {
                        // Dummies are never highlighted, because EstSelectionnable rejects them.
                        MenuEntries.Add(new MenuEntryDummy("", new Vector2(0f)));
                    }
                }
            }

            // Back goes into slot 10, which is row 2, column 0. It is never a dummy, so the search
            // loops in HandleInput always find a selectable slot in that row and end.
            Vector2 positionBack = new Vector2((int)GameParameters.menuEnBasPosition.X, (int)GameParameters.menuEnBasPosition.Y);
            backMenuEntry = new MenuEntry("Back", positionBack);
            backMenuEntry.Selected += OnCancel;
            MenuEntries.Add(backMenuEntry);
            // Pads the last row to five slots so that indices 11 to 14 exist for the index
            // arithmetic.
            for (int i = 0; i < NombreDeColonne - 1; i++)
            {
                MenuEntries.Add(new MenuEntryDummy("", new Vector2(0f)));
            }
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // The font and blank texture feed the info boxes in Draw, so they must be loaded
            // before the first Draw.
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.MenuAjouterCarte, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }

        /// <summary>
        /// Méthode lancée lors de la sélection d'un ennemi
        /// </summary>
        private void enemyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Only enemyMenu entries are subscribed to this handler, so the cast holds.
            enemyMenu menu = (enemyMenu)sender;
            // The trial check comes first. In trial mode, an opponent above the demo level cap is
            // refused even when the player has already reached its level.
            if (menu.theEnemy.level > Jeu.maxNivDemo && PlatformerGame.isTrialModeNew)
            {
                MessageBoxScreen messageAchat = new MessageBoxScreen("Purchase the game to fight this foe", false);
                ScreenManager.AddScreen(messageAchat, e.PlayerIndex);
            }
            else if (menu.theEnemy.level <= PlatformerGame.jeu.jSerialized.NiveauAtteintMax)
            {
                // An opponent whose level does not exceed the highest level reached is playable.
                // Its portrait and data are stored, the match parameters are reset, and the screen
                // moves to the coin-toss step.
                GameParameters.EnemiCompagne = menu.Image;
                etape.jeu.enemyCompagne = menu.theEnemy;
                etape.jeu.gameParameters.InitialiserPartie();
                etape.jeu.ChangerEtape(this, Type_Etape.PileOuFace);
            }
            else
            {
                MessageBoxScreen messageNiveau = new MessageBoxScreen("You have not enough level to fight this foe", false);
                ScreenManager.AddScreen(messageNiveau, e.PlayerIndex);
            }
        }

        public override void HandleInput(InputState input)
        {
            if (input == null)
            {
                throw new ArgumentNullException("input null");
            }

            // Each direction first moves one step with wrap-around and then searches the new row;
            // if that row has no selectable slot, the row moves again. Example: on Back (row 2,
            // column 0), Left wraps the column to 4, and the leftward search walks back through
            // the dummies to column 0, so the highlight stays on Back.
            if (input.IsMenuLeft(ControllingPlayer))
            {
                gauche_mvt();
                while (!ChercherVersLaGauche())
                {
                    bas_mvt();
                }
            }

            if (input.IsMenuRight(ControllingPlayer))
            {
                droite_mvt();
                while (!ChercherVersLaDroite())
                {
                    bas_mvt();
                }
            }

            // Up calls bas_mvt, which decreases the row and wraps from 0 to 2. The search after it
            // wraps within the row, so column 3 in a row holding two opponents lands on column 0.
            if (input.IsMenuUp(ControllingPlayer))
            {
                bas_mvt();
                while (!ChercherVersLaDroite())
                {
                    bas_mvt();
                }
            }

            // Down calls haut_mvt, which increases the row and wraps from 2 to 0. It keeps
            // increasing past rows that hold only dummies.
            if (input.IsMenuDown(ControllingPlayer))
            {
                haut_mvt();
                while (!ChercherVersLaDroite())
                {
                    haut_mvt();
                }
            }

            PlayerIndex playerIndex;
            if (input.IsNewButtonPress(Buttons.A, ControllingPlayer, out playerIndex))
            {
                // Activates the highlighted slot, found with the same row * 5 + column index used
                // everywhere else.
                menuEntries[ligne * NombreDeColonne + colonne].OnSelectEntry(playerIndex);
            }
            if (input.IsNewButtonPress(Buttons.B, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
            if (input.IsNewButtonPress(Buttons.Back, ControllingPlayer, out playerIndex))
            {
                OnCancel(playerIndex);
            }
        }

        /// <summary>
        /// Retourne "true" si l'entrée de la ligne courante à la colonne donnée peut être sélectionnée
        /// </summary>
        private bool EstSelectionnable(int col)
        {
            // A dummy is the only kind of slot that cannot be highlighted.
            return !(menuEntries[ligne * NombreDeColonne + col] is MenuEntryDummy);
        }

        /// <summary>
        /// Cherche, de la colonne courante vers la première, une entrée sélectionnable sur la ligne courante
        /// </summary>
        private bool ChercherVersLaGauche()
        {
            // Scans leftwards down to column 0 without wrapping; false means the row has no
            // selectable slot at or left of the current column.
            for (int col = colonne; col >= 0; col--)
            {
                if (EstSelectionnable(col))
                {
                    colonne = col;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cherche, à partir de la colonne courante et en revenant au début, une entrée sélectionnable sur la ligne courante
        /// </summary>
        private bool ChercherVersLaDroite()
        {
            // Scans NombreDeColonne positions from the current column, wrapping with the modulo;
            // from column 3, the order is 3, 4, 0, 1, 2. False therefore means the whole row is
            // dummies.
            for (int i = colonne; i < colonne + NombreDeColonne; i++)
            {
                int col = i % NombreDeColonne;
                if (EstSelectionnable(col))
                {
                    colonne = col;
                    return true;
                }
            }
            return false;
        }

        private void droite_mvt()
        {
            // Wraps from column 4 back to 0.
            colonne++;
            colonne %= NombreDeColonne;
        }

        private void gauche_mvt()
        {
            // Wraps from column 0 to 4.
            colonne--;
            if (colonne < 0)
            {
                colonne = NombreDeColonne - 1;
            }
        }

        private void haut_mvt()
        {
            // Increases the row, wrapping from 2 to 0.
            ligne++;
            ligne %= NombreDeLigne;
        }

        private void bas_mvt()
        {
            // Decreases the row, wrapping from 0 to 2.
            ligne--;
            if (ligne < 0)
            {
                ligne = NombreDeLigne - 1;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            int ecartInfos = 30;

            // The screen is first drawn at its fixed 1920x1080 layout into the shared off-screen
            // target. The second pass below copies that target into mainRenderRegion on the back
            // buffer.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            for (int n = 0; n < menuEntries.Count; n++)
            {
                // At most one slot matches the highlight index, so the info box and hints are
                // drawn at most once per frame; every other slot is drawn unselected.
                if (n == ligne * NombreDeColonne + colonne)
                {
                    if (menuEntries[n] is enemyMenu)
                    {
                        enemyMenu menu = (enemyMenu)menuEntries[n];
                        // The star string starts with one star and adds one per level, so a level
                        // 2 opponent shows its name followed by (***).
                        string etoiles = "*";
                        for (int x = 0; x < menu.theEnemy.level; x++)
                        {
                            etoiles += "*";
                        }
                        string texte = menuEntries[n].Text + " (" + etoiles + ")";
                        msgBoxDarkenInfos.Message = texte;
                        msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                        // Places the info box 30 pixels below the bottom of the first tile row.
                        msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.EcartV + enemyMenu.MenuHeight + ecartInfos;
                        msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);
                    }
                    menuEntries[n].Draw(this, menuEntries[n].Position, true, gameTime);

                    int ecartLigne = 55;
                    // The Select and Move hints sit at the fixed info position, 55 pixels apart.
                    msgBoxDarkenInfos.Message = "Select";
                    msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);
                    msgBoxDarkenInfos.Message = "Move";
                    msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartLigne;
                    msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.DBoutton, fontMsgDarken, blankTexture);
                }
                else
                {
                    menuEntries[n].Draw(this, menuEntries[n].Position, false, gameTime);
                }
            }
            spriteBatch.End();

            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            // The effect is given to the Immediate batch, so it is used when the render target is
            // copied to the screen.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, PlatformerGame.effetNothing);
            // Opaque blending replaces the cleared back-buffer pixels instead of mixing with them.
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
        }
    }
}
