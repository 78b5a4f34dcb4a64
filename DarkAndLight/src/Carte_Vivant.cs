/*
 * Abstract base for living cards, holding life, physical attack, mana cost, spiritual level, life
 * cost and a hero flag, either read from CardData or copied from another card. The property
 * setters keep the Carakteristique summary string in step, and the life setter destroys the card
 * once life drops to zero or below. The displayed cost is the mana cost minus the owner's
 * ImputerMana, floored at zero, or zero when the owner has sansCoutMana. It stays unreduced while
 * no joueur is set.
 */
using System;
using MyDataTypes;

namespace DarkAndLight
{
    public abstract class Carte_Vivant : Carte
    {

        public int NiveauSpirituel;

        private int _Point_De_Vie;
        public int Point_De_Vie
        {
            get { return _Point_De_Vie; }
            set
            {
                _Point_De_Vie = value;
                // Setting life to 0 or less calls cardDestruction after the summary is refreshed;
                // the value is stored unclamped, so a negative life remains negative.
                UpdateKaracteristique();

                if (_Point_De_Vie <= 0)
                {
                    cardDestruction();
                }

            }

        }


        private int _Point_Attaque_Physique;
        public int Point_Attaque_Physique
        {
            get { return _Point_Attaque_Physique; }
            set
            {
                _Point_Attaque_Physique = value;
                // Negative attack is clamped to 0 before the summary is rebuilt.
                if (_Point_Attaque_Physique < 0)
                { _Point_Attaque_Physique = 0; }
                UpdateKaracteristique();
            }

        }


        private int _Point_Mana;


        public int Point_Mana
        {
            get { return _Point_Mana; }
            set
            {
                _Point_Mana = value;
                if (_Point_Mana < 0)
                {
                    _Point_Mana = 0;
                }

                UpdateKaracteristique();
            }

        }

        public int CoutPointDeVie;

        public bool isHero;

        public Action<Carte> favorFunction;

        public bool faveurDejaEffectue;

        public Carte_Vivant(CardData cData)
            : base(cData)
        {
            // Backing fields are written directly, so construction triggers neither
            // cardDestruction nor the setters' clamping; a CardData with lp 0 does not call
            // cardDestruction here.
            _Point_De_Vie = cData.lp;
            _Point_Attaque_Physique = cData.physicalatq;
            _Point_Mana = cData.manacost;
            NiveauSpirituel = cData.spiritual;
            CoutPointDeVie = cData.lifecost;

            // Only a hero value of exactly 1 marks the card as a hero.
            if (cData.hero == 1)
            {
                isHero = true;
            }
            else
            {
                isHero = false;
            }
            // Voir fonction UpdateKaracteristique
            int tempCout = _Point_Mana;
            if (this.joueur != null)
            {
                if (joueur.sansCoutMana)
                {
                    tempCout = 0;
                }
                else
                {
                    tempCout -= joueur.ImputerMana;
                    if (tempCout < 0)
                    {
                        tempCout = 0;
                    }
                }
            }

            // Example: attack 3, life 4, spiritual 2, mana 5 and owner ImputerMana 2 give "3/4 -
            // (2) - [3]".
            Carakteristique = _Point_Attaque_Physique.ToString() + "/" + _Point_De_Vie.ToString() + " - (" + NiveauSpirituel.ToString() + ") - [" + tempCout + "]";
            faveurDejaEffectue = false;

        }

        public Carte_Vivant(Carte_Vivant carteVar)
            : base(carteVar)
        {
            _Point_De_Vie = carteVar.Point_De_Vie;
            _Point_Attaque_Physique = carteVar.Point_Attaque_Physique;
            _Point_Mana = carteVar.Point_Mana;
            NiveauSpirituel = carteVar.NiveauSpirituel;

            CoutPointDeVie = carteVar.CoutPointDeVie;

            isHero = carteVar.isHero;
            // Voir fonction UpdateKaracteristique
            int tempCout = _Point_Mana;
            if (this.joueur != null)
            {
                if (joueur.sansCoutMana)
                {
                    tempCout = 0;
                }
                else
                {
                    tempCout -= joueur.ImputerMana;

                    if (tempCout < 0)
                    {
                        tempCout = 0;
                    }
                }
            }
            Carakteristique = _Point_Attaque_Physique.ToString() + "/" + _Point_De_Vie.ToString() + " - (" + NiveauSpirituel.ToString() + ") - [" + tempCout + "]";
            faveurDejaEffectue = false;
            // The favor delegate is shared with the source card, while faveurDejaEffectue starts
            // false for the copy.
            favorFunction = carteVar.favorFunction;
        }
        #region METHODES

        /// <summary>
        /// Every stat setter calls this, so the owner's current mana reduction is applied each time
        /// a stat changes.
        /// </summary>
        public override void UpdateKaracteristique()
        {
            // Voir constructeur (meme code)
            int tempCout = _Point_Mana;
            if (this.joueur != null)
            {
                if (joueur.sansCoutMana)
                {
                    tempCout = 0;
                }
                else
                {
                    tempCout -= joueur.ImputerMana;

                    if (tempCout < 0)
                    {
                        tempCout = 0;
                    }
                }
            }
            Carakteristique = _Point_Attaque_Physique.ToString() + "/" + _Point_De_Vie.ToString() + " - (" + NiveauSpirituel.ToString() + ") - [" + tempCout + "]";
        }

        
        
  
        /// <summary>
        /// Copies stats from the first Carte_Vivant in the game's card list with the same Nom, and
        /// leaves the card unchanged if none matches. The summary here shows the raw mana cost
        /// without the owner's reduction, and CoutPointDeVie is not copied.
        /// </summary>
        public void Restaurer()
        {
            foreach (Carte cardVar in PlatformerGame.jeu.gameData.cartes)
            {
                if ((cardVar is Carte_Vivant) && (cardVar.Nom == this.Nom))
                {
                    Carte_Vivant temp = (Carte_Vivant)cardVar;

                    _Point_De_Vie = temp.Point_De_Vie;
                    _Point_Attaque_Physique = temp.Point_Attaque_Physique;
                    _Point_Mana = temp.Point_Mana;
                    NiveauSpirituel = temp.NiveauSpirituel;
                    isHero = temp.isHero;

                    Carakteristique = _Point_Attaque_Physique.ToString() + "/" + _Point_De_Vie.ToString() + " - (" + NiveauSpirituel.ToString() + ") - [" + _Point_Mana.ToString() + "]";
                    break;
                }
            }
        }

        public void AddFavorAction(voidFunc theFavor)
        {
            // Wraps the given delegate in an Action<Carte>, replacing any favor set before.
            favorFunction = new Action<Carte>(theFavor);
        }
        #endregion
    }
}
