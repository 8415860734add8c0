/*
 * Lets a Carousel take part in joystick navigation. Move events reach the Selectable base first
 * and then the carousel, and submit clicks whichever item is centred. SelectedEffect shows only
 * while this object is selected and a joystick is reported; it is re-evaluated on select,
 * deselect, enable, and when the joystick-connected binding changes. Outside the editor, Start
 * subscribes to that binding and OnDestroy unsubscribes.
 */
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Joystick;
using CalbeVio.UI.Scrolling;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D.UI.Joystick
{
  public class CarouselMovePropagator : Selectable, ISelectableByJoystick, ISubmitHandler, IEventSystemHandler
  {
    [SerializeField]
    protected Carousel Carousel;
    [SerializeField]
    protected GameObject SelectedEffect;

    public void OnSubmit(BaseEventData eventData)
    {
      // Nothing happens when no item is centred or the centred item has no model.
      CarouselItem childInCenter = this.Carousel.ChildInCenter;
      if (childInCenter == null || childInCenter.Model == null)
        return;
      childInCenter.Model.OnClick(childInCenter);
    }

    public override void OnMove(AxisEventData eventData)
    {
      base.OnMove(eventData);
      // The base call runs Selectable's own navigation before the carousel gets the same event.
      this.Carousel.OnMove(eventData);
    }

    protected override void Start()
    {
      base.Start();
      // In the editor the joystick-connected handler is never attached, so the effect follows only
      // select, deselect and enable.
      if (Application.isEditor)
        return;
      Singleton<DataBindingManager>.Instance.GetBoolBinding(UIInterface.GetBindingNameJoystickConnected()).OnDataChangedAdvanced += new System.Action<bool>(this.OnJoysticksConnectedChanged);
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();
      DataBindingManager instance = Singleton<DataBindingManager>.Instance;
      // The manager may already be gone during teardown; the handler is then left as it is.
      if (instance == null)
        return;
      instance.GetBoolBinding(UIInterface.GetBindingNameJoystickConnected()).OnDataChangedAdvanced -= new System.Action<bool>(this.OnJoysticksConnectedChanged);
    }

    public override void OnSelect(BaseEventData eventData)
    {
      base.OnSelect(eventData);
      this.DoSelect();
    }

    public override void OnDeselect(BaseEventData eventData)
    {
      base.OnDeselect(eventData);
      this.DoDeselect();
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      // Skipped in edit mode, where no event system selection applies.
      if (!Application.isPlaying)
        return;
      if (EventSystem.current.currentSelectedGameObject == this.gameObject)
        this.DoSelect();
      else
        this.DoDeselect();
    }

    private void DoSelect()
    {
      if (this.SelectedEffect == null)
        return;
      // When selected but no joystick is reported, the effect is switched off explicitly, not left
      // as it was.
      if (Singleton<UIManager>.Instance.JoystickSettings.GetJoystick().HasJoysticks)
        this.SelectedEffect.SetActive(true);
      else
        this.SelectedEffect.SetActive(false);
    }

    private void DoDeselect()
    {
      if (this.SelectedEffect == null)
        return;
      this.SelectedEffect.SetActive(false);
    }

    private void OnJoysticksConnectedChanged(bool connected)
    {
      // A disconnect, or a connect while another object is selected, hides the effect.
      if (connected && EventSystem.current.currentSelectedGameObject == this.gameObject)
        this.DoSelect();
      else
        this.DoDeselect();
    }
  }
}
