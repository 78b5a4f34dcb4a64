/*
 * Builds place cards from card data, mapping the sub-type text Bien, Mal or Neutre to a place type
 * and throwing on any other value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MyDataTypes;

namespace DarkAndLight
{
    public class Lieu : Sort
    {
        private TypeDeLieu TypeLieu;

        public Lieu(CardDataSort cData)
            : base(cData)
        {
            this.Type = Type_De_Carte.Lieu;
            if (cData.soustype == "Bien")
                this.TypeLieu = TypeDeLieu.Bien;
            else if (cData.soustype == "Mal")
                this.TypeLieu = TypeDeLieu.Mal;
            else if (cData.soustype == "Neutre")
                this.TypeLieu = TypeDeLieu.Neutre;
            else
                throw new System.Exception("Pas de type de lieu");
                    
            // The display label is the place type and the mana cost, for example "Mal - 3" when
            // Cout_De_Mana is 3.
            this.Carakteristique = this.TypeLieu.ToString() + " - " + Cout_De_Mana;
        }

        public Lieu(Lieu carteVar)
            : base(carteVar)
        {
            this.Type = Type_De_Carte.Lieu;
            // The copy takes the source's place type instead of reading card data again.
            this.TypeLieu = carteVar.TypeLieu;
            this.Carakteristique = this.TypeLieu.ToString() + " - " + Cout_De_Mana;
        }
    }
}
