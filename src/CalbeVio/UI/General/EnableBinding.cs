/*
 * Shows or hides its GameObject from a boolean in DataBindingManager, read under DataBindingKey
 * and optionally inverted. It subscribes to that key in Start and recomputes on every change and
 * on each OnEnable. It unsubscribes in OnDestroy, and UpdateBinding moves the subscription to
 * another key.
 */
using CalbeVio.Singleton;
using CalbeVio.UI.DataBinding;
using UnityEngine;

namespace CalbeVio.UI.General
{
	public class EnableBinding : MonoBehaviour
	{
		[SerializeField]
		protected PlatformRestriction PlatformRestriction;

		[SerializeField]
		protected string DataBindingKey;

		[SerializeField]
		protected bool Inverse;

		protected bool EnabledBase = true;

		public virtual void UpdateBinding(string newBindingKey)
		{
			// The old key has to be disconnected before DataBindingKey is overwritten, since that
			// field is the only record of it.
			this.DisconnectChangeListener(this.DataBindingKey);
			this.ConnectChangeListener(newBindingKey);

			this.DataBindingKey = newBindingKey;

			this.DataBindingChanged();
		}

		protected virtual void Start()
		{
			this.ConnectChangeListener(DataBindingKey);

			this.DataBindingChanged();
		}

		protected virtual void OnEnable()
		{
			this.DataBindingChanged();
		}

		protected virtual void Destroy()
		{
			this.DisconnectChangeListener(DataBindingKey);
		}

		private void OnDestroy()
		{
			this.Destroy();
		}

		protected virtual void SetEnabled(bool enabled)
		{
			gameObject.SetActive(enabled);
		}

		/// <summary>
		/// Only a stored bool true counts as true; null, an empty key or any non-bool value counts
		/// as false. Inverse then flips the result, and a false EnabledBase forces it off. For
		/// example, true with Inverse off and EnabledBase on shows the object, and null with
		/// Inverse on also shows it. On a platform that PlatformRestriction rejects, nothing is set
		/// and the object keeps its current state.
		/// </summary>
		protected void DataBindingChanged()
		{
			object initialize = null;

			if (string.IsNullOrEmpty(DataBindingKey) == false)
			{
				initialize = DataBindingManager.Instance.GetDataValue(DataBindingKey);
			}
			bool? flag = initialize as bool?;
			bool hasValue = flag.HasValue;

			if (!hasValue || !(hasValue = flag.GetValueOrDefault()))
			{
				flag = false;
			}

			if (this.Inverse)
			{
				flag = !flag;
			}

			flag &= EnabledBase;
			hasValue = flag.GetValueOrDefault();

			if (!this.PlatformRestriction.IsCorrectPlatform())
			{
				return;
			}

			this.SetEnabled(hasValue);
		}

		private void ConnectChangeListener(string dataBindingKey)
		{
			if (string.IsNullOrEmpty(dataBindingKey) == false)
			{
				DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, this.DataBindingChanged);
				DataBindingManager.Instance.AddOnDataChanged(dataBindingKey, this.DataBindingChanged);
			}
		}

		private void DisconnectChangeListener(string dataBindingKey)
		{
			if (string.IsNullOrEmpty(dataBindingKey) == false &&
				Singleton<DataBindingManager>.IsQuitting == false)
			{
				DataBindingManager.Instance.RemoveOnDataChanged(dataBindingKey, this.DataBindingChanged);
			}
		}
	}
}
