/*
 * Applies a separate inspector-set Navigation for portrait and for landscape to the Selectable on
 * this object. Start subscribes to UIManager's orientation event and applies the current
 * orientation at once; OnDestroy unsubscribes if the manager still exists.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick.Orientation
{
  public class NavigationReplacerOnOrientationChange : MonoBehaviour
  {
    private Selectable _Selectable;
    private bool _SelectableSetup;
    [Header("[Portrait]")]
    [SerializeField]
    protected Navigation Portrait;
    [Header("[Landscape]")]
    [SerializeField]
    protected Navigation Landscape;

    protected Selectable Selectable
    {
      get
      {
        if (!this._SelectableSetup)
        {
          this._SelectableSetup = true;
          // The result is cached even when null, so a missing Selectable makes OrientationChanged
          // do nothing for the life of this component.
          this._Selectable = this.GetComponent<Selectable>();
        }
        return this._Selectable;
      }
    }

    protected void Start()
    {
      Singleton<UIManager>.Instance.OnOrientationChanged += new System.Action<bool>(this.OrientationChanged);
      this.OrientationChanged(Singleton<UIManager>.Instance.IsLandscape());
    }

    private void OrientationChanged(bool landscape)
    {
      Selectable selectable = this.Selectable;
      if (selectable == null)
        return;
      // The whole Navigation struct is replaced, not just single directions.
      selectable.navigation = !landscape ? this.Portrait : this.Landscape;
    }

    protected void Destroy()
    {
      UIManager instance = Singleton<UIManager>.Instance;
      // The manager may already be destroyed during teardown.
      if (instance == null)
        return;
      instance.OnOrientationChanged -= new System.Action<bool>(this.OrientationChanged);
    }

    private void OnDestroy()
    {
      this.Destroy();
    }
  }
}
