/*
 * Runs one forward-chaining step. For each rule it looks up the knowledge-base relationships that
 * share the rule's relation and object, and keeps those whose text equals the condition's text. It
 * then fires only the heaviest matching rule, passing it the matched subject, and lowers that
 * rule's weight.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DarkAndLight
{
    public class InferenceEngine
    {
        /// <summary>
        /// Candidates of the current Infer call, cleared at its start; each pairs a rule with the
        /// subject to pass to it.
        /// </summary>
        List<KeyValuePair<ActionRule, object>> lstToFire = new List<KeyValuePair<ActionRule, object>>();

        public void Infer(List<ActionRule> rules, KnowledgeBase kb)
        {
            lstToFire.Clear();
            //retrieve the matching relations for a rule
            foreach (ActionRule ar in rules)
            {
                RelationKey key = ar.Condition.GetRelationKey();

                //retrieve matching relationships
                Relationship[] tempOutput = kb.MatchRelations(key);

                // MatchRelations returns null when no relationship has this key, so such a rule
                // adds no candidate.
                if (tempOutput != null)
                {
                    //check each of the retrieved relationships
                    foreach (Relationship r in tempOutput)
                    {
                        if (this.CanFireRule(ar.Condition, r)) //this rule can be fired
                        {
                            lstToFire.Add(new KeyValuePair<ActionRule, object>(ar, r.A));
                        }
                    }
                }
            }

            if (lstToFire.Count() > 0)
            {
                KeyValuePair<ActionRule, object> moreImportant = new KeyValuePair<ActionRule, object>();
                bool first = true;
                foreach (KeyValuePair<ActionRule, object> kvp in lstToFire)
                {
                    // The first candidate seeds the maximum; after that only a strictly greater
                    // weight replaces it, so ties go to the earliest candidate in rule order.
                    if (first)
                    {
                        moreImportant = kvp;
                        first = false;
                    }
                    else
                        if (kvp.Key.Poids > moreImportant.Key.Poids)
                        {
                            moreImportant = kvp;
                        }
                }

                moreImportant.Key.Fire(moreImportant.Value);
                // Lowering the weight lets other rules overtake this one on later calls; with
                // weights 3 and 2, the first fires and drops to 2, and on the next call the tie is
                // decided by list order.
                moreImportant.Key.Poids--;
            }
        }

        private bool CanFireRule(Relationship cdtion, Relationship knowledgePieces)
        {
            // Compares display text, so subjects whose ToString ends in the same dot-separated
            // segment count as equal.
            if (knowledgePieces.ToString() == cdtion.ToString())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
