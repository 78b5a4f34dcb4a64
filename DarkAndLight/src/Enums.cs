using System;

namespace DarkAndLight
{
    #region enum Session
#if (WINDOWS || XBOX)
    enum SessionProperty
    {
#pragma warning disable 1591
        GameType,
#pragma warning restore 1591
    }
#endif
    #endregion

    #region enum Game Type
    /// <summary>
    /// Game Type
    /// </summary>
    enum GameType
    {
        /// <summary>
        /// All Dark cards
        /// </summary>
        Dark,
        /// <summary>
        /// All Light cards
        /// </summary>
        Light
    }
    #endregion

    #region enum Game avatar
    /// <summary>
    /// Avatar Joueur
    /// </summary>
    enum AvatarJoueur
    {
        /// <summary>
        /// Default
        /// </summary>
        Avatar=0,
        One=1,
        Two=2,
        Three=3,
        Four=4,
        Five=5
    }
    #endregion

    /// <summary>
    /// Interface IMessageDisplay pour affichage message dans l'écran de jeu
    /// </summary>
    interface IMessageDisplay : Microsoft.Xna.Framework.IDrawable, Microsoft.Xna.Framework.IUpdateable
    {
#pragma warning disable 1591
        void ShowMessage(string message, params object[] parameters);
#pragma warning restore 1591
    }

    /// <summary>
    /// Type d'adversaire contre qui va joueur le joueur
    /// </summary>
    public enum TypeAdversaire : int
    {
        /// <summary>
        /// Adversaire Dark 1
        /// </summary>
        Dark1 = 0,
        /// <summary>
        /// Adversaire Dark 2
        /// </summary>
        Dark2 = 1,
        /// <summary>
        /// Adversaire Light 1
        /// </summary>
        Light1 = 2
    }

    /// <summary>
    /// Type d’équipe
    /// </summary>
    public enum Type_Equipe : int
    {
        /// <summary>
        /// Équipe de couleur sombre
        /// </summary>
        Dark = 0,
        /// <summary>
        /// Équipe de couleur claire
        /// </summary>
        Light = 1
    }

    /// <summary>
    /// Type de joueur
    /// </summary>
    public enum Type_De_Joueur : int
    {
        /// <summary>
        /// Joueur guerrier
        /// </summary>
        Warrior,
        /// <summary>
        /// Joueur humain
        /// </summary>
        Human,
        /// <summary>
        /// Joueur mage
        /// </summary>
        Mage
    }

    /// <summary>
    /// Phase du tour d’un joueur
    /// </summary>
    public enum Type_Phase : int
    {

        /// <summary>
        /// Phase de départ
        /// </summary>
        Debut_Jeu = 0,
        /// <summary>
        /// Phase avant pioche
        /// </summary>
        Avant_Pioche = 1,
        /// <summary>
        /// Phase pioche
        /// </summary>
        Pioche = 2,
        /// <summary>
        /// Phase avant bataille
        /// </summary>
        Avant_Bataille = 3,
        /// <summary>
        /// Phase bataille
        /// </summary>
        Bataille = 4,
        /// <summary>
        /// Phase fin de bataille
        /// </summary>
        Apres_Bataille = 5,
        /// <summary>
        /// Phase fin de tour
        /// </summary>
        Fin_De_Tour = 6,
        /// <summary>
        /// Abandon de la partie
        /// </summary>
        Abandonner = 7,

    }

    /// <summary>
    /// Type d’étape
    /// </summary>
    public enum Type_Etape : int
    {
        /// <summary>
        /// Ecran de presentation
        /// </summary>
        Ecran_Presentation=0,
        /// <summary>
        /// Ecran principal du jeu
        /// </summary>
        Ecran_Principal=1,
        /// <summary>
        /// Ecran d'option de jeu
        /// </summary>
        Ecran_Option=2,
        /// <summary>
        /// Ecran de visualisation des cartes
        /// </summary>
        Ecran_Visualisation_Carte=3,
        /// <summary>
        /// Affichage phase de jeu
        /// </summary>
        Jeu=4,
        /// <summary>
        /// Type de campagne
        /// </summary>
        Campagne=5,
        /// <summary>
        /// Type de jeu: simple partie,match
        /// </summary>
        Choix_Type=6,
        /// <summary>
        /// Didacticiel
        /// </summary>
        Tutorial = 7,
        /// <summary>
        /// Affichage résultat
        /// </summary>
        Affichage_Resultat=8,

        /// <summary>
        /// Intermédiaire aucun affichage
        /// </summary>
        Intermediaire = 9,
        /// <summary>
        /// Ecran Pile ou Face à l'aide d'un shader
        /// </summary>
        PileOuFace,
        /// <summary>
        /// Ecran Statistiques des parties jouées en mode Campagne
        /// </summary>
        Stats,
        /// <summary>
        /// Ecran d'affichage résultats pour boucle de jeux
        /// </summary>
        BoucleDeJeu
    }

    /// <summary>
    /// Type de Mythologie
    /// </summary>
    public enum Type_Mythologie : int
    {
        /// <summary>
        /// mythologie française
        /// </summary>
        FRANCE=0,

        /// <summary>
        /// mythologie indienne et amérindienne
        /// </summary>
        INDIEN_AMERIQUE=1,

        /// <summary>
        /// mythologie indienne
        /// </summary>
        INDIEN=2,

        /// <summary>
        /// mythologie malagasy
        /// </summary>
        MALAGASY=3,

        /// <summary>
        /// mythologie sumérienne
        /// </summary>
        SUMERIEN=4,

        /// <summary>
        /// mythologie grecque et romaine
        /// </summary>
        CLASSIQUE=5,

        /// <summary>
        /// mythologie celtique (galloise,irlandaise,bretonne)
        /// </summary>
        CELTIQUE=6,

        /// <summary>
        /// mythologie germanique et scandinave
        /// </summary>
        NORDIQUE=7,

        /// <summary>
        /// mythologie japonaise
        /// </summary>
        JAPON=8,

        /// <summary>
        /// mythologie égyptienne
        /// </summary>
        EGYPTIEN=9,

        /// <summary>
        /// mythologie chinoise
        /// </summary>
        CHINE=10,

        /// <summary>
        /// mythologie moderne
        /// </summary>
        MODERNE=11,

        /// <summary>
        /// mythologie babylonienne
        /// </summary>
        BABILONIEN=12,

        /// <summary>
        /// mythologie bilbique
        /// </summary>
        BIBLIQUE=13,

        /// <summary>
        /// mythologie arabe
        /// </summary>
        ARABE=14,

        /// <summary>
        /// mythologie persane
        /// </summary>
        PERSE=15,

        /// <summary>
        /// mythologie assyrienne
        /// </summary>
        ASSYRIEN=16
    }

    /// <summary>
    /// Type de carte
    /// </summary>
    public enum Type_De_Carte : int
    {
        /// <summary>
        /// Carte Personnages
        /// </summary>
        Etre_Vivant=0,
        /// <summary>
        /// Carte Esprit
        /// </summary>
        Esprit=1,
        /// <summary>
        /// Carte Ange
        /// </summary>
        Ange=2,
        /// <summary>
        /// Carte Démon
        /// </summary>
        Demon=3,
        /// <summary>
        /// Carte Hybride
        /// </summary>
        Hybride=4,
        /// <summary>
        /// Carte Dieu
        /// </summary>
        Dieu=5,
        /// <summary>
        /// Carte Objet
        /// </summary>
        Objet=6,
        /// <summary>
        /// Carte Sort
        /// </summary>
        Sort=7,
        /// <summary>
        /// Carte Cérémonie
        /// </summary>
        Ceremonie=8,
        /// <summary>
        /// Carte Lieu
        /// </summary>
        Lieu=9
    }

    /// <summary>
    /// Type de Lieu
    /// </summary>
    public enum TypeDeLieu : int
    {
        /// <summary>
        /// Lieu Bien
        /// </summary>
        Bien,
        /// <summary>
        /// Lieu Mal
        /// </summary>
        Mal,
        /// <summary>
        /// Lieu Neutre
        /// </summary>
        Neutre
    }

    /// <summary>
    /// Enumératrice pour type de sort
    /// </summary>
    public enum TypeDeSort:int
    {
        /// <summary>
        /// Sort Offensif Permanent
        /// </summary>
        OffensifPermanent=0,

        /// <summary>
        /// Sort Offensif Ephemère
        /// </summary>
        OffensifEphemere=1,

        /// <summary>
        /// Sort Défensif Permanent
        /// </summary>
        DefensifPermanent=2,

        /// <summary>
        /// Sort Défensif Ephemère
        /// </summary>
        DefensifEphemere=3,

        /// <summary>
        /// Reserve pour un type non conforme à un des 4 types précédents
        /// condition spécial d'utilisation
        /// </summary>
        None=4,
    }

    /// <summary>
    /// Enumératrice pour catégorie de Sort
    /// </summary>
    public enum CategorieDeSort : int
    {
        /// <summary>
        /// 1 cout nécessaire
        /// </summary>
        Simple,
        /// <summary>
        /// 2 couts nécessaires
        /// </summary>
        Moyen,
        /// <summary>
        /// 3 couts nécessaires
        /// </summary>
        Complexe
    }

    /// <summary>
    /// Enumératrice de couleur des objets dans le turtorial guide
    /// </summary>
    enum TypeBulle : int
    {
        /// <summary>
        /// Couleur haut droite
        /// </summary>
        haut,
        /// <summary>
        /// Couleur bleue bas
        /// </summary>
        bas,
        /// <summary>
        /// Couleur verte gauche
        /// </summary>
        gauche,
        /// <summary>
        /// Couleur rouge droite
        /// </summary>
        droite
    }

    /// <summary>
    /// Enumératrice de langues du jeu
    /// </summary>
    public enum Langue : int
    {
        /// <summary>
        /// Français
        /// </summary>
        fr,
        /// <summary>
        /// Anglais
        /// </summary>
        en,
        /// <summary>
        /// Malagasy
        /// </summary>
        mg
    }

    /// <summary>
    /// Thème sombre ou clair du jeu
    /// </summary>
    public enum ThemeDeJeu : int
    {
        Dark=0,
        Light=1
    }

    /// <summary>
    /// Type de langue pour le menu des options
    /// </summary>
    public enum TypeLanguage : int
    {
        En,
        Fr
    }

    /// <summary>
    /// Type de jeu : simple,match ou networking
    /// </summary>
    public enum TypeDeJeu : int
    {
        /// <summary>
        /// Jeu simple
        /// </summary>
        simple,
        /// <summary>
        /// Jeu match
        /// </summary>
        match,
        /// <summary>
        /// Jeu network
        /// </summary>
        network
    }


}
