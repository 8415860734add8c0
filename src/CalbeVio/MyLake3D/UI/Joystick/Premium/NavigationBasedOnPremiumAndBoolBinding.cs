/*
 * Adds a premium condition to NavigationBasedOnBoolBinding. Each premium change writes the premium
 * flag, inverted when IfNotPremium is set, into the base's ValueBase and then calls the base's
 * DataBindingChanged. It re-applies on Start and on every OnEnable, so the value is up to date
 * after re-activation. Destroy chains to the base before removing its own listener.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.MyLake3D.UI.Joystick.Binding;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick.Premium
{
  [RequireComponent(typeof (Selectable))]
  public class NavigationBasedOnPremiumAndBoolBinding : NavigationBasedOnBoolBinding
  {
    [SerializeField]
    protected bool IfNotPremium;

    protected override void Start()
    {
      // The base's own Start runs first; the premium value is written afterwards, so it is the one
      // in place.
      base.Start();
      this.ConnectPremiumListener();
      this.PremiumChanged();
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      this.PremiumChanged();
    }

    protected override void Destroy()
    {
      base.Destroy();
      this.DisconnectPremiumListener();
    }

    private void PremiumChanged()
    {
      // If the binding is not an ObscuredBool binding, ValueBase is left unchanged.
      if (!(UIInterface.GetBindingPremiumVersion() is CalbeVio.UI.DataBinding.IDataBinding<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> bindingPremiumVersion))
        return;
      this.ValueBase = (bool) bindingPremiumVersion.DataValue;
      if (this.IfNotPremium)
        this.ValueBase = !this.ValueBase;
      this.DataBindingChanged();
    }

    private void ConnectPremiumListener()
    {
      // Subscribes without a type check, so the binding must exist here.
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
