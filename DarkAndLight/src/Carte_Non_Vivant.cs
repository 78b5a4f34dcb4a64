/*
 * Abstract Carte subclass that adds no members; its two constructors pass either card data or an
 * existing Carte_Non_Vivant straight to the matching base constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace DarkAndLight
{
    public abstract class Carte_Non_Vivant : Carte
    {
        #region Constructeurs
        public Carte_Non_Vivant(MyDataTypes.CardData cData)
            : base(cData)
        {
        }
        public Carte_Non_Vivant(Carte_Non_Vivant carteVar)
            : base(carteVar)
        {
        }
        #endregion
    }
}
