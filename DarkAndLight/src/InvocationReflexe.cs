/*
 * Popup minigame played when a card is summoned. Reinitialiser picks one button (spiritual level 0
 * to 2) or two different buttons (higher levels) among A, B, X and Y, and launches a matching icon
 * ball for each along one row, two seconds apart. Draw shows the four targets in a rotated order
 * on a band at three quarters of the screen height. HandleInput turns a target green when its
 * button is pressed while its ball is within 50 px of it. Once every ball is hidden,
 * UpdateFireball closes the popup and settles the summon, either by sending a network notification
 * or by placing the card and charging its costs locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;

namespace DarkAndLight
{
    class InvocationReflexe : MenuScreen
    {
        /// <summary>
        /// Size in pixels of each target and the band height; it is also the hit tolerance, since a
        /// press counts only if the ball's X is less than 50 px from the target's X.
        /// </summary>
        const int ecartMax = 50;

        ContentManager mContentManager;
        Texture2D blackTexture;
        Texture2D blankTexture;

        Jeu leJeu;
        /// <summary>
        /// Sequence of button letters for the current attempt; its length is the number of correct
        /// presses needed to succeed.
        /// </summary>
        static string reflexeMe;

        /// <summary>
        /// Sent as the last field of the network notifications.
        /// </summary>
        public static bool bAppelHide = false;

        List<Fireball> mFireballs = new List<Fireball>();

        public int nombreFireballs = 0;

        /// <summary>
        /// Slot index 0 to 3 for each target, in the order X, Y, B, A used by Draw.
        /// </summary>
        int[] tabNombreAlea;

        /// <summary>
        /// Correct presses for each button; each can reach at most 1, because the matching _pressed
        /// flag blocks later presses of that button.
        /// </summary>
        static int nbrCarOkA = 0;
        static int nbrCarOkB = 0;
        static int nbrCarOkX = 0;
        static int nbrCarOkY = 0;

        /// <summary>
        /// Total new presses of any of the four buttons in this attempt, compared against the ball
        /// count.
        /// </summary>
        static int nbrBtnPressed = 0;

        static bool A_pressed = false;
        static bool B_pressed = false;
        static bool X_pressed = false;
        static bool Y_pressed = false;

        Viewport viewport;
        Vector2 vectDestinationA;
        Vector2 vectDestinationB;
        Vector2 vectDestinationX;
        Vector2 vectDestinationY;

        static Color colorA;
        static Color colorB;
        static Color colorX;
        static Color colorY;

        /// <summary>
        /// Card being summoned; null until Reinitialiser sets it.
        /// </summary>
        static Carte carteInvocation;
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="jeuVar"></param>
        public InvocationReflexe(Jeu jeuVar)
            : base("")
        {
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            leJeu = jeuVar;
            tabNombreAlea = new int[4];
            vectDestinationA = new Vector2();
            vectDestinationB = new Vector2();
            vectDestinationX = new Vector2();
            vectDestinationY = new Vector2();

            colorA = Color.White;
            colorB = Color.White;
            colorX = Color.White;
            colorY = Color.White;

            // Resets the shared static state that an earlier instance may have left.
            carteInvocation = null;
            nbrCarOkA = 0;
            nbrCarOkB = 0;
            nbrCarOkX = 0;
            nbrCarOkY = 0;
            nbrBtnPressed = 0;
        }


        public override void LoadContent()
        {


            ContentManager content = ScreenManager.Game.Content;

            blackTexture = content.Load<Texture2D>(@"Textures\black");
            blankTexture = content.Load<Texture2D>(@"Textures\blank");

            mContentManager = content;
            foreach (Fireball fire in mFireballs)
            {
                fire.LoadContent(content);
            }
            viewport = ScreenManager.GraphicsDevice.Viewport;
        }
        /// <summary>
        /// Reustie si le joueur a appuyé sur les boutons correspondant a la réflexe
        /// </summary>
        /// <returns>resultat de la tentaive</returns>
        public static bool InvocationReussie()
        {
            // Succeeds when the correct presses over all four buttons add up to the sequence
            // length, for example 2 for a two-button sequence.
            if ((nbrCarOkA + nbrCarOkB + nbrCarOkX + nbrCarOkY) == (reflexeMe.Length))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Réinitialise les attributs pour éviter les conflits dû à la persistance des valeurs
        /// </summary>
        /// <param name="carteVar">Carte invoquée</param>
        /// <param name="nivSpirit">Niveau spirituel de la carte</param>
        public void Reinitialiser(Carte carteVar,int nivSpirit)
        {
            #region initialisation des variables

            Vector2 mStartPosition;

            // 810 and 540 equal three quarters of 1080 and 720, which is the Y of the band that
            // Draw places at three quarters of the viewport height.
            if (PlatformerGame.isFullHD)
            {
               mStartPosition = new Vector2(0.0f, 810f);
            }
            else
            {
                mStartPosition = new Vector2(0.0f, 540f);
            }
            Vector2 speed = new Vector2(100, 0);
            Vector2 direction = new Vector2(1, 0);

            // Resets the balls' shared clock so the first ball's delay counts from the next
            // update.
            Fireball.Reinitialiser();
            mFireballs.Clear();
            int fireID = 0;
            reflexeMe = "";
            nbrCarOkA = 0;
            nbrCarOkB = 0;
            nbrCarOkX = 0;
            nbrCarOkY = 0;
            nbrBtnPressed = 0;
            A_pressed = false;
            B_pressed = false;
            X_pressed = false;
            Y_pressed = false;
            #endregion

            #region Logique de la réflexe

            // Levels 0 to 2 use one random button; any other level, negatives included, keeps
            // drawing until two different letters are collected, so X, X, A gives "XA".
            switch (nivSpirit)
            {
                case 0:
                case 1:
                case 2:
                    {
                        fireID = Utilities.NombreAleatoire(0, 4);
                        switch (fireID)
                        {
                            case 0: reflexeMe = "X"; break;
                            case 1: reflexeMe = "Y"; break;
                            case 2: reflexeMe = "A"; break;
                            default:
                            case 3: reflexeMe = "B"; break;
                        }
                        break;
                    }
                default:
                    {
                        do
                        {
                            char tempFire;
                            fireID = Utilities.NombreAleatoire(0, 4);


                            switch (fireID)
                            {
                                case 0: tempFire = 'X'; break;
                                case 1: tempFire = 'Y'; break;
                                case 2: tempFire = 'A'; break;
                                default:
                                case 3: tempFire = 'B'; break;
                            }

                            // Skips a letter already chosen, so the sequence never repeats a
                            // button.
                            if (!reflexeMe.Contains(tempFire.ToString()))
                            {
                                reflexeMe += (tempFire.ToString());
                            }

                        } while (reflexeMe.Length < 2);
                        break;
                    }
            }
            #endregion

            #region création des Fireball
            // Each ball waits two seconds longer than the one before it: 0 s for the first letter
            // and 2 s for the second.
            float secondActivation = 0.0f;

            foreach (char fire in reflexeMe)
            {
                Fireball newFireball = new Fireball(fire, secondActivation, mStartPosition);
                mFireballs.Add(newFireball);
                nombreFireballs++;
                secondActivation += 2.0f; 
            }

            // nombreFireballs ends equal to the number of balls, 1 or 2, which UpdateFireball and
            // HandleInput compare against.
            nombreFireballs = 0;
            foreach (Fireball fireV in mFireballs)
            {
                fireV.Visible = true;
                fireV.Fire(mStartPosition, speed, direction);
                nombreFireballs++;
            }

            #endregion

            #region Création des cibles

            // The four slots run on consecutively modulo 4 from a random start, so each target
            // gets a different slot; a start of 2 gives X 2, Y 3, B 0 and A 1.
            tabNombreAlea[0] = Utilities.NombreAleatoire(0, 3);
            tabNombreAlea[1] = (tabNombreAlea[0] + 1) % 4;
            tabNombreAlea[2] = (tabNombreAlea[1] + 1) % 4;
            tabNombreAlea[3] = (tabNombreAlea[2] + 1) % 4;

            colorA = Color.White;
            colorB = Color.White;
            colorX = Color.White;
            colorY = Color.White;

            carteInvocation = carteVar;
            #endregion
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            UpdateFireball(gameTime);
        }
        /// <summary>
        /// Met à jour les Fireball
        /// </summary>
        /// <param name="theGameTime">Timer</param>
        private void UpdateFireball(GameTime theGameTime)
        {
            int invisibleFire = 0;
            // Hidden balls are counted instead of updated; once the count equals nombreFireballs,
            // every ball has gone past its maximum distance.
            foreach (Fireball fire in mFireballs)
            {
                if (fire.Visible == true)
                {
                    fire.Update(theGameTime);
                }
                else
                {
                    invisibleFire++;
                }
            }

            if (invisibleFire == nombreFireballs)
            {
            // The outcome below is applied only when the screen was not yet exiting; if IsExiting
            // is already set, the method calls ExitScreen and returns without settling the summon.
            if (IsExiting)
            {
                ExitScreen();
                return;
            }
            ExitScreen();

               if (InvocationReussie())
                 {
                     // In a network game only notification 27 is sent, carrying the team, card
                     // name and hide flag; the card is not placed here.
                     if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
                     {
                         if ((carteInvocation.joueur.equipe.Type == Type_Equipe.Dark))
                         {
                             PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(27, ("Dark" + "|" + carteInvocation.Nom + "|" + bAppelHide));
                         }
                         else
                         {
                             PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(27, ("Light" + "|" + carteInvocation.Nom + "|" + bAppelHide));
                         }
                     }
                     else
                     {
                         // Locally, Demon and Ange cards are flagged active before they enter
                         // play.
                         if (carteInvocation is Demon)
                         {
                             (carteInvocation as Demon).active = true;
                         }
                         if (carteInvocation is Ange)
                         {
                             (carteInvocation as Ange).active = true;
                         }
                         //rajouter l'entrée de partie sur le battlefield
                         carteInvocation.carte_g.SelectedRightTrigger += PlatformerGame.jeu.boucleDeJeu.gameplayScreen.cardMenuViewCard;
                         carteInvocation.joueur.EnterBattleField(carteInvocation,carteInvocation.estCacher);

                         //sacrifier la carte
                         Carte_Vivant carte = (Carte_Vivant)carteInvocation;
                         // The mana cost is the card's mana minus the player's ImputerMana, plus
                         // the spiritual level when summoned hidden, floored at 0 and skipped with
                         // sansCoutMana; for example, mana 5, ImputerMana 2 and a hidden level of
                         // 3 cost 6. The life cost is always taken.
                         int cout = carte.Point_Mana - carte.joueur.ImputerMana;
                         if (carte.estCacher)
                         {
                            cout += carte.NiveauSpirituel;
                         }
                         if (!carte.joueur.sansCoutMana)
                         {
                             int temp = (cout > 0) ? cout : 0;
                             carte.joueur.PointMana -= temp;
                         }
                         carte.joueur.Point_De_Vie -= carte.CoutPointDeVie;
                     }
                     return;
                 }
               // A failure in a network game sends notification 28 instead.
               if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
               {
                   if ((carteInvocation.joueur.equipe.Type == Type_Equipe.Dark))
                   {
                       PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(28, ("Dark" + "|" + carteInvocation.Nom + "|" + bAppelHide));
                   }
                   else
                   {
                       PlatformerGame.jeu.boucleDeJeu.gameplayScreen.SendNetworkNotification(28, ("Light" + "|" + carteInvocation.Nom + "|" + bAppelHide));
                   }
               }
               else
               {
                   //sacrifier la carte
                   Carte_Vivant carte = (Carte_Vivant)carteInvocation;
                   // A failed local summon still charges the same mana and life costs as a
                   // success, but the card never enters the battlefield.
                   int cout = carte.Point_Mana - carte.joueur.ImputerMana;
                   if (carte.estCacher)
                   {
                       cout += carte.NiveauSpirituel;
                   }
                   if (!carte.joueur.sansCoutMana)
                   {
                       int temp = (cout > 0) ? cout : 0;
                       carte.joueur.PointMana -= temp;
                   }
                   carte.joueur.Point_De_Vie -= carte.CoutPointDeVie;
               }

          }
        }

        public override void Draw(GameTime gameTime)
        {
            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            // Darkens the screens beneath to two thirds of the transition alpha.
            ScreenManager.FadeBackBufferToBlack(TransitionAlpha * 2 / 3);

            Rectangle bandeNoire = new Rectangle(0, viewport.Height * 3 / 4, viewport.Width, ecartMax );
            // The white band starts 5 px lower and is 5 px shorter, so both bands end on the same
            // line and a 5 px black strip shows on top.
            Rectangle bandeBlanche = new Rectangle(0, viewport.Height * 3 / 4 + 5, viewport.Width, ecartMax - 5);

            spriteBatch.Begin();

            spriteBatch.Draw(blackTexture, bandeNoire, Color.White);
            spriteBatch.Draw(blankTexture, bandeBlanche, Color.White);
            Rectangle dest = new Rectangle();
            dest.Width = ecartMax;
            dest.Height = ecartMax;

            vectDestinationA.Y = viewport.Height * 3 / 4;
            vectDestinationB.Y = vectDestinationA.Y;
            vectDestinationX.Y = vectDestinationA.Y;
            vectDestinationY.Y = vectDestinationA.Y;

            dest.Y = (int)vectDestinationA.Y;

            // Targets are 75 px apart, starting from three fifths of the width: on a 1920 px
            // viewport, slots 0 to 3 sit at X 1152, 1227, 1302 and 1377.
            float ecart = dest.Width * 1.5f;
            // Each target's X is kept in its vectDestination field, which HandleInput uses for the
            // hit test, so a press before the first Draw is compared against 0.
            vectDestinationX.X = viewport.Width * 3 / 5 + tabNombreAlea[0] * ecart;
            dest.X = (int)(vectDestinationX.X);
            spriteBatch.Draw(PlatformerGame.XBoutton, dest, colorX);

            vectDestinationY.X = viewport.Width * 3 / 5 + tabNombreAlea[1] * ecart;
            dest.X = (int)(vectDestinationY.X);
            spriteBatch.Draw(PlatformerGame.YBoutton, dest, colorY);

            vectDestinationB.X = viewport.Width * 3 / 5 + tabNombreAlea[2] * ecart;
            dest.X = (int)(vectDestinationB.X);
            spriteBatch.Draw(PlatformerGame.BBoutton, dest, colorB);

            vectDestinationA.X = viewport.Width * 3 / 5 + tabNombreAlea[3] * ecart;
            dest.X = (int)(vectDestinationA.X);
            spriteBatch.Draw(PlatformerGame.ABoutton, dest, colorA);




            foreach (Fireball fire in mFireballs)
            {
                fire.Draw(spriteBatch);
            }

            spriteBatch.End();
        }

        public override void HandleInput(InputState input)
        {
            base.HandleInput(input);

            PlayerIndex pIndex;

            // Only the pad of the active team's active player is read.
            PlayerIndex actifJoueurIndex = leJeu.boucleDeJeu.EquipeActif.JoueurActif().pIndex;

            Fireball fireA = null;
            Fireball fireB = null;
            Fireball fireX = null;
            Fireball fireY = null;

            // Picks the visible ball for each letter; a letter with no visible ball stays null,
            // and pressing its button can only turn it red.
            foreach (Fireball fireV in mFireballs)
            {
                if (fireV.Visible == true)
                {
                    switch (fireV.touche)
                    {
                        case 'A': fireA = fireV; break;
                        case 'B': fireB = fireV; break;
                        case 'X': fireX = fireV; break;
                        case 'Y': fireY = fireV; break;
                    }
                }
            }

            // A new press always adds to nbrBtnPressed and locks that button. It scores only on
            // the button's first press, if its letter is in the sequence, if the press count does
            // not exceed the ball count, and if its ball is within 50 px of the target. Example:
            // with the A target at 1227, a ball at X 1200 scores, while one at 1280 turns the
            // target red.
            if (input.IsNewButtonPress(Buttons.A, actifJoueurIndex, out pIndex))
            {
                nbrBtnPressed++;

                if (reflexeMe.Contains("A") && !A_pressed)
                {
                    // Pressing a wrong button first uses up a press, so with one ball the correct
                    // button pressed afterwards turns red.
                    if (nbrBtnPressed <= nombreFireballs)
                    {
                        if (fireA != null && Math.Abs(fireA.Position.X - vectDestinationA.X) < ecartMax)
                        {
                            colorA = Color.Green;
                            nbrCarOkA++;
                        }
                        else
                        {
                            colorA = Color.Red;
                        }
                    }
                    else
                    {
                        colorA = Color.Red;
                    }
                }
                else
                {
                    colorA = Color.Red;
                    
                }
                A_pressed = true;
            }
                // Same rules as for A, applied to B.
                if(input.IsNewButtonPress(Buttons.B, actifJoueurIndex, out pIndex))
            {

            nbrBtnPressed++;
                if (reflexeMe.Contains("B") && !B_pressed)
            {
                 if (nbrBtnPressed <= nombreFireballs)
                 {
                     if (fireB != null && Math.Abs(fireB.Position.X - vectDestinationB.X) < ecartMax)
                    {
                        colorB = Color.Green;
                        nbrCarOkB++;
                    }
                    else
                    {
                        colorB = Color.Red;
                    }
                }
                else
                {
                    colorB = Color.Red;
                }
            }
            else
            {
                colorB = Color.Red;  
            }
                B_pressed = true;
            }
            // Same rules as for A, applied to X.
            if (input.IsNewButtonPress(Buttons.X, actifJoueurIndex, out pIndex))
            {

                nbrBtnPressed++;
                if (reflexeMe.Contains("X") && !X_pressed)
                {
                    if (nbrBtnPressed <= nombreFireballs)
                    {
                        if (fireX != null && Math.Abs(fireX.Position.X - vectDestinationX.X) < ecartMax)
                        {
                            colorX = Color.Green;
                            nbrCarOkX++;
                        }
                        else
                        {
                            colorX = Color.Red;
                        }
                    }
                    else
                    {
                        colorX = Color.Red;
                    }
                }
                else
                {
                    colorX = Color.Red;  
                }
                X_pressed = true;
            }
            // Same rules as for A, applied to Y.
            if ( input.IsNewButtonPress(Buttons.Y, actifJoueurIndex, out pIndex))
            {
                nbrBtnPressed++;

                if (reflexeMe.Contains("Y") && !Y_pressed)
                {
                    if (nbrBtnPressed <= nombreFireballs)
                    {
                        if (fireY != null && Math.Abs(fireY.Position.X - vectDestinationY.X) < ecartMax)
                        {
                            colorY = Color.Green;
                            nbrCarOkY++;
                        }
                        else
                        {
                            colorY = Color.Red;
                        }
                    }
                    else
                    {
                        colorY = Color.Red;
                    }
                }
                else
                {
                    colorY = Color.Red;
                }
                Y_pressed = true;
            }
        }
    }
}
