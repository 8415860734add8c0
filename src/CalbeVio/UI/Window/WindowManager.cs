namespace CalbeVio.UI.Window
{
	using CalbeVio.Singleton;
	using CalbeVio.Threading;
	using CalbeVio.UI.Events;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.EventSystems;

	/// <summary>
	/// This class will manage the number of windows that are currently open,
	/// also checks the modal background if its shown or not. This class is
	/// being accessed by the Window class, or the UIManager class.
	///
	/// WindowManager is reponsible for the open/close action/logic. Anything that
	/// opens/closes windows, should use the methods provided in this class, 
	/// and avoid interact directly on on the ui managers.
	/// </summary>
	public class WindowManager : Singleton<WindowManager>
	{
		#region Constants
		public const string ActionWindowCoversWholeScreen							= "WindowManager.CoversScreenStart";
		public const string ActionWindowCoversWholeScreenNonFirst					= "WindowManager.CoversScreenStart.NonFirst";
		public const string ActionWindowNotCoversWholeScreen						= "WindowManager.CoversScreenEnd";
		public const string ActionWindowNotCoversWholeScreenNonFirst				= "WindowManager.CoversScreenEnd.NonFirst";
		public const string ActionWindowCoversWholeScreenBefore						= "WindowManager.CoversScreenStartBefore";
		public const string ActionWindowNotCoversWholeScreenAfter					= "WindowManager.CoversScreenEndAfter";
		public const string ActionWindowFirstWindowOpened							= "WindowManager.FirstWindowOpened";
		public const string ActionWindowLastWindowClosed							= "WindowManager.LastWindowClosed";
		#endregion

		#region Private members
		/// <summary>
		/// Set by the first full-screen window to finish opening, and cleared when it fully closes.
		/// Later full-screen windows get the NonFirst events instead.
		/// </summary>
		private Window FirstFullScreenWindow;
		/// <summary>
		/// The top entry is the visible window. Each entry keeps the selection from before that
		/// window opened.
		/// </summary>
		private Stack<OpenWindowInformation> OpenInformation = new Stack<OpenWindowInformation>();
		/// <summary>
		/// Whether the last-window-closed event was sent since the stack last became empty, so
		/// windows closed together send it once.
		/// </summary>
		private bool LastWindowClosedSent = true;

		#endregion

		#region Public members
		public bool HasModalOverlay()
		{
			var modalBackgroundGameObject = Singleton<UIManager>.Instance.ModalBackgroundGameObject;

			// Checks activeSelf, so an inactive parent still counts as shown.
			return modalBackgroundGameObject != null && modalBackgroundGameObject.activeSelf;
		}

		public bool SelectFirstSelectableIfWindowOpen()
		{
			if(OpenInformation.Count <= 0)
			{
				return false;
			}

			OpenInformation.Peek().Window.SelectFirstSelectable();
			return true;
		}

		/// <summary>
		/// Shows the modal background.
		/// </summary>
		private void EnableModalOverlay()
		{
			var modalBackgroundGameObject = Singleton<UIManager>.Instance.ModalBackgroundGameObject;

			if(modalBackgroundGameObject != null)
			{
				modalBackgroundGameObject.SetActive(true);
				// Drawn above existing windows. The new window is set last after this, so it sits
				// above the overlay.
				modalBackgroundGameObject.transform.SetAsLastSibling();
			}
		}

		/// <summary>
		/// Hides the modal background.
		/// </summary>
		private void DisableModalOverlay()
		{
			var modalBackgroundGameObject = Singleton<UIManager>.Instance.ModalBackgroundGameObject;

			if(modalBackgroundGameObject != null)
			{
				modalBackgroundGameObject.SetActive(false);
				modalBackgroundGameObject.transform.SetAsFirstSibling();
			}
		}

		public void WindowFullyShown(Window window)
		{
			if(FirstFullScreenWindow == null && window.FullScreen)
			{
				FirstFullScreenWindow = window;
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowCoversWholeScreen);
			}
			else if(window.FullScreen)
			{
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowCoversWholeScreenNonFirst, window);
			}
		}

		public void WindowFullyClosed(Window window)
		{
			// Count is zero only when the closing window was the last one, because
			// CloseCurrentWindow pops before calling Close.
			if(OpenInformation.Count == 0)
			{
				DisableModalOverlay();
				if(!LastWindowClosedSent)
				{
					LastWindowClosedSent = true;
					Singleton<EventManager>.Instance.InvokeListeners(ActionWindowLastWindowClosed);
				}
			}
			else
			{
				// With W1, overlay, W2 in that order, closing W2 leaves W1 behind the overlay. It
				// is moved back in front here.
				OpenInformation.Peek().Window.transform.SetAsLastSibling();
			}

			if(FirstFullScreenWindow == window)
			{
				FirstFullScreenWindow = null;
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowNotCoversWholeScreenAfter);
			}
		}

		/// <summary>
		/// Create an instance of the specified window, add it to the stack
		/// and show it.
		/// </summary>
		public Window OpenWindowCopy(Window window)
		{
			// Must run before the new window is set last, or the overlay would cover it.
			EnableModalOverlay();

			// Create a copy before we do anything else to ensure we can use zero wait time without
			// any issues (e.g. collecting original stuff such as UI.EventSystems.EventSystem.current.currentSelectedGameObject
			// which would have been modified if we had called a coroutine to open the window.
			// Issue was discovered when trying the "open window on back key" tool.
			Window newWindow = window.Clone();

			// Collect information before doing anything
			GameObject currentSelectedGameObject = EventSystem.current.currentSelectedGameObject;

			// Hide the current currently visible Window, and add this new one as
			// a newly opened window.
			newWindow.transform.SetAsLastSibling();
			HideCurrentWindow();
			// Pushed before Open runs. Until then the copy is uninitialised, so Hide or Close on
			// it are queued by Delay.
			OpenInformation.Push(new OpenWindowInformation(newWindow, currentSelectedGameObject));
			Singleton<ThreadingHandler>.Instance.QueueOnMainThread(() => { newWindow.Open(); }, 0.1f);

			// A count of one means the stack was empty before this push.
			if(OpenInformation.Count == 1)
			{
				LastWindowClosedSent = false;
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowFirstWindowOpened);
			}

			// Only the Before event is sent here. The start event waits for WindowFullyShown.
			if(FirstFullScreenWindow == null && window.FullScreen)
			{
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowCoversWholeScreenBefore);
			}

			return newWindow;
		}

		private void HideCurrentWindow()
		{
			// If there are no open windows then there are no further operations needed
			if(OpenInformation.Count == 0)
			{
				return;
			}

			OpenWindowInformation current = OpenInformation.Peek();

			// Hide the window
			current.Window.Hide();
		}

		private void UnhideLastWindow()
		{
			// If there are no open windows then there are no further operations needed
			if(OpenInformation.Count == 0)
			{
				return;
			}

			OpenWindowInformation current = OpenInformation.Peek();

			// Unhide the window
			current.Window.Unhide();
		}

		/// <summary>
		/// Close the current opened window, and show the window that is behind.
		/// </summary>
		public void CloseCurrentWindow()
		{
			// If there are no open windows then there are no further operations needed
			if(OpenInformation.Count == 0)
			{
				return;
			}

			// retrieve the current opened window and unstack it
			OpenWindowInformation windowInfoToClose = OpenInformation.Pop();

			// This will ensure that in case the window has been destroyed before
			// was fully shown, its event and modal overlay will still
			// be handled. If not, this won't be executed at all, no need for
			// any further checks
			if(windowInfoToClose.Window.FullScreen && FirstFullScreenWindow == null)
			{
				WindowFullyShown(windowInfoToClose.Window);
			}

			// After the call above, a qualifying window is FirstFullScreenWindow, so start and end
			// events stay paired.
			if(windowInfoToClose.Window == FirstFullScreenWindow)
			{
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowNotCoversWholeScreen);
			}
			else if(windowInfoToClose.Window.FullScreen)
			{
				Singleton<EventManager>.Instance.InvokeListeners(ActionWindowNotCoversWholeScreenNonFirst, windowInfoToClose.Window);
			}

			// Focus is restored and the window behind is unhidden only after Close has started.
			windowInfoToClose.Window.Close();

			// Assign last information level from this closing window
			SetSelected(windowInfoToClose.SelectedBefore);

			// Unhide the window behind
			UnhideLastWindow();
		}

		/// <summary>
		/// close all currently opened window at once.
		/// </summary>
		public void CloseAllWindows()
		{
			// Pops from top to bottom, so toSelect ends as the selection from before the first
			// window opened. No NonFirst end events are sent and nothing is unhidden.
			GameObject toSelect = null;

			while(OpenInformation.Count > 0)
			{
				OpenWindowInformation info = OpenInformation.Pop();
				if(info.Window == FirstFullScreenWindow)
				{
					Singleton<EventManager>.Instance.InvokeListeners(ActionWindowNotCoversWholeScreen);
				}

				info.Window.Close();

				toSelect = info.SelectedBefore;
			}

			SetSelected(toSelect);
			DisableModalOverlay();
		}

		public void ReplaceSelectedBeforeInformation(GameObject before, GameObject after)
		{
			// A null key would match every entry with no remembered selection.
			if(before == null)
			{
				return;
			}

			foreach(var item in OpenInformation)
			{
				if(item.SelectedBefore == before)
				{
					item.SelectedBefore = after;
				}
			}
		}

		/// <summary>
		/// Without a joystick, focus always ends as null.
		/// </summary>
		public static void SetSelected(GameObject go)
		{
			EventSystem.current.SetSelectedGameObject(go);
			if(!Singleton<UIManager>.Instance.JoystickSettings.GetJoystick().HasJoysticks)
			{
				EventSystem.current.SetSelectedGameObject(null);
			}
		}

		#endregion
	}
}
