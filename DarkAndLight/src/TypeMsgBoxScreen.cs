/*
 * Popup that lets a player pick a new player type for joueurBonus. The constructor builds one
 * centred menu entry for each Type_De_Joueur value from 0 to 2. Every entry passes its own text to
 * AffecterType, which either sends the choice over the network or applies it locally with
 * statistics, then closes the popup. Draw paints a 500 by 500 gradient box centred in the viewport
 * behind the title and the entries.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;

using XELibrary;

namespace DarkAndLight
{
    class TypeMsgBoxScreen : MenuScreen
    {
        /// <summary>
        /// Size of the centred popup box, used both for layout in the constructor and for the
        /// background rectangle in Draw.
        /// </summary>
        private const int screenWitdh = 500;
        private const int screenHeight = 500;
        #region Fields

        /// <summary>
        /// Player whose type is being changed.
        /// </summary>
        Joueur joueurBonus;
        
        Texture2D gradientTexture;
        

        Vector2 titlePosition;

        #endregion

        #region Initialization

        public TypeMsgBoxScreen(Joueur joueurVar)
            : base("Player type")
        {
            joueurBonus = joueurVar;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            int spaceDown = 5;

            // The title sits 5 pixels below the top of the box. With a 720-high viewport the box
            // top is (720 - 500) / 2 = 110, so the title is at Y = 115.
            titlePosition = new Vector2((viewport.Width - ScreenManager.Font.MeasureString(menuTitle).X) / 2, (viewport.Height - screenHeight) / 2 + spaceDown
                            );

            // Entries start 50 pixels under the title, at Y = 165 in that example, and each one is
            // placed 50 pixels lower than the last.
            Vector2 vectPosition = new Vector2((viewport.Width - ScreenManager.Font.MeasureString(menuTitle).X) / 2, (viewport.Height - screenHeight) / 2 + spaceDown + 50);

            for (int i = 0; i < 3; i++)
            {
                Type_De_Joueur typeJoueur = (Type_De_Joueur)i;
                // The entry text is the enum name, which AffecterType matches literally, so the
                // case labels there must equal these names.
                string texte = typeJoueur.ToString();
                    

                    vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(texte).X) / 2;

                    MenuEntry menuEntry1 = new MenuEntry(texte, vectPosition);

                    // The handler reads the text back from the sender rather than from the loop
                    // variable, so each entry passes its own name.
                    menuEntry1.Selected += delegate(object sender, PlayerIndexEventArgs e)  { AffecterType(((MenuEntry)sender).Text); };

                    MenuEntries.Add(menuEntry1);

                    vectPosition.Y += 50;
            }
        }

        #endregion

        #region Handle Input
        void AffecterType(string strVar)
        {
            // A network game only sends a notification, formed as the chooser's team, a pipe and
            // the type name (for example Dark|Mage). The player is not changed in this method.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusSetType,"Dark|"+strVar);
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusSetType, "Light|" + strVar);
                }
            }
            else
            {
                // Text outside the three labels matches no case and leaves the type as it was, but
                // the popup still closes.
                switch (strVar)
                {
                    case "Warrior":
                        joueurBonus.Type = Type_De_Joueur.Warrior;
                        
                        // Choice counters are kept only for online or campaign games.
                        if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
                        {
                            PlatformerGame.jeu.jSerialized.NombreDeChoixGuerrier += 1;
                        }
                        
                        break;
                    case "Human":
                        joueurBonus.Type = Type_De_Joueur.Human;
                        
                        if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
                        {
                            PlatformerGame.jeu.jSerialized.NombreDeChoixHumain += 1;
                        }
                        
                        break;
                    case "Mage":
                        joueurBonus.Type = Type_De_Joueur.Mage;
                        
                        if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
                        {
                            PlatformerGame.jeu.jSerialized.NombreDeChoixMage += 1;
                        }
                        
                        break;
                   
                }
            }
            // Runs on every path, so any selection closes the popup.
            ScreenManager.RemoveScreen(this);
        }

        
        #endregion

        #region Update and Draw

        /// <summary>
        /// Loads graphics content for this screen. This uses the shared ContentManager
        /// provided by the Game class, so the content will remain loaded forever.
        /// Whenever a subsequent MessageBoxScreen tries to load this same content,
        /// it will just get back another reference to the already loaded data.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            gradientTexture = content.Load<Texture2D>(@"Textures\gradient");
        }

        /// <summary>
        /// Draws the message box.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

            // darken down any other screens that were drawn beneath the popup
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            // Center the message text in the viewport
            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            // Centred box: for a 1280 by 720 viewport this is (390, 110, 500, 500).
            Rectangle rc = new Rectangle((viewport.Width - screenWitdh) / 2, (viewport.Height - screenHeight) / 2, screenWitdh, screenHeight);
            // The box opacity follows the transition, so it fades in and out with the popup.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            // Draw the background rectangle.
            spriteBatch.Begin();
            spriteBatch.Draw(gradientTexture, rc, color);

            SpriteFont font = ScreenManager.Font;

            spriteBatch.DrawString(font, menuTitle, titlePosition, Color.Red);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // An entry is highlighted only while this screen is active and that entry is the
                // selected one.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, menuEntry.Position, isSelected, gameTime);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
