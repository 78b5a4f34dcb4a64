/*
 * Holds two kinds of settings. The static ones are screen-layout values shared by the whole game,
 * most of them computed once in the PlatformerGame constructor from the Full HD constants. The
 * instance ones are per-match settings tied to a Jeu. Instance fields start with match defaults,
 * and InitialiserPartie resets only the counters between matches.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;


namespace DarkAndLight
{
    public class GameParameters
    {
        public static PlayerIndex humanPlayerIndex1;
        public static string humanPlayerIndex1Name = null;
        public static PlayerIndex humanPlayerIndex2;
        public static string humanPlayerIndex2Name;
        public static Texture2D humanPlayerIndex1Image, humanPlayerIndex2Image;
        public static Texture2D EnemiCompagne = null;
        public static int LineSpacingMenu = 50;
        public static Vector2 MenuEntryPosition = new Vector2();
        public static Vector2 infosPosition = new Vector2();
        public static Vector2 AlliesH = new Vector2();
        public static Vector2 AlliesNH = new Vector2();
        public static Vector2 Screen = new Vector2();
        public static int pasMvt = 10;
        public static int pasInput = 500;
        public static int MaxObjetDeck = 7;
        public static Vector2 humanPlayerPosition = new Vector2(), opponentPlayerPosition = new Vector2();
        public static Vector2 menuEnBasPosition = new Vector2();

        /// <summary>
        /// Offsets for the ally rows: espace1 shifts them right of EcartH, and espace2 splits them
        /// around the vertical middle, so 540 gives 550 and 530.
        /// </summary>
        public const int espace1 = 35;
        public const int espace2 = 10;
        /// <summary>
        /// Reference resolution for layout; Screen and the main render target both use these values
        /// whatever back buffer was chosen.
        /// </summary>
        public const int WidthFullHD = 1920, HeightFullHD = 1080;

        public static float MainHX, MiddleScreenY, AlliesNHY, MainNHX;
        /// <summary>
        /// Margins set by the PlatformerGame constructor to 92 horizontally and 120 vertically;
        /// most layout positions are derived from them.
        /// </summary>
        public static float EcartV, EcartH;

        private Jeu jeu;
        public TypeDeJeu typeDeJeu;
        public int nombreDePartieMatch;
        public int nombreDePartieJouer;
        public int maxNiveauCompagne;
        public int avatar;
        public int darkGagne;
        public int lightGagne;
        public int nombreDeCartesMaxDeck;
        public int nombreDeCartesMaxDeckSecondaire;
        public int nombreAttenteMax;

        public TypeAdversaire typeAdversaireDark, typeAdversaireLight;

        public GameParameters(Jeu leJeu)
        {
            this.jeu = leJeu;
            // Defaults: a match of three games, campaign up to level 4, 60-card decks, and the
            // first Dark and Light opponents.
            this.nombreDePartieMatch = 3;
            this.nombreDePartieJouer = 0;
            this.darkGagne = 0;
            this.lightGagne = 0;
            this.maxNiveauCompagne = 4;
            this.nombreDeCartesMaxDeck = 60;
            this.nombreDeCartesMaxDeckSecondaire = 60;
            this.nombreAttenteMax = 30;
            this.typeAdversaireDark = TypeAdversaire.Dark1;
            this.typeAdversaireLight = TypeAdversaire.Light1;
        }

        /// <summary>
        /// Clears the played-game count and both win counters; match length, deck limits and
        /// opponents keep their values.
        /// </summary>
        public void InitialiserPartie()
        {
            this.nombreDePartieJouer = 0;
            this.darkGagne = 0;
            this.lightGagne = 0;
        }

        public void ChangerTypeDeJeu(TypeDeJeu type)
        {
            this.typeDeJeu = type;
        }
    }
}
