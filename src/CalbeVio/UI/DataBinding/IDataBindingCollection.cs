using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;

namespace CalbeVio.UI.DataBinding
{
    /// <summary>
    /// Shared contract for the manager and its groups. Names act as keys and are used exactly as
    /// the caller passes them.
    /// </summary>
    public interface IDataBindingCollection
    {
        /// <summary>
        /// For the manager this lists group names and flat names, not the bindings inside groups.
        /// </summary>
        List<string> GetAllBindingNames();

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetStringData(string bindingName, string value);

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetIntData(string bindingName, int value);

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetFloatData(string bindingName, float value);

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetBoolData(string bindingName, bool value);

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetObscuredBoolData(string bindingName, ObscuredBool value);

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        bool SetObjectData(string bindingName, object value);

        /// <summary>
        /// Untyped counterpart of the typed setters. In the manager it returns false when the name
        /// can't be routed to any binding.
        /// </summary>
        bool SetDataValue(string bindingName, object newValue);

        /// <summary>
        /// The manager returns null both for a stored null and for a dotted name whose group isn't
        /// registered.
        /// </summary>
        object GetDataValue(string bindingName);

        /// <summary>
        /// Will link any action (Free of any params, void and returning action) to a 
        /// binding within the collection so that will be called each time the 
        /// respective data is changed/polled.
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="onDataChanged"></param>
        void AddOnDataChanged(string bindingName, Action onDataChanged);

        /// <summary>
        /// Removes any actions that have been linked/set to the respective binding
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="onDataChanged"></param>
        void RemoveOnDataChanged(string bindingName, Action onDataChanged);

        /// <summary>
        /// The manager returns null when no binding of that type exists under the name.
        /// </summary>
        IDataBinding<string> GetStringBinding(string bindingName);
        IDataBinding<int> GetIntBinding(string bindingName);
        IDataBinding<float> GetFloatBinding(string bindingName);
        IDataBinding<bool> GetBoolBinding(string bindingName);
        IDataBinding<ObscuredBool> GetObscuredBoolBinding(string bindingName);
        IDataBinding<object> GetObjectBinding(string bindingName);

        /// <summary>
        /// Creates a new binding for the collection under the provided 'bindingName'/key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="initialValue"></param>
        /// <param name="listener"></param>
        /// <returns></returns>
        bool AddStringBinding(
                string bindingName, string initialValue = default, Action listener = default);
        /// <summary>
        /// Polling overload: the function supplies the value in place of a stored initial value.
        /// </summary>
        bool AddStringBinding(
                string bindingName, Func<string> pollingFunction, Action listener = default);
        /// <summary>
        /// Nullable so the initial value can be left out.
        /// </summary>
        bool AddIntBinding(
                string bindingName, int? initialValue = default, Action listener = default);
        bool AddIntBinding(
                string bindingName, Func<int> pollingFunction, Action listener = default);
        bool AddFloatBinding(
                string bindingName, float? initialValue = default, Action listener = default);
        bool AddFloatBinding(
                string bindingName, Func<float> pollingFunction, Action listener = default);
        bool AddBoolBinding(
                string bindingName, bool? initialValue = default, Action listener = default);
        bool AddBoolBinding(
                string bindingName, Func<bool> pollingFunction, Action listener = default);
        bool AddObscuredBoolBinding(
                string bindingName, ObscuredBool? initialValue = default, Action listener = default);
        bool AddObscuredBoolBinding(
                string bindingName, Func<ObscuredBool> pollingFunction, Action listener = default);
        /// <summary>
        /// No default for initialValue. A bare null literal resolves to the Func&lt;object&gt;
        /// overload on the next line.
        /// </summary>
        bool AddObjectBinding(string bindingName, object initialValue, Action listener = default);
        bool AddObjectBinding(string bindingName, Func<object> pollingFunction, Action listener = default);
    }
}
