/*
 * Keeps joystick focus on the matching control when the screen turns. Start initialises the pair
 * tables, subscribes to UIManager's orientation event, and runs the handler once for the current
 * orientation.
 */
using System;
using CalbeVio.Singleton;
using CalbeVio.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeVio.MyLake3D.UI.Joystick.Orientation
{
  public class SelectionReplacerOnOrientationChange : MonoBehaviour
  {
    [SerializeField]
    protected SelectableTuplesOrientation Tuples;

    protected void Start()
    {
      this.Tuples.Init();
      Singleton<UIManager>.Instance.OnOrientationChanged += new System.Action<bool>(this.OrientationChanged);
      this.OrientationChanged(Singleton<UIManager>.Instance.IsLandscape());
    }

    private void OrientationChanged(bool landscape)
    {
      EventSystem current = EventSystem.current;
      if (current == null)
        return;
      GameObject currentSelectedGameObject = current.currentSelectedGameObject;
      GameObject replacement = null;
      if (currentSelectedGameObject != null)
        replacement = this.Tuples.Get(!landscape, currentSelectedGameObject);
      // A selection with no partner is left unchanged.
      if (replacement == null)
        return;
      current.SetSelectedGameObject(replacement.gameObject);
    }

    protected void Destroy()
    {
      UIManager instance = Singleton<UIManager>.Instance;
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
