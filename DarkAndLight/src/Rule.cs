/*
 * Pairs a relation-key condition with a function to test when that key matches.
 */
namespace DarkAndLight
{
    public class Rule
    {
        public RuleFunction fctRule;
        public RelationKey condition;
        //constructor
        public Rule(RelationKey rKey, RuleFunction functionToTest)
        {
            condition = rKey;
            fctRule = functionToTest;
        }
    }
}
