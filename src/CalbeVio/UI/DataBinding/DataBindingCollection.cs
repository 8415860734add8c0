/*
 * Keeps named data bindings of six value kinds, with one dictionary per kind, and AllBindingNames
 * tracks every name so that one binding holds each name. Add methods create either a stored
 * DataBinding or a polled ObservingDataBinding and can attach a change listener. Typed setters and
 * getters reach their own dictionary directly. SetDataValue, GetDataValue and the listener methods
 * search the kinds in a fixed order: string, int, float, bool, ObscuredBool, object. SetDataValue
 * also converts an untyped value to the kind it finds and reports whether that conversion worked.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CalbeVio.UI.DataBinding
{
	public class DataBindingCollection : IDataBindingCollection
	{
		#region Variables -------------------------------
        
		/// <summary>
		/// Every name added by an Add method. The Add methods reject a name already here, which
		/// keeps each name in at most one dictionary below. The untyped methods check this set
		/// first and return early for names it lacks.
		/// </summary>
		protected HashSet<string> AllBindingNames = new HashSet<string>();
		
		/// <summary>
		/// One dictionary per value kind, keyed by binding name. Each typed getter and setter looks
		/// only in its own dictionary.
		/// </summary>
		protected Dictionary<string, IDataBinding<string>> MappingStringBindings = new Dictionary<string, IDataBinding<string>>();
        
		protected Dictionary<string, IDataBinding<int>> MappingIntBindings = new Dictionary<string, IDataBinding<int>>();
        
		protected Dictionary<string, IDataBinding<float>> MappingFloatBindings = new Dictionary<string, IDataBinding<float>>();
        
		protected Dictionary<string, IDataBinding<bool>> MappingBoolBindings = new Dictionary<string, IDataBinding<bool>>();
		
		protected Dictionary<string, IDataBinding<ObscuredBool>> MappingObscuredBoolBindings = new Dictionary<string, IDataBinding<ObscuredBool>>();
        
		protected Dictionary<string, IDataBinding<object>> MappingObjectBindings = new Dictionary<string, IDataBinding<object>>();
		
		#endregion // Variables
        
		#region Read/write -------------------------------
		
		/// <summary>
		/// Returns a copy, so changing the list leaves the set untouched. The order is whatever
		/// order the HashSet enumerates.
		/// </summary>
		public List<string> GetAllBindingNames()
		{
			return new List<string>(AllBindingNames);
		}

		/// <summary>
		/// Writes with no conversion. Returns false when the name is not in the string dictionary,
		/// which includes a name registered under another kind, or when the binding reports itself
		/// not writable. A null name throws ArgumentNullException from Dictionary.TryGetValue,
		/// whereas SetDataValue returns false for it.
		/// </summary>
		public bool SetStringData(string bindingName, string value)
		{
			IDataBinding<string> binding;
			if(MappingStringBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				// AsWritable is reached only after IsWritable returned true. For a DataBinding,
				// writing the value it already holds fires no change event.
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Same checks as SetStringData; the object is stored as given, null included.
		/// </summary>
		public bool SetObjectData(string bindingName, object value)
		{ 
			IDataBinding<object> binding;
			if(MappingObjectBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Same checks as SetStringData, against the int dictionary.
		/// </summary>
		public bool SetIntData(string bindingName, int value)
		{
			IDataBinding<int> binding;
			if(MappingIntBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Same checks as SetStringData, against the float dictionary.
		/// </summary>
		public bool SetFloatData(string bindingName, float value)
		{
			IDataBinding<float> binding;
			if(MappingFloatBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Same checks as SetStringData, against the bool dictionary.
		/// </summary>
		public bool SetBoolData(string bindingName, bool value)
		{
			IDataBinding<bool> binding;
			if(MappingBoolBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same checks as SetStringData, against the ObscuredBool dictionary.
		/// </summary>
		public bool SetObscuredBoolData(string bindingName, ObscuredBool value)
		{
			IDataBinding<ObscuredBool> binding;
			if(MappingObscuredBoolBindings.TryGetValue(bindingName, out binding))
			{
				if(!binding.IsWritable())
				{
					return false;
				}
				binding.AsWritable().DataValue = value;
				return true;
			}
			return false;
		}
        
		/// <summary>
		/// Finds the name's kind in the order string, int, float, bool, ObscuredBool, object and
		/// converts newValue to that kind. A null newValue writes the kind's default (empty string,
		/// 0, false, null) and counts as success. When conversion fails, the default is still
		/// written and false is returned. A binding that is not writable makes it return false
		/// without writing.
		/// </summary>
		public bool SetDataValue(string bindingName, object newValue)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(!AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			
			// Stays true unless a parse or cast below fails, and becomes the return value.
			bool conversionSuccess = true;
			
			IDataBinding<string> convertedStringDataBinding = GetStringBinding(bindingName);
			if(convertedStringDataBinding != null)
			{
				// Any value is accepted through ToString, so this branch never fails conversion:
				// 42 becomes "42".
				string val = String.Empty;
				if(newValue != null)
				{
					val = newValue.ToString();
				}
							
				if(!convertedStringDataBinding.IsWritable())
				{
					return false;	
				}
				convertedStringDataBinding.AsWritable().DataValue = val;
			}
			else
			{
				IDataBinding<int> convertedIntDataBinding = GetIntBinding(bindingName);
				if(convertedIntDataBinding != null)
				{
					int val = 0;
					if(newValue != null)
					{
						// Parses the text form. "42" gives 42 and success. "4.2" or "abc" leaves
						// val at 0, which is still written, and the method returns false.
						conversionSuccess = Int32.TryParse(newValue.ToString(), out val);
					}

					if(!convertedIntDataBinding.IsWritable())
					{
						return false;	
					}
					convertedIntDataBinding.AsWritable().DataValue = val;
				}
				else
				{
					IDataBinding<float> convertedFloatDataBinding = GetFloatBinding(bindingName);
					if(convertedFloatDataBinding != null)
					{
						float val = 0;
						if(newValue != null)
						{
							// Single.TryParse reads the current culture's number format, so
							// whether "1.5" parses depends on that culture. On failure val is 0
							// and is still written.
							conversionSuccess = Single.TryParse(newValue.ToString(), out val);
						}
						
						if(!convertedFloatDataBinding.IsWritable())
						{
							return false;	
						}
						convertedFloatDataBinding.AsWritable().DataValue = val;
					}
					else
					{
						IDataBinding<bool> convertedBoolDataBinding = GetBoolBinding(bindingName);
						if(convertedBoolDataBinding != null)
						{
							bool val = false;
							if(newValue != null)
							{
								// Accepts "True" or "false" in any letter case. "1" or "yes"
								// fails, leaving false to be written.
								conversionSuccess = Boolean.TryParse(newValue.ToString(), out val);
							}
						
							if(!convertedBoolDataBinding.IsWritable())
							{
								return false;	
							}
							convertedBoolDataBinding.AsWritable().DataValue = val;
						}
						else
						{
							IDataBinding<ObscuredBool> convertedObscuredBoolDataBinding = GetObscuredBoolBinding(bindingName);
							if(convertedObscuredBoolDataBinding != null)
							{
								ObscuredBool val = false;
								if(newValue != null)
								{
									try
									{
										// Casting from object unboxes and needs a boxed
										// ObscuredBool. A boxed bool or a string throws, is caught
										// here, and leaves val false.
										val = (ObscuredBool) newValue;
									}
									catch (Exception)
									{
										conversionSuccess = false;
									}
								}
							
								if(!convertedObscuredBoolDataBinding.IsWritable())
								{
									return false;	
								}
								convertedObscuredBoolDataBinding.AsWritable().DataValue = val;
							}
							else
							{
								IDataBinding<object> convertedObjectDataBinding = GetObjectBinding(bindingName);
								if(convertedObjectDataBinding != null)
								{
									// Stored as given with no conversion, so this branch always
									// counts as success.
									object val = null;
									if(newValue != null)
									{
										val = newValue;
									}
							
									if(!convertedObjectDataBinding.IsWritable())
									{
										return false;	
									}
									convertedObjectDataBinding.AsWritable().DataValue = val;
								}
							}	
						}
					}
				}
			}

			return conversionSuccess;
		}

		/// <summary>
		/// Returns the value from whichever dictionary holds the name, searched in the same order
		/// as SetDataValue, with int, float, bool and ObscuredBool values boxed. Null can mean an
		/// empty or unknown name or an object binding that holds null; null alone cannot tell these
		/// apart.
		/// </summary>
		public object GetDataValue(string bindingName)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return null;
			}
			if(!AllBindingNames.Contains(bindingName))
			{
				return null;
			}
			IDataBinding<string> convertedStringDataBinding = GetStringBinding(bindingName);
			if(convertedStringDataBinding != null)
			{
				return convertedStringDataBinding.DataValue;
			}
			IDataBinding<int> convertedIntDataBinding = GetIntBinding(bindingName);
			if(convertedIntDataBinding != null)
			{
				return convertedIntDataBinding.DataValue;
			}
				
			IDataBinding<float> convertedFloatDataBinding = GetFloatBinding(bindingName);
			if(convertedFloatDataBinding != null)
			{
				return convertedFloatDataBinding.DataValue;
			}
			
			IDataBinding<bool> convertedBoolDataBinding = GetBoolBinding(bindingName);
			if(convertedBoolDataBinding != null)
			{
				return convertedBoolDataBinding.DataValue;
			}
			
			IDataBinding<ObscuredBool> convertedObscuredBoolDataBinding = GetObscuredBoolBinding(bindingName);
			if(convertedObscuredBoolDataBinding != null)
			{
				return convertedObscuredBoolDataBinding.DataValue;
			}
			
			IDataBinding<object> convertedObjectDataBinding = GetObjectBinding(bindingName);
			if(convertedObjectDataBinding != null)
			{
				return convertedObjectDataBinding.DataValue;
			}

			return null;
		}
		
		/// <summary>
		/// Subscribes the untyped OnDataChanged event of the binding found under the name, and
		/// ignores empty or unknown names without error. Subscribing the same handler twice makes
		/// it run twice per change, as with any C# event.
		/// </summary>
		public void AddOnDataChanged(string bindingName, Action onDataChanged)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return;
			}
			if(!AllBindingNames.Contains(bindingName))
			{
				return;
			}
			IDataBinding<string> convertedStringDataBinding = GetStringBinding(bindingName);
			if(convertedStringDataBinding != null)
			{
				convertedStringDataBinding.OnDataChanged += onDataChanged;
			}
			else
			{
				IDataBinding<int> convertedIntDataBinding = GetIntBinding(bindingName);
				if(convertedIntDataBinding != null)
				{
					convertedIntDataBinding.OnDataChanged += onDataChanged;
				}
				else
				{
					IDataBinding<float> convertedFloatDataBinding = GetFloatBinding(bindingName);
					if(convertedFloatDataBinding != null)
					{
						convertedFloatDataBinding.OnDataChanged += onDataChanged;
					}
					else
					{
						IDataBinding<bool> convertedBoolDataBinding = GetBoolBinding(bindingName);
						if(convertedBoolDataBinding != null)
						{
							convertedBoolDataBinding.OnDataChanged += onDataChanged;
						}
						else
						{
							IDataBinding<ObscuredBool> convertedObscuredBoolDataBinding = GetObscuredBoolBinding(bindingName);
							if(convertedObscuredBoolDataBinding != null)
							{
								convertedObscuredBoolDataBinding.OnDataChanged += onDataChanged;
							}
							// This check runs even after an ObscuredBool binding was found.
							// Because each name lives in one dictionary, at most one subscription
							// is made.
							IDataBinding<object> convertedObjectDataBinding = GetObjectBinding(bindingName);
							if(convertedObjectDataBinding != null)
							{
								convertedObjectDataBinding.OnDataChanged += onDataChanged;
							}
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Mirrors AddOnDataChanged. Removing a handler that was never added leaves the event
		/// unchanged, and a handler added twice needs two removals.
		/// </summary>
		public void RemoveOnDataChanged(string bindingName, Action onDataChanged)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return;
			}
			if(!AllBindingNames.Contains(bindingName))
			{
				return;
			}
			IDataBinding<string> convertedStringDataBinding = GetStringBinding(bindingName);
			if(convertedStringDataBinding != null)
			{
				convertedStringDataBinding.OnDataChanged -= onDataChanged;
			}
			else
			{
				IDataBinding<int> convertedIntDataBinding = GetIntBinding(bindingName);
				if(convertedIntDataBinding != null)
				{
					convertedIntDataBinding.OnDataChanged -= onDataChanged;
				}
				else
				{
					IDataBinding<float> convertedFloatDataBinding = GetFloatBinding(bindingName);
					if(convertedFloatDataBinding != null)
					{
						convertedFloatDataBinding.OnDataChanged -= onDataChanged;
					}
					else
					{
						IDataBinding<bool> convertedBoolDataBinding = GetBoolBinding(bindingName);
						if(convertedBoolDataBinding != null)
						{
							convertedBoolDataBinding.OnDataChanged -= onDataChanged;
						}
						else
						{
							IDataBinding<ObscuredBool> convertedObscuredBoolDataBinding = GetObscuredBoolBinding(bindingName);
							if(convertedObscuredBoolDataBinding != null)
							{
								convertedObscuredBoolDataBinding.OnDataChanged -= onDataChanged;
							}
							IDataBinding<object> convertedObjectDataBinding = GetObjectBinding(bindingName);
							if(convertedObjectDataBinding != null)
							{
								convertedObjectDataBinding.OnDataChanged -= onDataChanged;
							}
						}
					}
				}
			}
		}
		
		#endregion // Read/write
		
		#region Get IDataBinding -------------------------------
		
		/// <summary>
		/// Returns null when the name is not registered under this kind, because TryGetValue leaves
		/// its out value at the default. The untyped methods rely on that null to move on to the
		/// next kind. A null name throws from the lookup.
		/// </summary>
		public IDataBinding<string> GetStringBinding(string bindingName)
		{
			IDataBinding<string> binding;
			MappingStringBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		public IDataBinding<int> GetIntBinding(string bindingName)
		{
			IDataBinding<int> binding;
			MappingIntBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		public IDataBinding<float> GetFloatBinding(string bindingName)
		{
			IDataBinding<float> binding;
			MappingFloatBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		public IDataBinding<bool> GetBoolBinding(string bindingName)
		{
			IDataBinding<bool> binding;
			MappingBoolBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		public IDataBinding<ObscuredBool> GetObscuredBoolBinding(string bindingName)
		{
			IDataBinding<ObscuredBool> binding;
			MappingObscuredBoolBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		public IDataBinding<object> GetObjectBinding(string bindingName)
		{
			IDataBinding<object> binding;
			MappingObjectBindings.TryGetValue(bindingName, out binding);
			return binding;
		}
		
		#endregion // Get IDataBinding
		
		#region Adding bindings -------------------------------
		
		/// <summary>
		/// Registers a stored string binding. Returns false and changes nothing when the name is
		/// empty or already used by a binding of any kind. A null initial value becomes the empty
		/// string.
		/// </summary>
		public bool AddStringBinding(string bindingName, string initialValue = null, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			// The name is reserved before the binding is built, and nothing between here and the
			// dictionary Add returns early.
			AllBindingNames.Add(bindingName);
			
			// The constructor sets the initial value before the listener is attached, so the
			// listener is not called for it.
			IDataBinding<string> binding = new DataBinding<string>(initialValue ?? string.Empty);
			if(listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingStringBindings.Add(bindingName, binding);
			
			return true;
		}
		
		/// <summary>
		/// Same name rules as the stored overload, but the value comes from pollingFunction through
		/// ObservingDataBinding. A bare null as the second argument converts to both string and
		/// Func&lt;string&gt;, so the call is ambiguous and does not compile; callers cast it or
		/// leave it out.
		/// </summary>
		public bool AddStringBinding(string bindingName, Func<string> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<string> binding = new ObservingDataBinding<string>(pollingFunction, 5);
			if(listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingStringBindings.Add(bindingName, binding);
			
			return true;
		}
		
		/// <summary>
		/// Stored int binding. A null initial value gives 0, so AddIntBinding("score") starts at 0.
		/// </summary>
		public bool AddIntBinding(string bindingName, int? initialValue = null, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<int> binding = new DataBinding<int>(initialValue == null ? 0 : initialValue.Value);
			if(listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingIntBindings.Add(bindingName, binding);
			
			return true;
		}

		/// <summary>
		/// Polled int binding, built like the polled string overload. A bare null second argument
		/// is ambiguous here too.
		/// </summary>
		public bool AddIntBinding(string bindingName, Func<int> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);

			IDataBinding<int> binding = new ObservingDataBinding<int>(pollingFunction, 5);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}

			MappingIntBindings.Add(bindingName, binding);
			
			return true;
		}
		
		/// <summary>
		/// Stored float binding; a null initial value gives 0.
		/// </summary>
		public bool AddFloatBinding(string bindingName, float? initialValue = null, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<float> binding = new DataBinding<float>(initialValue == null ? 0 : initialValue.Value);
			if(listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingFloatBindings.Add(bindingName, binding);
			
			return true;
		}

		/// <summary>
		/// Polled float binding with the same name rules as the other Add methods.
		/// </summary>
		public bool AddFloatBinding(string bindingName, Func<float> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<float> binding = new ObservingDataBinding<float>(pollingFunction, 5);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingFloatBindings.Add(bindingName, binding);
			
			return true;
		}
		
		/// <summary>
		/// The expression maps null and false to false, and only true to true.
		/// </summary>
		public bool AddBoolBinding(string bindingName, bool? initialValue = null, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<bool> binding = new DataBinding<bool>(initialValue != null && initialValue.Value);
			if(listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingBoolBindings.Add(bindingName, binding);
			
			return true;
		}

		/// <summary>
		/// Polled bool binding with the same name rules as the other Add methods.
		/// </summary>
		public bool AddBoolBinding(string bindingName, Func<bool> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<bool> binding = new ObservingDataBinding<bool>(pollingFunction, 5);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingBoolBindings.Add(bindingName, binding);
			return true;
		}

		public bool AddObscuredBoolBinding(string bindingName, ObscuredBool? initialValue = null, Action listener = null)
		{
			if (string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if (AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			// A null initial value gives false converted to ObscuredBool.
			IDataBinding<ObscuredBool> binding = new DataBinding<ObscuredBool>(initialValue == null ? (ObscuredBool)false : initialValue.Value);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingObscuredBoolBindings.Add(bindingName, binding);
			
			return true;
		}
		
		/// <summary>
		/// Polled ObscuredBool binding with the same name rules as the other Add methods.
		/// </summary>
		public bool AddObscuredBoolBinding(string bindingName, Func<ObscuredBool> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<ObscuredBool> binding = new ObservingDataBinding<ObscuredBool>(pollingFunction, 5);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingObscuredBoolBindings.Add(bindingName, binding);
			return true;
		}

		/// <summary>
		/// Unlike the other stored overloads, initialValue has no default and is kept as given,
		/// null included.
		/// </summary>
		public bool AddObjectBinding(string bindingName, object initialValue, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<object> binding = new DataBinding<object>(initialValue);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingObjectBindings.Add(bindingName, binding);
			
			return true;
		}

		/// <summary>
		/// Func&lt;object&gt; converts implicitly to object, so a bare null second argument picks
		/// this polled overload rather than the stored one. Pass (object)null to get a stored null
		/// value.
		/// </summary>
		public bool AddObjectBinding(string bindingName, Func<object> pollingFunction, Action listener = null)
		{
			if(string.IsNullOrEmpty(bindingName))
			{
				return false;
			}
			if(AllBindingNames.Contains(bindingName))
			{
				return false;
			}
			AllBindingNames.Add(bindingName);
			
			IDataBinding<object> binding = new ObservingDataBinding<object>(pollingFunction, 5);
			if (listener != null)
			{
				binding.OnDataChanged += listener;
			}
			MappingObjectBindings.Add(bindingName, binding);
			
			return true;
		}

		#endregion // Adding bindings
	}
}
