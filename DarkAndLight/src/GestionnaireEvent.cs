using System;
using System.Collections.Generic;

namespace DarkAndLight
{
    /// <summary>
    /// Classe GestionnaireEvent qui permet la gestion des sorts
    /// 
    /// Les propriétés :
    ///     Events : List qui contient les evenements des sorts et leurs nombre d'activations
    /// 
    /// Les fonctions :
    ///     AddEvent(EventHandler<EventJoueurArgs> target, int nbrTourActive) : permet d'ajouter un event à la liste Events
    ///     Clear() : permet de supprimer tous les events dans la liste
    ///     isEmpty() : retourne "true" si la Liste Events est vide et false sinon
    ///     Launch(Joueur jVar) : lance les events qui sont dans la liste et exécute l'action des sorts
    ///     Contain(EventHandler<EventJoueurArgs> target) : retourne "true" si la liste contient le sort pris en paramètre
    /// </summary>
    public class GestionnaireEvent
    {
        /// <summary>
        /// Each spell handler is paired with its remaining turns. List order is the order in which
        /// the spells fire.
        /// </summary>
        List<KeyValuePair<EventHandler<EventJoueurArgs>, NombreActivationSort>> Events;

        /// <summary>
        /// Constructeur
        /// </summary>
        public GestionnaireEvent()
        {
            Events = new List<KeyValuePair<EventHandler<EventJoueurArgs>, NombreActivationSort>>();
        }

        /// <summary>
        /// Méthode permettant d'ajouter un event à la liste Events
        /// </summary>
        /// <param name="target"></param>
        /// <param name="nbrTourActive"></param>
        public void AddEvent(EventHandler<EventJoueurArgs> target, int nbrTourActive)
        {
            // A handler whose method name is already listed is ignored, and the existing turn
            // count is kept.
            if (!Contain(target))
            {
                Events.Add(new KeyValuePair<EventHandler<EventJoueurArgs>, NombreActivationSort>(target, new NombreActivationSort(nbrTourActive)));
            }
        }

        /// <summary>
        /// Méthode permettant de supprimer tous les events dans la liste
        /// </summary>
        public void Clear()
        {
            Events.Clear();
        }

        /// <summary>
        /// Méthode retournant "true" si la liste Events est vide et false sinon
        /// </summary>
        /// <returns></returns>
        public bool isEmpty()
        {
            if (Events.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Méthode lançant tous les events de la liste
        /// </summary>
        /// <param name="jVar"></param>
        public void Launch(Joueur jVar)
        {
            foreach (var item in Events)
            {
                if (item.Value.NombreActivationS > 0)
                {
                    // A deactivated player's spells do not fire, but their turn is still consumed
                    // below.
                    if (!jVar.estDesactiver)
                    {
                        item.Key(this, new EventJoueurArgs(jVar));
                    }
                    item.Value.DecrementActivation();
                }
            }
            // Supprime les events dont le nombre d'activation est 0
            Events.RemoveAll(item => item.Value.NombreActivationS < 1);
        }

        /// <summary>
        /// Méthode permettant de savoir si la Liste contient le sort pris en paramètre
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public bool Contain(EventHandler<EventJoueurArgs> target)
        {
            foreach (var item in Events)
            {
                // Only method names are compared, so handlers with the same name on different
                // objects count as the same spell.
                if (item.Key.Method.Name == target.Method.Name)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
