/*
 * Living card of type Dieu; both constructors leave all stats to Carte_Vivant and only set the
 * card type.
 */
using System;
using MyDataTypes;

namespace DarkAndLight
{
    public class Dieu : Carte_Vivant
    {
        //1 - Constructeur de Base
        public Dieu(CardData cData)
            : base(cData)
        {
            Type = Type_De_Carte.Dieu;
        }
        //2 - Constructeur de Recopie
        public Dieu(Dieu carteVar)
            : base(carteVar)
        {
            Type = Type_De_Carte.Dieu;
        }
    }
}
