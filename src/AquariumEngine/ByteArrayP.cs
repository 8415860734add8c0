/*
 * Stores a byte array as a serializable Unity asset.
 */
using UnityEngine;

namespace AquariumEngine {
    public class ByteArrayP : ScriptableObject {
        [SerializeField]
        public byte[] bytes;
    }
}
