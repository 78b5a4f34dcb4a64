/*
 * Holds a player's cards and builds them by cloning each source card through the copy constructor
 * that matches its Type, so the set shares no card objects with its source. The constructors
 * differ in who owns the clones: a given player, each source card's own owner, or no one. When the
 * set has an owner, it writes that owner onto each card added later; when the owner is null, card
 * owners are left alone. Every public method locks the list itself, and lookups match cards by Nom
 * and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace DarkAndLight
{
	public class EnsembleDeCarte
	{
		/// <summary>
		/// The stored cards; every method after construction also uses this list as its lock
		/// object, so it must not be reassigned.
		/// </summary>
		private List<Carte> Cartes;
		/// <summary>
		/// Owner that Add writes onto incoming cards; null means Add leaves each card's owner
		/// unchanged.
		/// </summary>
		public Joueur joueur;

		/// <summary>
		/// Empty set owned by joueurVar; later Add calls will give each added card this owner.
		/// </summary>
		public EnsembleDeCarte(Joueur joueurVar)
		{
			Cartes = new List<Carte>();
			joueur = joueurVar;
		}

		/// <summary>
		/// Clones each card in lstCarteVar and gives every clone joueurVar as owner; the list
		/// passed in is not kept, so later changes to it do not affect the set.
		/// </summary>
		public EnsembleDeCarte(Joueur joueurVar, List<Carte> lstCarteVar)
		{
			Cartes = new List<Carte>();
			joueur = joueurVar;

			//ajout des carte
			Carte newCarte;
			Objet newObjet;
			// A card whose Type matches none of the cases is left out without error, so Count can
			// end up smaller than the source list.
			foreach (Carte cartevar in lstCarteVar)
			{
				// Each cast depends on Type agreeing with the object's runtime class; a card whose
				// Type says Demon but which is not a Demon object throws InvalidCastException
				// here.
				switch (cartevar.Type)
				{
					case Type_De_Carte.Dieu:
						{
							newCarte = new Dieu((Dieu)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ange:
						{
							newCarte = new Ange((Ange)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Demon:
						{
							newCarte = new Demon((Demon)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ceremonie:
						{
							newCarte = new Ceremonie((Ceremonie)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Esprit:
						{
							newCarte = new Esprit((Esprit)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Etre_Vivant:
						{
							newCarte = new Etre_Vivant((Etre_Vivant)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Hybride:
						{
							newCarte = new Hybride((Hybride)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Objet:
						{
							newObjet = new Objet((Objet)cartevar);
							// Besides being copied, an Objet clone here has the spell at index
							// numeroDuSort in Sort.ToutesLesSorts registered in sortsAffectes with
							// its nombreDeTourActive; the other copying constructors and
							// isPresentCopy do not take this step.
							newObjet.sortsAffectes.AddEvent(Sort.ToutesLesSorts[newObjet.numeroDuSort].Invoke, newObjet.nombreDeTourActive);
							newObjet.joueur = joueurVar;
							Cartes.Add(newObjet);
							break;
						}
					case Type_De_Carte.Sort:
						{
							newCarte = new Sort((Sort)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Lieu:
						{
							newCarte = new Lieu((Lieu)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
				}
			}
		}

		/// <summary>
		/// Deep-copies another set: each clone keeps its source card's owner, and the new set takes
		/// the source set's owner, so a clone can belong to a different player than the set.
		/// </summary>
		public EnsembleDeCarte(EnsembleDeCarte ensCarteVar)
		{
			Cartes = new List<Carte>();
			Carte newCarte;
			foreach (Carte cartevar in ensCarteVar.Cartes)
			{
				switch (cartevar.Type)
				{
					case Type_De_Carte.Dieu:
						{
							newCarte = new Dieu((Dieu)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ange:
						{
							newCarte = new Ange((Ange)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Demon:
						{
							newCarte = new Demon((Demon)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ceremonie:
						{
							newCarte = new Ceremonie((Ceremonie)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Esprit:
						{
							newCarte = new Esprit((Esprit)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Etre_Vivant:
						{
							newCarte = new Etre_Vivant((Etre_Vivant)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Hybride:
						{
							newCarte = new Hybride((Hybride)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Objet:
						{
							newCarte = new Objet((Objet)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Sort:
						{
							newCarte = new Sort((Sort)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Lieu:
						{
							newCarte = new Lieu((Lieu)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
				}
			}
			joueur = ensCarteVar.joueur;
		}

		/// <summary>
		/// Copies an array of cards and keeps each card's own owner; the set gets no owner, so Add
		/// will not change the owner of cards added later.
		/// </summary>
		public EnsembleDeCarte(Carte[] tableauCartes)
		{
			Cartes = new List<Carte>();
			Carte newCarte;
			foreach (Carte cartevar in tableauCartes)
			{
				switch (cartevar.Type)
				{
					case Type_De_Carte.Dieu:
						{
							newCarte = new Dieu((Dieu)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ange:
						{
							newCarte = new Ange((Ange)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Demon:
						{
							newCarte = new Demon((Demon)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ceremonie:
						{
							newCarte = new Ceremonie((Ceremonie)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Esprit:
						{
							newCarte = new Esprit((Esprit)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Etre_Vivant:
						{
							newCarte = new Etre_Vivant((Etre_Vivant)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Hybride:
						{
							newCarte = new Hybride((Hybride)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Objet:
						{
							newCarte = new Objet((Objet)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Sort:
						{
							newCarte = new Sort((Sort)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Lieu:
						{
							newCarte = new Lieu((Lieu)cartevar);
							newCarte.joueur = cartevar.joueur;
							Cartes.Add(newCarte);
							break;
						}
				}
			}
			joueur = null;
		}

		/// <summary>
		/// Works like the list-based constructor that takes a player, copying every card and giving
		/// it joueurVar as owner, but without registering spells for Objet cards.
		/// </summary>
		public EnsembleDeCarte(Joueur joueurVar, Carte[] tableauCartes)
		{
			Cartes = new List<Carte>();
			Carte newCarte;
			foreach (Carte cartevar in tableauCartes)
			{
				switch (cartevar.Type)
				{
					case Type_De_Carte.Dieu:
						{
							newCarte = new Dieu((Dieu)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ange:
						{
							newCarte = new Ange((Ange)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Demon:
						{
							newCarte = new Demon((Demon)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Ceremonie:
						{
							newCarte = new Ceremonie((Ceremonie)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Esprit:
						{
							newCarte = new Esprit((Esprit)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Etre_Vivant:
						{
							newCarte = new Etre_Vivant((Etre_Vivant)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Hybride:
						{
							newCarte = new Hybride((Hybride)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Objet:
						{
							newCarte = new Objet((Objet)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Sort:
						{
							newCarte = new Sort((Sort)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
					case Type_De_Carte.Lieu:
						{
							newCarte = new Lieu((Lieu)cartevar);
							newCarte.joueur = joueurVar;
							Cartes.Add(newCarte);
							break;
						}
				}
			}
			joueur = joueurVar;
		}

		/// <summary>
		/// Empty set with no owner.
		/// </summary>
		public EnsembleDeCarte()
		{
			Cartes = new List<Carte>();
			joueur = null;
		}

		/// <summary>
		/// Stores the instance itself, not a copy; if the set has an owner, the card's joueur is
		/// overwritten first. For example, a card owned by A that is added to a set owned by B ends
		/// up with joueur B.
		/// </summary>
		public void Add(Carte carteVar)
		{
			lock (Cartes) 
			{
				if (joueur != null)
				{
					carteVar.joueur = joueur;
				}
				Cartes.Add(carteVar);
			}
		}

		/// <summary>
		/// Removes by name: the first stored card whose Nom equals carteVar.Nom is taken out, even
		/// if it is a different object from carteVar, and nothing happens when no name matches. The
		/// lookup and the removal each take the lock separately.
		/// </summary>
		public void Remove(Carte carteVar)
		{
			Carte _carteVar = isPresent(carteVar.Nom);
			if (_carteVar != null)
				lock (Cartes) 
				{
					Cartes.Remove(_carteVar);
				}
		}


		public int Count() 
		{
			lock (Cartes) 
			{
				return Cartes.Count;
			}
		}

		/// <summary>
		/// Only the upper bound is checked, so an index of Count or more returns null (for example,
		/// 3 on a 3-card set); a negative index goes on to ElementAt, which throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public Carte CarteAt(int intVar)
		{
			lock (Cartes) 
			{
				if (intVar < Cartes.Count)
				{
					return Cartes.ElementAt(intVar);
				}
				return null;
			}
		}

		/// <summary>
		/// An index of Count or more is silently ignored; a negative index reaches List.RemoveAt,
		/// which throws ArgumentOutOfRangeException.
		/// </summary>
		public void RemoveAt(int intVar) 
		{
			lock (Cartes) 
			{
				if (intVar < Cartes.Count)
					Cartes.RemoveAt(intVar);
			}
		}

		/// <summary>
		/// Tests by name with case-sensitive string equality, not by reference, so a different
		/// object that has the same Nom counts as present.
		/// </summary>
		public bool isPresent(Carte carteVar)
		{
			lock (Cartes) {
				foreach (Carte cartevar in Cartes)
				{
					if (cartevar.Nom == carteVar.Nom)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// Returns the stored instance of the first card with this name, or null; changes made to
		/// the result also change the card in the set.
		/// </summary>
		public Carte isPresent(string strNomCarte) 
		{
			lock (Cartes) {
				foreach (Carte cartevar in Cartes)
				{
					if (cartevar.Nom == strNomCarte)
						return cartevar;
				}
				return null;
			}
		}

		/// <summary>
		/// Uses the same name lookup, but returns a new object built by the matching copy
		/// constructor, so the stored card is not touched; the copy's joueur is not set here.
		/// Returns null when no name matches or when the Type matches no case.
		/// </summary>
		public Carte isPresentCopy(string strNomCarte) 
		{
			lock (Cartes) {
				foreach (Carte cartevar in Cartes)
				{
					if (cartevar.Nom == strNomCarte)
					{
						switch (cartevar.Type)
						{
							case Type_De_Carte.Dieu:
							{
								return new Dieu((Dieu)cartevar);
							}
							case Type_De_Carte.Ange:
							{
								return new Ange((Ange)cartevar);
							}
							case Type_De_Carte.Demon:
							{
								return new Demon((Demon)cartevar);
							}
							case Type_De_Carte.Esprit:
							{
								return new Esprit((Esprit)cartevar);
							}
							case Type_De_Carte.Etre_Vivant:
							{
								return new Etre_Vivant((Etre_Vivant)cartevar);
							}
							case Type_De_Carte.Hybride:
							{
								return new Hybride((Hybride)cartevar);
							}
							case Type_De_Carte.Ceremonie:
							{
								return new Ceremonie((Ceremonie)cartevar);
							}
							case Type_De_Carte.Sort:
							{
								return new Sort((Sort)cartevar);
							}
							case Type_De_Carte.Objet:
							{
								return new Objet((Objet)cartevar);
							}
							case Type_De_Carte.Lieu:
							{
								return new Lieu((Lieu)cartevar);
							}
							default:
							{
								return null;
							}
						}
					}
				}
				return null;
			}
		}
	}
}
