/*
 * Holds at most one decoration object: setting a new one destroys the previous immediately and
 * moves the new one to a fixed world position, while null just clears it.
 */
using UnityEngine;

namespace AquariumEngine
{
    public class UICamera : MonoBehaviour
    {
        static private GameObject visibleDecoration;

        public static void SetVisibleDecoration(GameObject g)
        {
            if (visibleDecoration != null)
            {
                DestroyImmediate(visibleDecoration);
            }

            visibleDecoration = g;

            if (visibleDecoration != null)
            {
                visibleDecoration.transform.position = new Vector3(0f, -13f, -50f);
            }
        }
    }
}
