/*
 * Declares callback signatures: void actions on living cards, an object or a card, and a bool rule
 * test against a player.
 */
namespace DarkAndLight
{
    public delegate void ActionSelect(Carte_Vivant cVivant);

    public delegate void Action2Select(Objet cObjet);

    public delegate void Action3Select(Carte_Vivant cVivant, Carte_Vivant cVivant2);

    public delegate bool RuleFunction(object obj1, Joueur obj2);

    public delegate void voidFunc(Carte crtVar);

    public delegate void ActionFunction(object obj);
}
