/*
 * Minimal textured sprite that loads one texture, moves by direction times speed per elapsed
 * second, and draws the whole texture stretched into a 50 by 50 rectangle that follows Position.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DarkAndLight
{
    class Sprite
    {
        public Vector2 Position = new Vector2(0f, 0f);
        private Texture2D mSpriteTexture;

        public string AssetName;
        public Rectangle Size = new Rectangle(0, 0, 50, 50);

        private Rectangle mSource;
        public Rectangle Source
        {
            get { return mSource; }
            set {mSource = value;}
        }

        public void LoadContent(ContentManager theContentManager, string theAssetName)
        {
            mSpriteTexture = theContentManager.Load<Texture2D>(theAssetName);
            AssetName = theAssetName;
            Source = new Rectangle(0, 0, mSpriteTexture.Width, mSpriteTexture.Height);
        }
        public void Update(GameTime theGameTime, Vector2 theSpeed, Vector2 theDirection)
        {
            // Vector multiplication works per component, so direction (1,0) with speed (220,220)
            // over 0.5 s moves the sprite 110 px right and none down.
            Position += (theDirection * theSpeed) * (float)theGameTime.ElapsedGameTime.TotalSeconds;
            Size.X = (int)Position.X;
            Size.Y = (int)Position.Y;
        }
        public virtual void Draw(SpriteBatch theSpriteBatch)
        {
            theSpriteBatch.Draw(mSpriteTexture, Size, Source, Color.White);
        }

    }
}
