/*
 * Models one player of a two-team card duel and draws that player's portrait as a menu entry. A
 * player owns a hand (main), a full deck list (jeu_Principal) and a shuffled draw stack (deck).
 * PiocherCarte and AjouterCarteDansMain move cards from deck to hand. The placing, casting,
 * discarding and recall methods then move them from hand to the team's allies, objects, cemetery
 * or out-of-play piles. Attacks, phase signals and several placements are not applied here; they
 * are wrapped in a Sort and queued on the owning Jeu's gestionnaireSorts. Placement and casting
 * run the Rules checks in a fixed order and report the first one that fails through the
 * GameplayScreen. One ContentManager and the static textures are loaded lazily and shared by every
 * instance.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Input;
using XELibrary;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
#endregion

namespace DarkAndLight
{
    /// <summary>
    /// Derives from MenuEntry so a player can be drawn and selected like a menu item; the base gets
    /// the player name and an empty position, and Draw overrides the base rendering.
    /// </summary>
    public class Joueur : MenuEntry
    {
		/// <summary>
		/// Shared by all players and used only by the static DrawAllegance; each is loaded on the
		/// first call and never reset by this class.
		/// </summary>
		private static Texture2D DarkPlayer = null;
		private static Texture2D LightPlayer = null;

		/// <summary>
		/// Portrait size in pixels used by Draw; Height also sets the vertical offset of the
		/// emblems in DrawAllegance, and the right-hand text panel starts Width plus 10 pixels from
		/// the portrait.
		/// </summary>
		public static Int32 Width = 100;
		public static Int32 Height = 126;
		const Int32 Plus = 3;

		/// <summary>
		/// Portrait chosen on the first Draw and reused afterwards; an image assigned before the
		/// first Draw skips the automatic choice.
		/// </summary>
		public Texture2D Image;
		/// <summary>
		/// One ContentManager over the "Content" root, created by whichever of DrawAllegance or
		/// Draw runs first and shared by both.
		/// </summary>
		private static ContentManager content;

        #region Variable de Jeu
        public String Nom;

        public Type_De_Joueur Type;

        public Equipe equipe;

        /// <summary>
        /// Draw pile whose top is the next card PiocherCarte takes; BattreSonJeuPrincipal and
        /// CreerDeckTuto rebuild it, and BattreSonJeu reshuffles it in place.
        /// </summary>
        public System.Collections.Generic.Stack<Carte> deck = new Stack<Carte>();
             
        /// <summary>
        /// The setter caps life at GameData.PointVieMaxLevel for the current Niveau_Spirituel but
        /// sets no lower bound, so costs can drive it to zero or below; with a cap of 20, assigning
        /// 25 stores 20. The constructor writes the backing field directly and bypasses the cap.
        /// </summary>
        public int Point_De_Vie
        {
            get { return _Point_De_Vie; }
            set 
            { 
                _Point_De_Vie = value;
                if (_Point_De_Vie > GameData.PointVieMaxLevel[Niveau_Spirituel]) _Point_De_Vie = GameData.PointVieMaxLevel[Niveau_Spirituel];
            }
        }
		private int _Point_Mana;
		private int _Point_De_Vie;
        

		/// <summary>
		/// Negative assignments are stored as 0; the starting value is
		/// GameData.combattantAttaquePhysique for the player's Type.
		/// </summary>
		public int Point_Attaque_Physique
		{
			get { return _Point_Attaque_Physique; }
			set
			{
				_Point_Attaque_Physique = value;
				if (_Point_Attaque_Physique < 0) _Point_Attaque_Physique = 0;
			}
		}
		private int _Point_Attaque_Physique;

        /// <summary>
        /// Negative assignments are stored as 0, so paying a cost larger than the pool empties it
        /// instead of going below zero; the pool starts at 2.
        /// </summary>
        public int PointMana // sert a calculer les Diamant a chaque tour
        { 
            // Diamant s'ajoutent en debut de tour 
              get { return _Point_Mana; } 
              set
              {
                  _Point_Mana = value;
                  if (_Point_Mana < 0) _Point_Mana = 0;
              }
        }

        public bool aAbandonner;
        public bool bEffetVisuelActif;

        /// <summary>
        /// Accepts only 0 to 7; any other value is ignored and the previous level stays.
        /// Point_De_Vie reads its cap with this level as index, so raising the level does not by
        /// itself raise the stored life.
        /// </summary>
        public Int32 Niveau_Spirituel
        {
            get { return niveau_Spirituel; }
            set { if ((value >= 0) && (value < 8)) niveau_Spirituel = value; }
        }
        private Int32 niveau_Spirituel;

        /// <summary>
        /// Lowered by UncallAlly and floored at 0 there; AjouterXP adds with no cap.
        /// </summary>
        public Int32 Point_XP;
        /// <summary>
        /// main is the hand; jeu_Principal is the full deck list that BattreSonJeuPrincipal copies
        /// into deck, leaving jeu_Principal itself unchanged.
        /// </summary>
        public EnsembleDeCarte main;
        public EnsembleDeCarte jeu_Principal;
        /// <summary>
        /// Set by AffecterPad and passed in the arguments of the SelectedX, SelectedY and SelectedB
        /// events.
        /// </summary>
        public Microsoft.Xna.Framework.PlayerIndex pIndex;

        public event EventHandler<PlayerIndexEventArgs> SelectedX;
        public event EventHandler<PlayerIndexEventArgs> SelectedY;
        public event EventHandler<PlayerIndexEventArgs> SelectedB;
        #endregion Variable de Jeu

        /// <summary>
        /// Read by OnSelect: when the flag is set, OnSelect clears Rules.JoueurAttaquant instead of
        /// naming this player as the attacker.
        /// </summary>
        public bool AAttaquer
        {
            get { return aAttaquer; }
            set { aAttaquer = value; }
        }
        private bool aAttaquer;

        public bool mortalAttack = false;
        /// <summary>
        /// sansCoutMana skips both the mana check and the mana payment in the placing methods;
        /// ImputerMana is subtracted from a living card's mana cost before Rules3 checks it.
        /// </summary>
        public bool sansCoutMana = false;
        public bool estDesactiver = false;
        public Int32 ImputerMana = 0;

        /// <summary>
        /// When true, Draw prefixes the name with an asterisk; the panel width is always measured
        /// with the asterisk, so toggling this does not resize the panel.
        /// </summary>
        public bool ProtectionSpirituelle = true;        
        /// <summary>
        /// Scratch position reused by Draw; each call resets it from the position argument before
        /// use.
        /// </summary>
        Vector2 textPosition = new Vector2(0, 0);

		public GestionnaireEvent sortsAffectes;
		public GestionnaireEvent sortsVisuelAffectes;

		/// <summary>
		/// Builds an empty hand and a deck list from lstCarteVar1 but leaves deck empty, so
		/// PiocherCarte draws nothing until a shuffle method such as BattreSonJeuPrincipal fills
		/// it. Life starts at the level 0 cap and mana at 2.
		/// </summary>
		public Joueur(String nomVar, Type_De_Joueur typeVar, Equipe equipeVar, List<Carte> lstCarteVar1)
			: base(nomVar, new Vector2())
		{
            Nom = nomVar;
            Type = typeVar;
            equipe = equipeVar;
            
            main = new EnsembleDeCarte(this);
            jeu_Principal = new EnsembleDeCarte(this,lstCarteVar1);
            
            Point_XP = 0;

            // Written through the field before Niveau_Spirituel is set; the level is already 0 by
            // default, so the stored life equals the level 0 cap either way.
            _Point_De_Vie = GameData.PointVieMaxLevel[0];
            Niveau_Spirituel = 0;

            _Point_Mana = 2;
            _Point_Attaque_Physique = GameData.combattantAttaquePhysique[(Int32)Type];

            aAttaquer = false;
            aAbandonner = false;

			sortsAffectes = new GestionnaireEvent();
			sortsVisuelAffectes = new GestionnaireEvent();
        }

		#region Gauche Droite Haut Bas
		/// <summary>
		/// Raises SelectedX only for the active team's active player, so X presses on any other
		/// player are ignored.
		/// </summary>
		public void OnSelectX()
		{
			if (SelectedX != null)
			{
				if (equipe.jeu.boucleDeJeu.EquipeActif.JoueurActif() == this)
					SelectedX(this, new PlayerIndexEventArgs(pIndex));
			}
		}
		/// <summary>
		/// Unlike X and B, Y fires with no turn or team check.
		/// </summary>
		public void OnSelectY()
		{
			if (SelectedY != null)
			{
				SelectedY(this, new PlayerIndexEventArgs(pIndex));
			}
		}
		/// <summary>
		/// Fires only while the active team is human; that team is read through the static
		/// PlatformerGame.jeu rather than this player's own equipe.jeu.
		/// </summary>
		public virtual void OnSelectB()
		{
			if (SelectedB != null)
			{
                if (PlatformerGame.jeu.boucleDeJeu.EquipeActif.isHuman)
                    SelectedB(this, new PlayerIndexEventArgs(pIndex));
			}
        }
		#endregion Gauche, Droite, Haut, Bas

		/// <summary>
		/// Replaces the deck list with gameData.deckHumain2 and rebuilds deck from it, which drops
		/// whatever was left in the old draw pile; the hand is untouched.
		/// </summary>
		public void SwitchDeck()
		{
			jeu_Principal = new EnsembleDeCarte(this, equipe.jeu.gameData.deckHumain2);

            BattreSonJeuPrincipal();
		}

        public void AffecterPad(Microsoft.Xna.Framework.PlayerIndex playerIndexVar)
        {
            pIndex = playerIndexVar;
        }

        public void getAttaqueSpirituel(Type_De_Joueur typeJoueur)
        {
        }

        #region Jeux de carte
        /// <summary>
        /// Adds a card to the hand only when Rules10 allows it and the opposing team does not
        /// already hold a card with the same Nom, either among its allies or in its active player's
        /// hand. The opposing team follows this team's Type: Dark looks at equipeLight and any
        /// other type at equipeDark. A refused card is put nowhere; a human team gets a message
        /// Sort through InvoquerSortSC2, and a computer team is refused silently.
        /// </summary>
        public void AjouterCarteDansMain(Carte carteVar)
        {
			if (Rules.Rules10(this))
			{
				Equipe adv;
                if (equipe.Type == Type_Equipe.Dark)
                    adv = PlatformerGame.jeu.equipeLight;
                else
                    adv = PlatformerGame.jeu.equipeDark;

				// Cards are compared by Nom, so two distinct card objects with the same Nom count
				// as the same card.
				for (Int32 i = 0; i < adv.allies.Count(); ++i)
					if (carteVar.Nom == adv.allies.CarteAt(i).Nom)
					{
						if (equipe.isHuman)
						{
							String strMessage = carteVar.Name + " is already own by the foe !";
							InvoquerSortSC2(new Sort(0, strMessage));
						}
						return;
					}

				for (Int32 i = 0; i < adv.JoueurActif().main.Count(); ++i)
					if (carteVar.Nom == adv.JoueurActif().main.CarteAt(i).Nom)
					{
						if (equipe.isHuman)
						{
							String strMessage = carteVar.Name + " is already own by the foe !";
							InvoquerSortSC2(new Sort(0, strMessage));
						}
						return;
					}

				// The owner is set only on acceptance; a refused card keeps whatever owner it had.
				main.Add(carteVar);
				carteVar.joueur = this;
				carteVar.carte_g.AddToMain();
			}
        }

        /// <summary>
        /// Takes a card off the field: in every case it leaves the allies, its attached effects are
        /// cleared and its graphic leaves the terrain. Its destination depends on its kind. An Ange
        /// or Demon goes into no pile; instead the same-named entry in the global cartesAnges or
        /// cartesDemons list is marked inactive. An Objet is removed from the team's objects, and
        /// any other card has its attack flag reset and goes to the team cemetery.
        /// </summary>
        public void MettreCarteDansCimetiere(Carte carteVar)
        {
            equipe.allies.Remove(carteVar);
    
			carteVar.sortsAffectes.ClearAllEvent();
					
			if (carteVar is Ange || carteVar is Demon)
            {
                if (carteVar is Ange)
                {
                    // Only the first entry with a matching Nom is deactivated; the break ends the
                    // search there.
                    foreach (Ange c in PlatformerGame.jeu.gameData.cartesAnges)
                    {
                        if (c.Nom == carteVar.Nom)
                        {
                            c.active = false;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (Demon c in PlatformerGame.jeu.gameData.cartesDemons)
                    {
                        if (c.Nom == carteVar.Nom)
                        {
                            c.active = false;
                            break;
                        }
                    }
                }
            }
			else if(carteVar is Objet)
			{
				equipe.objets.Remove(carteVar);
			}
            else
            {
				// Clears the attack flag so a living card is stored in the cemetery without an
				// attacked state.
				if (carteVar is Carte_Vivant)
					((Carte_Vivant)carteVar).AAttaquer = false;
				
				equipe.AjouterCimetiere(carteVar);
            }
            carteVar.carte_g.EnleverDuTerrain();
        }

        /// <summary>
        /// Adds to the deck list only; deck changes only when a shuffle method rebuilds it.
        /// </summary>
        public void AjouterCarteDansJeuPrincipal(Carte carteVar)
        {
            jeu_Principal.Add(carteVar);
        }

		/// <summary>
		/// Paid placement from the hand, ignored during the battle phase. A card whose Nom already
		/// stands among either team's allies is refused silently. Otherwise the checks run in
		/// order: room among the allies (Rules5 against MaxCardAllies); for an Objet the level
		/// (Rules4) then the life cost (Rules18); for a living card the mana (Rules3), then the
		/// level, then the life cost. The first failing check reports its own error on the
		/// GameplayScreen and nothing is paid. A card of neither kind only gets its owner set.
		/// </summary>
		public void PoserSurTerrainCarte(Carte CarteAPoser, Boolean EstCacher)
		{
			if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
			{
				#region Couper Rajouter une carte deja sur le terrain
				int i;
				// Both teams are scanned through EquipeNonHumain and EquipeHumain, so a name on
				// the field anywhere blocks the card, and no error message is shown.
				for (i = 0; i < PlatformerGame.jeu.EquipeNonHumain().allies.Count(); ++i)
					if (PlatformerGame.jeu.EquipeNonHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
						return;

				for (i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); ++i)
					if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
						return;
				#endregion Couper
                if (Rules.Rules5(equipe.allies.Count(), Rules.MaxCardAllies))
                {
                    // The owner must be set here, before the living-card branch, because that
                    // branch reads the mana flags, mana pool and level through
                    // carteVivanteVar.joueur.
                    CarteAPoser.joueur = this;
                    if (CarteAPoser is Objet)
                    {
                        #region Objet
                        Objet objetTest = (Objet)CarteAPoser;
                        if (Rules.Rules4(objetTest.NiveauSpirituel, Niveau_Spirituel))
                        {
                            if (Rules.Rules18(objetTest.CoutPointDeVie, Point_De_Vie))
                            {
                                // An object costs life only; EnterBattleField puts it on the field
                                // face up and also takes it out of the hand.
                                Point_De_Vie -= objetTest.CoutPointDeVie;
                                EnterBattleField(CarteAPoser, false);
                            }
                            else
                            {
                                GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                                scr.ErrorRules6(this);
                            }
                        }
                        else
                        {
                            GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                            scr.ErrorRules4(this);
                        }
                        #endregion Objet
                    }
                    else if (CarteAPoser is Carte_Vivant)
                    {
                        #region Carte_Vivant
                        Carte_Vivant carteVivanteVar = (Carte_Vivant)CarteAPoser;
                        // Mana cost after the ImputerMana reduction; placing hidden adds the
                        // card's spiritual level plus one. For example, with Point_Mana 4,
                        // ImputerMana 1 and level 2 placed hidden, Rules3 checks 4 - 1 + 3 = 6.
                        Int32 countOfMana = carteVivanteVar.Point_Mana - carteVivanteVar.joueur.ImputerMana;
                        if (EstCacher)
                            countOfMana += carteVivanteVar.NiveauSpirituel + 1;
                        // When sansCoutMana is set, Rules3 is never called, so the card can be
                        // placed with any mana pool.
                        if (carteVivanteVar.joueur.sansCoutMana || Rules.Rules3(countOfMana, carteVivanteVar.joueur))
                        {
                            if (Rules.Rules4(carteVivanteVar.NiveauSpirituel, carteVivanteVar.joueur.Niveau_Spirituel))
                            {
                                if (Rules.Rules18(carteVivanteVar.CoutPointDeVie, Point_De_Vie))
                                {
                                    if (!carteVivanteVar.joueur.sansCoutMana)
                                    {
                                        Int32 iUtilise = countOfMana - carteVivanteVar.joueur.ImputerMana;
                                        iUtilise = iUtilise > 0 ? iUtilise : 0;
                                        carteVivanteVar.joueur.PointMana -= iUtilise;
                                    }
                                    // Life is paid through the Point_De_Vie setter, which caps
                                    // only upward. estCacher is stored on the card before
                                    // EnterBattleField receives the same flag.
                                    carteVivanteVar.joueur.Point_De_Vie -= carteVivanteVar.CoutPointDeVie;
                                    carteVivanteVar.estCacher = EstCacher;
                                    carteVivanteVar.joueur.EnterBattleField(carteVivanteVar, carteVivanteVar.estCacher);
                                }
                                else
                                {
                                    GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                                    scr.ErrorRules6(this);
                                }
                            }
                            else
                            {
                                GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                                scr.ErrorRules4(this);
                            }
                        }
                        else
                        {
                            GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                            scr.ErrorRules3(this);
                        }
                        #endregion Carte_Vivant
                    }
                }
                else
                {
                    GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                    scr.ErrorRules5(this);
                }
			}
		}

		/// <summary>
		/// Ange and Demon variant that returns whether the request was accepted. Objects go
		/// straight to the objects pile and the terrain, with no level, mana or life check. A
		/// living card passes the same duplicate, room, mana, level and life checks as
		/// PoserSurTerrainCarte, but it pays nothing and does not enter the field here. Instead it
		/// is wrapped in a Sort with code 11 and queued, and true means only that this Sort was
		/// queued. A call during the battle phase returns false, and so does a card of neither
		/// kind.
		/// </summary>
		public bool PoserSurTerrainCarteAngeDemon(Carte CarteAPoser, Boolean EstCacher)
		{
			// The hidden flag is published to InvocationReflexe before any check, so it changes
			// even when the call then returns false.
			InvocationReflexe.bAppelHide = EstCacher;
			if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
			{
				#region Couper Rajouter une carte deja sur le terrain
				for (int i = 0; i < PlatformerGame.jeu.EquipeNonHumain().allies.Count(); ++i)
					if (PlatformerGame.jeu.EquipeNonHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
						return false;

				for (int i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); ++i)
					if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
						return false;
				#endregion Couper
				if (Rules.Rules5(equipe.allies.Count(), Rules.MaxCardAllies))
				{
					CarteAPoser.joueur = this;
					if (CarteAPoser is Objet)
					{
						#region Objet
						equipe.objets.Add(CarteAPoser);
						main.Remove(CarteAPoser);
						// Calls AddToTerrain(true), the same argument EnterBattleField passes for
						// a hidden card.
						CarteAPoser.carte_g.AddToTerrain(true);

						return true;
						#endregion Objet
					}
					else if (CarteAPoser is Carte_Vivant)
					{
						#region Carte_Vivant
						Carte_Vivant carteVivanteVar = (Carte_Vivant)CarteAPoser;
						// Here hiding adds only the card's spiritual level, not level plus one as
						// in PoserSurTerrainCarte; with Point_Mana 4, ImputerMana 1 and level 2
						// placed hidden, Rules3 sees 5.
						Int32 countOfMana = carteVivanteVar.Point_Mana - carteVivanteVar.joueur.ImputerMana;
						if (EstCacher)
							countOfMana += carteVivanteVar.NiveauSpirituel;
						if (carteVivanteVar.joueur.sansCoutMana || Rules.Rules3(countOfMana, carteVivanteVar.joueur))
						{
							if (Rules.Rules4(carteVivanteVar.NiveauSpirituel, carteVivanteVar.joueur.Niveau_Spirituel))
							{
								if (Rules.Rules18(carteVivanteVar.CoutPointDeVie, Point_De_Vie))
								{
									carteVivanteVar.estCacher = EstCacher;

                                    // The label of a hidden card omits its Name, so the queued
                                    // message does not reveal which card it is.
                                    String Message = carteVivanteVar.estCacher ? "Invocation" : "Invocation : " + carteVivanteVar.Name; 
                                    Sort sortVar = new Sort(11,
                                        Message,
                                        carteVivanteVar);
                                    sortVar.joueur = this;
                                    equipe.jeu.gestionnaireSorts.AddSort(sortVar);
								    return true;
								}
								else
								{
                                    GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
									scr.ErrorRules6(this);
                                    return false;
								}
							}
							else
							{
								GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
								scr.ErrorRules4(this);
                                return false;
							}
						}
						else
						{
							GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
							scr.ErrorRules3(this);
                            return false;
						}
						#endregion Carte_Vivant
					}
				}
				else
				{
					GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
					scr.ErrorRules5(this);
                    return false;
				}
			}

            return false;
		}

        /// <summary>
        /// Moves a card from the hand to the team's objects or allies and onto the terrain with the
        /// given hidden flag. It performs no checks and takes no payment, and it does nothing
        /// during the battle phase. Within this class it is called only after the checks in
        /// PoserSurTerrainCarte pass.
        /// </summary>
        public void EnterBattleField(Carte CarteAPoser,Boolean bCacherVar)
        {
            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
            {
                main.Remove(CarteAPoser);
                if (CarteAPoser is Objet)
                {
                    Objet objetVar = (Objet)CarteAPoser;
                    equipe.objets.Add(objetVar);
                }
                else
                {
                    equipe.allies.Add(CarteAPoser);
                }
                CarteAPoser.carte_g.AddToTerrain(bCacherVar);
            }
        }

        /// <summary>
        /// Same as EnterBattleField except that the card is not removed from the hand, so a caller
        /// placing a card that is still in main must remove it itself.
        /// </summary>
        public void EnterBattleFieldSansCout(Carte CarteAPoser, Boolean bCacherVar)
        {
            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
            {
                if (CarteAPoser is Objet)
                {
                    Objet objetVar = (Objet)CarteAPoser;
                    equipe.objets.Add(objetVar);
                }
                else
                {
                    equipe.allies.Add(CarteAPoser);
                }
                CarteAPoser.carte_g.AddToTerrain(bCacherVar);
            }
        }

        /// <summary>
        /// Placement with no cost and no level or mana check, ignored during the battle phase. It
        /// keeps the silent duplicate-name check but tests room against Rules.MaxCard instead of
        /// MaxCardAllies. Objects go through AddToTerrainObjets; any other card is treated as a
        /// living card, added to the allies and shown face up.
        /// </summary>
        public void PoserSurTerrainCarteSC(Carte CarteAPoser)
        {
            if (PlatformerGame.jeu.boucleDeJeu.Phase_Courant != Type_Phase.Bataille)
            {
                #region Couper Rajouter une carte deja sur le terrain
                int i;
                for (i = 0; i < PlatformerGame.jeu.EquipeNonHumain().allies.Count(); ++i)
                    if (PlatformerGame.jeu.EquipeNonHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
                        return;

                for (i = 0; i < PlatformerGame.jeu.EquipeHumain().allies.Count(); ++i)
                    if (PlatformerGame.jeu.EquipeHumain().allies.CarteAt(i).Nom == CarteAPoser.Nom)
                        return;
                #endregion Couper
                if (Rules.Rules5(equipe.allies.Count(), Rules.MaxCard))
                {
                    CarteAPoser.joueur = this;
                    if (CarteAPoser is Objet)
                    {
                        equipe.objets.Add(CarteAPoser);
                        main.Remove(CarteAPoser);
                        CarteAPoser.carte_g.AddToTerrainObjets();
                    }
                    else
                    {
                        Carte_Vivant carteVivanteVar = (Carte_Vivant)CarteAPoser;
                        equipe.allies.Add(CarteAPoser);
                        main.Remove(CarteAPoser);
                        CarteAPoser.carte_g.AddToTerrain(false);
                    }
                }
                else
                {
                    GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
                    scr.ErrorRules5(this);
                }
            }
        }

        /// <summary>
        /// Melee attack between two cards: if Rules6 accepts the attacker, a Sort with code 1
        /// carrying the attacker then the defender is queued. Nothing is resolved here, and a
        /// refusal is silent.
        /// </summary>
        public void FaireAttaquerCarte(Carte carteAttaquante,Carte carteDefendante)
        {
            if(Rules.Rules6(this,carteAttaquante))
            {
                Sort sortVar = new Sort(1,
                            carteAttaquante.Name + " vs " + carteDefendante.Name + " (Melee)",
                                carteAttaquante, carteDefendante);

                    sortVar.joueur = this;
                equipe.jeu.gestionnaireSorts.AddSort(sortVar);
            }
        }

        /// <summary>
        /// Attack on a player: the Sort with code 3 takes the defending player first and the
        /// attacking card second, the reverse of the card-versus-card overload.
        /// </summary>
        public void FaireAttaquerCarte(Carte carteAttaquante,Joueur joueurDef)
        {
            if (Rules.Rules6(this, carteAttaquante))
            {
                Sort sortVar = new Sort(3,
                            carteAttaquante.Name + " vs " + joueurDef.Nom + " (Melee)",
                                joueurDef, carteAttaquante);

                sortVar.joueur = this;
                equipe.jeu.gestionnaireSorts.AddSort(sortVar);
            }
        }

        /// <summary>
        /// Spiritual counterpart of the player overload, code 8, with the same defender-first
        /// argument order.
        /// </summary>
        public void FaireAttaquerCarteJoueurSpirituel(Carte carteAttaquante, Joueur joueurDef)
        {
            if (Rules.Rules6(this, carteAttaquante))
            {
                Sort sortVar = new Sort(8,
                            carteAttaquante.Name + " vs " + joueurDef.Nom + " (Spiritual)",
                                joueurDef, carteAttaquante);

                sortVar.joueur = this;
                equipe.jeu.gestionnaireSorts.AddSort(sortVar);
            }
        }

        /// <summary>
        /// Casts a spell from the hand. The checks run level (Rules4), then mana (Rules3, measured
        /// against the spell's own joueur), then life (Rules18); the first failure reports its
        /// error and nothing is paid. On success the Sort is queued first, then mana and life are
        /// paid, and finally the card goes to the team cemetery and leaves the hand.
        /// </summary>
        public void InvoquerSort(Sort leSort)
        {
			if (Rules.Rules4(leSort.NiveauSpirituel, Niveau_Spirituel))
			{
				if (Rules.Rules3(leSort.GetCoutDeMana(), leSort.joueur))
				{
					if (Rules.Rules18(leSort.CoutPointDeVie, Point_De_Vie))
					{
						equipe.jeu.gestionnaireSorts.AddSort(leSort);

						// GetCoutDeMana is called again after the check; if the cost exceeds the
						// pool, the setter clamps mana at 0.
						PointMana -= leSort.GetCoutDeMana();
						Point_De_Vie -= leSort.CoutPointDeVie;
						
						equipe.AjouterCimetiere(leSort);
						main.Remove(leSort);
						leSort.carte_g.AddToCimetiereDepuisMain();
					}
					else
					{
						GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
						scr.ErrorRules6(this);
					}
				}
				else
				{
					GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
					scr.ErrorRules3(this);
				}
			}
			else
			{
				GameplayScreen scr = (GameplayScreen)equipe.jeu.boucleDeJeu.screen;
				scr.ErrorRules4(this);
			}
        }

		/// <summary>
		/// Casts with no checks and no cost: queues the spell and animates it from hand to
		/// cemetery, but unlike InvoquerSort it does not call equipe.AjouterCimetiere.
		/// </summary>
		public void InvoquerSortSC(Sort leSort)
		{
			equipe.jeu.gestionnaireSorts.AddSort(leSort);

			main.Remove(leSort);
			leSort.carte_g.AddToCimetiereDepuisMain();
		}

		/// <summary>
		/// Only queues the Sort and leaves the hand and piles untouched; AjouterCarteDansMain uses
		/// it for its message Sort.
		/// </summary>
		public void InvoquerSortSC2(Sort leSort)
		{
			equipe.jeu.gestionnaireSorts.AddSort(leSort);
		}

		/// <summary>
		/// Spiritual card-versus-card attack, code 2, gated by Rules6 like the melee version.
		/// </summary>
		public void FaireAttaquerCarteSpirituel(Carte carteAttaquante, Carte carteDefendante)
		{
            if (Rules.Rules6(this, carteAttaquante))
            {
                Sort sortVar = new Sort(2,
                            carteAttaquante.Name + " vs " + carteDefendante.Name + " (Spiritual)",
                                carteAttaquante, carteDefendante);

                sortVar.joueur = this;
                equipe.jeu.gestionnaireSorts.AddSort(sortVar); 
            }
		}

        /// <summary>
        /// Discards from the hand to the team's out-of-play cards, not the cemetery; the screen's
        /// CardDiscard is told whether the team is human.
        /// </summary>
        public void DefausserCarte(Carte CarteADefausser)
        {
						equipe.cartesHorsJeu.Add(CarteADefausser);
                        main.Remove(CarteADefausser);
			equipe.jeu.boucleDeJeu.gameplayScreen.CardDiscard(equipe.isHuman ? true : false, CarteADefausser.carte_g);
        }

        /// <summary>
        /// Same as DefausserCarte except that the card goes straight into equipe.Cimetiere without
        /// AjouterCimetiere.
        /// </summary>
        public void MainAuCimetiere(Carte CarteAJeter)
        {
                main.Remove(CarteAJeter);
                equipe.Cimetiere.Add(CarteAJeter);
			equipe.jeu.boucleDeJeu.gameplayScreen.CardDiscard(equipe.isHuman ? true : false, CarteAJeter.carte_g);
        }

        /// <summary>
        /// Recalls an ally or object from the field; a card still listed in the screen's
        /// lstCartesEntrees is left alone. A living card loses its effects, leaves the allies and
        /// costs the player GameData.DiminuationXP for its level, floored at 0, so 3 XP with a loss
        /// of 5 ends at 0. Angels and demons are deactivated in the global lists; other living
        /// cards go to cartesHorsJeu.
        /// </summary>
        public void UncallAlly(Carte CarteARappeller)
        {
                    if (CarteARappeller is Carte_Vivant && !equipe.jeu.boucleDeJeu.gameplayScreen.lstCartesEntrees.Contains(CarteARappeller))
                    {
                        Carte_Vivant carteVivanteVar = (Carte_Vivant)CarteARappeller;
                        carteVivanteVar.sortsAffectes.ClearAllEvent();
						equipe.allies.Remove(carteVivanteVar);
						Point_XP -= GameData.DiminuationXP[carteVivanteVar.NiveauSpirituel];
						if (Point_XP < 0) Point_XP = 0;
						if (carteVivanteVar is Ange || carteVivanteVar is Demon)
						{
							if (carteVivanteVar is Ange)
							{
								foreach (Ange c in PlatformerGame.jeu.gameData.cartesAnges)
								{
									if (c.Nom == carteVivanteVar.Nom)
									{
										c.active = false;
										break;
									}
								}
							}
							else
							{
								foreach (Demon c in PlatformerGame.jeu.gameData.cartesDemons)
								{
									if (c.Nom == carteVivanteVar.Nom)
									{
										c.active = false;
										break;
									}
								}
							}
						}
						else equipe.cartesHorsJeu.Add(carteVivanteVar);
                        
                        CarteARappeller.carte_g.EnleverDuTerrain();
                    }
                    else if (CarteARappeller is Objet && !equipe.jeu.boucleDeJeu.gameplayScreen.lstCartesEntrees.Contains(CarteARappeller))
                    {
                        // Objects are taken out of both allies and objets and go to cartesHorsJeu;
                        // no XP is lost.
                        Objet objetVar = (Objet)CarteARappeller;
                        objetVar.sortsAffectes.ClearAllEvent();
						equipe.allies.Remove(objetVar);
						equipe.objets.Remove(objetVar);
                        equipe.cartesHorsJeu.Add(objetVar);

                        CarteARappeller.carte_g.EnleverDuTerrain();
                    }
        }

        public void MontrerCarteEnMain(Carte CarteAMontrer)
        {
            CarteAMontrer.estCacher = false;
        }

        /// <summary>
        /// Rebuilds the draw pile as a random order of jeu_Principal by repeatedly taking a random
        /// card out of a copy, so the deck list keeps its contents. The random index must fall
        /// below the copy's current count. Because the do-while draws before it tests,
        /// jeu_Principal is expected to hold at least one card.
        /// </summary>
        public void BattreSonJeuPrincipal()
        {
            deck.Clear();

            int nAleatoire;
            EnsembleDeCarte ensembleCopie = new EnsembleDeCarte(jeu_Principal);
            do
            {
                nAleatoire = Utilities.NombreAleatoire(0, ensembleCopie.Count());
                deck.Push(ensembleCopie.CarteAt(nAleatoire));
                ensembleCopie.RemoveAt(nAleatoire);
            } while (ensembleCopie.Count() > 0);
        }

        /// <summary>
        /// Builds the draw pile in list order with no shuffle; because deck is a stack, the last
        /// card of jeu_Principal is drawn first, so cards A, B, C are drawn C, B, A.
        /// </summary>
        public void CreerDeckTuto()
        {
            deck.Clear();

            EnsembleDeCarte ensembleCopie = new EnsembleDeCarte(jeu_Principal);

            for (int i = 0; i < ensembleCopie.Count(); i++)
            {
                deck.Push(ensembleCopie.CarteAt(i));
            }
        }

        /// <summary>
        /// Shuffles only the cards still in deck instead of rebuilding from jeu_Principal, so cards
        /// already drawn stay out; an empty deck stays empty.
        /// </summary>
        public void BattreSonJeu()
        {
            EnsembleDeCarte jeuPiocherTemporaire = new EnsembleDeCarte();
            while (deck.Count > 0)
            {
                // Popping reverses the order into the temporary set, but every card is then picked
                // again at random, so that reversal has no effect on the result.
                jeuPiocherTemporaire.Add(deck.Pop());
            }

            while (jeuPiocherTemporaire.Count() > 0)
            {
                int nAleatoire = Utilities.NombreAleatoire(0, jeuPiocherTemporaire.Count());
                deck.Push(jeuPiocherTemporaire.CarteAt(nAleatoire));
                jeuPiocherTemporaire.RemoveAt(nAleatoire);
            }
        }

        public void ChoisirType(Type_De_Joueur TypeAObtenir)
        {
            Type = TypeAObtenir;
        }

        /// <summary>
        /// This method and the phase methods below each queue a Sort with this player as joueur and
        /// a fixed code and label. They change no state themselves, so a caller signals a phase by
        /// calling the matching method at that point of the turn.
        /// </summary>
        public void UncallyEvent()
        {
			Sort sortVar = new Sort(23, Nom + " pioche");
			sortVar.joueur = this;
			equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void AvantPiochePhaseEvent()
        {
			Sort sortVar = new Sort(24, "Avant pioche");
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void PiochePhaseEvent()
        {
            Sort sortVar = new Sort(25, "Pioche phase"); 
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void AvantBataillePhaseEvent()
        {
            Sort sortVar = new Sort(26, "Avant bataille phase");
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void EnterBattleEvent()
        {
			Sort sortVar = new Sort(27, "Enter battle phase");
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void AfterBattleEvent()
        {
            Sort sortVar = new Sort(28, "Leave battle phase");
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        public void EndTurnEvent()
        {
            Sort sortVar = new Sort(29, "End turn phase");
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }

        /// <summary>
        /// Pops up to NombreDeCarteAPiocher cards and stops silently when deck runs out. Each card
        /// goes through AjouterCarteDansMain, so a card refused there has already left deck and is
        /// not put back.
        /// </summary>
        public void PiocherCarte(int NombreDeCarteAPiocher)
        {
            for (int i = 0; i < NombreDeCarteAPiocher; ++i)
                if (deck.Count > 0)
                    AjouterCarteDansMain(deck.Pop());
        }
        #endregion Jeux de carte

		/// <summary>
		/// Draws both team emblems for the allegiance screen at three times texture size, centred
		/// horizontally. The human's team texture goes near the bottom and the other near the top,
		/// each centred vertically on a line EcartV plus Joueur.Height / 2 in from its screen edge.
		/// For instance, with a 1280-wide screen and a 40-pixel-wide texture, the scaled width is
		/// 120 and X is (1280 - 120) / 2 = 580.
		/// </summary>
		static public void DrawAllegance(Type_Equipe typeEquipeHumain)
		{
			ScreenManager screenManager = GameScreen.ScreenManager;
			SpriteBatch spriteBatch = screenManager.SpriteBatch;
			SpriteFont font = screenManager.Font;

			if (content == null)
				content = new ContentManager(screenManager.Game.Services, "Content");

			if (DarkPlayer == null)
				DarkPlayer = content.Load<Texture2D>(@"Textures\Joueurs\Darkplayer");
			if (LightPlayer == null)
				LightPlayer = content.Load<Texture2D>(@"Textures\Joueurs\Lightplayer");

			int iAgrandir = 3;
			Vector2 textureImage = new Vector2((DarkPlayer.Width * iAgrandir), (DarkPlayer.Height * iAgrandir));
			Vector2 positionHumain = new Vector2();
			Vector2 positionOrdinateur = new Vector2();

			positionHumain.X = (GameParameters.Screen.X - textureImage.X) / 2;
			positionHumain.Y = GameParameters.Screen.Y - GameParameters.EcartV - Joueur.Height / 2 - textureImage.Y / 2;

			positionOrdinateur.X = (GameParameters.Screen.X - textureImage.X) / 2;
			positionOrdinateur.Y = GameParameters.EcartV + Joueur.Height / 2 - textureImage.Y / 2;

			if (typeEquipeHumain == Type_Equipe.Dark)
			{
				spriteBatch.Draw(DarkPlayer, new Rectangle((Int32)positionHumain.X, (Int32)positionHumain.Y, (DarkPlayer.Width * iAgrandir), (DarkPlayer.Height * iAgrandir)), Color.White);
				spriteBatch.Draw(LightPlayer, new Rectangle((Int32)positionOrdinateur.X, (Int32)positionOrdinateur.Y, (LightPlayer.Width * iAgrandir), (LightPlayer.Height * iAgrandir)), Color.White);
			}
			else
			{
				spriteBatch.Draw(LightPlayer, new Rectangle((Int32)positionHumain.X, (Int32)positionHumain.Y, (LightPlayer.Width * iAgrandir), (LightPlayer.Height * iAgrandir)), Color.White);
				spriteBatch.Draw(DarkPlayer, new Rectangle((Int32)positionOrdinateur.X, (Int32)positionOrdinateur.Y, (DarkPlayer.Width * iAgrandir), (DarkPlayer.Height * iAgrandir)), Color.White);
			}
		}


		static private Texture2D MaskRed = null;
        static private Texture2D MaskGris = null;
		/// <summary>
		/// Draws the portrait with a selection frame and a three-line text panel beside it. The
		/// lines are the name (with an asterisk when ProtectionSpirituelle is set), then Type, then
		/// a status line. For the active team the status is the current phase and turn count in
		/// red; for the other team it is the deck and cemetery counts in white. A human player's
		/// panel sits left of the portrait and any other player's panel sits right of it.
		/// </summary>
		override public void Draw(MenuScreen screen, Vector2 position, bool isSelected, GameTime gameTime)
        {
            ScreenManager screenManager = GameScreen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
			int iAgrandir = PlatformerGame.iGrossissement;
			SpriteFont font = screenManager.Font;
			
			if (content == null)
				content = new ContentManager(screenManager.Game.Services, "Content");
            
			// Chooses the portrait once. A human with a preset image uses a numbered avatar asset
			// when gameParameters.avatar is non-zero, else that preset image. In campaign play a
			// non-human player uses EnemiCompagne when it is set. Otherwise a network player tries
			// the remote gamer's picture, and any player still without an image gets a random
			// numbered avatar for its team side.
			if (Image == null)
			{
                if (GameParameters.humanPlayerIndex1Image != null && equipe.isHuman)
				{
					if (PlatformerGame.jeu.gameParameters.avatar != 0)
					{
						if (equipe.Type == Type_Equipe.Dark)
							Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarDark" + PlatformerGame.jeu.gameParameters.avatar.ToString());
						else
							Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarLight" + PlatformerGame.jeu.gameParameters.avatar.ToString());
					}
					else Image = GameParameters.humanPlayerIndex1Image;
				}
                else if (equipe.jeu.isCompagne)
                {
                    if (GameParameters.EnemiCompagne != null && !equipe.isHuman)
                    {
                        Image = GameParameters.EnemiCompagne;
                    }
                    else
                    {
                        Int32 n = Utilities.NombreAleatoire(1, 5);
                        if (equipe.Type == Type_Equipe.Dark)
                            Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarDark" + n.ToString());
                        else
                            Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarLight" + n.ToString());
                    }
                }
                else
                {
                    if (this is JoueurNet)
                    {
                        try
                        {
                            // Any failure reading the remote profile picture is swallowed and
                            // leaves Image null, so the random avatar below takes over.
                            NetworkGamer gamerVar = PlatformerGame.jeu.networkSession.RemoteGamers[0];
                            using (System.IO.Stream UserInfoStream = gamerVar.GetProfile().GetGamerPicture())
                                Image = Texture2D.FromStream(GameScreen.ScreenManager.GraphicsDevice, UserInfoStream);
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                    if (Image == null)
                    {
                        Int32 n = Utilities.NombreAleatoire(1, 5);
                        if (equipe.Type == Type_Equipe.Dark)
                            Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarDark" + n.ToString());
                        else
                            Image = content.Load<Texture2D>(@"Textures\Joueurs\" + "AvatarLight" + n.ToString());
                    }
                }
			}

            // A human without a numbered avatar is drawn Width by Width, 100 by 100, instead of
            // 100 by 126.
            Rectangle destinationImageFace;
			if (equipe.isHuman)
			{
				if (PlatformerGame.jeu.gameParameters.avatar != 0)
					destinationImageFace = new Rectangle((int)position.X, (int)position.Y, Width, Height);
				else
					destinationImageFace = new Rectangle((int)position.X, (int)position.Y,Width,Width);
			}
			else
				destinationImageFace = new Rectangle((int)position.X, (int)position.Y, Width, Height);

			// The unselected grey frame extends 5 pixels beyond the portrait on each side; the
			// selected red frame extends CardG.scale instead.
			int ecartFace = 5 * 1;
			if (isSelected)
			{
                if (MaskRed == null)
                    MaskRed = content.Load<Texture2D>(@"Textures\Mask\" + "RedMask");
                spriteBatch.Draw(MaskRed, new Rectangle(destinationImageFace.X - CardG.scale, destinationImageFace.Y - CardG.scale, destinationImageFace.Width + CardG.scale*2, destinationImageFace.Height + CardG.scale*2), Color.White);
			}
			else
			{
                if (MaskGris == null)
                    MaskGris = content.Load<Texture2D>(@"Textures\Mask\" + "GrisMask");
                spriteBatch.Draw(MaskGris, new Rectangle(destinationImageFace.X - ecartFace, destinationImageFace.Y - ecartFace, destinationImageFace.Width + ecartFace*2, destinationImageFace.Height + ecartFace*2), Color.White);
			}
            spriteBatch.Draw(Image, destinationImageFace, Color.White);

			Vector2 dimention;
			String strMessage;
			if (equipe.jeu.boucleDeJeu.EquipeActif == equipe)
			{
				#region Équipe Actif on test Phase_Courant
				string strPhase;
				switch (equipe.jeu.boucleDeJeu.Phase_Courant)
				{
					case Type_Phase.Debut_Jeu:
					case Type_Phase.Avant_Pioche:
					case Type_Phase.Pioche:
                        strPhase = (Jeu.langue == Langue.fr) ? "Pioche" : "Draw card";
						break;
					case Type_Phase.Abandonner:
                        strPhase = (Jeu.langue == Langue.fr) ? "Abandon" : "Resign";
						break;
					case Type_Phase.Apres_Bataille:
					case Type_Phase.Fin_De_Tour:
                        strPhase = (Jeu.langue == Langue.fr) ? "Après bataille" : "After Battle";
						break;
					case Type_Phase.Avant_Bataille:
                        strPhase = (Jeu.langue == Langue.fr) ? "Avant bataille" : "Before Battle";
						break;
					case Type_Phase.Bataille:
                        strPhase = (Jeu.langue == Langue.fr) ? "Bataille" : "Battle";
						break;
					default:
						strPhase = "";
						break;
				}
				// For example, in the battle phase on turn 3 with English text, this reads "Battle
				// (3)".
				strMessage = strPhase + " (" + BoucleDeJeu.nombreDeTour.ToString() + ")";
				dimention = screenManager.FontNiv(TypeFont.recto, iAgrandir).MeasureString(strMessage);
				Vector2 tailleNom = screenManager.FontNiv(TypeFont.recto, iAgrandir).MeasureString("*" + Nom);
				// The panel is as wide as the wider of this status line and the asterisk-prefixed
				// name, so its width is the same whether or not the asterisk is drawn.
				if (dimention.X < tailleNom.X) dimention = tailleNom;
				#endregion
			}
			else
			{
				strMessage = "Deck : " + deck.Count + "  Cemetery : " + equipe.Cimetiere.Count() + " ";
				dimention = screenManager.FontNiv(TypeFont.recto, iAgrandir).MeasureString(strMessage);
				Vector2 tailleNom = screenManager.FontNiv(TypeFont.recto, iAgrandir).MeasureString("*" + Nom);
				if (dimention.X < tailleNom.X) dimention = tailleNom;
			}
			// ecart is one text line's height and the panel holds three lines: with a line height
			// of 20, the panel is 60 tall and each line starts 20 below the previous one.
			float ecart = dimention.Y;
			dimention.Y += ecart * 2;

			if (equipe.isHuman)
			{
				// Places the panel left of the portrait with a 12-pixel gap, so the 6-pixel border
				// fits before the portrait.
				textPosition.X = position.X - (dimention.X + 12);
				textPosition.Y = position.Y;

				// Three stacked rectangles give a 3-pixel black outer band, a 3-pixel white band
				// and a black fill exactly the size of the text area.
				spriteBatch.Draw(
					PlatformerGame.BlackTexture,
					new Rectangle(
						(int)textPosition.X - 6,
						(int)textPosition.Y - 6,
						(int)dimention.X + 12,
						(int)dimention.Y + 12),
						Color.White);

				spriteBatch.Draw(
					PlatformerGame.WhiteTexture,
					new Rectangle(
						(int)textPosition.X - 3,
						(int)textPosition.Y - 3,
						(int)dimention.X + 6,
						(int)dimention.Y + 6),
						Color.White);

				spriteBatch.Draw(
					PlatformerGame.BlackTexture,
					new Rectangle(
						(int)textPosition.X,
						(int)textPosition.Y,
						(int)dimention.X,
						(int)dimention.Y),
						Color.White);

				if (ProtectionSpirituelle)
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), "*" + Nom, textPosition, Color.White);
				else
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), Nom, textPosition, Color.White);
				textPosition.Y += ecart;
				spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), Type.ToString(), textPosition, Color.White);
				textPosition.Y += ecart;

				if (equipe.jeu.boucleDeJeu.EquipeActif == equipe)
				{
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir),strMessage, textPosition, Color.Red);
				}
				else spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), strMessage, textPosition, Color.White);
			}
			else
			{
				// Places the panel right of the portrait, past its width and the grey frame margin
				// on both sides: position.X + 100 + 10.
				textPosition.X = position.X + Width + ecartFace * 2;
				textPosition.Y = position.Y;

				spriteBatch.Draw(
					PlatformerGame.BlackTexture,
					new Rectangle(
						(int)textPosition.X - 6,
						(int)textPosition.Y - 6,
						(int)dimention.X + 12,
						(int)dimention.Y + 12),
						Color.White);

				spriteBatch.Draw(
					PlatformerGame.WhiteTexture,
					new Rectangle(
						(int)textPosition.X - 3,
						(int)textPosition.Y - 3,
						(int)dimention.X + 6,
						(int)dimention.Y + 6),
						Color.White);

				spriteBatch.Draw(
					PlatformerGame.BlackTexture,
					new Rectangle(
						(int)textPosition.X,
						(int)textPosition.Y,
						(int)dimention.X,
						(int)dimention.Y),
						Color.White);
				if (ProtectionSpirituelle)
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), "*" + Nom, textPosition, Color.White);
				else
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), Nom, textPosition, Color.White);

				textPosition.Y += ecart;
				spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), Type.ToString(), textPosition, Color.White);
				textPosition.Y += ecart;

				if (equipe.jeu.boucleDeJeu.EquipeActif == equipe)
				{
					spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), strMessage, textPosition, Color.Red);
				}
				else spriteBatch.DrawString(screenManager.FontNiv(TypeFont.recto, iAgrandir), strMessage, textPosition, Color.White);
				
			}
            
        }

        #region Gauche Droite Haut Bas

        /// <summary>
        /// For the active team, selecting the player toggles it as attacker (it is cleared if it
        /// has already attacked) and drops any chosen attacking card. For the other team, it makes
        /// this player the defender and drops any chosen defending card.
        /// </summary>
        public void OnSelect()
        {
            if (PlatformerGame.jeu.boucleDeJeu.EquipeActif == equipe)
            {
                if (AAttaquer)
                    Rules.JoueurAttaquant = null;
                else
                    Rules.JoueurAttaquant = this;
                Rules.CarteAttaquante = null;
            }
            else
            {
                // défendre ici
                Rules.JoueurDefendant = this;
                Rules.CarteDefendante = null;
            }
        }

        /// <summary>
        /// The attacks this player makes itself queue Sorts with codes 4, 6, 5 and 7 and, unlike
        /// the card attacks above, pass no Rules6 check first.
        /// </summary>
        public void AttaquerCarte(Carte carteVar)
        {
            Sort sortVar = new Sort(4,
                                Nom + " vs " + carteVar.Name + " (Melee)",
                                this , carteVar);
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }
		public void AttaquerJoueur(Joueur joueurVar)
		{
			Sort sortVar = new Sort(6,
				Nom + " vs " + joueurVar.Nom + " (Melee)",
					this, joueurVar);
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
		}

        public void AttaquerCarteSpirituel(Carte carteVar)
        {
            Sort sortVar = new Sort(5,
                                Nom + " vs " + carteVar.Name + " (Spiritual)",
                                this , carteVar);
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
        }
		/// <summary>
		/// Calls Rules17 with the attacker and the target before queuing the spiritual
		/// player-versus-player Sort, code 7.
		/// </summary>
		public void AttaquerJoueurSpirituel(Joueur joueurVar)
		{
			Rules.Rules17(this,joueurVar);
			Sort sortVar = new Sort(7,
				Nom + " vs " + joueurVar.Nom + " (Spiritual)",
					this, joueurVar);
            sortVar.joueur = this;
            equipe.jeu.gestionnaireSorts.AddSort(sortVar);
		}
        /// <summary>
        /// Rajoute de l'XP
        /// </summary>
        public void AjouterXP(Int32 XPpt)
        {
            Point_XP += XPpt;
        }
        #endregion
    }
}
