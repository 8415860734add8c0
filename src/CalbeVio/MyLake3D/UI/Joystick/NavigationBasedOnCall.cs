/*
 * Switches a Selectable between two navigation setups when SetNavigation is called. For each
 * direction, NavigationTuple either supplies a fixed Navigation (Set or NotSet) or, through
 * ResetSet or ResetNotSet, asks that the navigation in place when leaving a state be remembered
 * and restored on return.
 */
using CalbeVio.MyLake3D.UI.Joystick.Binding;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick
{
  public class NavigationBasedOnCall : MonoBehaviour
  {
    private Selectable _Selectable;
    private bool _SelectableSetup;
    [SerializeField]
    protected NavigationTupleBool NavigationTuple;
    private Navigation? RememberedNotSet;
    private Navigation? RememberedSet;

    protected Selectable Selectable
    {
      get
      {
        if (!this._SelectableSetup)
        {
          this._SelectableSetup = true;
          this._Selectable = this.GetComponent<Selectable>();
        }
        return this._Selectable;
      }
    }

    public void SetNavigation(bool enabled)
    {
      if (enabled)
      {
        // The current navigation is saved as the "not set" state before it is replaced.
        if (this.NavigationTuple.ResetNotSet)
          this.RememberedNotSet = new Navigation?(this.Selectable.navigation);
        if (this.NavigationTuple.ResetSet)
        {
          // A restore with nothing remembered, which is the case on the first call, returns
          // without changing navigation. The save above has still taken place.
          if (!this.RememberedSet.HasValue)
            return;
          this.Selectable.navigation = this.RememberedSet.Value;
        }
        else
          this.Selectable.navigation = this.NavigationTuple.Set;
      }
      else
      {
        // This mirrors the enabled branch, saving the "set" state before it is left.
        if (this.NavigationTuple.ResetSet)
          this.RememberedSet = new Navigation?(this.Selectable.navigation);
        if (this.NavigationTuple.ResetNotSet)
        {
          if (!this.RememberedNotSet.HasValue)
            return;
          this.Selectable.navigation = this.RememberedNotSet.Value;
        }
        else
          this.Selectable.navigation = this.NavigationTuple.NotSet;
      }
    }
  }
}
