/*
 * Builds two views of the prototypes array when Refresh is called: a lookup by uniqueId and a copy
 * ordered by sortIndex, with ties broken by uniqueId.
 */
using UnityEngine;
using System.Collections.Generic;


namespace AquariumEngine
{
	public class PrototypeParameterSetter : MonoBehaviour 
	{
		public Prototype[] prototypes;


		public Dictionary<int, Prototype> prototypesById {get; set;}
		public List<Prototype> prototypesSorted {get; set;}


		public void Refresh
		()
		{
			prototypesById = new Dictionary<int, Prototype> ();
			foreach (Prototype p in prototypes) 
			{
				// Dictionary.Add throws on a repeated uniqueId, so the ids must be distinct.
				prototypesById.Add (p.uniqueId, p);
			}

			prototypesSorted = new List<Prototype> (prototypes);
			prototypesSorted.Sort (delegate(Prototype p1, Prototype p2)
			{
				int index = p1.sortIndex.CompareTo (p2.sortIndex);
				if (index == 0)
				{
					// Equal sortIndex values fall back to uniqueId, e.g. ids 7 and 3 both at
					// sortIndex 1 put id 3 first.
					index = p1.uniqueId.CompareTo(p2.uniqueId);
				}
				return index;
			}
			);
		}

	}
}
