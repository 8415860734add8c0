/*
 * Turns the colour-tint transition of this object's Selectable on while a joystick is connected
 * and off otherwise. When joysticks disconnect it also clears the event-system selection if this
 * object holds it. Start subscribes to the joystick-connected bool binding and, if the UI manager
 * already reports joysticks, applies the connected state at once. OnDestroy removes that
 * subscription, and subclasses can override these hooks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CalbeVio.UI.DataBinding;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Joystick;

namespace CalbeVio.MyLake3D.UI.Joystick
{
	public class SelectableJoystickEffectEnabler : MonoBehaviour, ISelectableByJoystick
	{
		Selectable _Selectable;
		/// <summary>
		/// This flag makes the GetComponent lookup run only once, even when it finds no Selectable.
		/// </summary>
		bool _SelectableSetup = false;

		protected Selectable Selectable
		{
			get
			{
				if (_SelectableSetup == false)
				{
					_SelectableSetup = true;
					_Selectable = GetComponent<Selectable>();
				}
				return _Selectable;
			}
		}

		protected virtual void Start()
		{
			SetupJoysticks();
		}

		protected virtual void OnDestroy()
		{
			UnsetupJoysticks();
		}

		protected virtual void SetupJoysticks()
		{
			DataBindingManager dataBindingManager = Singleton<DataBindingManager>.Instance;
			UIManager uiManager = Singleton<UIManager>.Instance;

			if (dataBindingManager != null)
			{
				dataBindingManager.GetBoolBinding(UIInterface.GetBindingNameJoystickConnected()).OnDataChangedAdvanced += OnJoysticksConnectedChanged;
			}

			// Only the connected case is applied here; with no joysticks the inspector's
			// transition stays until the binding changes.
			if (uiManager != null && uiManager.JoystickSettings.GetJoystick().HasJoysticks)
			{
				OnJoysticksConnectedChanged(true);
			}
		}

		protected virtual void UnsetupJoysticks()
		{
			DataBindingManager dataBindingManager = Singleton<DataBindingManager>.Instance;

			if (dataBindingManager != null)
			{
				dataBindingManager.GetBoolBinding(UIInterface.GetBindingNameJoystickConnected()).OnDataChangedAdvanced -= OnJoysticksConnectedChanged;
			}
		}

		protected virtual void OnJoysticksConnectedChanged(bool connected)
		{
			// Objects without a Selectable ignore the binding entirely.
			if (Selectable == null)
			{
				return;
			}

			if (connected == false)
			{
				// This drops the selection so the object does not stay selected after joysticks
				// disconnect.
				if (EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}

				Selectable.transition = Selectable.Transition.None;
			}
			else
			{
				Selectable.transition = Selectable.Transition.ColorTint;
			}
		}
	}
}
