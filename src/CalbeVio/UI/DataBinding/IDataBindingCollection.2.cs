/*
 * A collection of typed bindings addressed by name strings. Values are set and read through typed
 * setters or the object-based SetDataValue and GetDataValue, and listeners are attached per name.
 * The typed getters return IDataBinding views. Bindings are created either with an initial value
 * or with a Func<T> polling function.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

namespace CalbeVio.UI.DataBinding
{
	public interface IDataBindingCollection
	{
		List<string> GetAllBindingNames();

		bool SetStringData(string bindingName, string value);

		bool SetIntData(string bindingName, int value);

		bool SetFloatData(string bindingName, float value);

		bool SetBoolData(string bindingName, bool value);

		/// <summary>
		/// Object counterpart to the typed setters, paired with SetDataValue below.
		/// </summary>
		bool SetObjectData(string bindingName, object value);

		bool SetObscuredBoolData(string bindingName, ObscuredBool value);

		bool SetDataValue(string bindingName, object newValue);

		object GetDataValue(string bindingName);

		/// <summary>
		/// Listeners are attached by binding name, so the name must match the one used when the
		/// binding was added.
		/// </summary>
		void AddOnDataChanged(string bindingName, Action onDataChanged);

		void RemoveOnDataChanged(string bindingName, Action onDataChanged);

		IDataBinding<string> GetStringBinding(string bindingName);

		IDataBinding<int> GetIntBinding(string bindingName);

		IDataBinding<float> GetFloatBinding(string bindingName);

		IDataBinding<bool> GetBoolBinding(string bindingName);

		IDataBinding<ObscuredBool> GetObscuredBoolBinding(string bindingName);

		IDataBinding<object> GetObjectBinding(string bindingName);

		/// <summary>
		/// A call with only a name picks this overload; a bare null as the second argument is
		/// ambiguous with the Func&lt;string&gt; overload and does not compile, and the same holds
		/// for the int, float and bool pairs.
		/// </summary>
		bool AddStringBinding(string bindingName, string initialValue = null, Action listener = null);

		bool AddIntBinding(string bindingName, int? initialValue = null, Action listener = null);

		bool AddFloatBinding(string bindingName, float? initialValue = null, Action listener = null);

		bool AddBoolBinding(string bindingName, bool? initialValue = null, Action listener = null);

		/// <summary>
		/// initialValue has no default here, and a bare null binds to the Func&lt;object&gt;
		/// overload instead, because Func&lt;object&gt; converts to object; cast null to object to
		/// reach this one.
		/// </summary>
		bool AddObjectBinding(string bindingName, object initialValue, Action listener = null);

		bool AddObscuredBoolBinding(string bindingName, ObscuredBool? initialValue = null, Action listener = null);

		/// <summary>
		/// These overloads take a Func&lt;T&gt; in place of the initial value.
		/// </summary>
		bool AddStringBinding(string bindingName, Func<string> pollingFunction, Action listener = null);

		bool AddIntBinding(string bindingName, Func<int> pollingFunction, Action listener = null);

		bool AddFloatBinding(string bindingName, Func<float> pollingFunction, Action listener = null);

		bool AddBoolBinding(string bindingName, Func<bool> pollingFunction, Action listener = null);

		bool AddObscuredBoolBinding(string bindingName, Func<ObscuredBool> pollingFunction, Action listener = null);

		bool AddObjectBinding(string bindingName, Func<object> pollingFunction, Action listener = null);
	}
}
