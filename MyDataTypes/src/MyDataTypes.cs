/*
 * Plain data holders with public fields and no methods or validation; each field starts at its
 * type default, so ints are zero and strings null until assigned.
 */
namespace MyDataTypes
{
    public class CardData
    {
        public string name;
        public int DoL;
        public string myth;
        public string type;
        public string soustype;
        public int hero;
        public int manacost;
        public int lifecost;
        public int spiritual;
        public int lp;
        public int physicalatq;
        public int spiritualatq;
        public string descr;
        public string effet;
        public int debloquer;
    }

    /// <summary>
    /// Inherits every CardData field and adds two ints, so an instance can be passed wherever a
    /// CardData is expected.
    /// </summary>
    public class CardDataSort : CardData
    {
        public int numero_sort;
        public int nombre_tour_active;
    }

    public class deckBiblio
    {
        public string name;
    }

    public class bonus
    {
        public string name;
        public int debloquer;
        /// <summary>
        /// Both explication strings are stored side by side; nothing here picks one.
        /// </summary>
        public string explication_FR;
        public string explication_EN;
    }

    public class enemy
    {
        public string name;
        public string nom;
        public int level;
        public int debloquer;
    }
}
