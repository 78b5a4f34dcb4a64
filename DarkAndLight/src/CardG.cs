/*
 * Draws one game card (Carte) in several layouts and sends the card to the hand, field or discard
 * pile of the gameplay screen that belongs to its owner's team. All instances share static mask
 * textures and a ContentManager, which loadTexture must fill before any draw method runs. Each
 * drawing method lazily loads the card picture into Image once. Each also keeps FenetreDefil text
 * windows in instance fields, so that text is laid out once and reused across frames. Input
 * reaches the card through the OnSelect methods, which raise the matching Selected events;
 * EnleverDuTerrain detaches every handler when the card leaves play.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace DarkAndLight
{
    /// <summary>
    /// A menu entry bound to one Carte. The base class receives the image name and a zero position,
    /// while all drawing is done by the methods below at positions passed in by the caller.
    /// </summary>
    public class CardG : XELibrary.MenuEntry
    {
        /// <summary>
        /// Source of every string and icon drawn. It also gives the path
        /// carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen that the placement methods use.
        /// </summary>
        public Carte carte;
        /// <summary>
        /// Starts null and is filled on the first draw call from Textures\Cartes\ plus carte.Nom.
        /// After a failed load it holds noImage, which is not null, so the load is not tried again.
        /// </summary>
        public Texture2D Image;
        /// <summary>
        /// Frame and background textures shared by all cards. They stay null until loadTexture
        /// runs, and every draw method relies on them.
        /// </summary>
        static Texture2D MaskRed = null;
        static Texture2D MaskBlack = null;
        static Texture2D MaskWhite = null;
        static Texture2D MaskBlue = null;
        static Texture2D MaskGris = null;
        /// <summary>
        /// Fixed card size used by Draw and the deck-construction layouts. With a 5-pixel border,
        /// these values leave a white inner area of 270 by 102.
        /// </summary>
        public static int WidthFullHD = 280;
        public static int HeightFullHD = 112;
        public static int HeightHeadAfficheFullHD = 100;
        /// <summary>
        /// Fallback picture used when a card's own picture cannot be loaded. DrawAffiche and
        /// DrawPremiere compare Image against it to decide whether to show the picture or the text.
        /// </summary>
        public static Texture2D noImage;
        public static int Width = 200;
        public static int Height = 80;
        public static int HeightHeadAffiche = 64;
        /// <summary>
        /// Extra pixels added around the frame of a selected card. In Draw, the red frame grows by
        /// scale on each side, and in the deck-construction layouts by scale/2 on each side.
        /// </summary>
        public static int scale = 10;
        /// <summary>
        /// Set by loadTexture and used for the lazy picture load. If it is null, the load throws,
        /// and the catch stores noImage.
        /// </summary>
        public static ContentManager content;
        /// <summary>
        /// When true, and the real picture has loaded, DrawAffiche and DrawPremiere fill the card
        /// body with the picture instead of the description text.
        /// </summary>
        public bool estDeployer;
        /// <summary>
        /// Text windows cached for DrawAffiche: characteristics, title, description and mythology
        /// label. ReinitialiseDrawAffiche clears them.
        /// </summary>
        FenetreDefil fenDefil0 = null;
        FenetreDefil fenDefil1 = null;
        FenetreDefil fenDefil2 = null;
        FenetreDefil fenDefilMyth = null;
        /// <summary>
        /// Characteristics and title windows shared by Draw, DrawInDeckConstruction and
        /// DrawInDeckConstructionExt. Draw replaces them on every call while the card is visible,
        /// so a later deck-construction draw may reuse the windows that Draw left if the language
        /// is unchanged.
        /// </summary>
        FenetreDefil fenDefil3 = null;
        FenetreDefil fenDefil4 = null;
        /// <summary>
        /// Windows used only by DrawPremiere. They are separate from the DrawAffiche set, so the
        /// two layouts can show the same card at different sizes.
        /// </summary>
        FenetreDefil fenDefil0P = null;
        FenetreDefil fenDefil1P = null;
        FenetreDefil fenDefil2P = null;
        FenetreDefil fenDefilMythP = null;
        /// <summary>
        /// Nine input events, one for each OnSelect method. Each is raised only when it has at
        /// least one subscriber, and all of them are cleared by EnleverDuTerrain.
        /// </summary>
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedA;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedB;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedX;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedY;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedN;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedM;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedO;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedRightTrigger;
        public event EventHandler<XELibrary.PlayerIndexEventArgs> SelectedLeftTrigger;
        /// <summary>
        /// Puts the card in the hand of the human or the non-human side, depending on the owning
        /// team's isHuman flag.
        /// </summary>
        public void AddToMain()
        {
            if (this.carte.joueur.equipe.isHuman)
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteEnMainHumain(this);
            else
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteEnMainNonHumain(this);
        }
        /// <summary>
        /// Must run before any draw call: it fills the static masks and noImage and keeps
        /// contentMgr for the lazy picture loads. Calling it again reloads the textures from the
        /// given manager.
        /// </summary>
        public static void loadTexture(ContentManager contentMgr)
        {
            CardG.MaskRed = contentMgr.Load<Texture2D>(@"Textures\Mask\RedMask");
            CardG.MaskBlue = contentMgr.Load<Texture2D>(@"Textures\Mask\BlueMask");
            CardG.MaskBlack = contentMgr.Load<Texture2D>(@"Textures\black");
            CardG.MaskWhite = contentMgr.Load<Texture2D>(@"Textures\blank");
            CardG.MaskGris = contentMgr.Load<Texture2D>(@"Textures\Mask\GrisMask");
            CardG.noImage = contentMgr.Load<Texture2D>(@"Textures\Cartes\NoImage");
            // Stored last, so that content is set only once all six textures have loaded without
            // throwing.
            CardG.content = contentMgr;
        }
        /// <summary>
        /// Routes to the human or non-human field, and passes bEstCacher through unchanged. Unlike
        /// AddToTerrainObjets, it does not change carte.estCacher here.
        /// </summary>
        public void AddToTerrain(bool bEstCacher)
        {
            if (this.carte.joueur.equipe.isHuman)
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteSurTerrainHumain(this, bEstCacher);
            else
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteSurTerrainNonHumain(this, bEstCacher);
        }
        /// <summary>
        /// Both branches pass true as the hidden argument to the gameplay screen. They differ only
        /// in the card's own estCacher flag, which Draw reads to decide whether to print text on
        /// the card.
        /// </summary>
        public void AddToTerrainObjets()
        {
            if (this.carte.joueur.equipe.isHuman)
            {
                // Human cards keep estCacher false, so Draw still shows their characteristics and
                // name.
                this.carte.estCacher = false;
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteSurTerrainHumain(this, true);
            }
            else
            {
                // Non-human cards get estCacher true, so Draw shows only a blank framed rectangle
                // for them.
                this.carte.estCacher = true;
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.AjouterCarteSurTerrainNonHumain(this, true);
            }
        }
        /// <summary>
        /// Takes the card out of play. Both removal calls run whatever the team, and they reach the
        /// screen through the static PlatformerGame.jeu rather than through the card's own team
        /// chain.
        /// </summary>
        public void EnleverDuTerrain()
        {
            // Dropping every handler first means that no subscriber added while the card was in
            // play can fire if this CardG object is later selected again.
            this.SelectedA = null;
            this.SelectedB = null;
            this.SelectedX = null;
            this.SelectedY = null;
            this.SelectedN = null;
            this.SelectedM = null;
            this.SelectedO = null;
            this.SelectedRightTrigger = null;
            this.SelectedLeftTrigger = null;
            // Both the human and the non-human removal are called, so the caller does not need to
            // know which side holds the card.
            PlatformerGame.jeu.boucleDeJeu.gameplayScreen.EnleverCarteHumain(this);
            PlatformerGame.jeu.boucleDeJeu.gameplayScreen.EnleverCarteNonHumain(this);
        }
        /// <summary>
        /// Discards from the hand. The boolean tells CardDiscard which side to use, taken from the
        /// owning team's isHuman flag.
        /// </summary>
        public void AddToCimetiereDepuisMain()
        {
            if (this.carte.joueur.equipe.isHuman)
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.CardDiscard(true, this);
            else
                this.carte.joueur.equipe.jeu.boucleDeJeu.gameplayScreen.CardDiscard(false, this);
        }
        /// <summary>
        /// Each OnSelect method checks for subscribers before invoking, because invoking an event
        /// with no handlers would throw. The PlayerIndex is wrapped in new event args on each call.
        /// </summary>
        public void OnSelectA(PlayerIndex playerIndex)
        {
            if (this.SelectedA != null)
                this.SelectedA(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectN(PlayerIndex playerIndex)
        {
            if (this.SelectedN != null)
                this.SelectedN(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectB(PlayerIndex playerIndex)
        {
            if (this.SelectedB != null)
                this.SelectedB(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectX(PlayerIndex playerIndex)
        {
            if (this.SelectedX != null)
                this.SelectedX(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectM(PlayerIndex playerIndex)
        {
            if (this.SelectedM != null)
                this.SelectedM(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectY(PlayerIndex playerIndex)
        {
            if (this.SelectedY != null)
                this.SelectedY(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectO(PlayerIndex playerIndex)
        {
            if (this.SelectedO != null)
                this.SelectedO(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectRightTrigger(PlayerIndex playerIndex)
        {
            if (this.SelectedRightTrigger != null)
                this.SelectedRightTrigger(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        public void OnSelectedLeftTrigger(PlayerIndex playerIndex)
        {
            if (this.SelectedLeftTrigger != null)
                this.SelectedLeftTrigger(this, new XELibrary.PlayerIndexEventArgs(playerIndex));
        }
        /// <summary>
        /// Only the Carte is stored. Image is not taken from imageVar: it is loaded later from
        /// carte.Nom on the first draw.
        /// </summary>
        public CardG(Carte carteVar, string imageVar)
            : base(imageVar, Vector2.Zero)
        {
            this.carte = carteVar;
        }

        /// <summary>
        /// Draws the detailed view unselected, with the black frame.
        /// </summary>
        public void DrawAffiche(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, GameTime gameTime, int widthVar, int heightVar)
        {
            DrawAffiche(screen, position, gameTime, widthVar, heightVar, false);
        }
        /// <summary>
        /// Detailed layout: header area of one quarter of the height, then a body that shows either
        /// the picture or the scrolling description. The windows are cached and rebuilt only when
        /// null or when Jeu.langue changes; the check ignores position and size.
        /// </summary>
        public void DrawAffiche(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, GameTime gameTime, int widthVar, int heightVar, bool isSelected)
        {
            
            XELibrary.ScreenManager screenManager = XELibrary.GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;
            // Any exception from the load, such as a missing asset or a null content, falls back
            // to noImage instead of stopping the draw.
            try
            {
                if (this.Image == null)
                {
                    this.Image = content.Load<Texture2D>(@"Textures\Cartes\" + this.carte.Nom);
                }
            }
            catch
            {
                this.Image = noImage;
            }

            // Integer division. For example, heightVar 400 gives a header of 100 and heightVar 110
            // gives 27.
            int heightHead = heightVar / 4;

            // Red frame when selected, black otherwise, drawn first so that the white panels below
            // cover all but a 5-pixel border.
            if (isSelected)
                spriteBatch.Draw(CardG.MaskRed, new Rectangle((int)position.X, (int)position.Y, widthVar, heightVar), Color.White);
            else
                spriteBatch.Draw(CardG.MaskBlack, new Rectangle((int)position.X, (int)position.Y, widthVar, heightVar), Color.White);
            int top = 5;
            // Header panel. With width 280 and heightVar 400, it covers x+5..x+275 and y+5..y+100,
            // that is heightHead - 5 tall.
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + top, widthVar - top * 2, heightHead - top), Color.White);
            // Body panel, starting 5 pixels below the header. For heightVar 400 it is 400 - 100 -
            // 10 = 290 tall, which leaves a 5-pixel border at the bottom.
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + heightHead + top, widthVar - top * 2, heightVar - heightHead - top * 2), Color.White);
            // The characteristics window is 40 pixels narrower than the card, which keeps its text
            // clear of the 32-pixel DoL icon at the top right.
            if (this.fenDefil0 == null || this.fenDefil0.Language != Jeu.langue)
            {
                fenDefil0 = new FenetreDefil(new Vector2((int)position.X, (int)position.Y), new Vector2(widthVar - 40, heightHead), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
            }
            fenDefil0.DrawStringNoCR(spriteBatch, Color.Black);
            // The title goes one line of the default font below the top. A hero gets a leading "*"
            // and a Dieu gets " (God)", for example "*Name (God)" for a hero god.
            if (this.fenDefil1 == null || this.fenDefil1.Language != Jeu.langue)
            {
                string etoile = "";
                if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                    etoile = "*";
                string god = "";
                if (carte is Dieu)
                    god = " (God)";


                fenDefil1 = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + spriteFont.LineSpacing), new Vector2(widthVar, heightHead - spriteFont.LineSpacing), etoile + carte.Name + god, screenManager.FontNiv(XELibrary.TypeFont.Titre, 3), Jeu.langue);
            }
            fenDefil1.DrawString(spriteBatch, Color.Black);
            string mythologie = "";
            // The mythology window is built only while null and is not checked against Jeu.langue,
            // so its English label stays as first built.
            if (this.fenDefilMyth == null)
            {
                switch (carte.Mythologie)
                {
                    case Type_Mythologie.FRANCE:
                        mythologie = "French";
                        break;
                    case Type_Mythologie.INDIEN_AMERIQUE:
                        mythologie = "Indian of America";
                        break;
                    case Type_Mythologie.INDIEN:
                        mythologie = "Indian";
                        break;
                    case Type_Mythologie.MALAGASY:
                        mythologie = "Malagasy";
                        break;
                    case Type_Mythologie.SUMERIEN:
                        mythologie = "Sumerian";
                        break;
                    case Type_Mythologie.CLASSIQUE:
                        mythologie = "Greek";
                        break;
                    case Type_Mythologie.CELTIQUE:
                        mythologie = "Celtic";
                        break;
                    case Type_Mythologie.NORDIQUE:
                        mythologie = "Norse";
                        break;
                    case Type_Mythologie.JAPON:
                        mythologie = "Japanese";
                        break;
                    case Type_Mythologie.EGYPTIEN:
                        mythologie = "Egyptian";
                        break;
                    case Type_Mythologie.CHINE:
                        mythologie = "Chinese";
                        break;
                    case Type_Mythologie.BABILONIEN:
                        mythologie = "Babylonian";
                        break;
                    case Type_Mythologie.PERSE:
                        mythologie = "Persian";
                        break;
                    // ASSYRIEN, like any value with no case, leaves the label as the empty string.
                    case Type_Mythologie.ASSYRIEN:
                        break;
                }

                Vector2 vecteur = spriteFont.MeasureString("X");


                // Placed one "X" height above the bottom of the header, then moved 10 pixels down,
                // so the label sits near the header's lower edge.
                fenDefilMyth = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead - vecteur.Y + 10), new Vector2(widthVar, heightHead - spriteFont.LineSpacing), mythologie, screenManager.FontNiv(XELibrary.TypeFont.Titre, 2), Jeu.langue);
            }
            fenDefilMyth.DrawString(spriteBatch, Color.Black);
            Rectangle rec = new Rectangle((int)position.X + widthVar - 32 - top, (int)position.Y + top, 32, 32);
            // DoL 0 draws the dark icon and 1 the light one. Every other value, negative included,
            // falls to the neutral icon.
            switch (carte.DoL)
            {
                case 0:
                    spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                    break;

                case 1:
                    spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                    break;

                default:
                    spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                    break;

            }
            // The picture replaces the text only if estDeployer is set and the load succeeded. A
            // card with no picture always shows its text, even when it is deployed.
            if (this.estDeployer && Image != noImage)
            {
                spriteBatch.Draw(this.Image, new Rectangle((int)position.X, (int)position.Y + heightHead, widthVar, heightVar - heightHead), Color.White);
            }
            else
            {
                string desc;
                // The text is cached like the header windows. A change to the description or
                // effect while the language stays the same is not shown until the window is
                // cleared.
                if (this.fenDefil2 == null || this.fenDefil2.Language != Jeu.langue)
                {
                    // A non-empty description gets a trailing newline so the effect starts on its
                    // own line. An empty one adds nothing, not even a blank line.
                    if (carte.Description.Length == 0)
                        desc = "";
                    else
                        desc = carte.Description + "\n";
                    if (carte is Carte_Vivant)
                    {
                        // A living card with a positive life cost gets "Life cost : N" appended
                        // right after the effect with no separator, for example an effect ending
                        // in "." plus cost 3 gives ".Life cost : 3". A cost of 0 or less is
                        // omitted.
                        if (((Carte_Vivant)carte).CoutPointDeVie > 0)
                            fenDefil2 = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet + "Life cost : " + ((Carte_Vivant)carte).CoutPointDeVie, screenManager.FontNiv(XELibrary.TypeFont.TextePetit, 2), Jeu.langue);
                        else
                            fenDefil2 = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet, screenManager.FontNiv(XELibrary.TypeFont.TextePetit, 2), Jeu.langue);
                    }
                    else
                    {
                        fenDefil2 = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet, screenManager.FontNiv(XELibrary.TypeFont.TextePetit, 2), Jeu.langue);
                    }
                }
                fenDefil2.DrawString(spriteBatch, Color.Black);
                int top2 = 5;
                // The scroll marker appears in the bottom-right corner, inset 5 pixels, when the
                // shown line count has reached the window's maximum.
                if (fenDefil2.nbrLignesAfficher >= fenDefil2.nbrLignesMax)
                    spriteBatch.Draw(PlatformerGame.DefilTexture, new Rectangle((int)position.X + widthVar - PlatformerGame.DefilTexture.Width - top2, (int)position.Y + heightVar - PlatformerGame.DefilTexture.Height - top2, PlatformerGame.DefilTexture.Width, PlatformerGame.DefilTexture.Height), Color.White);
                // This static is reassigned on every text draw, so it ends up pointing at the
                // description of whichever card drew text last in the frame.
                FenetreDefil.fenetreDefilActive = fenDefil2;
            }
        }

        /// <summary>
        /// Same layout as unselected DrawAffiche, but it uses its own P windows, a SousTitre
        /// level-1 font for the mythology and a Texte level-3 font for the description. None of
        /// these windows is rebuilt on a language change.
        /// </summary>
        public void DrawPremiere(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, GameTime gameTime, int widthVar, int heightVar)
        {
            XELibrary.ScreenManager screenManager = XELibrary.GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;
            try
            {
                if (this.Image == null)
                {
                    this.Image = content.Load<Texture2D>(@"Textures\Cartes\" + this.carte.Nom);
                }
            }
            catch
            {
                this.Image = noImage;
            }

            int heightHead = heightVar / 4;


            spriteBatch.Draw(CardG.MaskBlack, new Rectangle((int)position.X, (int)position.Y, widthVar, heightVar), Color.White);
            int top = 5;
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + top, widthVar - top * 2, heightHead - top), Color.White);
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + heightHead + top, widthVar - top * 2, heightVar - heightHead - top * 2), Color.White);
            // These windows belong to the card. Each is created only while null, using the
            // position and size of the first draw. ReinitialiseDrawAffiche does not clear them.
            if (fenDefil0P == null)
            {
                // Like the other P windows, it is not compared against Jeu.langue, so text built
                // in one language stays after a switch.
                fenDefil0P = new FenetreDefil(new Vector2((int)position.X, (int)position.Y), new Vector2(widthVar - 40, heightHead), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
            }
            fenDefil0P.DrawStringNoCR(spriteBatch, Color.Black);
            if (fenDefil1P == null)
            {
                string etoile = "";
                if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                    etoile = "*";
                string god = "";
                if (carte is Dieu)
                    god = " (God)";


                fenDefil1P = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + spriteFont.LineSpacing), new Vector2(widthVar, heightHead - spriteFont.LineSpacing), etoile + carte.Name + god, screenManager.FontNiv(XELibrary.TypeFont.Titre, 3), Jeu.langue);
            }
            fenDefil1P.DrawString(spriteBatch, Color.Black);
            string mythologie = "";
            if (fenDefilMythP == null)
            {
                switch (carte.Mythologie)
                {
                    case Type_Mythologie.FRANCE:
                        mythologie = "French";
                        break;
                    case Type_Mythologie.INDIEN_AMERIQUE:
                        mythologie = "Indian of America";
                        break;
                    case Type_Mythologie.INDIEN:
                        mythologie = "Indian";
                        break;
                    case Type_Mythologie.MALAGASY:
                        mythologie = "Malagasy";
                        break;
                    case Type_Mythologie.SUMERIEN:
                        mythologie = "Sumerian";
                        break;
                    case Type_Mythologie.CLASSIQUE:
                        mythologie = "Greek";
                        break;
                    case Type_Mythologie.CELTIQUE:
                        mythologie = "Celtic";
                        break;
                    case Type_Mythologie.NORDIQUE:
                        mythologie = "Norse";
                        break;
                    case Type_Mythologie.JAPON:
                        mythologie = "Japanese";
                        break;
                    case Type_Mythologie.EGYPTIEN:
                        mythologie = "Egyptian";
                        break;
                    case Type_Mythologie.CHINE:
                        mythologie = "Chinese";
                        break;
                    case Type_Mythologie.BABILONIEN:
                        mythologie = "Babylonian";
                        break;
                    case Type_Mythologie.PERSE:
                        mythologie = "Persian";
                        break;
                    case Type_Mythologie.ASSYRIEN:
                        break;
                }

                Vector2 vecteur = spriteFont.MeasureString("X");


                // Unlike DrawAffiche, there is no extra 10-pixel offset, so the label ends at the
                // bottom of the header.
                fenDefilMythP = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead - vecteur.Y), new Vector2(widthVar, heightHead - spriteFont.LineSpacing), mythologie, screenManager.FontNiv(XELibrary.TypeFont.SousTitre, 1), Jeu.langue);
            }
            fenDefilMythP.DrawString(spriteBatch, Color.Black);
            Rectangle rec = new Rectangle((int)position.X + widthVar - 32 - top, (int)position.Y + top, 32, 32);
            switch (carte.DoL)
            {
                case 0:
                    spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                    break;

                case 1:
                    spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                    break;

                default:
                    spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                    break;

            }
            // Same rule as in DrawAffiche: the picture is shown only for a deployed card whose
            // picture loaded.
            if (this.estDeployer && Image != noImage)
            {
                spriteBatch.Draw(this.Image, new Rectangle((int)position.X, (int)position.Y + heightHead, widthVar, heightVar - heightHead), Color.White);
            }
            else
            {
                string desc;
                // Description window of the card. It is built once at the first draw here, like the
                // other P windows.
                if (fenDefil2P == null)
                {
                    if (carte.Description.Length == 0)
                        desc = "";
                    else
                        desc = carte.Description + "\n";
                    if (carte is Carte_Vivant)
                    {
                        if (((Carte_Vivant)carte).CoutPointDeVie > 0)
                            fenDefil2P = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet + "Life cost : " + ((Carte_Vivant)carte).CoutPointDeVie, screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
                        else
                            fenDefil2P = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet, screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
                    }
                    else
                    {
                        fenDefil2P = new FenetreDefil(new Vector2((int)position.X, (int)position.Y + heightHead), new Vector2(widthVar, heightVar - heightHead), desc + carte.Effet, screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
                    }
                }
                fenDefil2P.DrawString(spriteBatch, Color.Black);
                int top2 = 5;
                if (fenDefil2P.nbrLignesAfficher >= fenDefil2P.nbrLignesMax)
                    spriteBatch.Draw(PlatformerGame.DefilTexture, new Rectangle((int)position.X + widthVar - PlatformerGame.DefilTexture.Width - top2, (int)position.Y + heightVar - PlatformerGame.DefilTexture.Height - top2, PlatformerGame.DefilTexture.Width, PlatformerGame.DefilTexture.Height), Color.White);
                FenetreDefil.fenetreDefilActive = fenDefil2P;
            }
        }

        /// <summary>
        /// Clears the per-card windows used by DrawAffiche so the next call rebuilds them at the
        /// current position and size. The windows of DrawPremiere are not touched.
        /// </summary>
        public void ReinitialiseDrawAffiche()
        {
            this.fenDefil0 = null;
            this.fenDefil1 = null;
            this.fenDefil2 = null;
            this.fenDefilMyth = null;
        }
        /// <summary>
        /// Compact in-play layout of fixed size 280 by 112. Its text windows are rebuilt on every
        /// call, so they always follow the current position and Jeu.langue. A hidden card
        /// (estCacher) draws only its frame and white panel.
        /// </summary>
        public override void Draw(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, bool isSelected, GameTime gameTime)
        {
            int widthVar = CardG.WidthFullHD;
            int heightVar = CardG.HeightFullHD;
            // The font level rises with PlatformerGame.iGrossissement2, and the same level is used
            // for the characteristics and the title.
            int font = 1 + PlatformerGame.iGrossissement2;
            
            XELibrary.ScreenManager screenManager = XELibrary.GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;
            SpriteFont richTextFont = screenManager.FontNiv(XELibrary.TypeFont.Texte, font);

            try
            {
                if (this.Image == null)
                {
                    this.Image = content.Load<Texture2D>(@"Textures\Cartes\" + this.carte.Nom);
                }
            }
            catch
            {
                this.Image = noImage;
            }
            // The Image load above runs even though this layout never draws the picture, so Image
            // is ready for the other layouts.
            if (isSelected)
            {
                // With scale 10, the red frame covers x-10..x+290 and y-10..y+122, i.e. 300 by
                // 132, extending beyond the normal card bounds.
                spriteBatch.Draw(CardG.MaskRed, new Rectangle((int)position.X - CardG.scale, (int)position.Y - CardG.scale, widthVar + CardG.scale * 2, heightVar + CardG.scale * 2), Color.White);

                int top = 5;
                // The white panel starts at x-5+5 = x and is 280+10-10 = 280 wide. A selected card
                // therefore shows the normal card area inside a 10-pixel red border.
                spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X - CardG.scale / 2 + top, (int)position.Y - CardG.scale / 2 + top, widthVar + CardG.scale - top * 2, heightVar + CardG.scale - top * 2), Color.White);
                // Text is drawn only for a visible card. A hidden one stays a blank white panel
                // inside its red frame.
                if (!this.carte.estCacher)
                {
                    fenDefil3 = new FenetreDefil(new Vector2((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2), new Vector2(widthVar + CardG.scale - top * 2, heightVar + CardG.scale - top * 2), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, font), Jeu.langue);
                    fenDefil3.DrawStringNoCR(spriteBatch, Color.Maroon);
                    string etoile = "";
                    if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                        etoile = "*";
                    fenDefil4 = new FenetreDefil(new Vector2((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2 + richTextFont.LineSpacing), new Vector2(widthVar + CardG.scale - top * 2, heightVar + CardG.scale - top * 2 - screenManager.FontNiv(XELibrary.TypeFont.Titre, font).LineSpacing), etoile + carte.Name, screenManager.FontNiv(XELibrary.TypeFont.Titre, font), Jeu.langue);
                    fenDefil4.DrawString(spriteBatch, Color.Black);
                    // x + 280 + 5 - 10 - 20 = x + 255, the same column as in the unselected
                    // branch, so the 20-pixel icon does not jump when selection changes.
                    Rectangle rec = new Rectangle((int)position.X + widthVar + CardG.scale / 2 - top * 2 - 20, (int)position.Y + top, 20, 20);
                    switch (carte.DoL)
                    {
                        case 0:
                            spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                            break;

                        case 1:
                            spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                            break;

                        default:
                            spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                            break;

                    }
                }
            }
            else
            {
                // Cards of the human team get a grey frame. All other teams get black.
                if (this.carte.joueur.equipe.isHuman)
                    spriteBatch.Draw(CardG.MaskGris, new Rectangle((int)position.X, (int)position.Y, widthVar, heightVar), Color.White);
                else
                    spriteBatch.Draw(CardG.MaskBlack, new Rectangle((int)position.X, (int)position.Y, widthVar, heightVar), Color.White);
                // The unselected card keeps its exact 280 by 112 bounds, and the white panel
                // leaves a 5-pixel frame, 270 by 102.
                int top = 5;
                spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + top, widthVar - top * 2, heightVar - top * 2), Color.White);
                if (!this.carte.estCacher)
                {
                    fenDefil3 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top), new Vector2(widthVar - top * 2, heightVar - top * 2), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, font), Jeu.langue);
                    fenDefil3.DrawStringNoCR(spriteBatch, Color.Maroon);
                    string etoile = "";
                    if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                        etoile = "*";
                    fenDefil4 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top + richTextFont.LineSpacing), new Vector2(widthVar - top * 2, heightVar - screenManager.FontNiv(XELibrary.TypeFont.Titre, font).LineSpacing - top * 2), etoile + carte.Name, screenManager.FontNiv(XELibrary.TypeFont.Titre, font), Jeu.langue);
                    fenDefil4.DrawString(spriteBatch, Color.Black);
                    // x + 280 - 5 - 20 = x + 255 and y + 10, inside the white panel's top-right
                    // corner.
                    Rectangle rec = new Rectangle((int)position.X + widthVar - top - 20, (int)position.Y + top * 2, 20, 20);
                    switch (carte.DoL)
                    {
                        case 0:
                            spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                            break;

                        case 1:
                            spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                            break;

                        default:
                            spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                            break;

                    }
                }
            }
        }
        /// <summary>
        /// Deck-building layout with no picture and no description: frame, DoL icon,
        /// characteristics and name. Its windows are rebuilt only when null or when the language
        /// changes, so a card drawn at a new position keeps its old text location until Draw or
        /// DrawInDeckConstructionExt replaces them.
        /// </summary>
        public void DrawInDeckConstruction(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, bool isSelected, GameTime gameTime)
        {
            int widthVar = CardG.WidthFullHD;
            int heightVar = CardG.HeightFullHD;
            int heightHead = CardG.HeightHeadAfficheFullHD;
            XELibrary.ScreenManager screenManager = XELibrary.GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;

            try
            {
                if (this.Image == null)
                {
                    this.Image = content.Load<Texture2D>(@"Textures\Cartes\" + this.carte.Nom);
                }
            }
            catch
            {
                this.Image = noImage;
            }
            // Under the Dark theme the selection frame is red, under any other theme blue.
            // Selected or not, the frame covers x-5..x+285 and y-5..y+117, 290 by 122.
            if (isSelected)
                spriteBatch.Draw(PlatformerGame.jeu.Theme == ThemeDeJeu.Dark ? MaskRed : MaskBlue, new Rectangle((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2, widthVar + CardG.scale, heightVar + CardG.scale), Color.White);
            else
                spriteBatch.Draw(CardG.MaskBlack, new Rectangle((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2, widthVar + CardG.scale, heightVar + CardG.scale), Color.White);
            int top = 5;
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + top, widthVar -  top * 2, heightVar - top * 2), Color.White);
            
            // x + 5 + 280 - 10 - 25 = x + 250 and y + 10, a 20-pixel icon inside the top-right of
            // the white panel.
            Rectangle rec = new Rectangle((int)position.X + top + widthVar - top * 2 - 25, (int)position.Y + top + 5, 20, 20);
            switch (carte.DoL)
            {
                case 0:
                    spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                    break;

                case 1:
                    spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                    break;

                default:
                    spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                    break;

            }
            // The cached window is reused only while its Language matches Jeu.langue. A window
            // last built by Draw at another position is kept as is.
            if (this.fenDefil3 == null || this.fenDefil3.Language != Jeu.langue)
            {
                // 280 - 10 - 30 = 240 pixels wide, which keeps the characteristics text left of
                // the icon at x+250.
                fenDefil3 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top), new Vector2(widthVar - top * 2 - 30, heightVar - top*2), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
            }
            fenDefil3.DrawStringNoCR(spriteBatch, Color.Maroon);
            if (this.fenDefil4 == null || this.fenDefil4.Language != Jeu.langue)
            {
                string etoile = "";
                if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                    etoile = "*";
                
                // The name's measured height is used to size the window: two measured heights plus
                // one line spacing, so a name that wraps onto a second line still fits.
                Vector2 vecteur = screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).MeasureString(etoile + carte.Name);
                fenDefil4 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), new Vector2(widthVar - top * 2, vecteur.Y * 2 + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), etoile + carte.Name, screenManager.FontNiv(XELibrary.TypeFont.Titre, 3), Jeu.langue);
            }
            fenDefil4.DrawString(spriteBatch, Color.Black);
        }
        /// <summary>
        /// Same layout as DrawInDeckConstruction, but the windows are also rebuilt when isReInit is
        /// true or when the card's x differs from the cached window's. This lets a scrolling or
        /// reordered list move the text with the card.
        /// </summary>
        public void DrawInDeckConstructionExt(XELibrary.MenuScreen screen, Microsoft.Xna.Framework.Vector2 position, bool isSelected, GameTime gameTime, bool isReInit)
        {
            int widthVar = CardG.WidthFullHD;
            int heightVar = CardG.HeightFullHD;
            int heightHead = CardG.HeightHeadAfficheFullHD;
            XELibrary.ScreenManager screenManager = XELibrary.GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont spriteFont = screenManager.Font;

            try
            {
                if (this.Image == null)
                {
                    this.Image = content.Load<Texture2D>(@"Textures\Cartes\" + this.carte.Nom);
                }
            }
            catch
            {
                this.Image = noImage;
            }
            if (isSelected)
                spriteBatch.Draw(PlatformerGame.jeu.Theme == ThemeDeJeu.Dark ? MaskRed : MaskBlue, new Rectangle((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2, widthVar + CardG.scale, heightVar + CardG.scale), Color.White);
            else
                spriteBatch.Draw(CardG.MaskBlack, new Rectangle((int)position.X - CardG.scale / 2, (int)position.Y - CardG.scale / 2, widthVar + CardG.scale, heightVar + CardG.scale), Color.White);
            int top = 5;
            spriteBatch.Draw(CardG.MaskWhite, new Rectangle((int)position.X + top, (int)position.Y + top, widthVar - top * 2, heightVar - top * 2), Color.White);
            Rectangle rec = new Rectangle((int)position.X + top + widthVar - top * 2 - 25, (int)position.Y + top + 5, 20, 20);
            switch (carte.DoL)
            {
                case 0:
                    spriteBatch.Draw(PlatformerGame.DarkTexture, rec, Color.White);
                    break;

                case 1:
                    spriteBatch.Draw(PlatformerGame.LightTexture, rec, Color.White);
                    break;

                default:
                    spriteBatch.Draw(PlatformerGame.NeutralTexture, rec, Color.White);
                    break;

            }
            // isReInit forces a rebuild, for example after the card's text changed while the
            // language stayed the same.
            if (isReInit || this.fenDefil3 == null || this.fenDefil3.Language != Jeu.langue)
            {
                fenDefil3 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top), new Vector2(widthVar - top * 2 - 30, heightVar - top * 2), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
            }
            // The window's x is position.X + 5, so subtracting top recovers the x it was built
            // for. For example, cached at 105 means built for 100, and a draw at 300 rebuilds it.
            // Only x is compared, so a purely vertical move keeps the old window.
            if (position.X != this.fenDefil3.Position.X - top)
            {
                fenDefil3 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top), new Vector2(widthVar - top * 2 - 30, heightVar - top * 2), carte.Karacteristique(), screenManager.FontNiv(XELibrary.TypeFont.Texte, 3), Jeu.langue);
            }
            fenDefil3.DrawStringNoCR(spriteBatch, Color.Maroon);
            if (isReInit || this.fenDefil4 == null || this.fenDefil4.Language != Jeu.langue)
            {
                string etoile = "";
                if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                    etoile = "*";

                Vector2 vecteur = screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).MeasureString(etoile + carte.Name);
                fenDefil4 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), new Vector2(widthVar - top * 2, vecteur.Y * 2 + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), etoile + carte.Name, screenManager.FontNiv(XELibrary.TypeFont.Titre, 3), Jeu.langue);
            }
            // The same x test applies to the title window, and it can rebuild the title a second
            // time in a call where the block above has just rebuilt it.
            if (position.X != this.fenDefil4.Position.X - top)
            {
                string etoile = "";
                if (carte is Carte_Vivant && ((Carte_Vivant)carte).isHero)
                    etoile = "*";

                Vector2 vecteur = screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).MeasureString(etoile + carte.Name);
                fenDefil4 = new FenetreDefil(new Vector2((int)position.X + top, (int)position.Y + top + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), new Vector2(widthVar - top * 2, vecteur.Y * 2 + screenManager.FontNiv(XELibrary.TypeFont.Titre, 3).LineSpacing), etoile + carte.Name, screenManager.FontNiv(XELibrary.TypeFont.Titre, 3), Jeu.langue);
            }
            fenDefil4.DrawString(spriteBatch, Color.Black);
        }
    }
}
