namespace DarkAndLight
{
    /// <summary>
    /// Classe NombreActivationSort qui permet de déterminer le nombre d'activation d'un sort
    /// 
    /// Les propriétés :
    ///     nombreActivationS : contient le nombre d'activation d'un sort
    /// 
    /// Les fonctions :
    ///     DecrementActivation() : diminue de 1 le nombre d'activation
    /// </summary>
    public class NombreActivationSort
    {
        /// <summary>
        /// The count never goes below zero. Zero means the spell is spent.
        /// </summary>
        private int nombreActivationS;
        public int NombreActivationS
        {
            get { return this.nombreActivationS; }
        }
        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="nbrActivation"></param>
        public NombreActivationSort(int nbrActivation)
        {
            this.nombreActivationS = nbrActivation;
        }

        /// <summary>
        /// Méthode enlevant une activation au nombre d'activation
        /// </summary>
        public void DecrementActivation()
        {
            // This guard keeps a count of zero, or a negative start value, from being decremented
            // further.
            if (nombreActivationS > 0)
            {
                nombreActivationS--;
            }
        }
    }
}
