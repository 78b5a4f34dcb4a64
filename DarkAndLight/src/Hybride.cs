/*
 * Living card of the Hybride kind; both constructors, from CardData or copying another Hybride,
 * defer to Carte_Vivant and then set Type.
 */
using System;
using MyDataTypes;

namespace DarkAndLight
{
    public class Hybride : Carte_Vivant 
    {
        #region Constructeur
        public Hybride(CardData cData)
            : base(cData)
        {
            Type = Type_De_Carte.Hybride;
        }

        public Hybride(Hybride carteVar)
            : base(carteVar)
        {
            Type = Type_De_Carte.Hybride;
        }
        #endregion
    }
}
