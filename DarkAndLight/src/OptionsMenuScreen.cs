/*
 * A full-screen options menu with five setting entries and a Back entry, stacked from
 * GameParameters.MenuEntryPosition. The chosen values live in static fields, so they survive
 * leaving and reopening the screen, and OptionMsgBoxScreen shares language, sound and allowLife.
 * Each handler cycles or flips its value, copies it into etape.jeu.gameParameters or Jeu.langue,
 * and rebuilds the labels. LoadContent loads five portraits for the current theme. Draw renders
 * the background, the menu, the chosen portrait and the control hints into
 * PlatformerGame.mainRenderTarget, then copies that target to the back buffer.
 */
using System;
using Microsoft.Xna.Framework;
using XELibrary;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DarkAndLight
{
    class OptionsMenuScreen : MenuScreen
    {
        /// <summary>
        /// These values are cycle positions, not game counts; NombrePartieMatchEntrySelected turns
        /// them into 3 or 5.
        /// </summary>
        enum NombreDePartieMatch
        {
            Three=0, Five=1
        }

        MenuEntry nombrePartieMatchMenuEntry;
        MenuEntry typeLanguageMenuEntry;
        MenuEntry soundMenuEntry;
        MenuEntry AllowLifeMenuEntry;
        MenuEntry AvatarMenuEntry;

        #region Valeurs To Return
        /// <summary>
        /// Static, so the match length, avatar, language, sound and allowLife choices persist
        /// across instances of the screen.
        /// </summary>
        static NombreDePartieMatch currentPartieMatch= NombreDePartieMatch.Three;
        static AvatarJoueur currentAvatar = AvatarJoueur.Avatar;
        /// <summary>
        /// Public, because OptionMsgBoxScreen reads and toggles these same values.
        /// </summary>
        public static TypeLanguage currentLanguage = TypeLanguage.En;
        public static bool allowLife = false;
        public static bool jouerSon = true;
        #endregion

        /// <summary>
        /// Gives access to the running game (etape.jeu), used for its parameters and its sound
        /// service.
        /// </summary>
        Etape etape;

        private MessageBoxDarkenInfos msgBoxDarkenInfos;
        private Texture2D blankTexture, blackTexture;
        private SpriteFont fontMsgDarken;
        /// <summary>
        /// The portrait is drawn at twice this size, 128 px square.
        /// </summary>
        private const Int32 DimAvatar=64;
        Texture2D Image;
        Texture2D Image1, Image2, Image3, Image4, Image5;

        /// <summary>
        /// Each entry sits one LineSpacingMenu below the previous one. Example: with a spacing of
        /// 60, the avatar entry is 240 px below the first entry and Back is 300 px below it.
        /// </summary>
        public OptionsMenuScreen(Etape etapeVar)
            : base("Options")
        {
            
            // Must be set before SetMenuEntryText runs, because that method reads the sound
            // service through etape.
            etape = etapeVar;

            int intervalLigneMenu = GameParameters.LineSpacingMenu;
            Vector2 position = new Vector2(GameParameters.MenuEntryPosition.X, GameParameters.MenuEntryPosition.Y);

            nombrePartieMatchMenuEntry = new MenuEntry(string.Empty,position);

            position.Y = position.Y + intervalLigneMenu;

            typeLanguageMenuEntry = new MenuEntry(string.Empty, position);

            position.Y = position.Y + intervalLigneMenu;

            soundMenuEntry = new MenuEntry(string.Empty, position);

            position.Y = position.Y + intervalLigneMenu;

            AllowLifeMenuEntry = new MenuEntry(string.Empty, position);

            position.Y = position.Y + intervalLigneMenu;

            AvatarMenuEntry = new MenuEntry(string.Empty, position);

            position.Y = position.Y + intervalLigneMenu;

            MenuEntry backMenuEntry = new MenuEntry("Back", position);
            

            // The labels come from the static state, so a reopened screen shows the earlier
            // choices.
            SetMenuEntryText();

            nombrePartieMatchMenuEntry.Selected += NombrePartieMatchEntrySelected;
            typeLanguageMenuEntry.Selected += LanguageEntrySelected;
            AvatarMenuEntry.Selected += AvatarEntrySelected;
            // Back closes the screen directly through OnCancel.
            backMenuEntry.Selected += OnCancel;
            soundMenuEntry.Selected += VolumeMenuEntrySelected;
            AllowLifeMenuEntry.Selected += AllowLifeEntrySelected;


            MenuEntries.Add(nombrePartieMatchMenuEntry);
            MenuEntries.Add(typeLanguageMenuEntry);
            MenuEntries.Add(soundMenuEntry);
            MenuEntries.Add(AllowLifeMenuEntry);
            MenuEntries.Add(AvatarMenuEntry);
            MenuEntries.Add(backMenuEntry);

            // A single message box, reused in Draw for each hint line; its text and position are
            // overwritten before every draw.
            msgBoxDarkenInfos = new MessageBoxDarkenInfos("", 0, 0);

        }
        public override void LoadContent()
        {
            // The game's shared content manager: opening the screen again loads nothing new.
            ContentManager content = ScreenManager.Game.Content;

            fontMsgDarken = ScreenManager.FontNiv(TypeFont.Small);
            blankTexture = content.Load<Texture2D>("Textures\\blank");
            blackTexture = content.Load<Texture2D>("Textures\\black");

            // Default portrait, used when currentAvatar is Avatar (0).
            Image = GameParameters.humanPlayerIndex1Image;

            // The theme picks the Dark or Light set of five portraits, indexed 1 to 5 to match
            // AvatarJoueur One to Five.
            if (PlatformerGame.jeu.Theme == ThemeDeJeu.Dark)
            {
                Image1 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark1");
                Image2 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark2");
                Image3 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark3");
                Image4 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark4");
                Image5 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarDark5");
            }
            else
            {
                Image1 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight1");
                Image2 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight2");
                Image3 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight3");
                Image4 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight4");
                Image5 = content.Load<Texture2D>("Textures\\Joueurs\\AvatarLight5");
            }
            // A fighter already chosen keeps its portrait when the screen opens again.
            Image = new Texture2D[] { Image, Image1, Image2, Image3, Image4, Image5 }[(int)currentAvatar];
           
        }

        /// <summary>
        /// Rebuilds every label from the static fields and Jeu.langue; the position of each entry
        /// is left unchanged.
        /// </summary>
        void SetMenuEntryText()
        {
            if (currentPartieMatch==NombreDePartieMatch.Three)
            {
                nombrePartieMatchMenuEntry.Text = "Number of game in match : 3";
            }
            else
            {
                nombrePartieMatchMenuEntry.Text = "Number of game in match : 5";
            }

            typeLanguageMenuEntry.Text = "Language of cards : " + Jeu.langue.ToString();

            AvatarMenuEntry.Text ="Fighter : "+ currentAvatar.ToString();

            Sound soundSys = (Sound)etape.jeu.jeu_G.Services.GetService(typeof(ISoundHandler));

            soundMenuEntry.Text = "Play game sound : " + jouerSon.ToString();
            AllowLifeMenuEntry.Text = "Allow self harmful effect : " + allowLife.ToString();
        }
        /// <summary>
        /// Flips the sound flag and then pauses or resumes playback through the game's sound
        /// service, fetched on each call.
        /// </summary>
        void VolumeMenuEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            
            jouerSon = !jouerSon;
            SetMenuEntryText();

            Sound soundSys = (Sound)etape.jeu.jeu_G.Services.GetService(typeof(ISoundHandler));

            if (jouerSon)
            {
                soundSys.Continue();
            }
            else
            {
                soundSys.Pause();
            }

        }

        void AllowLifeEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            allowLife = !allowLife;
            SetMenuEntryText();
        }

        /// <summary>
        /// Cycles Three → Five → Three, then writes the real count, 3 or 5, into the game
        /// parameters.
        /// </summary>
        void NombrePartieMatchEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            currentPartieMatch = currentPartieMatch + 1;

            // Enum arithmetic can go past the last member, so anything above Five wraps back to
            // Three.
            if (currentPartieMatch > NombreDePartieMatch.Five)
            {
                currentPartieMatch = NombreDePartieMatch.Three;
            }

            SetMenuEntryText();

            switch (currentPartieMatch)
            {
                case NombreDePartieMatch.Three:
                    etape.jeu.gameParameters.nombreDePartieMatch = 3;
                    break;
                case NombreDePartieMatch.Five:
                    etape.jeu.gameParameters.nombreDePartieMatch = 5;
                    break;
                default:
                    break;
            }

        }

        

        /// <summary>
        /// Cycles through 0 to 5 and wraps after Five. Example: Five + 1 = 6 &gt; Five, so the
        /// value returns to Avatar, gameParameters.avatar becomes 0 and the default portrait is
        /// shown.
        /// </summary>
        void AvatarEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            currentAvatar = currentAvatar + 1;

            if (currentAvatar > AvatarJoueur.Five)
            {
                currentAvatar = AvatarJoueur.Avatar;
            }

            SetMenuEntryText();

            // Stores the avatar number in the game parameters and swaps Image, which is the
            // portrait Draw shows.
            switch (currentAvatar)
            {
                case AvatarJoueur.Avatar:
                    etape.jeu.gameParameters.avatar = 0;
                    Image = GameParameters.humanPlayerIndex1Image;
                    break;
                case AvatarJoueur.One:
                    etape.jeu.gameParameters.avatar = 1;
                    Image = Image1;
                    break;
                case AvatarJoueur.Two:
                    etape.jeu.gameParameters.avatar = 2;
                    Image = Image2;
                    break;
                case AvatarJoueur.Three:
                    etape.jeu.gameParameters.avatar = 3;
                    Image = Image3;
                    break;
                case AvatarJoueur.Four:
                    etape.jeu.gameParameters.avatar = 4;
                    Image = Image4;
                    break;
                case AvatarJoueur.Five:
                    etape.jeu.gameParameters.avatar = 5;
                    Image = Image5;
                    break;
                default:
                    break;
            }
        }

        

        /// <summary>
        /// Cycles En → Fr → En the same way as the popup, updating Jeu.langue before the labels are
        /// rebuilt.
        /// </summary>
        void LanguageEntrySelected(object sender, PlayerIndexEventArgs e)
        {
            currentLanguage = (TypeLanguage)((int)currentLanguage + 1);

            if ((int)currentLanguage > (int)TypeLanguage.Fr)
            {
                currentLanguage = TypeLanguage.En;
            }

            switch (currentLanguage)
            {
                case TypeLanguage.En:
                    Jeu.langue = Langue.en;
                    break;
                case TypeLanguage.Fr:
                    Jeu.langue = Langue.fr;
                    break;
                default:
                    break;
            }
            
            SetMenuEntryText();
        }

        public override void Draw(GameTime gameTime)
        {
            // Everything is drawn into mainRenderTarget first and copied to the screen at the end
            // of Draw.
            ScreenManager.GraphicsDevice.SetRenderTarget(PlatformerGame.mainRenderTarget);
            ScreenManager.GraphicsDevice.Clear(Color.White);

            SpriteBatch spriteBatch = ScreenManager.SpriteBatch;
            SpriteFont font = ScreenManager.Font;

            spriteBatch.Begin();
            // The shared menu background is stretched to the full-HD size given in GameParameters.
            spriteBatch.Draw(MainMenuScreen.fondEcran, new Rectangle(0, 0, GameParameters.WidthFullHD, GameParameters.HeightFullHD), Color.White);
            spriteBatch.End();

            


            // The base menu drawing runs between the two batches: the background lies under it and
            // the portrait and hints lie on top.
            base.Draw(gameTime);

            spriteBatch.Begin();
            int borderSize = 10;
            // A black frame 10 px wide behind the portrait: 128 + 2 × 10 = 148 px square, starting
            // 10 px above and left of the portrait, which sits 280 px right of the entry column at
            // the avatar entry's height.
            Rectangle rectBorderAvatar=new Rectangle((Int32)GameParameters.MenuEntryPosition.X + 280 - borderSize, (Int32)AvatarMenuEntry.Position.Y-borderSize, DimAvatar*2+borderSize*2, DimAvatar*2 + borderSize * 2);
            spriteBatch.Draw(blackTexture, rectBorderAvatar, Color.White);
            Rectangle rectAvatar=new Rectangle((Int32)GameParameters.MenuEntryPosition.X+280, (Int32)AvatarMenuEntry.Position.Y , DimAvatar*2, DimAvatar*2);
            spriteBatch.Draw(Image, rectAvatar, Color.White);


            

           #region write infos select and left right
            // Vertical gap between the "Select" and "Move" hint lines.
            Int32 ecartLigneInfo = 55;

            // A
            msgBoxDarkenInfos.Message = "Select";
            msgBoxDarkenInfos.vectBoxPosition.X = GameParameters.infosPosition.X;
            msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y;
            msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.ABoutton, fontMsgDarken, blankTexture);

            // D
            msgBoxDarkenInfos.Message = "Move";
            msgBoxDarkenInfos.vectBoxPosition.Y = GameParameters.infosPosition.Y + ecartLigneInfo;
            msgBoxDarkenInfos.Draw(spriteBatch, PlatformerGame.DBoutton, fontMsgDarken, blankTexture);
            #endregion

            spriteBatch.End();


            // rend les objets de la scéne sur le render target principale
            ScreenManager.GraphicsDevice.SetRenderTarget(null);
            // Back on the back buffer: it is cleared before the finished target is copied to it.
            ScreenManager.GraphicsDevice.Clear(Color.White);

            // Applies the effect's first pass, which is then active for the immediate-mode copy
            // below.
            PlatformerGame.effetNothing.CurrentTechnique.Passes[0].Apply();

            ScreenManager.SpriteBatch.Begin(SpriteSortMode.Immediate, BlendState.Opaque);
            // Copies the whole render target, opaque, into mainRenderRegion on the screen.
            ScreenManager.SpriteBatch.Draw(PlatformerGame.mainRenderTarget, PlatformerGame.mainRenderRegion, Color.White);


            ScreenManager.SpriteBatch.End();
            // Fin effects


        }
    

        /// <summary>
        /// Only defers to the base cancel behaviour.
        /// </summary>
        protected override void OnCancel(PlayerIndex playerIndex)
        {
            base.OnCancel(playerIndex);
        }
    }
}
