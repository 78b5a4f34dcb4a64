/*
 * Living card of type Etre_Vivant; both constructors leave all stats to Carte_Vivant and only set
 * the card type.
 */
using System;
using MyDataTypes;

namespace DarkAndLight
{
    public class Etre_Vivant : Carte_Vivant
    {
        //1 - Constructeur de Base
        public Etre_Vivant(CardData cData)
            : base(cData)
        {
            Type = Type_De_Carte.Etre_Vivant;
        }
        public Etre_Vivant(Etre_Vivant carteVar)
            : base(carteVar)
        {
            Type = Type_De_Carte.Etre_Vivant;
        }
    }
}
