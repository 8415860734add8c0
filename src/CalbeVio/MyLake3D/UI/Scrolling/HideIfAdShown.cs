/*
 * Drives an Animator bool named "Shown" from a data-binding value. The object is shown when the
 * bound value is false, missing or not a bool, and hidden when it is true. Start subscribes
 * UpdateEnabled to the key's change notifications, OnEnable and each change re-evaluate it, and
 * OnDestroy unsubscribes. UpdateBinding moves the subscription to a new key and re-evaluates at
 * once.
 */
using UnityEngine;
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;

namespace CalbeVio.MyLake3D.UI.Scrolling
{
	public class HideIfAdShown : MonoBehaviour
	{
		public string DataBindingKey;

		protected Animator Animator;
		protected int AnimationShownId;
		protected string AnimationShown = "Shown";

		public void UpdateBinding(string newBindingKey)
		{
			// The old key must be unsubscribed before DataBindingKey is overwritten, or its
			// listener would stay registered.
			DisconnectChangeListener(DataBindingKey);
			ConnectChangeListener(newBindingKey);
			DataBindingKey = newBindingKey;

			UpdateEnabled();
		}

		void Awake()
		{
			AnimationShownId = Animator.StringToHash(AnimationShown);
			Animator = gameObject.GetComponent<Animator>();
		}

		void OnEnable()
		{
			UpdateEnabled();
		}

		void Start()
		{
			ConnectChangeListener(DataBindingKey);

			UpdateEnabled();
		}

		void Destroy()
		{
			DisconnectChangeListener(DataBindingKey);
		}

		void OnDestroy()
		{
			Destroy();
		}

		void SetEnabled(bool enabled)
		{
			// Animator calls are skipped while inactive in the hierarchy, and OnEnable
			// re-evaluates once the object is active again.
			if ((Animator != null) && (Animator.gameObject.activeInHierarchy))
			{
				if (enabled)
				{
					Animator.SetBool(AnimationShown, true);
				}
				else
				{
					Animator.SetBool(AnimationShown, false);
				}
			}
		}

		void UpdateEnabled()
		{
			object value = null;
			if (string.IsNullOrEmpty(DataBindingKey) == false)
			{ value = Singleton<DataBindingManager>.Instance.GetDataValue(DataBindingKey); }

			// A stored true sets Shown to false, while null or a non-bool value falls back to
			// false and sets Shown to true.
			bool enabled = value as bool? ?? false;
			SetEnabled(!enabled);
		}

		void ConnectChangeListener(string dataBindingKey)
		{
			if (string.IsNullOrEmpty(dataBindingKey) == false)
			{ Singleton<DataBindingManager>.Instance.AddOnDataChanged(dataBindingKey, UpdateEnabled); }
		}

		void DisconnectChangeListener(string dataBindingKey)
		{
			// This is skipped while the manager singleton is quitting.
			if ((string.IsNullOrEmpty(dataBindingKey) == false) && (Singleton<DataBindingManager>.IsQuitting == false))
			{ Singleton<DataBindingManager>.Instance.RemoveOnDataChanged(dataBindingKey, UpdateEnabled); }
		}
	}
}
