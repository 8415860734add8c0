/*
 * A serializable holder exposing an inspector-set GameObject, read-only, as the initial selection.
 */
using UnityEngine;

namespace CalbeVio.UI
{
    [System.Serializable]
    public class JoystickSetup
    {
        [SerializeField]
        protected GameObject initialSelection;

        public GameObject InitialSelection { get { return initialSelection; } }
    }
}
