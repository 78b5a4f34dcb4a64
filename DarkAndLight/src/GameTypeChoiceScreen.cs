/*
 * Menu screen that lists the game modes and sends the player on to the next stage. Campaign, match
 * and training each set flags on the shared game object and switch its stage. System link and Live
 * first shuffle the human deck into a static network stack and record the card names as a
 * "|"-separated string. They then push a profile sign-in screen, which opens the session screen
 * once a profile is signed in. Drawing goes into the main render target first, and that target is
 * then scaled onto the back buffer.
 */
using System;
using XELibrary;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Content;

namespace DarkAndLight
{
    class GameTypeChoiceScreen : MenuScreen
    {
        /// <summary>
        /// Gives the handlers access to the game object whose flags, parameters and stage they
        /// change.
        /// </summary>
        Etape etape;
        MessageBoxDarkenInfos msgBoxDarkenInfos;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;

        public GameTypeChoiceScreen(Etape etapeVar)
            : base("Game type menu")
        {
            this.etape = etapeVar;
            // Entries are laid out top to bottom from MenuEntryPosition, each one LineSpacingMenu
            // below the last, so their screen order matches the order they are added below.
            int hauteurCasesRectangle = GameParameters.LineSpacingMenu;
            Vector2 pos = new Vector2(GameParameters.MenuEntryPosition.X, GameParameters.MenuEntryPosition.Y);
            MenuEntry campagneEntry = new MenuEntry("Campaign", pos);
            pos.Y += hauteurCasesRectangle;
            MenuEntry matchGameEntry = new MenuEntry("Campaign (match)", pos);
            pos.Y += hauteurCasesRectangle;
            MenuEntry liveEntry = new MenuEntry("XBOX Live", pos);
            pos.Y += hauteurCasesRectangle;
            MenuEntry systemLinkEntry = new MenuEntry("System link", pos);
            pos.Y += hauteurCasesRectangle;
            MenuEntry trainingEntry = new MenuEntry("Training", pos);
            pos.Y += hauteurCasesRectangle;
            MenuEntry back = new MenuEntry("Back", pos);

            // One info box, created empty, is reused in Draw for each button hint by changing its
            // message and position before each draw.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);

            matchGameEntry.Selected += MatchGameMenuEntrySelected;
            campagneEntry.Selected += CampagneMenuEntrySelected;
            liveEntry.Selected += LiveMenuEntrySelected;
            systemLinkEntry.Selected += SystemLinkMenuEntrySelected;
            trainingEntry.Selected += SimpleGameMenuEntrySelected;
            back.Selected += this.OnCancel;

            // The order added here sets selectedEntry's indices: 0 is Campaign and 5 is Back.
            MenuEntries.Add(campagneEntry);
            MenuEntries.Add(matchGameEntry);
            MenuEntries.Add(liveEntry);
            MenuEntries.Add(systemLinkEntry);
            MenuEntries.Add(trainingEntry);
            MenuEntries.Add(back);
        }

        /// <summary>
        /// The font and the blank texture are needed by the button-hint boxes drawn in Draw.
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = GameScreen.ScreenManager.Game.Content;
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.Lisible, 0);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
        }

        /// <summary>
        /// Replaces the base menu input handling with wrap-around navigation plus the A and B
        /// buttons.
        /// </summary>
        public override void HandleInput(InputState input)
        {
            // Move to the previous menu entry?
            if (input.IsMenuUp(ControllingPlayer))
            {
                // Moving up from the first entry wraps to the last one; moving down from the last
                // wraps back to 0.
                selectedEntry--;

                if (selectedEntry < 0)
                    selectedEntry = menuEntries.Count - 1;
            }

            // Move to the next menu entry?
            if (input.IsMenuDown(ControllingPlayer))
            {
                selectedEntry++;

                if (selectedEntry >= menuEntries.Count)
                    selectedEntry = 0;
            }
            // After wrapping, the index can only be out of range if the list is empty, because Up
            // would leave it at -1 and Down at 0.
            if ((selectedEntry < menuEntries.Count) && (selectedEntry >= 0))
            {
                if (input.IsButtonAPress(ControllingPlayer))
                {
                    // Selection and cancel are reported for humanPlayerIndex1, not for the pad
                    // that pressed the button.
                    OnSelectEntry(selectedEntry, GameParameters.humanPlayerIndex1);
                }
                else if (input.IsButtonBPress(ControllingPlayer))
                {
                    OnCancel(GameParameters.humanPlayerIndex1);
                }
            }

        }

        /// <summary>
        /// Event handler for when the campaign menu entry is selected.
        /// </summary>
        void CampagneMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {

            // Campaign and match differ only in the game type they set. Both mark the game as a
            // campaign and go to the Campagne stage.
            etape.jeu.gameParameters.ChangerTypeDeJeu(TypeDeJeu.simple);
            etape.jeu.isCompagne = true;
            etape.jeu.ChangerEtape(Type_Etape.Campagne);
        }

        /// <summary>
        /// Event handler for when the system link menu entry is selected.
        /// </summary>
        void SystemLinkMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession(NetworkSessionType.SystemLink, e.PlayerIndex);
        }


        /// <summary>
        /// Event handler for when the live menu entry is selected.
        /// </summary>
        void LiveMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            CreateOrFindSession(NetworkSessionType.PlayerMatch, e.PlayerIndex);
        }

        /// <summary>
        /// Helper method shared by the above two handlers.
        /// </summary>
        void CreateOrFindSession(NetworkSessionType sessionType,
                                     PlayerIndex playerIndex)
        {

            // A new empty network deck is created each time, so a second visit does not stack
            // cards on top of the earlier ones.
            Jeu.theNetworkDeck = new Stack<Carte>();
            EnsembleDeCarte deck;
            // The choice between deckHumain2 and deckHumain depends on
            // DeckConstructionScreen2.isDeck2Active. The arrays are copied into a new set, which
            // the shuffle below empties.
            if (PlatformerGame.jeu.Theme == ThemeDeJeu.Light)
            {
                if (DeckConstructionScreen2.isDeck2Active)
                {
                    deck = new EnsembleDeCarte(PlatformerGame.jeu.gameData.deckHumain2.ToArray());
                }
                else
                {
                    deck = new EnsembleDeCarte(PlatformerGame.jeu.gameData.deckHumain.ToArray());
                }
            }
            else
            {
                if (DeckConstructionScreen2.isDeck2Active)
                {
                    deck = new EnsembleDeCarte(PlatformerGame.jeu.gameData.deckHumain2.ToArray());
                }
                else
                {
                    deck = new EnsembleDeCarte(PlatformerGame.jeu.gameData.deckHumain.ToArray());
                }
            }

            int indice;
            do
            {
                // Shuffles by drawing a random card from the remaining set, pushing it and
                // removing it, until the set is empty.
                indice = Utilities.NombreAleatoire(0, deck.Count());
                Jeu.theNetworkDeck.Push(deck.CarteAt(indice));
                deck.RemoveAt(indice);

            } while (deck.Count() > 0);

            // Popping the whole stack builds sDeck from the top card down. For a shuffled stack
            // with A at the bottom and C on top, this gives "|C|B|A".
            Stack<Carte> tempStack = new Stack<Carte>();
            BoucleDeJeu.sDeck = "";
            Carte carteTemp;
            while (Jeu.theNetworkDeck.Count > 0)
            {
                carteTemp = Jeu.theNetworkDeck.Pop();
                
                BoucleDeJeu.sDeck  += "|" + carteTemp.Nom;


                tempStack.Push(carteTemp);
            }

            // Drops the leading separator, so "|C|B|A" becomes "C|B|A".
            BoucleDeJeu.sDeck = BoucleDeJeu.sDeck.Remove(0, 1);

            // The stack is refilled from tempStack through tempStack2. Tracing the example, the
            // network deck ends as C, B, A from bottom to top, so sDeck now lists the cards in
            // order from bottom to top.
            Stack<Carte> tempStack2 = new Stack<Carte>();
            while (tempStack.Count > 0)
            {
                tempStack2.Push(tempStack.Pop());
            }
            while (tempStack2.Count > 0)
            {
                Jeu.theNetworkDeck.Push(tempStack2.Pop());
            }


            // The session screen is created only inside the ProfileSignedIn handler, so no session
            // is created or searched for until a profile has signed in.
            ProfileSignInScreen profileSignInScreen =
                new ProfileSignInScreen(sessionType);

            // Once a profile is selected, create a new CreateOrFindSessionScreen.
            profileSignInScreen.ProfileSignedIn += delegate
            {
                GameScreen createOrFindSessionScreen =
                    new CreateOrFindSessionScreen(sessionType);
                GameScreen.ScreenManager.AddScreen(createOrFindSessionScreen, playerIndex);
            };


            // Only the sign-in screen is added now, for the pad that chose the entry.
            GameScreen.ScreenManager.AddScreen(profileSignInScreen, playerIndex);
        }

        /// <summary>
        /// Event handler for when the Match Game menu entry is selected.
        /// </summary>
        void MatchGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            etape.jeu.gameParameters.ChangerTypeDeJeu(TypeDeJeu.match);
            etape.jeu.isCompagne = true;
            etape.jeu.ChangerEtape(Type_Etape.Campagne);
        }

        /// <summary>
        /// Draws the background, the menu and the button hints into the main
        /// render target, then copies it to the screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // Everything is drawn at 1920x1080 into mainRenderTarget, then scaled to the screen at
            // the end of the method.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);
            spriteBatch.End();

            // Called between the background batch and the hint batch, so the menu entries appear
            // over the background and under the button hints.
            base.Draw(gameTime);

            spriteBatch.Begin();
            // Places the "Move" hint box 55 pixels below the "Select" box.
            int ecartementRectangle = 55;
            msgBoxDarkenInfos.Message = "Select";
            msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
            msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
            msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);
            msgBoxDarkenInfos.Message = "Move";
            msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartementRectangle;
            msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.DBoutton, fontMsgDarken, blankTexture);
            spriteBatch.End();

            // Switches back to the back buffer and draws the finished target opaquely into
            // mainRenderRegion, with the effetNothing pass applied first.
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            ScreenManager.GraphicsDevice.Clear(Color.White);
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);
            spriteBatch.End();


        }

        void SimpleGameMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            // Training clears the tutorial and campaign state and the campaign enemy before
            // setting up a simple game, then starts at the PileOuFace stage.
            etape.jeu.isTutorial = false;
            etape.jeu.isCompagne = false;
            etape.jeu.enemyCompagne = null;
            etape.jeu.gameParameters.ChangerTypeDeJeu(TypeDeJeu.simple);
            etape.jeu.gameParameters.InitialiserPartie();
            etape.jeu.ChangerEtape(Type_Etape.PileOuFace);
        }
    }
}
