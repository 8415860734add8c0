/*
 * Moves its object to local z -1000 once at Awake, keeping x and y, then removes only this
 * component; the GameObject stays.
 */
using CalbeVio.MyLake3D.UI.General;
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Elements
{
    public class PlaceInFrontOf3D : MonoBehaviour
    {
        private void Awake()
        {
            Transform transform = this.gameObject.transform;
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1000f);

            Destroy(this);
        }
    }
}
