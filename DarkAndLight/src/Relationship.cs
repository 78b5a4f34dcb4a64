/*
 * Models a fact as subject, relation and object. The key used for grouping and lookup holds only
 * the relation and the object, so different subjects share a key.
 */
using System;

namespace DarkAndLight
{
    public struct RelationKey
    {
        public string b;
        public string relationship;

        /// <summary>
        /// Parameter order is relation then object, matching GetRelationKey.
        /// </summary>
        public RelationKey(string relationship, string b)
        {
            this.b = b;
            this.relationship = relationship;
        }
    }
    public class Relationship
    {
        string relation;
        object a;
        string b;

        public string Relation
        {
            get { return relation; }
        }

        public object A
        {
            get { return a; }
        }

        public string B
        {
            get { return b; }
        }

        public Relationship(object a, string relation, string b)
        {
            this.a = a;
            this.relation = relation;
            this.b = b;
        }

        public override string ToString()
        {
            // Keeps only the text after the last dot of the subject, e.g. subject text "A.B" with
            // relation "r" and object "c" gives "B r c"; a null subject throws.
            string[] temp = a.ToString().Split('.');

            return (temp[temp.Length - 1] + " " + relation + " " + b);
        }

        public RelationKey GetRelationKey()
        {
            return new RelationKey(relation, b);
        }
    }
}
