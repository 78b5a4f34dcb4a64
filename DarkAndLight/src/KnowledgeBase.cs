/*
 * Stores relationships grouped by their relation and object key, so a lookup returns every subject
 * that holds that relation to that object. Add skips a relationship already in its group. Lookups
 * return a copied array, or null when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DarkAndLight
{
    public class KnowledgeBase
    {
        /// <summary>
        /// RelationKey is a struct, so keys whose two strings are equal find the same group.
        /// </summary>
        Dictionary<RelationKey, List<Relationship>> knowledge = new Dictionary<RelationKey, List<Relationship>>();

        public Relationship[] this[RelationKey key]
        {
            get
            {
                if (knowledge.ContainsKey(key))
                {
                    return knowledge[key].ToArray();
                }
                else
                {
                    return null;
                }
            }
        }

        public void Add(Relationship r)
        {
            RelationKey key = r.GetRelationKey();

            //Check if this relation already exist
            if (knowledge.ContainsKey(key))
            {
                // List.Contains falls back to Relationship's default reference equality, so a
                // distinct object with identical text is still added.
                if (knowledge[key].Contains(r))
                {
                    return;
                }
                else
                {
                    knowledge[key].Add(r);
                }
            }
            else
            {
                List<Relationship> lstIn = new List<Relationship>();
                lstIn.Add(r);

                knowledge.Add(key, lstIn);
            }
        }

        public void Clear()
        {
            knowledge.Clear();
        }

        public int Count()
        {
            // Counts key groups, not relationships: two subjects under one key give 1.
            return knowledge.Count;
        }

        public override string ToString()
        {
            if (knowledge.Count == 0)
            {
                return "Empty";
            }
            else
            {
                string output = "";

                foreach (KeyValuePair<RelationKey, List<Relationship>> kvp in knowledge)
                {
                    foreach (Relationship r in kvp.Value)
                    {
                        // Each relationship ends with CRLF, grouped by key in dictionary
                        // enumeration order.
                        output += r.ToString() + "\r\n";
                    }
                }
                return output;
            }
        }

        public Relationship[] MatchRelations(RelationKey key)
        {
            if (knowledge.ContainsKey(key))
            {
                // ToArray gives the caller a snapshot that later calls to Add do not change.
                return knowledge[key].ToArray();
            }
            else
            {
                return null;
            }
        }
    }
}
