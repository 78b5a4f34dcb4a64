/*
 * Defines the Ange card, an Esprit built either from card data or by copying another Ange; both
 * constructors force its Type to Ange and start it with active false.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using MyDataTypes;
namespace DarkAndLight
{
    /// <summary>
    /// Gère les Anges.
    /// </summary>
    public class Ange : Esprit
    {
        #region Variables
        //Variables de l'Ange

        public bool active;
        #endregion

        #region Constructeur
        public Ange(MyDataTypes.CardData cData)
            : base(cData)
        {
            Type = Type_De_Carte.Ange;
            active = false;
        }

        public Ange(Ange carteVar)
            : base(carteVar)
        {
            Type = Type_De_Carte.Ange;
            active = false;
        }
        #endregion

    }
}
