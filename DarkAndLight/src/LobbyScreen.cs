/*
 * Runs the two-player network lobby and the deck exchange that comes before a networked match.
 * HandleInput marks local gamers ready and, once exactly two gamers are in the session and
 * everyone is ready, builds the local and remote teams on PlatformerGame.jeu, has the host start
 * the session, sends the local deck string and sets bApresEmission. Update then steps through
 * bApresEmission and bDeckReceived: it reads the opponent's deck, then the host sends a true start
 * signal while the client waits for it, and both switch to the game loop step. Draw renders into
 * the shared render target and copies it to the back buffer; an error in Update leaves the
 * session, one in Draw exits the screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using System;
using System.Collections.Generic;
using System.Linq;
using XELibrary;

namespace DarkAndLight
{
    class LobbyScreen : MenuScreen
    {
        #region Fields

        /// <summary>
        /// Session passed at construction; HandleInput and Draw use it, while Update reads packets
        /// through PlatformerGame.jeu.networkSession.
        /// </summary>
        NetworkSession networkSession;

        Texture2D isReadyTexture;
        Texture2D hasVoiceTexture;
        Texture2D isTalkingTexture;
        Texture2D voiceMutedTexture;

        /// <summary>
        /// bPret: match setup in HandleInput has already run and must not repeat. bApresEmission:
        /// our deck has been sent and the opponent's deck is awaited. bDeckReceived: that deck has
        /// arrived and the start handshake is pending. Update checks bApresEmission first, so at
        /// most one stage runs per frame.
        /// </summary>
        bool bPret; bool bApresEmission; bool bDeckReceived;

        // informations about the message box
        MessageBoxDarkenInfos infosMsgBox;
        Texture2D blankTexture;
        SpriteFont fontMsgDarken;
        #endregion

        #region Initialization


        public LobbyScreen(NetworkSession networkSession) : base("Lobby screen")
        {
            this.networkSession = networkSession;
            bPret = false;
            bApresEmission = false;
            bDeckReceived = false;

            // One message box instance is reused for both hint lines, with its text and position
            // overwritten before each of its Draw calls.
            infosMsgBox = new MessageBoxDarkenInfos("", 0, 0);

            // The blank texture, like the icon textures in LoadContent, comes from the game's
            // shared content manager.
            ContentManager content = ScreenManager.Game.Content;
            blankTexture = content.Load<Texture2D>("Textures\\blank");
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.messageBoxDarken2, 0);

            TransitionOnTime = TimeSpan.FromSeconds(0.5);
            TransitionOffTime = TimeSpan.FromSeconds(0.5);

        }


        /// <summary>
        /// Fonction that loads up all the textures that can be displayed by the lobby
        /// </summary>
        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;
            isReadyTexture = content.Load<Texture2D>("Chat\\chat_ready");
            hasVoiceTexture = content.Load<Texture2D>("Chat\\chat_able");
            isTalkingTexture = content.Load<Texture2D>("Chat\\chat_talking");
            voiceMutedTexture = content.Load<Texture2D>("Chat\\chat_mute");
        }


        #endregion


        public override void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                       bool coveredByOtherScreen)
        {
            // The base update runs first, so IsExiting already reflects a transition started this
            // frame before any packet is read.
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            try
            {

                if (!IsExiting)
                {
                    NetworkGamer gamer0;
                    LocalNetworkGamer lG = PlatformerGame.jeu.networkSession.LocalGamers[0];
                    if (bApresEmission == true)
                    {
                        while (lG.IsDataAvailable)
                        {
                            lG.ReceiveData(PlatformerGame.jeu.packetReader, out gamer0);

                            // Only the first packet from the remote gamer is read as a deck
                            // string; the loop stops there, so the host's start signal that may
                            // follow is left for the next Update.
                            if (!gamer0.IsLocal)
                            {
                                bApresEmission = false;
                                // The remote team's deck is emptied before refilling, so the
                                // received list replaces whatever deck that player was built with.
                                PlatformerGame.jeu.EquipeNonHumain().JoueurActif().deck.Clear();
                                BoucleDeJeu.deckAdva = PlatformerGame.jeu.packetReader.ReadString();
                                // The deck arrives as card names joined by '|'; names that
                                // isPresentCopy cannot resolve come back null and are dropped.
                                String[] tabCartes = BoucleDeJeu.deckAdva.Split('|');

                                System.Collections.Generic.Stack<Carte> pileInter = new System.Collections.Generic.Stack<Carte>();
                                // Walking the names backwards into a stack and popping them out
                                // pushes them onto the deck in message order: for "A|B|C"
                                // pileInter receives C, B, A, then the deck receives A, B, C.
                                for (int i = tabCartes.Length - 1; i >= 0; i--)
                                {
                                    Carte c = PlatformerGame.jeu.gameData.allCards.isPresentCopy(tabCartes[i]);
                                    if (c != null) pileInter.Push(c);
                                }
                                while (pileInter.Count > 0)
                                {
                                    PlatformerGame.jeu.EquipeNonHumain().JoueurActif().deck.Push(pileInter.Pop());
                                }

                                // Together with bApresEmission cleared above, this moves the next
                                // Update on to the start handshake.
                                bDeckReceived = true;
                                break;
                            }
                        }
                    }
                    else if (bDeckReceived == true)
                    {
                        // The host drives the start: it writes a single true, sends it reliably
                        // and in order to the first remote gamer, then reads and discards any
                        // packets still queued before switching to the game loop.
                        if (lG.IsHost)
                        {
                            bDeckReceived = false;
                            NetworkGamer adversaire = PlatformerGame.jeu.networkSession.RemoteGamers[0];
                            PlatformerGame.jeu.packetWriter.Flush();
                            PlatformerGame.jeu.packetWriter.Write(true);
                            lG.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, adversaire);
                            while (lG.IsDataAvailable)
                            {
                                lG.ReceiveData(PlatformerGame.jeu.packetReader, out gamer0);
                            }

                            PlatformerGame.jeu.ChangerEtape(this, Type_Etape.BoucleDeJeu);
                        }
                        else
                        {
                            // The client reads packets until a remote one holds true; a remote
                            // false is consumed and ignored, and packets from local gamers are
                            // skipped without reading their payload.
                            while (lG.IsDataAvailable)
                            {
                                lG.ReceiveData(PlatformerGame.jeu.packetReader, out gamer0);
                                if (!gamer0.IsLocal)
                                {
                                    bool bSignalDepart = false;
                                    bSignalDepart = PlatformerGame.jeu.packetReader.ReadBoolean();
                                    if (bSignalDepart == true)
                                    {
                                        // As on the host, any packets still queued are read and
                                        // discarded before the step changes.
                                        while (lG.IsDataAvailable)
                                        {
                                            lG.ReceiveData(PlatformerGame.jeu.packetReader, out gamer0);
                                        }

                                        PlatformerGame.jeu.ChangerEtape(this, Type_Etape.BoucleDeJeu);
                                        // Clearing the flag stops further handshake reads, and the
                                        // break leaves the receive loop.
                                        bDeckReceived = false;
                                        break;
                                    }
                                }
 
                            }
                        }
                    }
                }
            }
            catch (Exception e1)
            {
                // Any exception in the lobby exchange, such as indexing an empty gamer list or
                // reading a malformed packet, ends the session without a message.
                NetworkSessionComponent.LeaveSessionWithoutMsg();
            }
        }



        #region Input handling



        public override void HandleInput(InputState input)
        {
            // Every local gamer's pad is checked; Back is ignored once match setup has run.
            foreach (LocalNetworkGamer gamer in networkSession.LocalGamers)
            {
                PlayerIndex playerIndex = gamer.SignedInGamer.PlayerIndex;
                PlayerIndex requestingPlayer;

                // The game session can only change in response to input from
                // the host, who is the only person allowed to press start.
                if (input.IsMenuSelect(playerIndex, out requestingPlayer))
                {
                    HandleMenuSelect(gamer);
                }
                else if (input.IsMenuCancel(playerIndex, out requestingPlayer) && !bPret)
                {
                    HandleMenuCancel(gamer);
                }
            }

            // Setup runs once; after it, only the ready input above is still processed.
            if (bPret) return;

            // When all local players are ready, the host can start the game.
            // If any of the remote players subsequently become unready, the game 
            // automatically cancels the start, so the host can move around in 
            // the lobby without worrying that players might leave the game 
            // while their back is turned.
            if (networkSession.AllGamers.Count == 2 && networkSession.IsEveryoneReady)
            {
                // Set before any setup step, so the block below runs at most once even if it
                // throws partway through.
                bPret = true;

                LocalNetworkGamer hoteLocal = networkSession.LocalGamers[0];
                Joueur joueur1;

                // The local team takes the side given by jeu.Theme and uses deckHumain2 when
                // DeckConstructionScreen2.isDeck2Active is true, deckHumain otherwise; it is
                // stored in equipeLight or equipeDark to match.
                if (PlatformerGame.jeu.Theme == ThemeDeJeu.Light)
                {
                    Equipe equipeHumaine = new Equipe(PlatformerGame.jeu, Type_Equipe.Light);
                    if (DeckConstructionScreen2.isDeck2Active == true)
                    {
                        joueur1 = new Joueur(hoteLocal.Gamertag, Type_De_Joueur.Human,
                    equipeHumaine, PlatformerGame.jeu.gameData.deckHumain2);
                    }
                    else
                    {
                        joueur1 = new Joueur(hoteLocal.Gamertag, Type_De_Joueur.Human,
                    equipeHumaine, PlatformerGame.jeu.gameData.deckHumain);
                    }

                    equipeHumaine.AjouterJoueur(joueur1); equipeHumaine.isHuman = true;
                    PlatformerGame.jeu.equipeLight = equipeHumaine;
                }
                else
                {
                    Equipe equipeHumaine = new Equipe(PlatformerGame.jeu, Type_Equipe.Dark);
                    if (DeckConstructionScreen2.isDeck2Active == true)
                    {
                        joueur1 = new Joueur(hoteLocal.Gamertag, Type_De_Joueur.Human,
                   equipeHumaine, PlatformerGame.jeu.gameData.deckHumain2);
                    }
                    else
                    {
                        joueur1 = new Joueur(hoteLocal.Gamertag, Type_De_Joueur.Human,
                   equipeHumaine, PlatformerGame.jeu.gameData.deckHumain);
                    }
                    equipeHumaine.AjouterJoueur(joueur1); equipeHumaine.isHuman = true;
                    PlatformerGame.jeu.equipeDark = equipeHumaine;
                }

                // The local player is bound to humanPlayerIndex1's pad and stored in the local
                // gamer's Tag.
                joueur1.AffecterPad(GameParameters.humanPlayerIndex1);
                hoteLocal.Tag = joueur1;

                NetworkGamer adversaire = networkSession.RemoteGamers[0];
                string nom = adversaire.Gamertag;
                // An empty gamertag is shown as "Noname".
                if (nom.Length == 0) nom = "Noname";

                JoueurNet adver;

                // The remote team takes the other side.
                if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
                {
                    Equipe equipeNonHumaine = new Equipe(PlatformerGame.jeu, Type_Equipe.Light);
                    // The opponent is a JoueurNet tied to the remote gamer, on the opposite team
                    // flagged as not human; the remote gamer's Tag points back to it below.
                    adver = new JoueurNet(nom, Type_De_Joueur.Human, equipeNonHumaine, adversaire);
                    PlatformerGame.jeu.equipeLight = equipeNonHumaine;
                    PlatformerGame.jeu.equipeLight.isHuman = false;

                    equipeNonHumaine.AjouterJoueur(adver);
                }
                else
                {
                    Equipe equipeNonHumaine = new Equipe(PlatformerGame.jeu, Type_Equipe.Dark);
                    adver = new JoueurNet(nom, Type_De_Joueur.Human, equipeNonHumaine, adversaire);
                    PlatformerGame.jeu.equipeDark = equipeNonHumaine;
                    PlatformerGame.jeu.equipeDark.isHuman = false;

                    equipeNonHumaine.AjouterJoueur(adver);
                }
                adversaire.Tag = adver;

                // Turn order: on the host its own team goes second and the remote team first,
                // while the client assigns the mirror, so both machines agree that the joining
                // player starts.
                if (PlatformerGame.jeu.networkSession.IsHost)
                {
                    PlatformerGame.jeu.EquipeHumain().ChoisirSecond();
                    PlatformerGame.jeu.EquipeNonHumain().ChoisirFirst();
                }
                else
                {
                    PlatformerGame.jeu.EquipeHumain().ChoisirFirst();
                    PlatformerGame.jeu.EquipeNonHumain().ChoisirSecond();
                }

                // Game settings are switched to a plain network match, tutorial and campaign off,
                // after both teams are installed on jeu.
                PlatformerGame.jeu.CreerNetworkSimple();
                PlatformerGame.jeu.isTutorial = false;
                PlatformerGame.jeu.isCompagne = false;
                PlatformerGame.jeu.enemyCompagne = null;
                PlatformerGame.jeu.gameParameters.ChangerTypeDeJeu(TypeDeJeu.network);
                PlatformerGame.jeu.gameParameters.InitialiserPartie();

                if (PlatformerGame.jeu.networkSession.IsHost)
                {
                    // Only the host starts the session.
                    networkSession.StartGame();
                }

                // The deck given to the Joueur constructor is replaced by Jeu.theNetworkDeck; the
                // string BoucleDeJeu.sDeck is what the opponent receives.
                joueur1.deck = Jeu.theNetworkDeck;

                PlatformerGame.jeu.packetWriter.Flush();
                PlatformerGame.jeu.packetWriter.Write(BoucleDeJeu.sDeck);

                LocalNetworkGamer l = PlatformerGame.jeu.networkSession.LocalGamers[0];
                // Sent reliably and in order to the remote gamer, whose Update parses it as a
                // '|'-separated list of card names.
                l.SendData(PlatformerGame.jeu.packetWriter, SendDataOptions.ReliableInOrder, adversaire);

                // From here Update listens for the opponent's deck.
                bApresEmission = true;

            }
        }


        /// <summary>
        /// Handles the Start button being pressed on the input device of the
        /// specified gamer.
        /// </summary>
        void HandleMenuSelect(LocalNetworkGamer gamer)
        {
            // Ready is only ever set here, never cleared, so a gamer stays ready for the rest of
            // the lobby.
            if (gamer.IsReady == false)
            {
                gamer.IsReady = true;
            }
        }


        /// <summary>
        /// Handles the Back button being pressed on the input device of the
        /// specified gamer.
        /// </summary>
        void HandleMenuCancel(LocalNetworkGamer gamer)
        {
            // Host cannot leave as remote gamers exist
            if (networkSession.IsHost && (networkSession.RemoteGamers.Count > 0))
            {
                // The host returns without leaving while any remote gamer is present; a client, or
                // a host alone, leaves through LeaveSession.
                return;
            }

            PlayerIndex gamerIndex = gamer.SignedInGamer.PlayerIndex;

            // Gracefully leave the session
            NetworkSessionComponent.LeaveSession(ScreenManager, gamerIndex);
        }

        #endregion
        #region Drawing

        /// <summary>
        /// Draws the lobby screen.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            try
            {
                // The lobby is drawn into PlatformerGame.mainRenderTarget at full HD coordinates
                // and copied to the back buffer at the end.
                ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
                ScreenManager.GraphicsDevice.Clear(Color.White);

                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
                SpriteFont font = ScreenManager.Font;
                int espaceSautDeLigne = 45;

                spriteBatch.Begin();

                spriteBatch.Draw(MainMenuScreen.fondEcran,
                    new Rectangle(0, 0, GameParameters.WidthFullHD, GameParameters.HeightFullHD),
                    Color.White);

                // The Ready and Back hints appear only while the first local gamer is not yet
                // ready, stacked 45 pixels apart starting at infosPosition.
                if (networkSession.LocalGamers[0].IsReady == false)
                {
                    infosMsgBox.Message = "Ready";
                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y;
                    infosMsgBox.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken,
                                        blankTexture);

                    infosMsgBox.Message = "Back";
                    infosMsgBox.vectBoxPosition.X = GameParameters.infosPosition.X;
                    infosMsgBox.vectBoxPosition.Y = GameParameters.infosPosition.Y + espaceSautDeLigne;
                    infosMsgBox.Draw(spriteBatch, PlatformerGame.BBoutton, fontMsgDarken,
                                    blankTexture);

                }
                spriteBatch.End();

                // base.Draw runs with the batch ended, between the background and hints and the
                // gamer list.
                base.Draw(gameTime);

                // An icon is drawn next to each gamer indicating his state (ready, has voice, etc.)
                Vector2 gamerPosition = new Vector2(100, 150);

                // Fade the list of gamers during screen transitions
                float transitionOffset = (float)Math.Pow(TransitionPosition, 2);

                if (ScreenState == ScreenState.TransitionOn)
                {
                    gamerPosition.X -= transitionOffset * 256;
                }
                else
                {
                    gamerPosition.X += transitionOffset * 512;
                }

                // Draw the list of gamers
                spriteBatch.Begin();

                int column = 0;

                foreach (NetworkGamer gamer in networkSession.AllGamers)
                {
                    DrawGamer(gamer, gamerPosition);

                    // When the eighth gamer has been drawn, the list moves 433 pixels right and
                    // restarts at Y 150; every other step moves down one font line.
                    if (++column == 8)
                    {
                        gamerPosition.X += 433;
                        gamerPosition.Y = 150;
                    }
                    else
                        gamerPosition.Y += ScreenManager.Font.LineSpacing;
                }
                spriteBatch.End();

                // Back on the back buffer, the render target is drawn into mainRenderRegion with
                // the effetNothing pass and opaque blending.
                ScreenManager.GraphicsDevice.SetRenderTarget(null);
                ScreenManager.GraphicsDevice.Clear(Color.White);
                PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();
                spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);

                spriteBatch.Draw(PlatformerGame.mainRenderTarget,
                    PlatformerGame.mainRenderRegion, Color.White);

                spriteBatch.End();
            }
            catch (Exception e1)
            {
                // On any error the sprite batch is ended if possible, a failure there is ignored,
                // and the screen exits in every case.
                SpriteBatch spriteBatch = ScreenManager.SpriteBatch;

                try
                {
                    try
                    {
                        spriteBatch.End();
                    }
                    catch
                    {
                    }
                }
                finally
                {
                    ExitScreen();
                }
            }

        }


        /// <summary>
        /// Helper draws the gamertag of a particular network session member.
        /// </summary>
        void DrawGamer(NetworkGamer gamer, Vector2 position)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Row layout: ready icon at position plus (0, 12), voice icon 34 pixels to its right,
            // gamertag at position plus (68, 0).
            Vector2 iconWidth = new Vector2(34, 0);
            Vector2 iconOffset = new Vector2(0, 12);

            // Draw an icon indicating gamer state (ready, has voice, etc.)
            Vector2 iconPosition = position + iconOffset;

            if (gamer.IsReady)
            {
                // Display a check mark if this gamer is ready
                spriteBatch.Draw(isReadyTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.Lime));
            }

            iconPosition += iconWidth;

            // At most one voice icon is shown, by priority muted, then talking, then has voice; a
            // gamer with none gets an empty slot.
            if (gamer.IsMutedByLocalUser)
            {
                // Display a microphone with an X over it if this gamer has been muted locally.
                spriteBatch.Draw(voiceMutedTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.Red));
            }
            else if (gamer.IsTalking)
            {
                // Display a highlighted microphone if this gamer is talking.
                spriteBatch.Draw(isTalkingTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.Yellow));
            }
            else if (gamer.HasVoice)
            {
                // Display a normal microphone if this gamer has a headset.
                spriteBatch.Draw(hasVoiceTexture, iconPosition,
                                 FadeAlphaDuringTransition(Color.White));
            }

            // Draw the gamertag by itself
            string gamertag = gamer.Gamertag;
            // Every gamertag is drawn in red.
            Color gamertagColor = Color.Red;

            spriteBatch.DrawString(font, gamertag, position + (iconWidth * 2),
                                    FadeAlphaDuringTransition(gamertagColor));

        }


        /// <summary>
        /// Helper to include TransitionAlpha in the alpha of the specified color.
        /// </summary>
        Color FadeAlphaDuringTransition(Color color)
        {
            // RGB are kept and alpha comes from TransitionAlpha, so icons and names fade with the
            // screen transition.
            return new Color(color.R, color.G, color.B, TransitionAlpha);
        }


        #endregion
    }
}
