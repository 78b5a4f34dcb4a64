/*
 * Wraps one bool in a class so that several holders can read and change the same value through
 * bVal.
 */
namespace DarkAndLight
{
    public class BOOLEANTYPE
    {
        bool boolVar = false;

        public bool bVal
        {
            get{return boolVar;}
            set{boolVar = value;}
        }

        public BOOLEANTYPE(bool var)
        {
            boolVar = var;
        }

    }
}
