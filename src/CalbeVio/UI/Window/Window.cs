/*
 * Drives one on-screen window through an Animator: Open, Hide, Unhide and Close each run an
 * overridable hook, which forwards to an optional animation helper, and then fire an animator
 * trigger. The first Open builds a fresh Animator and then replays any Hide, Unhide or Close
 * requested before it. Two coroutines poll animator layer 0 until the Open or Closed state is
 * reached, wait that state's length, and then report to WindowManager. A back-key delegate is
 * pushed in Awake and popped in Close.
 */
namespace CalbeVio.UI.Window
{
	using CalbeVio.Infrastructure;
	using CalbeVio.Singleton;
	using CalbeVio.Threading;
	using CalbeVio.UI.Events;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;

	public class Window : MonoBehaviour
	{
		#region Private and protected memebers

		#region With SerializeField attribute

		/// <summary>
		/// Not serialized; stays null until InitIfRequired replaces any existing Animator component
		/// with a new one.
		/// </summary>
		private Animator Animator;

		[SerializeField]
		private RuntimeAnimatorController AnimatorController;

		[SerializeField]
		private bool IsFullScreen;

		[SerializeField]
		private WindowAnimationHelperBase AnimationHelper;

		[SerializeField]
		public Selectable FirstSelectable;

		#endregion

		/// <summary>
		/// These names are hashed once in InitIfRequired, so a subclass must change them before the
		/// first Open for the change to apply.
		/// </summary>
		protected string OpenTrigger = "Open";
		protected string CloseTrigger = "Close";
		protected string HideTrigger = "Hide";
		protected string UnhideTrigger = "Unhide";

		private int OpenTriggerId;
		private int CloseTriggerId;
		private int HideTriggerId;
		private int UnhideTriggerId;

		/// <summary>
		/// These must match state names in AnimatorController for the wait coroutines to finish.
		/// </summary>
		protected string ClosedStateName = "Closed";
		protected string OpenStateName = "Open";

		/// <summary>
		/// Delay fills this list while the window is uninitialised, and Open drains it.
		/// </summary>
		private List<Action> DelayedOperationsUntilOpened = new List<Action>();

		private bool Inited;

		#endregion

		#region Public methods and properties

		public bool FullScreen
		{
			get
			{
				return IsFullScreen;
			}
		}

		#endregion

		#region Custom virtual methods

		protected virtual void CustomInit()
		{
		}

		protected virtual void CustomDestroy()
		{
		}

		protected virtual void CustomOpen()
		{
			if(AnimationHelper != null)
			{
				AnimationHelper.Open();
			}
		}

		protected virtual void CustomClose()
		{
			if(AnimationHelper != null)
			{
				AnimationHelper.Close();
			}
		}

		protected virtual void CustomHide()
		{
			if(AnimationHelper != null)
			{
				AnimationHelper.Hide();
			}
		}

		protected virtual void CustomUnhide()
		{
			if(AnimationHelper != null)
			{
				AnimationHelper.Unhide();
			}
		}

		/// <summary>
		/// Return true to consume the back key; false lets OnBackKey close the current window
		/// through UIManager.
		/// </summary>
		protected virtual bool CustomBackKey()
		{
			return false;
		}

		#endregion

		#region Unity methods

		protected virtual void Awake()
		{
			Singleton<BackKeyHandler>.Instance.PushDelegate(OnBackKey);
		}

		protected void InitIfRequired()
		{
			if(Inited)
			{
				return;
			}

			// Set before the work below, so a call made again from CustomInit returns at once.
			Inited = true;

			OpenTriggerId = Animator.StringToHash(OpenTrigger);
			CloseTriggerId = Animator.StringToHash(CloseTrigger);
			HideTriggerId = Animator.StringToHash(HideTrigger);
			UnhideTriggerId = Animator.StringToHash(UnhideTrigger);

			// Occasionally the animator gets stuck even after opening.
			// Destroying the Animator and directly add a new one helps avoid this issue.
			var animator = gameObject.GetComponent<Animator>();
			if(animator != null)
			{
				Animator = null;
				// DestroyImmediate removes the component within this call, so the AddComponent
				// below does not meet the old one.
				DestroyImmediate(animator);
			}

			Animator = gameObject.AddComponent<Animator>();
			Animator.runtimeAnimatorController = AnimatorController;

			CustomInit();
		}

		private void OnBackKey()
		{
			if(!CustomBackKey())
			{
				Singleton<UIManager>.Instance.CloseCurrentWindow();
			}
		}

		private void OnDestroy()
		{
			CustomDestroy();
		}

		private void OnAwake()
		{
			InitIfRequired();
		}

		#endregion

		#region Window handling methods

		public Window Clone()
		{
			Window window = (Instantiate(gameObject)).GetComponent<Window>();
			Canvas canvas = GetComponentInParent<Canvas>();

			// Passing false keeps the copy's local position, rotation and scale under the nearest
			// Canvas ancestor.
			window.transform.SetParent(canvas.transform, false);

			return window;
		}

		private bool Delay(Action action)
		{
			// Example: a Close called before the first Open is stored here and returns true; Open
			// later runs it right after setting its own trigger.
			if(!Inited)
			{
				DelayedOperationsUntilOpened.Add(action);
				return true;
			}
			return false;
		}

		public void Hide()
		{
			// Latency
			// If not initialised then wait for the initialisation and add the action to the queue
			// then exit
			if(Delay(() =>
			{
				Hide();
			}))
			{
				return;
			}

			InitIfRequired();

			CustomHide();
			Animator.SetTrigger(HideTriggerId);
		}

		public void Unhide()
		{
			// Latency
			// If not initialised then wait for the initialisation and add the action to the queue
			// then exit
			if(Delay(() =>
			{
				Unhide();
			}))
			{
				return;
			}

			InitIfRequired();

			CustomUnhide();
			Animator.SetTrigger(UnhideTriggerId);
		}

		public void Open()
		{
			// Technically 'never" happens but...
			gameObject.SetActive(true);

			// Open is never queued, so it performs the initialisation that later Hide, Unhide and
			// Close calls rely on.
			InitIfRequired();

			CustomOpen();
			Animator.SetTrigger(OpenTriggerId);

			StartCoroutine(WaitUntilFullyShown());
			SelectFirstSelectable();

			// Run the Hide, Unhide and Close calls queued before initialisation.
			List<Action> delayedOperations = DelayedOperationsUntilOpened;
			// The queue is swapped for a new list before running, so the loop works on a list that
			// no later call can change.
			DelayedOperationsUntilOpened = new List<Action>();
			foreach(Action delayedOperation in delayedOperations)
			{
				delayedOperation();
			}
		}

		public void SelectFirstSelectable()
		{
			// If there is a ugui component with a FirstSelectable field
			// assigned, then set UI focus initially to that selectable.
			GameObject go = FirstSelectable == null ? null : FirstSelectable.gameObject;
			// With no FirstSelectable this passes null, which clears the current UI selection.
			WindowManager.SetSelected(go);
		}

		public void Close()
		{
			// Latency
			// If not initialised then wait for the initialisation and add the action to the queue
			// then exit
			if(Delay(() =>
			{
				Close();
			}))
			{
				return;
			}

			InitIfRequired();

			CustomClose();
			Animator.SetTrigger(CloseTriggerId);

			// StartCoroutine cannot run on an inactive GameObject, so an inactive window is
			// destroyed without waiting for the close animation.
			if(gameObject.activeInHierarchy)
			{
				StartCoroutine(DestroyWindowDelayed());
			}
			else
			{
				DestroyWindowNow();
			}

			Singleton<BackKeyHandler>.Instance.PopDelegate(OnBackKey);
		}

		private IEnumerator DestroyWindowDelayed()
		{
			bool closedStateReached = false;
			float timeToWait = 0;

			while(!closedStateReached)
			{
				// The state is checked only while layer 0 is not mid-transition, so a blend into
				// Closed does not count as reached.
				if(!Animator.IsInTransition(0))
				{
					AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
					closedStateReached = stateInfo.IsName(ClosedStateName);
					if(closedStateReached)
					{
						timeToWait = stateInfo.length;
					}
				}
				yield return new WaitForEndOfFrame();
			}

			// Example: a Closed state 0.5 seconds long waits 0.5 seconds more before destroying; a
			// zero length destroys at once.
			if(timeToWait > 0)
			{
				yield return new WaitForSeconds(timeToWait);
			}

			DestroyWindowNow();
		}

		/// <summary>
		/// Deactivates the window, lets WindowManager update its stack display and events, and then
		/// destroys the GameObject.
		/// </summary>
		private void DestroyWindowNow()
		{
			// Hide it
			Animator.gameObject.SetActive(false);

			Singleton<WindowManager>.Instance.WindowFullyClosed(this);
			Destroy(Animator.gameObject);
		}

		private IEnumerator WaitUntilFullyShown()
		{
			bool openedStateReached = false;
			float timeToWait = 0;

			while(!openedStateReached)
			{
				if(!Animator.IsInTransition(0))
				{
					AnimatorStateInfo stateInfo = Animator.GetCurrentAnimatorStateInfo(0);
					openedStateReached = stateInfo.IsName(OpenStateName);
					if(openedStateReached)
					{
						timeToWait = stateInfo.length;
					}
				}
				yield return new WaitForEndOfFrame();
			}

			if(timeToWait > 0)
			{
				yield return new WaitForSeconds(timeToWait);
			}
			// WindowManager is notified before the subclass hook WindowFullyShown runs.
			Singleton<WindowManager>.Instance.WindowFullyShown(this);

			WindowFullyShown();
		}

		protected virtual void WindowFullyShown()
		{
		}

		#endregion
	}
}
