/*
 * Indexes a set of prototypes by id and by sort order, so callers can look one up or step to the
 * next or previous one. Create must run before any lookup, since both collections start null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AquariumEngine
{
    public class PrototypeLibrary : MonoBehaviour
    {
        public Prototype[] prototypes;
        public WaterType watertype;
        public bool noPremiumItems;

        public Dictionary<int, Prototype> prototypesById { get; set; }

        public List<Prototype> prototypesSorted { get; set; }

        public void Create()
        {
            prototypesById = new Dictionary<int, Prototype>();
            Prototype[] array = prototypes;
            foreach (Prototype prototype in array)
            {
                // Dictionary.Add throws if two prototypes share a uniqueId.
                prototypesById.Add(prototype.uniqueId, prototype);
            }
            prototypesSorted = new List<Prototype>(prototypes);
            // Orders by sortIndex, with ties broken by uniqueId.
            prototypesSorted.Sort(delegate (Prototype p1, Prototype p2)
            {
                int order = p1.sortIndex.CompareTo(p2.sortIndex);
                if (order == 0)
                {
                    order = p1.uniqueId.CompareTo(p2.uniqueId);
                }
                return order;
            });
        }

        public Prototype NextPrototype(Prototype p)
        {
            // Wraps from last to first. A prototype not in the list gives IndexOf -1, so the first
            // one is returned; an empty list throws.
            int nextIndex = prototypesSorted.IndexOf(p) + 1;
            if (nextIndex >= prototypesSorted.Count)
            {
                nextIndex = 0;
            }
            return prototypesSorted[nextIndex];
        }

        public Prototype PrevPrototype(Prototype p)
        {
            // Wraps from first to last; a prototype not in the list gives -2, which also wraps to
            // the last one.
            int previousIndex = prototypesSorted.IndexOf(p) - 1;
            if (previousIndex < 0)
            {
                previousIndex = prototypesSorted.Count - 1;
            }
            return prototypesSorted[previousIndex];
        }
    }
}
