/*
 * Holds the game's rule checks and combat resolutions as static members. Check methods take
 * counts, levels or players and return whether an action is allowed, comparing against the static
 * limits declared at the top. Combat methods resolve one attack between cards and players: each
 * acts only if the attacker has not yet attacked, marks it as having attacked, reveals hidden
 * cards, applies damage or a spiritual outcome and destroys cards left without life. On most paths
 * they then clear the static attacker and defender fields that carry the fight between events.
 */
using System;

using DarkAndLight;
using XELibrary;


namespace DarkAndLight
{
    class Rules
    {
        /// <summary>
        /// Deck size bounds returned by Rules1 and Rules2; they are public and writable, so other
        /// code can change them at run time.
        /// </summary>
        public static int nombreDeCarteMinimum = 7;
        public static int nombreDeCarteMaximum = 120;

        /// <summary>
        /// Read-only views of the hand limit and the ally limit; maxCard is also the value Rules10
        /// compares the hand size against.
        /// </summary>
        public static int MaxCard { get { return maxCard; } }
        public static int MaxCardAllies { get { return maxCardAllies; } }

        private static int maxCard = 7;
        private static int maxCardAllies = 8;

        /// <summary>
        /// Upper bound that Rules11 compares the running phase count against.
        /// </summary>
        public static int nombreToursMaximum = 300;

        // Variable d'echange d'informations entre evenement

        public static Carte CarteAttaquante = null;
        /// <summary>
        /// Together with CarteAttaquante, these hold the participants of an attack between events;
        /// each combat rule below nulls the pair it resolves.
        /// </summary>
        public static Carte CarteDefendante = null;
        public static Joueur JoueurAttaquant = null;
        public static Joueur JoueurDefendant = null;
        
        // Retourne le nombre de cartes minimales dans le Deck
        public static int Rules1() 
        {
            return nombreDeCarteMinimum;
        }

        // Retourne le nombre de cartes maximales dans le Deck
        public static int Rules2()
        {
            return nombreDeCarteMaximum;
        }   

        // Vérifie si le joueur possède suffisament de mana pour jouer la carte
        public static bool Rules3(int manaCarte, Joueur joueurVar)
        {
            // A player flagged sansCoutMana can play any card, whatever its mana cost.
            if (joueurVar.sansCoutMana == true) 
            {
                return true;
            }
            // ImputerMana is subtracted from the card cost first and the remainder floored at
            // zero: cost 5 with ImputerMana 2 needs 3 points, so PointMana 2 fails; with
            // ImputerMana 7 the need is 0 and any nonnegative PointMana passes.
            int manaRest = manaCarte - joueurVar.ImputerMana;
            manaRest = (manaRest > 0  ? manaRest : 0);
            if (joueurVar.PointMana < manaRest)
            {
                return false;
            }
            return true;
        }

        // Vérifie si le joueur possède le niveau spirituel requis pour jouer la carte
        public static Boolean Rules4(int levelSpirituelCarte, int levelSpirituelJoueur) 
        {
            // Equal levels pass; only a player level strictly below the card's fails, e.g. player
            // 3 against card 4.
            if (levelSpirituelJoueur < levelSpirituelCarte) 
            {
                return false;
            }
            return true;
        }

        // Vérifie si le nombre de cartes dans l'allié ne dépasse pas le non nombre maximum de cartes dans laly + cartes retournées face caché
        public static Boolean Rules5(int nombreDeCartes, int nombreMaximalCartesJoueur) 
        {
            // The count must stay strictly below the maximum: with a maximum of 8, seven cards
            // pass and eight fail.
            if (nombreDeCartes >= nombreMaximalCartesJoueur)
            {
                return false;
            }
            return true;
        }
        
        //verifie si la carte appartient au joueur
        public static Boolean Rules6(Joueur joueurVar, Carte carteVar) 
        {
            // Ownership is tested by reference: the card's joueur must be the very same Joueur
            // object.
            if (joueurVar != carteVar.joueur)
            {
                return false;
            }
            return true;
        }

        public static Boolean Rules7(Carte carteVar) 
        {
            // Accepts only Carte_Vivant instances, which includes subclasses such as Hybride; a
            // non-living card such as Ceremonie returns false.
            if (!(carteVar is Carte_Vivant))
            {
               return false;
            }
            return true;

        }
        // Carte contre Carte
        public static void Rules8(Carte_Vivant carteVarAtq, Carte_Vivant carteVarDef) 
        {
            // Any exception inside is swallowed by the empty catch, so stat changes made before it
            // stay applied and the caller gets no signal; the other combat rules use the same
            // pattern.
            try
            {
                // Both cards must still be among their own side's allies; otherwise nothing
                // happens and the shared fields keep their values.
                if (carteVarAtq.joueur.equipe.allies.isPresent(carteVarAtq) && carteVarDef.joueur.equipe.allies.isPresent(carteVarDef))
                {
                    if (!carteVarAtq.AAttaquer)
                    {
                        // Marking the attack first means a second call for the same attacker is
                        // ignored until AAttaquer is reset; both cards are revealed by clearing
                        // estCacher.
                        carteVarAtq.AAttaquer = true;
                        carteVarAtq.estCacher = false;
                        carteVarDef.estCacher = false;
                        //Attaque contre Défense
                        carteVarAtq.Point_De_Vie -= carteVarDef.Point_Attaque_Physique;
                        // The attacker's attack is saved before it is reduced, so the defender is
                        // hit by the original value. Example: attacker 10 HP / 4 attack against
                        // defender 6 HP / 3 attack leaves the attacker at 7 HP / 1 attack and the
                        // defender at 2 HP / -1 attack, which is clamped to 0.
                        int tmpAtqPhysiqueVar = carteVarAtq.Point_Attaque_Physique;
                        carteVarAtq.Point_Attaque_Physique -= carteVarDef.Point_Attaque_Physique;
                        carteVarDef.Point_De_Vie -= tmpAtqPhysiqueVar;
                        carteVarDef.Point_Attaque_Physique -= tmpAtqPhysiqueVar;
                        if (carteVarDef.Point_Attaque_Physique < 0)
                            carteVarDef.Point_Attaque_Physique = 0;

                        // Destruction is checked on both sides after all the arithmetic, so the
                        // two cards can destroy each other in one exchange.
                        if (carteVarDef.Point_De_Vie <= 0)
                        {
                            carteVarDef.cardDestruction();
                        }
                        if (carteVarAtq.Point_De_Vie <= 0)
                        {
                            carteVarAtq.cardDestruction();
                        }

                        // Both cards' Karacteristique is refreshed after their stats change.
                        carteVarAtq.UpdateKaracteristique();
                        carteVarDef.UpdateKaracteristique();

                        CarteAttaquante = null;
                        CarteDefendante = null;
                    }
                }
            }
            catch
            {
            }
        }

        // niveau spirituel contre niveau spirituel
        public static void Rules9(Carte_Vivant carteVarAtq, Carte_Vivant carteVarDef) 
        {
            try
            {
                // Same rule as card against card: both cards must still be among their own allies.
                if (carteVarAtq.joueur.equipe.allies.isPresent(carteVarAtq) && carteVarDef.joueur.equipe.allies.isPresent(carteVarDef))
                {
                    //Attaque contre Défense
                    if (carteVarDef.isHero != true)
                    {
                        // Reached only when the defender is not a hero; a hero defender makes the
                        // whole call a no-op.
                        if (!carteVarAtq.AAttaquer)
                        {
                            carteVarAtq.AAttaquer = true;
                            carteVarAtq.estCacher = false;
                            carteVarDef.estCacher = false;

                            // Equal spiritual levels end the exchange here: the attack is spent
                            // and both cards are revealed, but CarteAttaquante and CarteDefendante
                            // are not cleared.
                            if (carteVarAtq.NiveauSpirituel == carteVarDef.NiveauSpirituel)
                            {
                                return;
                            }
                            else
                            {
                                // The higher level wins outright: the loser's life is set to 0 and
                                // it is destroyed, without comparing life or attack values.
                                if (carteVarAtq.NiveauSpirituel > carteVarDef.NiveauSpirituel)
                                {
                                    carteVarDef.Point_De_Vie = 0;
                                    carteVarDef.cardDestruction();
                                }

                                if (carteVarAtq.NiveauSpirituel < carteVarDef.NiveauSpirituel)
                                {
                                    carteVarAtq.Point_De_Vie = 0;
                                    carteVarAtq.cardDestruction();
                                }
                            }
                            carteVarAtq.AAttaquer = true;
                        }
                        // Cleared even when the attacker had already attacked, as long as the
                        // defender is not a hero.
                        CarteAttaquante = null;
                        CarteDefendante = null;
                    }
                }
            }
            catch
            {
            }
        }

        // Vérifie si le joueur possède un nombre de cartes inférieur ou égal au nombre maximum de cartes pouvant être dans sa main
        public static Boolean Rules10(Joueur joueurVar) 
        {
            // Up to maxCard cards (7) pass; an eighth card in hand fails.
            if (joueurVar.main.Count() > maxCard)
            {
                return false;
            }
            return true;
        }

        //Vérifie si le nombre total de phase dans la partie ne dépasse pas le nombre maximum de tours dans la partie.
        public static Boolean Rules11(int nbrPhase)
        {
            // Phase 300 still passes; 301 and beyond fail.
            if (nbrPhase > nombreToursMaximum)
            {
                return false;
            }
            return true;
        }
        // Joueur contre Carte
        public static void Rules12(Joueur joueur, Carte_Vivant carteVarDef) 
        {
            try
            {
                // The attacking player must have life left and the defending card must be among
                // its own allies; otherwise nothing changes.
                if (joueur.Point_De_Vie > 0 && carteVarDef.joueur.equipe.allies.isPresent(carteVarDef))
                {
                    if (!joueur.AAttaquer)
                    {
                        joueur.AAttaquer = true;
                        carteVarDef.estCacher = false;
                        //Attaque du joueur sur la carte ennemie
                        int tmpAtqPhysiqueVar = 0;
                        // The player takes the card's attack as damage and loses the same amount
                        // from their own attack; the original attack value is kept for the card's
                        // damage.
                        joueur.Point_De_Vie -= carteVarDef.Point_Attaque_Physique;
                        tmpAtqPhysiqueVar = joueur.Point_Attaque_Physique; 
                        joueur.Point_Attaque_Physique -= carteVarDef.Point_Attaque_Physique;
                        
                        // With mortalAttack set, any defender that is not a Dieu is reduced
                        // straight to 0 life; a Dieu takes normal damage.
                        if (joueur.mortalAttack == true && carteVarDef is Dieu == false)
                            carteVarDef.Point_De_Vie = 0;
                        else
                            carteVarDef.Point_De_Vie -= tmpAtqPhysiqueVar;
                        carteVarDef.Point_Attaque_Physique -= tmpAtqPhysiqueVar;

                        if (carteVarDef.Point_Attaque_Physique < 0) 
                            carteVarDef.Point_Attaque_Physique = 0;

                        //Détruit la carte en cas d'attaque fructueuse
                        if (carteVarDef.Point_De_Vie <= 0)
                        {
                            carteVarDef.cardDestruction();
                            // XP is granted only when the card is destroyed, the amount looked up
                            // by the player's Type in GameData.XPAttaquePhysique.
                            joueur.AjouterXP(GameData.XPAttaquePhysique[(int)joueur.Type ]);
                        }


                        joueur.AAttaquer = true;
                    }
                    // The refresh and the clearing sit outside the AAttaquer check, so they also
                    // run when the player had already attacked.
                    carteVarDef.UpdateKaracteristique();
                    JoueurAttaquant = null;
                    CarteDefendante = null;
                }
            }
            catch 
            {
            }
        }

        // Joueur contre Joueur
        public static void Rules13(Joueur joueur, Joueur joueurDef) 
        {
            try
            {
                if (!joueur.AAttaquer)
                {
                    joueur.AAttaquer = true;

                    // Damage is simultaneous: each player loses life equal to the other's attack
                    // before either attack is reduced.
                    joueur.Point_De_Vie -= joueurDef.Point_Attaque_Physique;
                    joueurDef.Point_De_Vie -= joueur.Point_Attaque_Physique;

                    // The defender's attack is saved before it drops, so the attacker's attack is
                    // reduced by the original value. Example: attacker 5, defender 3 gives the
                    // defender 3-5 = -2, floored to 0, and the attacker 5-3 = 2.
                    int tmpAtqPhysiqueVarJR = joueurDef.Point_Attaque_Physique;
                    joueurDef.Point_Attaque_Physique -= joueur.Point_Attaque_Physique;
                    if (joueurDef.Point_Attaque_Physique < 0)
                        joueurDef.Point_Attaque_Physique = 0;

                    joueur.Point_Attaque_Physique -= tmpAtqPhysiqueVarJR;
                    if (joueur.Point_Attaque_Physique < 0)
                        joueur.Point_Attaque_Physique = 0;

                    joueur.AAttaquer = true;
                    JoueurAttaquant = null;
                    JoueurDefendant = null;
                }
            }
            catch 
            {
            }
        }

        // Vérifie si le joueur actif n'a plus de points de vie
        public static Boolean Rules14(Equipe equipeVar) 
        {
            // Only the team's active player is checked; true means that player has no life left.
            if (equipeVar.JoueurActif().Point_De_Vie <= 0)
            {
                // FIN DU JEU;
                return true;
            }
            return false;
        }

        // Carte contre Joueur
        public static void Rules15(Carte_Vivant carteVarAtq, Joueur joueurDef) 
        {
            try
            {
                // Only the attacking card must be among its allies; the defending player's state
                // is not checked.
                if (carteVarAtq.joueur.equipe.allies.isPresent(carteVarAtq))
                {
                    if (!carteVarAtq.AAttaquer)
                    {
                        carteVarAtq.AAttaquer = true;
                        carteVarAtq.estCacher = false;

                        // Attaque du mechant sur le joueur
                        carteVarAtq.Point_De_Vie -= joueurDef.Point_Attaque_Physique;
                        // Same trade as card against card: the card takes the player's attack as
                        // damage, the player takes the card's saved original attack, and the
                        // player's attack is floored at 0.
                        int tmpAtqPhysiqueVarCR = carteVarAtq.Point_Attaque_Physique;
                        carteVarAtq.Point_Attaque_Physique -= joueurDef.Point_Attaque_Physique;
                        joueurDef.Point_De_Vie -= tmpAtqPhysiqueVarCR;
                        joueurDef.Point_Attaque_Physique -= tmpAtqPhysiqueVarCR;
                        if (joueurDef.Point_Attaque_Physique < 0)
                            joueurDef.Point_Attaque_Physique = 0;

                        //Detruit la carte si il a ete tue pendant le tour de l'ennemie
                        if (carteVarAtq.Point_De_Vie <= 0)
                        {
                            // Only the card can be destroyed here; the player's life may reach 0
                            // or below with no further action in this method.
                            carteVarAtq.cardDestruction();
                        }
                    }
                    // Refreshed and cleared even when the card had already attacked.
                    carteVarAtq.UpdateKaracteristique();
                    CarteAttaquante = null;
                    JoueurDefendant = null;
                }
            }
            catch 
            {
            }
        }

        // Joueur contre Carte, avec attaque spirituelle
        public static void Rules16(Joueur joueur, Carte_Vivant carteVarDef) 
        {
            try
            {
                if (!joueur.AAttaquer)
                {
                    // The attack is spent and the card revealed before the hero check, so
                    // attacking a hero uses up the attack with no other effect.
                    joueur.AAttaquer = true;
                    carteVarDef.estCacher = false;

                    if (carteVarDef.isHero != true)
                    {
                        // Equal levels return early, leaving CarteDefendante and JoueurAttaquant
                        // set.
                        if (joueur.Niveau_Spirituel == carteVarDef.NiveauSpirituel)
                        {
                            return;
                        }

                        // Attaque spe
                        // Le mechant perd tous ses PVs
                        if (joueur.Niveau_Spirituel > carteVarDef.NiveauSpirituel)
                        {
                            carteVarDef.Point_De_Vie = 0;
                            carteVarDef.cardDestruction();
                            // XP from GameData.XPAttaqueSpirituel, indexed by the player's Type,
                            // is granted only for a win.
                            joueur.AjouterXP(GameData.XPAttaqueSpirituel[(int)joueur.Type]);

                        }
                        // Le joueur perd tous ses PVs
                        if (joueur.Niveau_Spirituel < carteVarDef.NiveauSpirituel)
                        {
                            // Losing a spiritual attack sets the attacking player's life to 0; the
                            // card is not affected.
                            joueur.Point_De_Vie = 0;
                        }


                        CarteDefendante = null;
                        JoueurAttaquant = null;
                    }
                }
            }
            catch 
            {
            }
        }

        // Joueur contre Joueur
        public static void Rules17(Joueur joueur, Joueur joueurDef) 
        {
            try
            {
                if (!joueur.AAttaquer)
                {
                    joueur.AAttaquer = true;

                    // ProtectionSpirituelle on the defender cancels the effect, but the attack is
                    // still spent and the shared fields are cleared.
                    if (joueurDef.ProtectionSpirituelle != true)
                    {
                        if (joueur.Niveau_Spirituel == joueurDef.Niveau_Spirituel)
                        {
                            // Equal levels return before the shared fields are cleared.
                            return;
                        }

                        // Attaque spe
                        // Le Joueur attaquer a un niveau spirituel superieur => attaque sur le joueur défenseur
                        if (joueur.Niveau_Spirituel > joueurDef.Niveau_Spirituel)
                        {
                            // Whichever player has the lower level drops to 0 life.
                            joueurDef.Point_De_Vie = 0;
                        }
                        // Le joueur défenseur a un niveau spirituel supérieur => le joueur attaquant perd ses PDV
                        else
                        {
                            joueur.Point_De_Vie = 0;
                        }
                    }
                    JoueurAttaquant = null;
                    JoueurDefendant = null;
                }
            }
            catch 
            {
            }
        }

        // Vérifie si PV_Joueur - coutPV de la carte >= 0
        public static bool Rules18(int coutPVCarte, int PV_Joueur)
        {
            // In network games the allowLife option is not consulted and the cost rule always
            // applies.
            if (PlatformerGame.jeu.gameParameters.typeDeJeu == TypeDeJeu.network)
            {
                if (coutPVCarte == 0)
                    return true;

                // The player must keep at least 1 life after paying: 5 life with cost 5 leaves 0
                // and fails, while cost 4 passes.
                if (PV_Joueur - coutPVCarte <= 0)
                {
                    return false;
                }
                return true;
            }

            // Outside network games, the allowLife option from the options menu lifts the
            // life-cost check entirely.
            if (OptionsMenuScreen.allowLife)
                return true;

            if (coutPVCarte == 0)
                return true;

            if (PV_Joueur - coutPVCarte <= 0)
            {
                return false;
            }
            return true;
        }

        // Vérifie si le joueur peut recevoir le niveau spirituelle suivant
        public static bool Rules19(Joueur joueur)
        {
            // Levels below 7 can advance; the threshold is read from GameData.XPLevel at the
            // current level, so a level 2 player needs at least XPLevel[2] XP.
            if (joueur.Niveau_Spirituel < 7 && joueur.Point_XP >= GameData.XPLevel[joueur.Niveau_Spirituel])
            {
                return true;
            }
            return false;
        }

        // Verifie si le joueur est proche ou a la limite de son pallier qu'il peut atteindre
        public static bool Rules20(Joueur joueur)
        {
            // Life above the cap in GameData.PointVieMaxLevel for the current level returns false;
            // life exactly at the cap still returns true.
            if (joueur.Point_De_Vie > GameData.PointVieMaxLevel[joueur.Niveau_Spirituel])
            {
                return false;
            }
            return true;
        }

        // Carte contre Joueur
        public static void Rules21(Carte_Vivant carteVarAtq, Joueur joueurDef)
        {
            try
            {
                if (carteVarAtq.joueur.equipe.allies.isPresent(carteVarAtq))
                {
                    // A spiritually protected player makes the call a no-op, leaving the shared
                    // fields set.
                    if (!joueurDef.ProtectionSpirituelle)
                    {
                        if (!carteVarAtq.AAttaquer)
                        {
                            carteVarAtq.AAttaquer = true;
                            carteVarAtq.estCacher = false;

                            // Attaque spe

                            //Le joueur a un niveau spirituel supérieur à la carte attaquante : la carte perd
                            // tous ses PV
                            if (carteVarAtq.NiveauSpirituel < joueurDef.Niveau_Spirituel)
                            {
                                // The lower level loses: a weaker card is destroyed, a weaker
                                // player drops to 0 life; equal levels change nothing beyond
                                // spending the attack and revealing the card.
                                carteVarAtq.Point_De_Vie = 0;
                                carteVarAtq.cardDestruction();
                            }
                            //Le joueur a un niveau spirituel inférieur à la carte attaquante : le joueur perd
                            // tous ses PV
                            else if (carteVarAtq.NiveauSpirituel > joueurDef.Niveau_Spirituel)
                            {
                                joueurDef.Point_De_Vie = 0;
                            }
                        }
                        // Cleared even if the card had already attacked, as long as the player is
                        // not protected.
                        CarteAttaquante = null;
                        JoueurDefendant = null;
                    }
                }
            }
            catch {}
        }

        //verifie si le nombre maximum d'objets dans le deck n'a pas été depassé
        public static bool Rules22(int NombreObjetDeck)
        {
            // A count equal to GameParameters.MaxObjetDeck is still allowed.
            if (NombreObjetDeck <= GameParameters.MaxObjetDeck)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true once the card's life is 0 or below, false while it has life left.
        /// </summary>
        public static bool Rules23(Carte_Vivant carteVar)
        {
            if (carteVar.Point_De_Vie > 0)
            {
                return false;
            }
            return true;
        }
    }
}
