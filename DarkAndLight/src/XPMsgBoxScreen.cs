/*
 * Popup bonus menu for joueurBonus with seven stacked entries, each bound to its own handler. The
 * card-based choices open a MsgBoxScreenPopUp2 that lists cards, with a method of this class as
 * the ActionSelect callback, so the effect happens later when a card is picked. The other choices
 * act at once. Handlers that change cards or mana branch on the game type. Network games only send
 * a notification whose payload starts with the bonus player's team, Dark or Light. Local games
 * change teams, hands and decks directly.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using XELibrary;
namespace DarkAndLight
{
    /// <summary>
    /// A popup menu screen that lets a player choose a bonus action.
    /// </summary>
    class XPMsgBoxScreen : MenuScreen
    {   
        /// <summary>
        /// Size of the centred box drawn behind the entries, also used to place the title and the
        /// entries.
        /// </summary>
        private const int screenWitdh = 500;
        private const int screenHeight = 500;
        #region Fields

        /// <summary>
        /// Player receiving the bonus. Its team decides which side counts as the opponent in every
        /// handler.
        /// </summary>
        Joueur joueurBonus;
        Vector2 titlePosition;
        

        Texture2D bgTexture;

        #endregion

        #region Initialization

        public XPMsgBoxScreen(Joueur joueurVar)
            : base("Bonus")
        {
            joueurBonus = joueurVar;

            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            Viewport viewport = ScreenManager.GraphicsDevice.Viewport;

            int spaceDown = 5;

            // The title is centred on its own width and sits 5 pixels below the top of the box.
            titlePosition = new Vector2((viewport.Width - ScreenManager.Font.MeasureString(menuTitle).X) / 2, (viewport.Height - screenHeight) / 2 + spaceDown
                            );

            String entryText = "Destroy one enemy";

            // Entries start 50 pixels below the title, and each is centred on its own text width.
            Vector2 vectPosition = new Vector2((viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2, (viewport.Height - screenHeight) / 2 + spaceDown + 50);

            MenuEntry menuEntry1 = new MenuEntry(entryText, vectPosition);

            // Each following entry sits 50 pixels lower, so the seventh, Ok, lands 355 pixels
            // below the box top, inside the 500-pixel box.
            vectPosition.Y += 50;
            entryText = "Invoque one ally";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry2 = new MenuEntry(entryText, vectPosition);

            vectPosition.Y += 50;

            entryText = "Call one ally in deck";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry3 = new MenuEntry(entryText, vectPosition);

            
            vectPosition.Y += 50;

            entryText = "Know enemy hand";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry4 = new MenuEntry(entryText, vectPosition);

            vectPosition.Y += 50;

            entryText = "Increase mana +10";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry5 = new MenuEntry(entryText, vectPosition);


            vectPosition.Y += 50;
            entryText = "Change type";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry6 = new MenuEntry(entryText, vectPosition);

            vectPosition.Y += 50;
            entryText = "Ok";
            vectPosition.X = (viewport.Width - ScreenManager.Font.MeasureString(entryText).X) / 2;
            MenuEntry menuEntry7 = new MenuEntry(entryText, vectPosition);

            // Handlers are bound to their entries, and the entries are added in display order, so
            // each list index matches its position on screen.
            menuEntry1.Selected += DestroyMenuEntrySelected;
            menuEntry2.Selected += CallMenuEntrySelected;
            menuEntry3.Selected += ToHandMenuEntrySelected;
            menuEntry4.Selected += KnowMenuEntrySelected;
            menuEntry5.Selected += IncreaseMenuEntrySelected;
            menuEntry6.Selected += ChangeMenuEntrySelected;
            menuEntry7.Selected += NoActionEntrySelected;
            
            MenuEntries.Add(menuEntry1);
            MenuEntries.Add(menuEntry2);
            MenuEntries.Add(menuEntry3);
            MenuEntries.Add(menuEntry4);
            MenuEntries.Add(menuEntry5);
            MenuEntries.Add(menuEntry6);
            MenuEntries.Add(menuEntry7);
        }
        #endregion

        #region Handle Input

        /// <summary>
        /// Event handler for when the Change type menu entry is selected.
        /// </summary>
        void ChangeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Opens the type popup for the same player and removes this one, so the type choice
            // replaces the bonus menu.
            TypeMsgBoxScreen typeMsgBoxScreen = new TypeMsgBoxScreen(joueurBonus);
            ScreenManager.AddScreen(typeMsgBoxScreen, e.PlayerIndex);

            ScreenManager.RemoveScreen(this);
        }

        /// <summary>
        /// Callback for the destroy list: it receives the enemy card the player picked.
        /// </summary>
        void DestroyCard(Carte_Vivant selectedCarte)
        {
            // Network games only send BonusDestroyCard here, and no card is moved locally.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    // The payload names the bonus player's own team and the card name, not the
                    // team that loses the card.
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusDestroyCard, "Dark|" + selectedCarte.Nom);
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusDestroyCard, "Light|" + selectedCarte.Nom);
                }
            }
            else
            {
                Equipe equipeAdverse;
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    equipeAdverse = PlatformerGame.jeu.equipeLight;
                }
                else
                {
                    equipeAdverse = PlatformerGame.jeu.equipeDark;
                }

                // Locally, the card goes to the cemetery of the opposing team's active player.
                equipeAdverse.JoueurActif().MettreCarteDansCimetiere(selectedCarte);
            }
        }

        /// <summary>
        /// Callback for the hand list: the picked card is put onto the field locally, or announced
        /// as BonusInvokeCard over the network, and the popup is then removed.
        /// </summary>
        void InvoqueCard(Carte_Vivant selectedCarte)
        {
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusInvokeCard, "Dark|" + selectedCarte.Nom);
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusInvokeCard, "Light|" + selectedCarte.Nom);
                }
            }
            else
            {
                joueurBonus.PoserSurTerrainCarteSC(selectedCarte);
            }

            ScreenManager.RemoveScreen(this);
        }

        /// <summary>
        /// Callback for the deck list: the picked card joins the hand, and one card with the same
        /// name leaves the deck.
        /// </summary>
        void callCardFromDeck(Carte_Vivant selectedCarte)
        {
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusCallCard, "Dark|" + selectedCarte.Nom);
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusCallCard, "Light|" + selectedCarte.Nom);
                }
            }
            else
            {
                joueurBonus.AjouterCarteDansMain(selectedCarte);
                // Popping every card into a second stack reverses the order once, and pushing them
                // back reverses it again, so the deck keeps its order minus the removed card.
                // Example: a deck of A, B, A, C from the top with A picked leaves B, A, C.
                Stack<Carte> deckTemp = new Stack<Carte>();
                bool retiree = false;

                while (joueurBonus.deck.Count > 0)
                {
                    Carte c = joueurBonus.deck.Pop();

                    // Matching is by name, and only the first deck card sharing the selected
                    // name is dropped, the one that went to the hand.
                    if (retiree || c.Nom != selectedCarte.Nom)
                    {
                        deckTemp.Push(c);
                    }
                    else
                    {
                        retiree = true;
                    }
                }

                while (deckTemp.Count > 0)
                {
                    joueurBonus.deck.Push(deckTemp.Pop());
                }
            }

            ScreenManager.RemoveScreen(this);
        }

        void DestroyMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Equipe equipeAdverse;
            // Any team type other than Dark makes equipeDark the opponent.
            if (joueurBonus.equipe.Type == Type_Equipe.Dark)
            {
                equipeAdverse = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                equipeAdverse = PlatformerGame.jeu.equipeDark;
            }
            // The pick list opens only when the opposing team has allies; otherwise a message says
            // there is nothing to destroy.
            if (equipeAdverse.allies.Count() > 0)
            {
                // The list offers the opposing team's allies and calls DestroyCard with the chosen
                // one.
                MsgBoxScreenPopUp2 msgScreen = new MsgBoxScreenPopUp2(joueurBonus.Nom + " - Bonus", equipeAdverse.allies, new ActionSelect(DestroyCard));
                ScreenManager.AddScreen(msgScreen, e.PlayerIndex);
            }
            else
            {
                MessageBoxScreenExt messageBoxScreen = new MessageBoxScreenExt("No enemy to destroy !",
                                                                false,
                                                                "Ok", "");
               
                ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
            }
            // Each handler ends in OnCancel, after any follow-up screen has been added.
            OnCancel(e.PlayerIndex);

            
        }

        void CallMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Lists the player's own hand, with InvoqueCard as the callback.
            MsgBoxScreenPopUp2 msgScreen = new MsgBoxScreenPopUp2(joueurBonus.Nom + " - Bonus", joueurBonus.main, new ActionSelect(InvoqueCard));
            ScreenManager.AddScreen(msgScreen, e.PlayerIndex);

            OnCancel(e.PlayerIndex);
        }

        void ToHandMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Two guards apply: the hand must hold fewer than Rules.MaxCard cards, and the deck
            // must not be empty. Each failure shows its own message instead of the list.
            if (joueurBonus.main.Count() < Rules.MaxCard)
            {
                if (joueurBonus.deck.Count > 0)
                {
                    // The deck is wrapped as a card set for the list through ToArray, which gives
                    // the cards from the top of the stack down.
                    EnsembleDeCarte ensemble = new EnsembleDeCarte(joueurBonus, joueurBonus.deck.ToArray());
                    MsgBoxScreenPopUp2 msgScreen = new MsgBoxScreenPopUp2(joueurBonus.Nom + " - Bonus", ensemble, new ActionSelect(callCardFromDeck));
                    ScreenManager.AddScreen(msgScreen, e.PlayerIndex);
                }
                else
                {
                    MessageBoxScreenExt messageBoxScreen = new MessageBoxScreenExt("Your deck is empty !",
                                                                    false,
                                                                    "Ok", "");

                    ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
                }
            }
            else
            {
                MessageBoxScreenExt messageBoxScreen = new MessageBoxScreenExt("Too many cards in your hand !",
                                                                    false,
                                                                    "Ok", "");

                ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
            }
            OnCancel(e.PlayerIndex);
        }

        void KnowMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            Equipe equipeAdverse;
            if (joueurBonus.equipe.Type == Type_Equipe.Dark)
            {
                equipeAdverse = PlatformerGame.jeu.equipeLight;
            }
            else
            {
                equipeAdverse = PlatformerGame.jeu.equipeDark;
            }
            // An empty enemy hand gets a message instead of the list.
            if (equipeAdverse.JoueurActif().main.Count() > 0)
            {
                // Shows the opposing active player's hand, with Sort.voidFunction passed as the
                // selection callback instead of a card action.
                MsgBoxScreenPopUp2 msgScreen = new MsgBoxScreenPopUp2(joueurBonus.Nom + " - Bonus", equipeAdverse.JoueurActif().main, new ActionSelect(Sort.voidFunction));
                ScreenManager.AddScreen(msgScreen, e.PlayerIndex);
            }
            else
            {
                MessageBoxScreenExt messageBoxScreen = new MessageBoxScreenExt("Enemy hand empty !",
                                                                false,
                                                                "Ok", "");

                ScreenManager.AddScreen(messageBoxScreen, e.PlayerIndex);
            }
            OnCancel(e.PlayerIndex);
        }

        void IncreaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Network play sends only the bonus player's team name. Local play adds 10 to that
            // team's mana, matching the entry label.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusIncreaseMana, "Dark");
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusIncreaseMana, "Light");
                }
            }
            else
            {
                joueurBonus.equipe.AjouterMana(10);
            }
            OnCancel(e.PlayerIndex);
        }

        void DecreaseMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusDecreaseMana, "Dark");
                }
                else
                {
                    PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(Network.BonusDecreaseMana, "Light");
                }
            }
            else
            {
                Equipe equipeAdverse;
                if (joueurBonus.equipe.Type == Type_Equipe.Dark)
                {
                    equipeAdverse = PlatformerGame.jeu.equipeLight;
                }
                else
                {
                    equipeAdverse = PlatformerGame.jeu.equipeDark;
                }
                equipeAdverse.AjouterMana(-10);
            }
            OnCancel(e.PlayerIndex);
        }
        /// <summary>
        /// The Ok entry leaves through OnCancel with no effect applied.
        /// </summary>
        void NoActionEntrySelected(object sender, PlayerIndexEventArgs e)
            {
               OnCancel(e.PlayerIndex);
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

            // Same blank texture as the results screen, used here as the tinted background of the
            // box in Draw.
            bgTexture = content.Load<Texture2D>("Textures/blank");

            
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

            // Centred 500 by 500 box: with a 1280 by 720 viewport it is (390, 110, 500, 500).
            Rectangle rc = new Rectangle((viewport.Width - screenWitdh) / 2, (viewport.Height - screenHeight) / 2, screenWitdh, screenHeight);
            // Alpha follows the transition, so the box fades in and out with the popup.
            Color color = new Color(255, 255, 255, (int)TransitionAlpha);

            // Draw the background rectangle.
            spriteBatch.Begin();
            // The blank texture, tinted with the transition colour, fills the box.
            spriteBatch.Draw(bgTexture, rc, color);

            SpriteFont font = ScreenManager.Font;

            spriteBatch.DrawString(font, menuTitle, titlePosition, Color.Red);

            for (int i = 0; i < menuEntries.Count; i++)
            {
                MenuEntry menuEntry = menuEntries[i];

                // The highlight goes to the selected entry only while this popup is the active
                // screen.
                bool isSelected = IsActive && (i == selectedEntry);

                menuEntry.Draw(this, menuEntry.Position, isSelected, gameTime);
            }

            spriteBatch.End();
        }

        #endregion
    }
}
