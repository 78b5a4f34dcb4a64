/*
 * Abstract base for every card: it holds localized texts, numeric values, the owner and per-card
 * timed effects, and it is built either from loaded CardData or from another card. Name,
 * Description and Effet choose the text for Jeu.langue and fall back to the base text when a
 * translation is missing. The CardData constructor splits pipe-separated texts and maps the
 * mythology string, throwing on any unknown value. Copy dispatches on Type to the matching
 * subclass copy constructor. cardDestruction clears the static attacker and defender references in
 * Rules before raising EstDetruit.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using XELibrary;
using MyDataTypes;

namespace DarkAndLight
{
    public abstract class Carte : ICaracteristique
    {
        private string _Nom;
        public string Nom { get { return this._Nom; } set { this._Nom = value; } }
        /// <summary>
        /// The translated names come from the second and third pipe-separated segments of
        /// CardData.name. They stay null when absent, which makes Name fall back to _Nom.
        /// </summary>
        private string Nom_EN;
        private string Nom_MG;

        /// <summary>
        /// Example: the name A|B gives B in English, and A in Malagasy or any other language,
        /// because no Malagasy segment exists.
        /// </summary>
        public string Name
        {
            get
            {
                switch (Jeu.langue)
                {
                    case Langue.en:
                        if (Nom_EN != null)
                        {
                            return Nom_EN;
                        }
                        else
                        {
                            return _Nom;
                        }
                    case Langue.mg:
                        if (Nom_MG != null)
                        {
                            return Nom_MG;
                        }
                        else
                        {
                            return _Nom;
                        }
                    default:
                        return this._Nom;
                }
            }
        }

        /// <summary>
        /// Description and Effet have only a base text and an English one. A null English text
        /// means none was supplied, and the base text defaults to an empty string when CardData has
        /// none.
        /// </summary>
        private string description_EN = null;
        private string description = "";
        public string Description
        {
            get
            {
                Langue langue = Jeu.langue;
                switch (langue)
                {
                    case Langue.en:
                        if (description_EN != null)
                        {
                            return description_EN;
                        }
                        else
                        {
                            return description;
                        }
                    default:
                        return description;
                }
            }
        }

        private string effet = "";
        private string effet_EN = null;
        public string Effet
        {
            get
            {
                Langue langue = Jeu.langue;
                switch (langue)
                {
                    case Langue.en:
                        if (effet_EN != null)
                        {
                            return effet_EN;
                        }
                        else
                        {
                            return effet;
                        }
                    default:
                        return effet;
                }
            }
        }
        public int DoL;
        public Type_Mythologie Mythologie;
        public bool estCacher;
        public int NivDebloquer;
        public Type_De_Carte Type;
        public CardG carte_g;
        public Joueur joueur;
        /// <summary>
        /// The copy constructor creates this manager with an empty list, while the CardData
        /// constructor leaves it unset.
        /// </summary>
        public GestionnaireEventCarte sortsAffectes;

        /// <summary>
        /// The attack flag is held in a BOOLEANTYPE object so it can serve as a lock target. Both
        /// constructors create it, so it is set before any access.
        /// </summary>
        private BOOLEANTYPE aAttaquer;
        public bool AAttaquer
        {
            get
            {
                bool temp;
                // Reads and writes take the same lock on the flag's holder, so access from several
                // threads is serialised.
                lock (aAttaquer) { temp = aAttaquer.bVal; }
                return temp;
            }
            set
            {
                lock (aAttaquer) { aAttaquer.bVal = value; }
            }
        }

        #region Event
        /// <summary>
        /// cardDestruction raises this with the owner's player index. The copy constructor does not
        /// carry subscribers over to the new card.
        /// </summary>
        public event EventHandler<PlayerIndexEventArgs> EstDetruit;
        #endregion
        /// <summary>
        /// Karacteristique returns this as is; subclasses can refresh it by overriding
        /// UpdateKaracteristique.
        /// </summary>
        public string Carakteristique = "";

        /// <summary>
        /// Constructeur
        /// </summary>
        /// <param name="cData"> Contient le nom, o/l , le nombre de point de vie, l'attaque, le hacher , la description , l'effet et sa mythologie  de la carte</param>
        public Carte(CardData cData)
        {
            string nomCarte = cData.name;
            // Segments are read in the order base, English, Malagasy, and a missing segment leaves
            // its field at its default. Extra segments hit the default case, which continues
            // without increasing j, so every later segment is skipped too.
            string[] nomDecoupe = nomCarte.Split('|');
            int j = 0;
            foreach (string nom in nomDecoupe)
            {
                switch (j)
                {
                    case 0: _Nom = nom; break;
                    case 1: Nom_EN = nom; break;
                    case 2: Nom_MG = nom; break;
                    default: continue;
                }
                j++;
            }
            // Without descr, the base description stays empty and the English one stays null.
            if (cData.descr != null)
            {
                nomCarte = cData.descr;
                nomDecoupe = nomCarte.Split('|');
                j = 0;
                foreach (string nom in nomDecoupe)
                {
                    switch (j)
                    {
                        case 0: description = nom; break;
                        case 1: description_EN = nom; break;
                        default: continue;
                    }
                    j++;
                }
            }
            // The effect text follows the same base|English rule as the description.
            if (cData.effet != null)
            {
                nomCarte = cData.effet;
                nomDecoupe = nomCarte.Split('|');
                j = 0;
                foreach (string nom in nomDecoupe)
                {
                    switch (j)
                    {
                        case 0: effet = nom; break;
                        case 1: effet_EN = nom; break;
                        default: continue;
                    }
                    j++;
                }
            }
            this.DoL = cData.DoL;
            this.NivDebloquer = cData.debloquer;
            // Every card built from data starts with its attack flag cleared.
            this.aAttaquer = new BOOLEANTYPE(false);
            // The mythology string must match one of these exact upper-case values; any other
            // value, null included, throws and aborts building the card.
            switch(cData.myth)
            {
                case "CLASSIQUE":
                    this.Mythologie = Type_Mythologie.CLASSIQUE;
                    break;
                case "CELTIC":
                    this.Mythologie = Type_Mythologie.CELTIQUE;
                    break;
                case "EGYPTIEN":
                    this.Mythologie = Type_Mythologie.EGYPTIEN;
                    break;
                case "INDIEN":
                    this.Mythologie = Type_Mythologie.INDIEN;
                    break;
                case "INDIENAMERIQUE":
                    this.Mythologie = Type_Mythologie.INDIEN_AMERIQUE;
                    break;
                case "JAPONAIS":
                    this.Mythologie = Type_Mythologie.JAPON;
                    break;
                case "NORDIQUE":
                    this.Mythologie = Type_Mythologie.NORDIQUE;
                    break;
                case "SUMERIEN":
                    this.Mythologie = Type_Mythologie.SUMERIEN;
                    break;
                case "CHINE":
                    this.Mythologie = Type_Mythologie.CHINE;
                    break;
                case "FRANCE":
                    this.Mythologie = Type_Mythologie.FRANCE;
                    break;
                case "MALAGASY":
                    this.Mythologie = Type_Mythologie.MALAGASY;
                    break;
                case "MODERNE":
                    this.Mythologie = Type_Mythologie.MODERNE;
                    break;
                case "BABILONIEN":
                    this.Mythologie = Type_Mythologie.BABILONIEN;
                    break;
                case "BIBLIQUE":
                    this.Mythologie = Type_Mythologie.BIBLIQUE;
                    break;
                case "ARABE":
                    this.Mythologie = Type_Mythologie.ARABE;
                    break;
                case "PERSE":
                    this.Mythologie = Type_Mythologie.PERSE;
                    break;
                case "ASSYRIEN":
                    this.Mythologie = Type_Mythologie.ASSYRIEN;
                    break;
                default: throw new Exception("Carte ne possédant pas de mythologie");
            }
            // The graphic part is built last and receives the full, unsplit CardData name, pipes
            // included.
            this.carte_g = new CardG(this, cData.name);
        }

        /// <summary>
        /// Méthode qui retire la carte du combat en cours et lance l'event "EstDetruit"
        /// </summary>
        public void cardDestruction()
        {
            // The combat's static attacker and defender references are cleared before handlers
            // run, so the destroyed card is no longer seen as fighting.
            if (Rules.CarteAttaquante == this)
            {
                Rules.CarteAttaquante = null;
            }
            if (Rules.CarteDefendante == this)
            {
                Rules.CarteDefendante = null;
            }
            // The owner's player index is read here, so joueur must be set whenever the event has
            // subscribers.
            if (EstDetruit != null)
            {
                EstDetruit(this, new PlayerIndexEventArgs(this.joueur.pIndex));
            }
        }

        /// <summary>
        /// constructeur par copie 
        /// </summary>
        /// <param name="carteVar"></param>
        public Carte(Carte carteVar)
        {
            // Copies the texts, values, mythology and owner. The attack flag, the graphic and the
            // effect manager are created new, so the copy starts with no attack and no active
            // effects.
            this._Nom = carteVar.Nom;
            this.Nom_EN = carteVar.Nom_EN;
            this.Nom_MG = carteVar.Nom_MG;
            this.description = carteVar.description;
            this.description_EN = carteVar.description_EN;
            this.effet = carteVar.effet;
            this.effet_EN = carteVar.effet_EN;
            this.DoL = carteVar.DoL;
            this.NivDebloquer = carteVar.NivDebloquer;
            if (carteVar.estCacher)
            {
                this.estCacher = true;
            }
            else
            {
                this.estCacher = false;
            }
            this.aAttaquer = new BOOLEANTYPE(false);
            this.Mythologie = carteVar.Mythologie;
            // Unlike the CardData constructor, this one passes the graphic the base name rather
            // than the full pipe-separated string.
            this.carte_g = new CardG(this, this.Nom);
            this.sortsAffectes = new GestionnaireEventCarte(this);
            this.joueur = carteVar.joueur;
        }

        /// <summary>
        /// Méthode qui prend une carte et retourne la copie de cette dernière
        /// </summary>
        /// <param name="carteVar"> la carte à copier</param>
        /// <returns> Une copie de la carte</returns>
        public static Carte Copy(Carte carteVar)
        {
            // Dispatches on Type. The cast throws InvalidCastException when Type does not match
            // the card's runtime class, and an unknown Type throws.
            switch (carteVar.Type)
            {
                case Type_De_Carte.Dieu: return new Dieu((Dieu)carteVar);
                case Type_De_Carte.Ange: return new Ange((Ange)carteVar);
                case Type_De_Carte.Demon: return new Demon((Demon)carteVar);
                case Type_De_Carte.Ceremonie: return new Ceremonie((Ceremonie)carteVar);
                case Type_De_Carte.Esprit: return new Esprit((Esprit)carteVar);
                case Type_De_Carte.Etre_Vivant: return new Etre_Vivant((Etre_Vivant)carteVar);
                case Type_De_Carte.Hybride: return new Hybride((Hybride)carteVar);
                case Type_De_Carte.Objet: return new Objet((Objet)carteVar);
                case Type_De_Carte.Sort: return new Sort((Sort)carteVar);
                case Type_De_Carte.Lieu: return new Lieu((Lieu)carteVar);
                default: throw new Exception("Carte ne possédant pas de type");
            }
        }

        #region ICaracteristique Members

        /// <summary>
        /// Méthode d'interface qui renvoie juste la caractéristique de la carte
        /// </summary>
        /// <returns></returns>
        public string Karacteristique() { return Carakteristique; }

        /// <summary>
        /// Méthode virtuelle permettant de mettre à jour la caractéristique
        /// </summary>
        public virtual void UpdateKaracteristique(){}

        #endregion
    }
}
