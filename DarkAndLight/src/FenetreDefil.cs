/*
 * Word-wraps a message into lines that fit a box and shows a scrolling window of them. The
 * constructor splits the text into messageLine, up to MAXLIGNE entries, and counts them in
 * nbrLignesAfficher. DrawString then draws the lines from numLigne to numLigne + nbrLignesMax, and
 * HandleInput moves numLigne within bounds under a lock. DrawStringNoCR instead re-wraps the
 * message with font levels 2 down to 0 until it fits on one line, and draws only the first line.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XELibrary;

namespace DarkAndLight
{
    /// <summary>
    /// Fenêtre de texte défilante.
    /// </summary>
    class FenetreDefil
    {
        public static FenetreDefil fenetreDefilActive = null;
        private static int MAXLIGNE = 1000;
        /// <summary>
        /// Width margin: a line is closed once its measured width reaches the usable width minus
        /// this many pixels.
        /// </summary>
        private static int DISTANCE  = 5;
        public Vector2 Position;
        private Vector2 Dimension;
        /// <summary>
        /// Number of wrapped lines stored in messageLine.
        /// </summary>
        public int nbrLignesAfficher;
        /// <summary>
        /// Offset of the last visible line from numLigne, so the window shows nbrLignesMax + 1
        /// lines.
        /// </summary>
        public int nbrLignesMax;
        /// <summary>
        /// Index of the first visible line, changed by HandleInput.
        /// </summary>
        private int numLigne;
        //la variable numLigneObject sert juste pour le lock
        private Object numLigneObject;
        private int hauteurLigne;
        private String message;
        private SpriteFont myFont;
        private String[] messageLine;
        public Langue Language;
        /// <summary>
        /// Padding in pixels, removed from both sides of the width and added to each line height.
        /// </summary>
        int espacement = 6;
        /// <summary>
        /// Initialise une fenêtre défilante.
        /// </summary>
        /// <param name="Pos">
        /// La position de la boite (bord supérieur gauche) par rapport à la caméra.
        /// </param>
        /// <param name="Dim">
        /// La dimension de la fenêtre
        /// </param>
        /// <param name="strVar">
        /// Le message
        /// </param>
        /// <param name="font">
        /// fonte du message
        /// </param>
        /// <param name="lang">
        /// Langue du message
        /// </param>
        public FenetreDefil(Vector2 Pos, Vector2 Dim, String strVar, SpriteFont font, Langue lang)
        {
            // Any exception ends construction early with whatever fields were already set; if it
            // comes before the line count is stored, nbrLignesAfficher stays 0 and DrawString
            // draws nothing.
            try
            {
                Language = lang;
                Position = Pos;
                Dimension = Dim;
                // Removes the padding on both sides so wrapping uses the inner width.
                Dimension.X -= 2 * espacement;
                message = strVar;
                myFont = font;
                numLigne = 0;
                // Boxing numLigne yields a separate object that serves only as the lock target;
                // later changes to numLigne do not alter it.
                numLigneObject = numLigne;
                messageLine = new String[MAXLIGNE];
                Vector2 v2Dimension = font.MeasureString(message);
                // Line height is the height of "A" plus the padding.
                hauteurLigne = (int)font.MeasureString("A").Y + espacement;
                // Example: a 300-pixel box with 30-pixel lines gives floor(10) - 1 = 9, so indices
                // numLigne to numLigne + 9, ten lines, are visible.
                nbrLignesMax = (int)Math.Floor((Dimension.Y / hauteurLigne)) - 1;

                String chaine = "";
                int j = 0;
                int i = 0;
                // An empty message stores no lines, leaving nbrLignesAfficher at 0.
                if (strVar != "")
                {
                    while (i < strVar.Length)
                    {
                        v2Dimension.X = 0;
                        v2Dimension.Y = 0;
                        bool aRC = false;
                        // Width is measured after each append, so the character that reaches the
                        // limit stays on the line.
                        while (v2Dimension.X < Dimension.X - DISTANCE && i < strVar.Length)
                        {
                            if (strVar[i] != '\n') // vérifie s'il ne s'agit pas d'un CR
                            {
                                chaine += strVar[i];
                                i++;
                            }
                            else //si c'est un CR, on change de ligne tout de suite
                            {
                                // A line break is assumed to be two characters; i skips both, then
                                // is stepped back by one once the line is read.
                                i+=2;
                                aRC = true;
                                break;
                            }
                            v2Dimension = myFont.MeasureString(chaine);
                        }
                        // Wrap at words only in boxes wider than 200 pixels and only when the line
                        // holds a space or hyphen; otherwise the word is cut, as in narrow boxes.
                        if (Dimension.X > 200 && aRC==false && i < strVar.Length && strVar[i] != ' ' && strVar[i] != '-' && chaine.IndexOfAny(new char[] { ' ', '-' }) >= 0)
                        {
                            // Walks i back to the nearest space or hyphen, counting the characters
                            // in incr; the i++ and incr-- then keep that separator on this line.
                            // Example: for "hello world" cut after "hello wor" (i = 9), i stops at
                            // the space (5) with incr 4, so i becomes 6, incr 3, the line is
                            // "hello " and the next line starts at "w".
                            int incr = 0;
                            while (strVar[i] != ' ' && strVar[i] != '-' && i > 0)
                            {
                                i--;
                                incr++;
                            }

                            i++;
                            incr--;
                            chaine = chaine.Substring(0, (chaine.Length - incr));

                        }
                        // Drops leading spaces, such as the one a line starts with when the cut
                        // fell just before a space.
                        chaine = chaine.TrimStart(' ');
                        if (aRC == true)
                        {
                            i--;
                        }
                        // The last line is stored even when empty, and wrapping stops.
                        if (i >= strVar.Length)
                        {
                            messageLine[j] = chaine;
                            j++;
                            break;
                        }
                        // Empty lines before the end are not stored.
                        if (chaine!="")
                        {
                            messageLine[j] = chaine.Substring(0, (chaine.Length));
                            j++;
                        }
                        chaine = "";

                    }
                }
                nbrLignesAfficher = j;
            }
            catch (Exception msg)
            {
            }
        }
        
        /// <summary>
        /// Setter de la position de la fenetre
        /// </summary>
        /// <param name="vect2Var">
        /// Le position de la fenetre
        /// </param>
        public void setPosition(Vector2 vect2Var){
            this.Position.X = vect2Var.X;
            this.Position.Y = vect2Var.Y;
        }

        /// <summary>
        /// Affiche le message sur l'écran.
        /// </summary>
        /// <param name="spriteBatch">
        /// Le renderer.
        /// </param>
        /// <param name="varCol">
        /// La couleur du message (en général noir).
        /// </param>
        public void DrawString(SpriteBatch spriteBatch, Color varCol)
        {
            // Lines start at the left padding and move down by hauteurLigne; only indices numLigne
            // through numLigne + nbrLignesMax are drawn, so the first visible line lands at the
            // box top.
            Vector2 vectAff = new Vector2(Position.X + espacement, Position.Y);
            for (int i = 0; i < nbrLignesAfficher; i++)
            {
                if (i >= numLigne && i <=  nbrLignesMax + numLigne)
                {
                    spriteBatch.DrawString(myFont, messageLine[i], vectAff, varCol);
                    vectAff.Y += hauteurLigne;
                }
            }
        }

         /// <summary>
        /// Affiche le message sur l'écran.
        /// </summary>
        /// <param name="spriteBatch">
        /// Le renderer.
        /// </param>
        /// <param name="varCol">
        /// La couleur du message (en général noir).
        /// </param>
        public void DrawStringNoCR(SpriteBatch spriteBatch, Color varCol)
        {
            Vector2 vectAffPos = new Vector2(Position.X + espacement, Position.Y);

            // Text that already fits on one line is drawn as is, without reloading fonts.
            if (nbrLignesAfficher == 1)
            {
                spriteBatch.DrawString(myFont, messageLine[0], vectAffPos, varCol);
                return;
            }

            // Tries font levels 2, 1 and 0 in turn, re-wrapping with the constructor's steps, and
            // stops at the first level that yields one line or after level 0. The window's font,
            // lines and counts are replaced, so a later call whose result is one line draws it
            // directly.
            int lvl=2;
            do
            {
                try
                {
                    myFont = GameScreen.ScreenManager.FontNiv(TypeFont.Intuitive,lvl);
                    numLigne = 0;
                    numLigneObject = numLigne;
                    messageLine = new String[MAXLIGNE];
                    Vector2 v2Dimension = myFont.MeasureString(message);
                    hauteurLigne = (int)myFont.MeasureString("A").Y + espacement;
                    nbrLignesMax = (int)Math.Floor((Dimension.Y / hauteurLigne)) - 1;

                    String chaine = "";
                    int j = 0;
                    int i = 0;
                    String texteAAfficher = message;
                    if (texteAAfficher != "")
                    {
                        while (i < texteAAfficher.Length)
                        {
                            v2Dimension.X = 0;
                            v2Dimension.Y = 0;
                            bool aRC = false;
                            while (v2Dimension.X < Dimension.X - DISTANCE && i < texteAAfficher.Length)
                            {
                                if (texteAAfficher[i] != '\n') 
                                {
                                    chaine += texteAAfficher[i];
                                    i++;
                                }
                                else
                                {
                                    i+=2;
                                    aRC = true;
                                    break;
                                }
                                v2Dimension = myFont.MeasureString(chaine);
                            }
                            if (Dimension.X > 200 && !aRC && i < texteAAfficher.Length && texteAAfficher[i] != ' ' && texteAAfficher[i] != '-' && chaine.IndexOfAny(new char[] { ' ', '-' }) >= 0)
                            {
                                int incr = 0;
                                while (texteAAfficher[i] != ' ' && texteAAfficher[i] != '-' && i > 0)
                                {
                                    i--;
                                    incr++;
                                }
                                i++;
                                incr--;
                                chaine = chaine.Substring(0, (chaine.Length - incr));
                            }
                            chaine = chaine.TrimStart(' ');
                            if (aRC == true)
                            {
                                i--;
                            }
                            if (i >= texteAAfficher.Length)
                            {
                                messageLine[j] = chaine;
                                j++;
                                break;
                            }
                            if (chaine!="")
                            {
                                messageLine[j] = chaine.Substring(0, (chaine.Length));
                                j++;
                            }
                            chaine = "";
                        }
                    }
                    nbrLignesAfficher = j;
                    lvl--;
                }
                catch (Exception msg)
                {
                    // A level whose font loading or wrapping throws is skipped.
                    lvl--;
                }
            } while (lvl >= 0 && nbrLignesAfficher != 1);

            // Only the first line is drawn, even when no level fit the text on one line.
            spriteBatch.DrawString(myFont, messageLine[0], vectAffPos, varCol);
        }

        /// <summary>
        /// Gestion des entrées du clavier.
        /// </summary>
        public void HandleInput(InputState input, PlayerIndex pIndex)
        {
            PlayerIndex playerIndex;

            // Stick and D-pad are checked separately, so both in one call move two lines.
            lock (numLigneObject)
            {
                if (input.IsRTSUp(pIndex))
                {
                    // Scrolling up clamps at the first line.
                    numLigne--;
                    if (numLigne < 0)
                    {
                        numLigne = 0;
                    }
                }
                if (input.IsRTSDown(pIndex)&&(nbrLignesAfficher - numLigne > nbrLignesMax + 1))
                {
                    numLigne++;
                }
                if (input.IsNewButtonPress(Buttons.DPadUp, pIndex, out playerIndex))
                {
                    numLigne--;
                    if (numLigne < 0)
                    {
                        numLigne = 0;
                    }
                }
                if (input.IsNewButtonPress(Buttons.DPadDown, pIndex, out playerIndex)&&(nbrLignesAfficher - numLigne > nbrLignesMax + 1))
                {
                    numLigne++;
                }
            }
            
        }
    }
}
