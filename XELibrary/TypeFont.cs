namespace XELibrary
{
    /// <summary>
    /// What a font is used for; first argument of ScreenManager.FontNiv.
    /// </summary>
    public enum TypeFont
    {
        Info = 0,
        Intuitive = 1,
        Lisible = 2,
        MenuAjouterCarte = 3,
        menuentryselected = 4,
        messageBoxDarken2 = 5,
        Mono = 6,
        msgBoxDarken = 7,
        Normal = 8,
        normale = 9,
        NormalMoyen = 10,
        recto = 11,
        Small = 12,
        SousTitre = 13,
        Texte = 14,
        TextePetit = 15,
        Titre = 16,
        tutoriel = 17,
    }
}
