/*
 * Moves joystick focus onto this object's Selectable when a named boolean option binding turns
 * true. On Start it looks up the binding for RequiredBubbleButton2Type, subscribes, and applies
 * the current value at once, so an option that is already selected takes focus straight away.
 * OnDestroy runs the overridable Destroy, which unsubscribes from the same binding.
 */
using System;
using CalbeVio.Singleton;
using CalbeVio.Threading;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick.Binding
{
  [RequireComponent(typeof (Selectable))]
  public class SelectBasedOnBubbleButtonBinding : MonoBehaviour
  {
    [SerializeField]
    protected string RequiredBubbleButton2Type;
    private Selectable _Selectable;
    private bool _SelectableSetup;

    /// <summary>
    /// Fetched on first use and cached, including a null result, so GetComponent runs at most once
    /// per instance.
    /// </summary>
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

    protected virtual void Start()
    {
      this.ConnectChangeListener(this.RequiredBubbleButton2Type);
    }

    protected virtual void Destroy()
    {
      this.DisconnectChangeListener(this.RequiredBubbleButton2Type);
    }

    private void OnDestroy()
    {
      this.Destroy();
    }

    /// <summary>
    /// The selection is handed to ThreadingHandler's QueueOnMainThread rather than done inline;
    /// only true selects, and false leaves the current selection alone.
    /// </summary>
    protected void RequiredSelectedChanged(bool value)
    {
      Singleton<ThreadingHandler>.Instance.QueueOnMainThread((Action) (() =>
      {
        if (value)
          EventSystem.current.SetSelectedGameObject(this.Selectable.gameObject);
      }));
    }

    private void ConnectChangeListener(string dataBindingKey)
    {
      IDataBinding<bool> bindingOptionSelected = UIInterface.GetBindingOptionSelected(dataBindingKey);
      if (bindingOptionSelected == null)
        return;
      // If no binding exists for the key, nothing is subscribed and no initial selection happens.
      bindingOptionSelected.OnDataChangedAdvanced += new Action<bool>(this.RequiredSelectedChanged);
      this.RequiredSelectedChanged((bool) bindingOptionSelected.DataValue);
    }

    private void DisconnectChangeListener(string dataBindingKey)
    {
      IDataBinding<bool> bindingOptionSelected = UIInterface.GetBindingOptionSelected(dataBindingKey);
      if (bindingOptionSelected == null)
        return;
      // A new delegate for the same method and target compares equal, so this removes the handler
      // added on Start.
      bindingOptionSelected.OnDataChangedAdvanced -= new Action<bool>(this.RequiredSelectedChanged);
    }
  }
}
