using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace DarkAndLight
{
    /// <summary>
    /// Classe GestionnaireEventCarte 
    /// </summary>
    public class GestionnaireEventCarte
    {
        public List<KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort>> Events;
        public Carte carte;
        /// <summary>
        /// This list is static and shared by all cards. Launch fills it and EnleverDuTerrain
        /// empties it.
        /// </summary>
        private static List<Carte> lstCarteAMettreCimetiere = new List<Carte>();

        /// <summary>
        /// Constructeur
        /// </summary>
        public GestionnaireEventCarte(Carte carteVar)
        {
            Events = new List<KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort>>();
            this.carte = carteVar;
        }

        /// <summary>
        /// Méthode permettant d'ajouter un event à la liste Events
        /// </summary>
        /// <param name="target"></param>
        /// <param name="nbrTourActive"></param>
        public bool AddEvent(EventHandler<EventArgs4> target, int nbrTourActive)
        {
            // Returns false, and keeps the existing count, when a handler with the same method
            // name is already present.
            if (!Contain(target))
            {
                Events.Add(new KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort>(target, new NombreActivationSort(nbrTourActive)));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Méthode permettant de supprimer tous les events dans la liste
        /// </summary>
        public void ClearAllEvent()
        {
            Events.Clear();
        }

        /// <summary>
        /// Méthode permettant de savoir si la Liste contient le sort pris en paramètre
        /// </summary>
        /// <param name="target"></param>
        public bool Contain(EventHandler<EventArgs4> target)
        {
            foreach (var item in Events)
            {
                if (item.Key.Method.Name == target.Method.Name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Méthode permettant de supprimer un event dans la liste
        /// </summary>
        /// <param name="target"></param>
        public void Delete(EventHandler<EventArgs4> target)
        {
            // Matching indices are collected first, then removed in a second pass.
            List<int> lstIndices = new List<int>();
            for (int j = 0; j < Events.Count(); j++)
            {
                var item = Events.ElementAt(j);
                if (item.Key.Method.Name == target.Method.Name)
                {
                    lstIndices.Add(j);
                }
            }
            foreach (var item in lstIndices)
            {
                Events.RemoveAt(item);
            }
        }

        /// <summary>
        /// Méthode permettant de lancer les events et qui les supprime si leur nombre d'activations est inférieur égale à 0
        /// </summary>
        /// <param name="bTour">indique si le nombre d'activations est décrémenté</param>
        public void Launch(bool bTour)
        {
            // Spent spells are collected here and removed after the loop, since Events is being
            // enumerated.
            List<KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort>> lstDeleteSpell = new List<KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort>>();
            foreach (var item in Events)
            {
                if (item.Value.NombreActivationS > 0)
                {
                    item.Key(this, new EventArgs4(this.carte));
                    // When bTour is false, the spells fire without using up a turn, so no spell
                    // with turns left is removed by that call.
                    if (bTour)
                    {
                        item.Value.DecrementActivation();
                    }
                    if (item.Value.NombreActivationS == 0)
                    {
                        // An Objet whose spell runs out is queued instead of being moved at once.
                        // It reaches the graveyard only when EnleverDuTerrain is called.
                        if (this.carte is Objet)
                        {
                            lstCarteAMettreCimetiere.Add(this.carte);
                        }
                        lstDeleteSpell.Add(item);
                    }
                }
            }
            foreach (KeyValuePair<EventHandler<EventArgs4>, NombreActivationSort> item in lstDeleteSpell)
            {
                Events.Remove(item);
            }
        }

        /// <summary>
        /// Moves every queued card to its owner's graveyard, then empties the queue. A card queued
        /// twice is passed twice.
        /// </summary>
        public static void EnleverDuTerrain()
        {
            foreach (Carte carte in lstCarteAMettreCimetiere)
            {
                carte.joueur.MettreCarteDansCimetiere(carte);
            }
            lstCarteAMettreCimetiere.Clear();
        }

        /// <summary>
        /// Counts spells down without firing them. The first Objet spell to reach zero sends the
        /// card to the graveyard at once, and the rest are not decremented. Entries reaching zero
        /// here stay in Events.
        /// </summary>
        public void Decrementer()
        {
            bool b = false;
            foreach (var item in Events)
            {
                if (item.Value.NombreActivationS > 0)
                {
                    item.Value.DecrementActivation();
                    if (item.Value.NombreActivationS == 0 && this.carte is Objet)
                    {
                        b = true;
                        break;
                    }
                }
            }
            if (b)
            {
                this.carte.joueur.MettreCarteDansCimetiere(this.carte);
            }
        }
    }
}
