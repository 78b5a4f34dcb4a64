/*
 * Shows the saved player's statistics as a menu screen with a single Back entry. Each frame Draw
 * renders the background, the menu entries and a darkened message box into the game's main render
 * target, then draws that target onto the screen in PlatformerGame.mainRenderRegion. The message
 * box text is built from PlatformerGame.jeu.jSerialized and cached; it is rebuilt on the first
 * draw and whenever the static haveChanged flag is set.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using XELibrary;

namespace DarkAndLight
{
    class StatsMenuScreen : MenuScreen
    {
        #region Fields

        private Etape etape;
        MenuEntry backMenuEntry;

        MessageBoxDarken msgBoxDarken;
        /// <summary>
        /// Public and static; when true, the next Draw rebuilds the stats text and resets it to
        /// false.
        /// </summary>
        public static bool haveChanged;

        Texture2D blankTexture;
        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public StatsMenuScreen(Etape etapeVar) : base("Stats")
        {
            etape = etapeVar;
            // Create our menu entries.
            backMenuEntry = new MenuEntry("Back",GameParameters.infosPosition);
            // Choosing Back runs the inherited OnCancel handler.
            backMenuEntry.Selected += OnCancel;

            // Activation des menus
            MenuEntries.Add(backMenuEntry);

            // A null box makes the first Draw build the text.
            msgBoxDarken = null;
        }

        /// <summary>
        /// Load graphics content for the game.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            // Plain texture handed to the message box each time it draws.
            blankTexture = content.Load<Texture2D>(@"Textures\blank");
        }
        #endregion

        #region Draw
        public override void Draw(GameTime gameTime)
        {
            // Everything below is drawn into the main render target first; the Fin region later
            // puts it on screen.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);


            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            spriteBatch.End();

            base.Draw(gameTime);

            spriteBatch.Begin();
            // The box is rebuilt only on the first frame or after haveChanged, so the strings are
            // not concatenated on every frame.
            if (StatsMenuScreen.haveChanged || msgBoxDarken == null)
            {
                StatsMenuScreen.haveChanged = false;
                string lvl = "";
                // One star per level reached: NiveauAtteintMax 3 gives ***.
                for (int i = 0; i < PlatformerGame.jeu.jSerialized.NiveauAtteintMax; i++)
                {
                    lvl += "*";
                }
                String display = PlatformerGame.jeu.jSerialized.Nom + " (" + lvl + ")\n";
                display += "  Game played : " + PlatformerGame.jeu.jSerialized.NombreTotalDePartieJouer.ToString() +"\n";
                display += "    Victory offline : " + PlatformerGame.jeu.jSerialized.NombreDeVictoireHorsLigne.ToString() + "\n";
                display += "    Victory online : " + PlatformerGame.jeu.jSerialized.NombreDeVictoireEnLigne.ToString() + "\n";
                display += "    Surrender : " + PlatformerGame.jeu.jSerialized.NombreDePartieAbandonner.ToString() + "\n";
                display += "  Player choice : " + "\n";
                display += "    Warrior : " + PlatformerGame.jeu.jSerialized.NombreDeChoixGuerrier.ToString() + "\n";
                display += "    Mage : " + PlatformerGame.jeu.jSerialized.NombreDeChoixMage.ToString() + "\n";
                display += "    Human : " + PlatformerGame.jeu.jSerialized.NombreDeChoixHumain.ToString();
                // The box is placed at GameParameters.MenuEntryPosition.
                msgBoxDarken = new MessageBoxDarken(display,
                    (int)GameParameters.MenuEntryPosition.X, (int)GameParameters.MenuEntryPosition.Y);
            }
            msgBoxDarken.Draw(spriteBatch, ScreenManager.FontNiv(TypeFont.normale, 1), blankTexture);
            spriteBatch.End();

            #region Fin

            // Switching back to the back buffer ends off-screen drawing; the immediate, opaque
            // batch then copies the whole target into mainRenderRegion after the first pass of
            // effetNothing is applied.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();
            #endregion
        }
        #endregion
    }
}
