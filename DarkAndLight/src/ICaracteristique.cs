namespace DarkAndLight
{
    /// <summary>
    /// Parameters: Partie basique pour toute carte
    /// cout, force et vie si le parametre n'est pas pertinent
    /// donner pour les autres classes la valeur null
    /// </summary>
    public interface ICaracteristique
    {
        /// <summary>
        /// Returns the card's characteristics as text.
        /// </summary>
        string Karacteristique();
    }
}
