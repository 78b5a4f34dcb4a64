/*
 * Defines the Esprit card and its Demon subtype, each created from CardData or copied; every
 * constructor sets Type again after the base runs, and a Demon always starts with active false,
 * even when copied.
 */
using System;
using MyDataTypes;
namespace DarkAndLight
{
	public class Esprit : Carte_Vivant
	{
		public Esprit(CardData cData)
			: base (cData)
		{
			Type = Type_De_Carte.Esprit;
		}

		public Esprit(Esprit carteVar) : base(carteVar)
		{
			Type = Type_De_Carte.Esprit;
		}
	}
	public class Demon : Esprit
	{
		public bool active;

		public Demon(CardData cData)
			: base (cData)
		{
			Type = Type_De_Carte.Demon;
			active = false;
		}

		public Demon(Demon carteVar) : base(carteVar)
		{
			Type = Type_De_Carte.Demon;
			active = false;
		}
	}
}
