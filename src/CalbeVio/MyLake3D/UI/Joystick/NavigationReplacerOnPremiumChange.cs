/*
 * Removes upward navigation from this Selectable while the premium binding is true, or while it is
 * false if IfNotPremium is set. Start captures the inspector navigation as the default and a copy
 * without selectOnUp, subscribes to the premium binding, and applies the current state at once.
 * PremiumChanged then picks one of the two stored navigations on every change.
 */
using CalbeVio.UI.General;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick
{
  [RequireComponent(typeof (Selectable))]
  public class NavigationReplacerOnPremiumChange : MonoBehaviour
  {
    private Selectable _Selectable;
    private bool _SelectableSetup;
    [SerializeField]
    protected bool IfNotPremium;
    private Navigation DefaultNagivation;
    private Navigation PremiumNagivation;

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

    protected void Start()
    {
      // This must run before PremiumChanged; otherwise the default could capture an already
      // modified navigation.
      this.DefaultNagivation = this.Selectable.navigation;
      // Navigation is a struct, so this copy can drop selectOnUp without touching the default.
      this.PremiumNagivation = this.DefaultNagivation;
      this.PremiumNagivation.selectOnUp = (Selectable) null;
      this.ConnectPremiumListener();
      this.PremiumChanged();
    }

    protected void Destroy()
    {
      this.DisconnectPremiumListener();
    }

    private void OnDestroy()
    {
      this.Destroy();
    }

    private void PremiumChanged()
    {
      // If the binding is not an ObscuredBool binding, nothing changes.
      if (!(UIInterface.GetBindingPremiumVersion() is CalbeVio.UI.DataBinding.IDataBinding<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> bindingPremiumVersion))
        return;
      bool flag = (bool) bindingPremiumVersion.DataValue;
      // Inversion lets the same component act for non-premium users instead.
      if (this.IfNotPremium)
        flag = !flag;
      if (!flag)
        this.Selectable.navigation = this.DefaultNagivation;
      else
        this.Selectable.navigation = this.PremiumNagivation;
    }

    private void ConnectPremiumListener()
    {
      // Subscribes without the type check used elsewhere, so the binding must exist at Start.
      UIInterface.GetBindingPremiumVersion().OnDataChanged += new System.Action(this.PremiumChanged);
    }

    private void DisconnectPremiumListener()
    {
      if (!(UIInterface.GetBindingPremiumVersion() is CalbeVio.UI.DataBinding.IDataBinding<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> bindingPremiumVersion))
        return;
      bindingPremiumVersion.OnDataChanged -= new System.Action(this.PremiumChanged);
    }
  }
}
