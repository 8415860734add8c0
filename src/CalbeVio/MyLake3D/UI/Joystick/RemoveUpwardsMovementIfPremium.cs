/*
 * Clears the Selectable's upward link while the premium binding is true, or while it is false with
 * IfNotPremium set, but only on platforms accepted by PlatformRestriction. Start saves the
 * inspector navigation and a copy without selectOnUp, subscribes to the premium binding, and
 * applies the current state. On a platform that fails the check, navigation is never touched after
 * Start, so the inspector setup stays as it is.
 */
using CalbeVio.UI.General;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick
{
  [RequireComponent(typeof (Selectable))]
  public class RemoveUpwardsMovementIfPremium : MonoBehaviour
  {
    private Selectable _Selectable;
    private bool _SelectableSetup;
    [SerializeField]
    protected bool IfNotPremium;
    [SerializeField]
    protected PlatformRestriction PlatformRestriction;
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
      this.DefaultNagivation = this.Selectable.navigation;
      // Navigation is a struct, so changing the copy leaves the default intact.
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
      // If the binding is not an ObscuredBool binding, the handler does nothing.
      if (!(UIInterface.GetBindingPremiumVersion() is CalbeVio.UI.DataBinding.IDataBinding<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> bindingPremiumVersion))
        return;
      bool flag = (bool) bindingPremiumVersion.DataValue;
      if (this.IfNotPremium)
        flag = !flag;
      // The platform check comes after the flag is computed but before any assignment, so it
      // blocks both the premium and the default navigation.
      if (!this.PlatformRestriction.IsCorrectPlatform())
        return;
      if (!flag)
        this.Selectable.navigation = this.DefaultNagivation;
      else
        this.Selectable.navigation = this.PremiumNagivation;
    }

    private void ConnectPremiumListener()
    {
      // Subscribes without a type check, so the binding must exist at Start.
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
