/*
 * Holds one side of a match: its life and morale counters, the single active Joueur, and card sets
 * for graveyard, allies, items and out-of-play cards. The per-turn helpers for mana, life, XP,
 * drawing and attack resets act on JoueurActif, so AjouterJoueur must have been called before
 * them; only BattreLesJeuxPrincipaux checks for a missing player. Stat resets read reference
 * values from jeu.gameData and from GameData tables indexed by the player's Type.
 */
using DarkAndLight;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DarkAndLight
{
    public class Equipe
    {
        public const int LP = 100;
        public Jeu jeu;
        public Type_Equipe Type;
        public int Point_De_Vie;
        public int Point_Moral;

        #region Field
        private Joueur joueur1;
        public bool FirstToGo;
        public bool equipeGagne;
        public bool isHuman;
        private EnsembleDeCarte cimetiere;
        public EnsembleDeCarte allies;
        public EnsembleDeCarte objets;
        public EnsembleDeCarte cartesHorsJeu;
        #endregion

        #region Property
        public EnsembleDeCarte Cimetiere
        {
            get { return cimetiere; }
        }
        #endregion

        #region Constructor
        public Equipe(Jeu jeuVar, Type_Equipe typeVar)
        {
            jeu = jeuVar;
            Point_De_Vie = 0;
            Point_Moral = 0;
            Type = typeVar;
            // Life ends up at LP, 100; the zero set just above is overwritten.
            Point_De_Vie = Equipe.LP;
            FirstToGo = false;
            cimetiere = new EnsembleDeCarte();
            allies = new EnsembleDeCarte();
            cartesHorsJeu = new EnsembleDeCarte();
            objets = new EnsembleDeCarte();
            joueur1 = null;
        }
        #endregion

        #region Methode
        public Joueur JoueurActif()
        {
            return joueur1;
        }

        public void AjouterJoueur(Joueur joueurVar)
        {
            joueur1 = joueurVar;
        }

        public void AjouterCimetiere(Carte carteVar)
        {
            // Only living cards enter the graveyard, restored before being stored; any other Carte
            // is not kept anywhere.
            if (carteVar is Carte_Vivant)
            {
                ((Carte_Vivant)carteVar).Restaurer();
                cimetiere.Add(carteVar);
            }
        }

        //Pour tous les alliés ils peuvent attaquer à nouveau
        public void ReinitialiserAttaque()
        {
            if (allies.Count() > 0)
            {
                for (int i = 0; i < allies.Count(); i++)
                {
                    // Clearing AAttaquer on every ally lets each of them attack again.
                    allies.CarteAt(i).AAttaquer = false;
                }
            }
        }

        public void ReinitialiserProprietes()
        {
            JoueurActif().AAttaquer = false;
            JoueurActif().mortalAttack = false;
            JoueurActif().sansCoutMana = false;
            // All per-turn flags and ImputerMana are cleared, except ProtectionSpirituelle, which
            // is set back to true.
            JoueurActif().ImputerMana = 0;
            JoueurActif().estDesactiver = false;
            JoueurActif().ProtectionSpirituelle = true;
        }

        public void ReinitialiserPointAttaque()
        {
            List<Carte> cartesJeu = jeu.gameData.cartes;

            if (allies.Count() > 0)
            {
                for (int i = 0; i < allies.Count(); i++)
                {
                    Carte carteAllie = allies.CarteAt(i);
                    // Each living ally gets its life and physical attack back from the first card
                    // in gameData.cartes with the same Nom; an ally with no match keeps its
                    // current values.
                    if (carteAllie is Carte_Vivant)
                    {
                        // Rechercher la carte dans la liste des cartes
                        foreach (Carte c in cartesJeu)
                        {
                            if (c.Nom == carteAllie.Nom)
                            {
                                ((Carte_Vivant)carteAllie).Point_De_Vie = ((Carte_Vivant)c).Point_De_Vie;
                                ((Carte_Vivant)carteAllie).Point_Attaque_Physique = ((Carte_Vivant)c).Point_Attaque_Physique;
                                break;
                            }
                        }
                    }
                }
            }
            // The player's own physical attack is reset from XPAttaquePhysique, indexed by the
            // player's Type as an int.
            JoueurActif().Point_Attaque_Physique = GameData.XPAttaquePhysique[(int)JoueurActif().Type];

        }

        public void ChoisirFirst()
        {
            FirstToGo = true;
        }

        public bool ChoisirFirstOrSecond()
        {
            // Assigns true to FirstToGo and returns the assigned value, so the result is always
            // true.
            return FirstToGo = true;
        }

        public void ChoisirSecond()
        {
            FirstToGo = false;
        }

        public void AjouterManaTour()
        {
            JoueurActif().PointMana += GameData.AugmentationMana[((int)JoueurActif().Type)];
        }

        public void AjouterVieTour()
        {
            JoueurActif().Point_De_Vie += GameData.AugmentationVie[((int)JoueurActif().Type)];
            // After the per-type life gain, if Rules.Rules20 returns false the life is set to
            // PointVieMaxLevel for the player's Niveau_Spirituel.
            if (Rules.Rules20(JoueurActif()) == false) JoueurActif().Point_De_Vie = GameData.PointVieMaxLevel[JoueurActif().Niveau_Spirituel];
        }

        public void AjouterXPTour()
        {
            JoueurActif().Point_XP += GameData.XPParTour;
        }

        public void AjouterMana(int manaAAjouter)
        {
            JoueurActif().PointMana += manaAAjouter;
            // Negative amounts remove mana, but the total is floored at 0: 3 plus -5 gives 0.
            if (JoueurActif().PointMana < 0) { JoueurActif().PointMana = 0; }
        }

        public void Piocher()
        {
            // Drawing is skipped when the deck is empty, so only one card is taken at most.
            if (JoueurActif().deck.Count > 0)
            {
                JoueurActif().PiocherCarte(1);
            }
        }

        public void BattreLesJeuxPrincipaux()
        {
            if (JoueurActif() != null)
            {
                JoueurActif().BattreSonJeuPrincipal();
            }
        }
        #endregion
    }
  
}
