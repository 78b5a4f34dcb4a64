/*
 * Binds a condition relationship to an action delegate and a weight; Fire passes its argument to
 * the delegate and does nothing when none is attached.
 */
namespace DarkAndLight
{
    public class ActionRule
    {
        event ActionFunction thenRule;
        Relationship condition;
        /// <summary>
        /// Priority weight: the heaviest matching rule fires first, and each firing lowers this
        /// value by one.
        /// </summary>
        public int Poids;

        public Relationship Condition
        {
            get { return condition; }
        }

        //constructor
        public ActionRule(Relationship cdtion, ActionFunction functionToFire, int pds)
        {
            condition = cdtion;
            thenRule += functionToFire;
            Poids = pds;
        }

        //fire
        public void Fire(object parameter)
        {
            if (thenRule != null)
            {
                thenRule(parameter);
            }
        }
    }
}
