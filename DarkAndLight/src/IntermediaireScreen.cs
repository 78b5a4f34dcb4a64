/*
 * Shows the score between games of a match and, when Continue is chosen, decides whether the match
 * is over. Draw and OnCancel both compute the same win threshold, half the match length rounded
 * up, from etape.jeu.gameParameters. Draw uses it to choose the result text. OnCancel uses it to
 * choose the next stage: either the main screen, with player statistics updated and saved, or
 * PileOuFace for another game. Drawing uses a fixed 1920 by 1080 layout inside
 * PlatformerGame.mainRenderTarget.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using XELibrary;


namespace DarkAndLight
{
    class IntermediaireScreen : MenuScreen
    {
        /// <summary>
        /// Stage object whose jeu holds the match parameters and performs the stage changes.
        /// </summary>
        private Etape etape;
        private MessageBoxDarkenInfos msgBoxDarkenInfos;
        private Texture2D blankTexture;
        private SpriteFont fontMsgDarken;


        public IntermediaireScreen(Etape etapeVar): base("Battle Result")
        {
            etape = etapeVar;

            // This is the only entry, and selecting it runs the overridden OnCancel below, which
            // holds the match-end logic.
            MenuEntry continueMenuEntry = new MenuEntry("Continue",new Vector2(0f));
            continueMenuEntry.Selected += OnCancel;
            MenuEntries.Add(continueMenuEntry);
            // Starts with an empty message; Draw rewrites the text and position on every frame
            // before drawing it.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);
        }

        public override void LoadContent()
        {
            ContentManager content = ScreenManager.Game.Content;

            // The small font is used both to measure the message for centring and to draw it.
            fontMsgDarken = ScreenManager.FontNiv(TypeFont.Small);


            blankTexture = content.Load<Texture2D>(@"Textures\blank");
        }

        protected override void OnCancel(PlayerIndex playerIndex)
        {
            // Games needed to take the match: a 3-game match gives ceil(1.5) = 2, and a 4-game
            // match also gives 2.
            double diviseurDeNombreDePartie = Math.Ceiling((double)etape.jeu.gameParameters.nombreDePartieMatch / 2);
            // While fewer games than the threshold have been played, play goes straight on to
            // PileOuFace for the next game.
            if (etape.jeu.gameParameters.nombreDePartieJouer >= diviseurDeNombreDePartie)
            {
                // Dark is tested first, so if both win counts reach the threshold, as at 2–2 in a
                // four-game match, this branch runs.
                if (etape.jeu.gameParameters.darkGagne >= diviseurDeNombreDePartie)
                {
                    etape.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);

                    // Victories are credited only when the winning side is human. The online and
                    // campaign counters are checked separately, so both rise if both flags are
                    // set.
                    if (PlatformerGame.jeu.equipeDark.isHuman)
                    {
                        if (PlatformerGame.jeu.EnLigne)
                        {
                            PlatformerGame.jeu.jSerialized.NombreDeVictoireEnLigne += 1;
                        }

                        if (PlatformerGame.jeu.isCompagne)
                        {
                            // Raises the best level reached to one past the beaten campaign enemy
                            // and never lowers it: beating level 3 with a stored 2 gives 4, while
                            // a stored 5 stays.
                            if (PlatformerGame.jeu.jSerialized.NiveauAtteintMax < etape.jeu.enemyCompagne.level + 1)
                            {
                                PlatformerGame.jeu.jSerialized.NiveauAtteintMax = etape.jeu.enemyCompagne.level + 1;
                            }

                            PlatformerGame.jeu.jSerialized.NombreDeVictoireHorsLigne += 1;
                        }
                    }

                    // In both outcomes, an online or campaign match adds one game played whichever
                    // side won, and Etape.SaveData runs for every decided match.
                    if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
                    {
                        PlatformerGame.jeu.jSerialized.NombreTotalDePartieJouer += 1;
                    }
                    Etape.SaveData();
                }
                else if (etape.jeu.gameParameters.lightGagne >= diviseurDeNombreDePartie)
                {
                    etape.jeu.ChangerEtape(this, Type_Etape.Ecran_Principal);

                    // Mirrors the dark branch for a light victory, with the human check made on
                    // equipeLight.
                    if (PlatformerGame.jeu.equipeLight.isHuman)
                    {
                        if (PlatformerGame.jeu.EnLigne)
                        {
                            PlatformerGame.jeu.jSerialized.NombreDeVictoireEnLigne += 1;
                        }

                        if (PlatformerGame.jeu.isCompagne)
                        {
                            if (PlatformerGame.jeu.jSerialized.NiveauAtteintMax < etape.jeu.enemyCompagne.level + 1)
                            {
                                PlatformerGame.jeu.jSerialized.NiveauAtteintMax = etape.jeu.enemyCompagne.level + 1;
                            }

                            PlatformerGame.jeu.jSerialized.NombreDeVictoireHorsLigne += 1;
                        }
                    }

                    if (PlatformerGame.jeu.EnLigne || PlatformerGame.jeu.isCompagne)
                    {
                        PlatformerGame.jeu.jSerialized.NombreTotalDePartieJouer += 1;
                    }
                    Etape.SaveData();
                }
                else
                {
                    // Enough games have been played, but neither side has reached the threshold
                    // yet, so another game is needed.
                    etape.jeu.ChangerEtape(this, Type_Etape.PileOuFace);
                }
            }
            else
            {
                etape.jeu.ChangerEtape(this, Type_Etape.PileOuFace);
            }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            // Everything is drawn into the shared render target in 1920 by 1080 coordinates and
            // scaled onto the screen at the end.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            
             ScreenManager.GraphicsDevice.Clear(Color.White);

             // Draw the scene as it would be without any pixel shader.
             spriteBatch.Begin();

             spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, 1920, 1080), Color.White);


             double diviseurDeNombreDePartie = Math.Ceiling((double)etape.jeu.gameParameters.nombreDePartieMatch / 2);
             Vector2 vectPosition = new Vector2(0f);
             string str = "Continue";
             // The text always opens with Continue and the running win counts. A result line is
             // added only once the match is decided by the same test OnCancel uses.
             str = str + "\nLight win : " + etape.jeu.gameParameters.lightGagne + "\nDark win : " + etape.jeu.gameParameters.darkGagne;
             if (etape.jeu.gameParameters.nombreDePartieJouer >= diviseurDeNombreDePartie)
             {
                 if (etape.jeu.gameParameters.darkGagne >= diviseurDeNombreDePartie)
                 {
                     // The flavour line depends on whether the human team is the winner.
                     if (etape.jeu.EquipeHumain() == etape.jeu.equipeDark)
                     {
                         str += "\nThe dark win\nDarkness is almighty than the light";
                     }
                     else
                     {
                         str += "\nThe dark win\nCome with us to dominate the world";
                     }
                 }
                 else if (etape.jeu.gameParameters.lightGagne >= diviseurDeNombreDePartie)
                 {
                     if (etape.jeu.EquipeHumain() == etape.jeu.equipeLight)
                     {
                         str += "\nThe light win\nLet the light still reign in your heart";
                     }
                     else
                     {
                         str += "\nThe light win\nThe light always win against evil";
                     }
                 }
             }
             // Centres the block on the 1920-wide target: a message 600 pixels wide gets X = 660.
             // Y is fixed at the vertical middle.
             vectPosition.X = (1920f - fontMsgDarken.MeasureString(str).X) / 2;
             vectPosition.Y = 540;

             msgBoxDarkenInfos.Message = str;
             msgBoxDarkenInfos.vectBoxPosition.X = vectPosition.X;
             msgBoxDarkenInfos.vectBoxPosition.Y = vectPosition.Y;
             
             msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

             spriteBatch.End();

             // Switching back to the back buffer ends rendering into the target so that it can
             // then be drawn as a texture.
             ScreenManager.GraphicsDevice.SetRenderTarget(null);

             ScreenManager.GraphicsDevice.Clear(Color.White);

             // Draw the rendered pixel shader image.
             // Opaque blend draws the rendered target over everything with the effect given to
             // Begin.
             spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque, null, null, null, PlatformerGame.effetNothing);



             // Stretches the finished 1920 by 1080 image into mainRenderRegion through the
             // effetNothing effect.
             spriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);


             spriteBatch.End();
        }
    }
}
