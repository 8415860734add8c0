/*
 * Moves joystick focus between normal and premium versions of controls when the premium binding
 * changes, with IfNotPremium inverting the flag. Start builds the pair tables, subscribes, and
 * runs the handler once. Each run swaps the current selection for its partner if it has one. It
 * then passes every pair for that direction to WindowManager through
 * ReplaceSelectedBeforeInformation, which covers selections remembered outside the current one.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Window;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CalbeVio.MyLake3D.UI.Joystick.Premium
{
  public class SelectionReplacerOnPremiumChange : MonoBehaviour
  {
    [SerializeField]
    protected bool IfNotPremium;
    [SerializeField]
    protected SelectableTuplesPremium Tuples;

    protected void Start()
    {
      this.Tuples.InitIfRequired();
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
      if (!(UIInterface.GetBindingPremiumVersion() is CalbeVio.UI.DataBinding.IDataBinding<CodeStage.AntiCheat.ObscuredTypes.ObscuredBool> bindingPremiumVersion))
        return;
      // For example, premium true with IfNotPremium false searches the normal-to-premium table, so
      // a selected normal control is replaced by its premium partner.
      bool premium = (bool) bindingPremiumVersion.DataValue;
      if (this.IfNotPremium)
        premium = !premium;
      GameObject bBLSelectable = EventSystem.current.currentSelectedGameObject;
      GameObject gameObject = (GameObject) null;
      if ((UnityEngine.Object) bBLSelectable != (UnityEngine.Object) null)
        gameObject = this.Tuples.Get(premium, bBLSelectable);
      if ((UnityEngine.Object) gameObject != (UnityEngine.Object) null)
        EventSystem.current.SetSelectedGameObject(gameObject.gameObject);
      // This runs even if the current selection had no partner, so every pair in the direction is
      // passed on.
      foreach (KeyValuePair<GameObject, GameObject> keyValuePair in this.Tuples.GetAll(premium))
        Singleton<WindowManager>.Instance.ReplaceSelectedBeforeInformation(keyValuePair.Key, keyValuePair.Value);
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
