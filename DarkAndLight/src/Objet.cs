/*
 * Builds object cards. Each one attaches the spell handler chosen by its spell number in
 * Sort.ToutesLesSorts to a new event manager for its active turn count. Each one also keeps a
 * summary label, which UpdateKaracteristique rebuilds.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using MyDataTypes;

namespace DarkAndLight
{
    public class Objet : Sort
    {

        public Objet(CardDataSort cData)
            : base(cData)
        {
            this.Type = Type_De_Carte.Objet;
            sortsAffectes = new GestionnaireEventCarte(this);
            sortsAffectes.AddEvent(new EventHandler<EventArgs4>(Sort.ToutesLesSorts[this.numeroDuSort]), nombreDeTourActive);
            // Label format, e.g. CoutPointDeVie 2, NiveauSpirituel 1 and 3 active turns give "X/-2
            // (1) - [0] 3T".
            this.Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [0] " + nombreDeTourActive + "T";
        }

        public Objet(Objet carteVar)
            : base(carteVar)
        {
            this.Type = Type_De_Carte.Objet;
            sortsAffectes = new GestionnaireEventCarte(this);
            // The copy takes the handler index and the turn count from the source card.
            sortsAffectes.AddEvent(new EventHandler<EventArgs4>(Sort.ToutesLesSorts[carteVar.numeroDuSort]), carteVar.nombreDeTourActive);
            this.Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [0] " + nombreDeTourActive +"T";
        }

        public override void UpdateKaracteristique()
        {
            this.Carakteristique = "X/-" + CoutPointDeVie + " (" + NiveauSpirituel + ") - [0] " + nombreDeTourActive + "T";
        }
    }
}
