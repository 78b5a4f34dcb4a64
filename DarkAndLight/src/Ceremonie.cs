/*
 * Non-living Ceremonie card, built from CardDataSort data or copied from another Ceremonie; both
 * constructors set Type and a label joining the type name and nombreTour.
 */
using System;
using MyDataTypes;

namespace DarkAndLight
{
    public class Ceremonie : Carte_Non_Vivant
    {
        private int nombreTour;

        public Ceremonie(CardDataSort cData)
            : base(cData)
        {
            Type = Type_De_Carte.Ceremonie;
            Carakteristique = Type.ToString() + " - " + nombreTour;
        }

        public Ceremonie(Ceremonie carteVar)
            : base(carteVar)
        {
            Type = Type_De_Carte.Ceremonie;
            Carakteristique = Type.ToString() + " - " + nombreTour;
        }
    }
}
