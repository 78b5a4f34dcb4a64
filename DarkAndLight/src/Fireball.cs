/*
 * A button icon sprite that slides right after a per-ball delay, speeds up on each moving update,
 * and hides itself once it is more than 1920 px from where it was fired. Timing uses a static
 * clock shared by all balls, so Reinitialiser must run before a new set of balls starts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DarkAndLight
{
    class Fireball : Sprite 
    {
        private const int MAX_DISTANCE = 1920;
        public bool Visible = false;
        private Vector2 mStartPosition;
        private Vector2 mSpeed;
        private Vector2 mDirection;
        /// <summary>
        /// Added to the speed on each moving update, whatever the frame time: at 60 updates a
        /// second, a speed of 100 reaches 220 after one second.
        /// </summary>
        private Vector2 mAcceleration = new Vector2(2);
        public char touche;
        private float secondActivation;
        /// <summary>
        /// Static clock shared by all balls. It advances once per frame, whatever the number of
        /// balls updated in it.
        /// </summary>
        private static float TotalElapsedTime;
        private static float firstUpdate;
        private static System.TimeSpan derniereFrame;
        public Fireball(char carVar, float sActivation, Vector2 startPos)
        {
            touche = carVar;
            secondActivation = sActivation;
            mStartPosition = startPos;
        }
        public void LoadContent(ContentManager theContentManager)
        {
            base.LoadContent(theContentManager, "Textures/Bouttons/" +  touche );
        }
        public static void Reinitialiser()
        {
            TotalElapsedTime = 0;
            firstUpdate = 0;
            derniereFrame = System.TimeSpan.Zero;
        }

        public void Update(GameTime theGameTime)
        {
            if (Vector2.Distance(mStartPosition, Position) > MAX_DISTANCE)
            {
                Visible = false;
            }

            if (theGameTime.TotalGameTime != derniereFrame)
            {
                derniereFrame = theGameTime.TotalGameTime;
                TotalElapsedTime += (float)(theGameTime.ElapsedGameTime.TotalSeconds);
            }

            // firstUpdate records the shared clock at the first update after a reset; a ball with
            // secondActivation 2 starts moving two seconds after that.
            if (firstUpdate == 0.0f)
            {
                firstUpdate = TotalElapsedTime;
            }

            // A ball moves only while it is visible and its delay has passed; a hidden ball stays
            // where it stopped.
            if (Visible && (TotalElapsedTime >= secondActivation + firstUpdate))
            {   
                mSpeed += mAcceleration;
                base.Update(theGameTime,mSpeed,mDirection);
            }

        }
        public override void Draw(SpriteBatch theSpriteBatch)
        {
            if (Visible)
                base.Draw(theSpriteBatch);
        }
        public void Fire(Vector2 theStartPosition,Vector2 theSpeed, Vector2 theDirection)
        {   
            Position = theStartPosition;
            mStartPosition = theStartPosition;
            mSpeed = theSpeed;
            mDirection = theDirection;
            Visible = true; 

        }
     }
}
