using CalbeVio.MyLake3D.Progressing;
using CalbeVio.MyLake3D.UI.General;
using CalbeVio.Singleton;
using CalbeVio.Support.Unity.UI.UIElements;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Interface;
using CalbeVio.UI.Interface.States;
using CalbeVio.UI.UIProps;
using CalbeVio.UI.Views;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Elements
{
    /// <summary>
    /// Pushes the UI object to z = -1000 so it renders in front of 3D content, then removes only
    /// this component and leaves the GameObject.
    /// </summary>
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
