/*
 * Extends Prototype with a single integer, badassValue.
 */
using UnityEngine;

namespace AquariumEngine {
    public class CreaturePrototype : Prototype {
        public int badassValue;
    }
}
