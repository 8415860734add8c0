/*
 * Routes named events from senders to listeners through one dictionary of UnityEvents, each
 * carrying no argument, a string or an object. The first AddListener for a name creates the event
 * with the type matching that listener, and that type then stays fixed. Any later add, remove or
 * invoke under the same name with another signature fails the cast, is logged through
 * Debug.LogException, and does nothing else. RemoveListener and InvokeListeners never create
 * events, so both do nothing for an unknown name.
 */
namespace CalbeVio.UI.Events
{
	using CalbeVio.Logging;
	using CalbeVio.Singleton;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.Events;

	/// <summary>
	/// Concrete subclasses give the string and object events a runtime type of their own, which the
	/// casts below test for.
	/// </summary>
	public class UnityStringEvent : UnityEvent<string>
	{
	}

	[Serializable]
	public class UnityObjectEvent : UnityEvent<object>
	{
	}

	public class EventManager : Singleton<EventManager>
	{
		/// <summary>
		/// Maps each name to its event. The stored runtime type (UnityEvent, UnityStringEvent or
		/// UnityObjectEvent) records which signature the name was created with.
		/// </summary>
		private Dictionary<string, UnityEventBase> Events = new Dictionary<string, UnityEventBase>();

		public void AddListener(string eventName, UnityAction<string> eventAction)
		{
			UnityEventBase unityEventBase = null;

			// Creates the event on first use. If the name already exists with another signature,
			// the existing event is kept and the cast below fails.
			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				unityEventBase = new UnityStringEvent();

				this.Events.Add(eventName, unityEventBase);
			}

			UnityStringEvent unityStringEvent = null;

			try
			{
				// Casting to the wrong event type throws InvalidCastException. The explanatory
				// message is logged only when Logging.IsDebugging is set, but the exception itself
				// is always logged.
				unityStringEvent = (UnityStringEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "AddListener. Cannot add listener as the event is not defined having a string parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityStringEvent != null)
			{
				unityStringEvent.AddListener(eventAction);
			}
		}

		public void AddListener(string eventName, UnityAction<object> eventAction)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				unityEventBase = new UnityObjectEvent();

				this.Events.Add(eventName, unityEventBase);
			}

			UnityObjectEvent unityObjectEvent = null;

			try
			{
				unityObjectEvent = (UnityObjectEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "AddListener. Cannot add listener as the event is not defined having an object parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityObjectEvent != null)
			{
				unityObjectEvent.AddListener(eventAction);
			}
		}

		public void AddListener(string eventName, UnityAction eventAction)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				unityEventBase = new UnityEvent();

				this.Events.Add(eventName, unityEventBase);
			}

			UnityEvent unityEvent = null;

			try
			{
				unityEvent = (UnityEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "AddListener. Cannot add listener as the event is not defined having no parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityEvent != null)
			{
				unityEvent.AddListener(eventAction);
			}
		}

		public void RemoveListener(string eventName, UnityAction<string> eventAction)
		{
			UnityEventBase unityEventBase = null;

			// Unknown names return silently. A name created with another signature logs the cast
			// failure and removes nothing.
			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityStringEvent unityStringEvent = null;

			try
			{
				unityStringEvent = (UnityStringEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "RemoveListener. Cannot remove listener as the event is not defined having a string parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityStringEvent != null)
			{
				unityStringEvent.RemoveListener(eventAction);
			}
		}

		public void RemoveListener(string eventName, UnityAction<object> eventAction)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityObjectEvent unityObjectEvent = null;

			try
			{
				unityObjectEvent = (UnityObjectEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "RemoveListener. Cannot remove listener as the event is not defined having an object parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityObjectEvent != null)
			{
				unityObjectEvent.RemoveListener(eventAction);
			}
		}

		public void RemoveListener(string eventName, UnityAction eventAction)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityEvent unityEvent = null;

			try
			{
				unityEvent = (UnityEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "RemoveListener. Cannot remove listener as the event is not defined having no parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityEvent != null)
			{
				unityEvent.RemoveListener(eventAction);
			}
		}

		/// <summary>
		/// Only events created by the parameterless AddListener can be invoked here.
		/// </summary>
		public void InvokeListeners(string eventName)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityEvent unityEvent = null;

			try
			{
				unityEvent = (UnityEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "Invoke. Cannot invoke listener as the event is not defined having no parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityEvent != null)
			{
				unityEvent.Invoke();
			}
		}

		/// <summary>
		/// Overload resolution picks this version for any argument typed as string. So a string
		/// sent to an event created for object listeners fails the cast. For example,
		/// AddListener("x", (object o) =&gt; ...) followed by InvokeListeners("x", "hi") logs the
		/// failure and calls nobody; casting the argument to object reaches the object overload.
		/// </summary>
		public void InvokeListeners(string eventName, string parameter)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityStringEvent unityStringEvent = null;

			try
			{
				unityStringEvent = (UnityStringEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "Invoke. Cannot invoke listener as the event is not defined having a string parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityStringEvent != null)
			{
				unityStringEvent.Invoke(parameter);
			}
		}

		/// <summary>
		/// Reached only when the argument's static type is not string. A bare null goes to the
		/// string overload instead, because string is the more specific parameter type.
		/// </summary>
		public void InvokeListeners(string eventName, object parameter)
		{
			UnityEventBase unityEventBase = null;

			if (this.Events.TryGetValue(eventName, out unityEventBase) == false)
			{
				return;
			}

			UnityObjectEvent unityObjectEvent = null;

			try
			{
				unityObjectEvent = (UnityObjectEvent)unityEventBase;
			}
			catch (Exception e)
			{
				if (Logging.IsDebugging)
				{
					Logging.Log(this, "Invoke. Cannot invoke listener as the event is not defined having am object parameter");
				}

				Debug.LogException(e);

				return;
			}

			if (unityObjectEvent != null)
			{
				unityObjectEvent.Invoke(parameter);
			}
		}
	}
}
