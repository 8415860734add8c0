/*
 * Keeps a name-keyed registry of data bindings and gives two ways to reach them. Typed calls (Get,
 * Set, AddOrGet) cast the stored object to IDataBindingV2<T> after checking its generic argument.
 * Untyped calls (GetValue, SetValue, AddListener, RemoveListener) reach the same objects through
 * reflection, by member name. Within this class, bindings enter the registry only through
 * AddOrGet, which creates a DataBindingV2 or an ObservingDataBindingV2 on first use and reuses it
 * afterwards. Compound bindings add one step: the binding's value is read, then a public field or
 * property of that value is read or written.
 */
namespace CalbeVio.UI.DataBindingV2
{
	using CalbeVio.Singleton;
	using System;

	// Allow strongly typed getting and setting of databinding values.  We are using System.Reflection under the covers for the untyped access.

	public class DataBindingManagerV2 : Singleton<DataBindingManagerV2>
	{
		/// <summary>
		/// These are member names looked up by reflection on the stored bindings. DataBindingV2 and
		/// ObservingDataBindingV2 both declare public members with these names. Renaming either
		/// side turns the untyped calls into reported failures rather than compile errors.
		/// </summary>
		private const string PropertyDataValueName = "DataValue";
		private const string AddListenerMethodName = "AddOnDataChangedUsingReflection";
		private const string RemoveListenerMethodName = "RemoveOnDataChangedUsingReflection";
		private const string InvokeChangeMethodName = "InvokeDataChanged";
		private const string IsWritablePropertyName = "IsWritable";

		/// <summary>
		/// Maps a binding name to its binding object. It is held as object so one registry can mix
		/// bindings of different T; typed access recovers T through BindsToThisType.
		/// </summary>
		protected System.Collections.Generic.Dictionary<string, object> Mapping = new System.Collections.Generic.Dictionary<string, object>();

		/// <summary>
		/// True when the binding's runtime type is generic and its first type argument is exactly
		/// T. A DataBindingV2&lt;int&gt; matches T = int but not T = long or T = object. A
		/// non-generic object or a null binding never matches.
		/// </summary>
		private bool BindsToThisType<T>(object otherBinding)
		{
			try
			{
				Type type = otherBinding.GetType();

				if (!type.IsGenericType)
				{
					return false;
				}

				Type generic = type.GetGenericArguments()[0];

				Type genericType = typeof(T);

				return genericType.Equals(generic);
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads the public DataValue property by name. A missing property or a throwing getter
		/// yields null, which callers cannot tell apart from a stored null.
		/// </summary>
		private object GetDataValue(object binding)
		{
			try
			{
				System.Reflection.PropertyInfo p = binding.GetType().GetProperty(PropertyDataValueName);

				object value = p.GetValue(binding, null);

				return value;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Writes DataValue by name and reports false on any exception. A DataBindingV2 that is not
		/// writable throws from its setter. ObservingDataBindingV2's setter is protected, so
		/// reflection finds no public setter and throws. A value of the wrong type also throws. All
		/// three come back false.
		/// </summary>
		private bool SetDataValue(object binding, object value)
		{
			try
			{
				System.Reflection.PropertyInfo p = binding.GetType().GetProperty(PropertyDataValueName);

				p.SetValue(binding, value, null);

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Calls the binding's AddOnDataChangedUsingReflection. In both binding classes this
		/// subscribes only to the parameterless OnDataChanged, never to OnDataChangedAdvanced.
		/// </summary>
		private bool AddListener(object binding, Action listener)
		{
			try
			{
				System.Reflection.MethodInfo m = binding.GetType().GetMethod(AddListenerMethodName);

				m.Invoke(binding, new object[] { listener });

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private bool RemoveListener(object binding, Action listener)
		{
			try
			{
				System.Reflection.MethodInfo m = binding.GetType().GetMethod(RemoveListenerMethodName);

				m.Invoke(binding, new object[] { listener });

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Reads a public member of a binding's value, using GetField or GetProperty according to
		/// innerType. An unknown member name, a null object or any other innerType value gives
		/// null.
		/// </summary>
		private object GetFieldOrProperty(object anObject, string fieldName, CompoundDataBindingInnerTypes innerType)
		{
			try
			{
				object innerValue = null;

				if (innerType == CompoundDataBindingInnerTypes.Field)
				{
					System.Reflection.FieldInfo field = anObject.GetType().GetField(fieldName);

					innerValue = field.GetValue(anObject);
				}
				else if (innerType == CompoundDataBindingInnerTypes.Property)
				{
					System.Reflection.PropertyInfo prop = anObject.GetType().GetProperty(fieldName);

					innerValue = prop.GetValue(anObject, null);
				}

				return innerValue;
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Raises the binding's events through reflection. Any failure is ignored, because the
		/// caller has already completed its write.
		/// </summary>
		private void InvokeChanged(object bindingObject)
		{
			try
			{
				System.Reflection.MethodInfo m = bindingObject.GetType().GetMethod(InvokeChangeMethodName);

				m.Invoke(bindingObject, null);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Only a bool true from the binding's IsWritable property allows the write. A missing
		/// property or a non-bool value counts as not writable, and ObservingDataBindingV2 always
		/// answers false.
		/// </summary>
		private bool ShouldAllowSetFieldOrProperty(object bindingObject)
		{
			try
			{
				System.Reflection.PropertyInfo prop = bindingObject.GetType().GetProperty(IsWritablePropertyName);

				object propertyValue = prop.GetValue(bindingObject, null);

				if (propertyValue != null && propertyValue is bool)
				{
					return (bool)propertyValue;
				}

				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Writes only when the value differs: old null and new non-null, or old non-null and not
		/// Equals(new). With old 3 and new 3, hasChanged stays false but the method still returns
		/// true; two nulls count as unchanged. It returns false only when reflection throws, for
		/// example on an unknown member name.
		/// </summary>
		private bool SetFieldOrProperty(object anObject, string fieldName, CompoundDataBindingInnerTypes innerType, object value, out bool hasChanged)
		{
			hasChanged = false;

			try
			{
				if (innerType == CompoundDataBindingInnerTypes.Field)
				{
					System.Reflection.FieldInfo field = anObject.GetType().GetField(fieldName);

					object oldValue = field.GetValue(anObject);

					if ((oldValue == null && value != null) || (oldValue != null && oldValue.Equals(value) == false))
					{
						field.SetValue(anObject, value);
						hasChanged = true;
					}
				}
				else if (innerType == CompoundDataBindingInnerTypes.Property)
				{
					System.Reflection.PropertyInfo prop = anObject.GetType().GetProperty(fieldName);

					object oldValue = prop.GetValue(anObject, null);

					if ((oldValue == null && value != null) || (oldValue != null && oldValue.Equals(value) == false))
					{
						prop.SetValue(anObject, value, null);
						hasChanged = true;
					}
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Subscribes each non-null listener. When invokeListenersNow is set, it also calls each
		/// one once at once; the advanced listener receives the current DataValue.
		/// </summary>
		private void AddListeners<T>(IDataBindingV2<T> binding, Action listener = null, Action<T> listenerAdvanced = null, bool invokeListenersNow = true)
		{
			if (listener != null)
			{
				binding.OnDataChanged += listener;

				if (invokeListenersNow)
				{
					listener.Invoke();
				}
			}

			if (listenerAdvanced != null)
			{
				binding.OnDataChangedAdvanced += listenerAdvanced;

				if (invokeListenersNow)
				{
					listenerAdvanced.Invoke(binding.DataValue);
				}
			}
		}

		/// <summary>
		/// Once the name is registered, the result is always BindingExists. Value is whatever
		/// GetDataValue returned, including null.
		/// </summary>
		public GetValueResult GetValue(string bindingName)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return new GetValueResult() { Result = BindingResults.NoBindingName };
			}

			if (Mapping.ContainsKey(bindingName) == false)
			{
				return new GetValueResult() { Result = BindingResults.BindingNotFound };
			}

			object binding = Mapping[bindingName];

			object dataValue = GetDataValue(binding);

			return new GetValueResult() { Result = BindingResults.BindingExists, Value = dataValue };
		}

		/// <summary>
		/// Non-compound bindings are read straight through. For compound ones the outer value is
		/// read first and, if non-null, replaced by its named inner member. A null outer value
		/// returns success with a null Value.
		/// </summary>
		public GetValueResult GetValue(CompoundDataBinding binding)
		{
			if (binding.IsCompound() == false)
			{
				return GetValue(binding.Key);
			}

			GetValueResult result = GetValue(binding.Key);

			if (!result.IsSuccess())
			{
				return result;
			}

			if (result.Value != null)
			{
				result.Value = this.GetFieldOrProperty(result.Value, binding.FieldOrProperty, binding.CompoundDataBindingInnerType);
			}

			return result;
		}

		/// <summary>
		/// The write goes through reflection, so nothing here checks the value against the
		/// binding's T. Any setter failure is reported as WritingNotPermitted. Assigning an
		/// Equals-equal value to a DataBindingV2 succeeds but raises no listeners.
		/// </summary>
		public SetValueResult SetValue(string bindingName, object valueToSet)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return new SetValueResult() { Result = BindingResults.NoBindingName };
			}

			if (Mapping.ContainsKey(bindingName) == false)
			{
				return new SetValueResult() { Result = BindingResults.BindingNotFound };
			}

			object binding = Mapping[bindingName];

			bool allowedToSet = this.SetDataValue(binding, valueToSet);

			if (allowedToSet == false)
			{
				return new SetValueResult() { Result = BindingResults.WritingNotPermitted };
			}

			return new SetValueResult() { Result = BindingResults.BindingExists };
		}

		public SetValueResult SetValue(CompoundDataBinding binding, object valueToSet)
		{
			if (binding.IsCompound() == false)
			{
				return this.SetValue(binding.Key, valueToSet);
			}

			// The outer value must exist and be non-null. A failed lookup passes its result code
			// through. A null outer value is reported as WritingNotPermitted, because there is no
			// object to write into.
			GetValueResult getValueResult = GetValue(binding.Key);

			if (!getValueResult.IsSuccess())
			{
				return new SetValueResult() { Result = getValueResult.Result };
			}

			if (getValueResult.Value != null)
			{
				bool hasChanged = false;

				// Writability is checked on the registered binding, not on the inner object. So a
				// compound write under an ObservingDataBindingV2 is refused even when the inner
				// member itself could be set.
				object bindingObject = Mapping[binding.Key];

				if (this.ShouldAllowSetFieldOrProperty(bindingObject) &&
					this.SetFieldOrProperty(getValueResult.Value, binding.FieldOrProperty, binding.CompoundDataBindingInnerType, valueToSet, out hasChanged))
				{
					// The inner write bypasses the binding's DataValue setter, so the binding's
					// own change detection never runs. Listeners are raised here instead, and only
					// when a value actually changed.
					if (hasChanged)
					{
						this.InvokeChanged(bindingObject);
					}

					return new SetValueResult() { Result = BindingResults.BindingExists };
				}

				return new SetValueResult() { Result = BindingResults.WritingNotPermitted };
			}

			return new SetValueResult() { Result = BindingResults.WritingNotPermitted };
		}

		/// <summary>
		/// Only the name lookup decides the result. BindingExists comes back once the name is
		/// registered, whatever the reflective subscribe did.
		/// </summary>
		public ListenerResult AddListener(string bindingName, Action listener)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return new ListenerResult() { Result = BindingResults.NoBindingName };
			}

			if (Mapping.ContainsKey(bindingName) == false)
			{
				return new ListenerResult() { Result = BindingResults.BindingNotFound };
			}

			object binding = Mapping[bindingName];

			AddListener(binding, listener);

			return new ListenerResult() { Result = BindingResults.BindingExists };
		}

		public ListenerResult RemoveListener(string bindingName, Action listener)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return new ListenerResult() { Result = BindingResults.NoBindingName };
			}

			if (Mapping.ContainsKey(bindingName) == false)
			{
				return new ListenerResult() { Result = BindingResults.BindingNotFound };
			}

			object binding = Mapping[bindingName];

			// Removes only from the parameterless OnDataChanged, the same event AddListener
			// subscribes to.
			RemoveListener(binding, listener);

			return new ListenerResult() { Result = BindingResults.BindingExists };
		}

		// Get a strongly typed binding.  To save checking this each time it is being used you can use the returned binding instead.
		public GetResult<T> Get<T>(string bindingName)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return new GetResult<T>() { Result = BindingResults.NoBindingName };
			}

			if (Mapping.ContainsKey(bindingName) == false)
			{
				return new GetResult<T>() { Result = BindingResults.BindingNotFound };
			}

			object binding = Mapping[bindingName];

			// A name registered with another T gives BindingExistsOfOtherType and no binding,
			// instead of failing the cast.
			if (this.BindsToThisType<T>(binding))
			{
				return new GetResult<T>() { Result = BindingResults.BindingExists, DataBinding = (IDataBindingV2<T>)binding };
			}

			return new GetResult<T>() { Result = BindingResults.BindingExistsOfOtherType };
		}

		// Set the value, this is a convenience function you can directly use the returned binding for reading and writing the binding.
		public SetBindingValueResult Set<T>(string bindingName, T newValue)
		{
			// NoBindingName, BindingNotFound and BindingExistsOfOtherType are passed through
			// unchanged.
			GetResult<T> result = this.Get<T>(bindingName);

			if (result.Result != BindingResults.BindingExists)
			{
				return new SetBindingValueResult() { Result = result.Result };
			}

			IDataBindingV2<T> binding = result.DataBinding;

			try
			{
				// AsWritable throws InvalidOperationException for a read-only DataBindingV2 and
				// for every ObservingDataBindingV2, and that is mapped to WritingNotPermitted. An
				// Equals-equal value raises no listeners.
				binding.AsWritable().DataValue = newValue;
			}
			catch (InvalidOperationException)
			{
				return new SetBindingValueResult() { Result = BindingResults.WritingNotPermitted };
			}

			return new SetBindingValueResult() { Result = BindingResults.BindingExists };
		}

		// A strongly typed databinding.  If this value is known it is faster than the regular DataBindingManager because it doesn't require reflection.
		// The listener are always added, if any, i.e., it doesn't matter if the binding itself already existed.
		public AddResult<T> AddOrGet<T>(string bindingName, T initialValue = default(T), Action listener = null, Action<T> listenerAdvanced = null, bool invokeListenersNow = true)
		{
			GetResult<T> result = this.Get<T>(bindingName);

			switch (result.Result)
			{
				case BindingResults.BindingExists:
				{
					IDataBindingV2<T> existingBinding = result.DataBinding;

					this.AddListeners<T>(existingBinding, listener, listenerAdvanced, invokeListenersNow);

					return new AddResult<T>() { Result = BindingResults.BindingExists, DataBinding = existingBinding };
				}
				case BindingResults.BindingNotFound:
				{
					IDataBindingV2<T> newBinding = null;
				
					// With invokeListenersNow set, the constructor both subscribes and calls the
					// listeners. Otherwise the binding is built without them and they are only
					// subscribed, so nothing runs until the first change.
					if (invokeListenersNow)
					{
						newBinding = new DataBindingV2<T>(initialValue, listener, listenerAdvanced);
					}
					else
					{
						newBinding = new DataBindingV2<T>(initialValue);

						this.AddListeners<T>(newBinding, listener, listenerAdvanced, false);
					}

					// Add cannot meet a duplicate key here, since Get has just reported the name
					// as absent.
					this.Mapping.Add(bindingName, newBinding);

					return new AddResult<T>() { DataBinding = newBinding, Result = BindingResults.BindingCreated };
				}
			}
			
			// Reached for NoBindingName and BindingExistsOfOtherType. Nothing is created, and
			// DataBinding is null because Get leaves it unset in those cases.
			return new AddResult<T>() { DataBinding = result.DataBinding, Result = result.Result };
		}

		// A strongly typed observable databinding.  If this value is known it is faster than the regular DataBindingManager because it doesn't require reflection.
		// The listener are always added, if any, i.e., it doesn't matter if the binding itself already existed.
		public AddResult<T> AddOrGet<T>(string bindingName, Func<T> readDataValue, int pollIntervalInSeconds = 5, Action listener = null, Action<T> listenerAdvanced = null, bool invokeListenersNow = true)
		{
			GetResult<T> result = this.Get<T>(bindingName);

			switch (result.Result)
			{
				case BindingResults.BindingExists:
				{
					IDataBindingV2<T> existingBinding = result.DataBinding;

					this.AddListeners<T>(existingBinding, listener, listenerAdvanced, invokeListenersNow);

					return new AddResult<T>() { Result = BindingResults.BindingExists, DataBinding = existingBinding };
				}
				case BindingResults.BindingNotFound:
				{
					IDataBindingV2<T> newBinding = null;

					if (invokeListenersNow)
					{
						newBinding = new ObservingDataBindingV2<T>(readDataValue, listener, listenerAdvanced, pollIntervalInSeconds);
					}
					else
					{
						// Polling still starts in this constructor. The listeners are attached
						// afterwards, so the first read does not reach them.
						newBinding = new ObservingDataBindingV2<T>(readDataValue, null, null, pollIntervalInSeconds);

						this.AddListeners<T>(newBinding, listener, listenerAdvanced, false);
					}

					this.Mapping.Add(bindingName, newBinding);

					return new AddResult<T>() { DataBinding = newBinding, Result = BindingResults.BindingCreated };
				}
			}

			return new AddResult<T>() { DataBinding = result.DataBinding, Result = result.Result };
		}
	}
}
