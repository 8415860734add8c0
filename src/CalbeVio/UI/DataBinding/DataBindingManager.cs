/*
 * Routes each data-binding request either to a flat binding collection or to a named group of
 * bindings. A name that contains the separator is split at its last separator into an outer group
 * name and an inner binding name. The group is then looked up in a dictionary and the call is
 * forwarded to it with the inner name. The setters and typed getters ask the flat collection first
 * and fall back to the group. GetDataValue and the Add methods instead choose one side only, by
 * whether the name contains the separator. A group must be registered with AddRecursiveBinding
 * before any dotted name under it can be added or reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalbeVio.Singleton;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace CalbeVio.UI.DataBinding
{
    /// <summary>
    /// Derives from Singleton&lt;DataBindingManager&gt; and implements the same
    /// IDataBindingCollection interface as its groups, so callers use one API for plain and grouped
    /// names alike.
    /// </summary>
    public class DataBindingManager : Singleton<DataBindingManager>, IDataBindingCollection
    {
        /// <summary>
        /// Code that skips past the separator uses its Length, so a longer separator string would
        /// still split correctly.
        /// </summary>
        private const string RECURSIVE_SEPERATOR = ".";
        /// <summary>
        /// Maps a group name to its group. Keys are stored whole and may themselves contain dots,
        /// so "a.b.c" resolves to a group registered under "a.b", with "c" as the inner binding
        /// name.
        /// </summary>
        private Dictionary<string, RecursiveDataBinding> RecursiveBindings = new Dictionary<string, RecursiveDataBinding>();

        /// <summary>
        /// Holds every binding whose name has no separator. It also holds any dotted name that was
        /// added here directly, which the setters and getters try before the groups.
        /// </summary>
        private DataBindingCollection DataBindingCollection = new DataBindingCollection();


        /// <summary>
        /// Returns true only for a non-null, non-empty name that contains the separator, so null
        /// and "" are treated as plain names.
        /// </summary>
        private bool IsRecursiveBinding(string bindingName)
        {
            if (!string.IsNullOrEmpty(bindingName) &&
                bindingName.Contains(RECURSIVE_SEPERATOR))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both outputs are empty strings and the result is false when the name has no separator.
        /// Example: "menu.player.hp" gives outer "menu.player" and inner "hp", and "a." gives outer
        /// "a" and inner "".
        /// </summary>
        private bool GetRecursiveBindingComponents(
                string bindingName, out string outerBindingName,
                out string innerRecursiveBindingName)
        {
            outerBindingName = string.Empty;
            innerRecursiveBindingName = string.Empty;
            if (!IsRecursiveBinding(bindingName))
            {
                return false;
            }

            // we take the lastindex of because both outer and inner collections 
            // could use a seperator
            var Index = bindingName.LastIndexOf(RECURSIVE_SEPERATOR);

            // Index is at least 0 here, because IsRecursiveBinding already confirmed the separator
            // is present. A leading separator, as in ".x", gives an empty outer name.
            outerBindingName = bindingName.Substring(0, Index);
            innerRecursiveBindingName = bindingName.Substring(Index + RECURSIVE_SEPERATOR.Length);
            return true;
        }

        /// <summary>
        /// Looks the name up as a whole group key without splitting it, so "a.b" finds a group
        /// registered under "a.b". Returns null when there is no such group.
        /// </summary>
        private RecursiveDataBinding GetRecursiveBindingWithExactName(string bindingName)
        {
            RecursiveDataBinding Binding;
            if (RecursiveBindings.TryGetValue(bindingName, out Binding))
            {
                return Binding;
            }
            return null;
        }

        /// <summary>
        /// Returns null both for a name with no separator and for an unknown outer group. The inner
        /// name is still filled in from the split when a separator exists.
        /// </summary>
        private RecursiveDataBinding GetRecursiveBinding(string bindingName, out string innerRecursiveBindingName)
        {
            string outerBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a new list each call, with group names first and then the flat collection's
        /// names. Binding names inside groups are not included.
        /// </summary>
        public List<string> GetAllBindingNames()
        {
            var Names = new List<string>(RecursiveBindings.Keys);
            Names.AddRange(DataBindingCollection.GetAllBindingNames());
            return Names;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetStringData(string bindingName, string value)
        {
            // The flat collection is tried first, even for a dotted name, so a flat binding whose
            // name contains a dot takes priority over a group's inner binding. Only when that
            // fails is the name split and forwarded. The result is then the group's answer, or
            // false if the name has no separator or the group is missing. Example: with no flat
            // "hud.score" and a group "hud", the group's "score" binding is set.
            bool Success = DataBindingCollection.SetStringData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetStringData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetIntData(string bindingName, int value)
        {
            // Follows the same order as SetStringData: the flat collection first, then the outer
            // group with the inner name.
            bool Success = DataBindingCollection.SetIntData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetIntData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetFloatData(string bindingName, float value)
        {
            // Follows the same flat-first order; a dotted name whose outer group is unknown
            // returns false.
            bool Success = DataBindingCollection.SetFloatData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetFloatData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetBoolData(string bindingName, bool value)
        {
            // Follows the same flat-first order, falling back to the group named before the last
            // separator.
            bool Success = DataBindingCollection.SetBoolData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetBoolData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetObjectData(string bindingName, object value)
        {
            // Follows the same flat-first order; the object is handed unchanged to whichever
            // collection accepts the name.
            bool Success = DataBindingCollection.SetObjectData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetObjectData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Will try to set the data value of the binding if bindingName parameter is a current/valid key
        /// </summary>
        /// <param name="bindingName"></param>
        /// <param name="value"></param>
        /// <returns>Will return true if binding was found, false otherwise</returns>
        public bool SetObscuredBoolData(string bindingName, ObscuredBool value)
        {
            // Follows the same flat-first order for ObscuredBool values.
            bool Success = DataBindingCollection.SetObscuredBoolData(bindingName, value);
            if (!Success)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetObscuredBoolData(innerRecursiveBindingName, value);
                    }
                }
            }
            return Success;
        }

        public bool SetDataValue(string bindingName, object newValue)
        {
            // This is the untyped form of the setters. It uses the same flat-first order, and
            // whichever collection owns the name receives newValue as is.
            bool result = DataBindingCollection.SetDataValue(bindingName, newValue);
            if (!result)
            {
                string outerBindingName, innerRecursiveBindingName;
                if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
                {
                    RecursiveDataBinding Binding;
                    if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                    {
                        return Binding.SetDataValue(innerRecursiveBindingName, newValue);
                    }
                }
            }
            return result;
        }

        public object GetDataValue(string bindingName)
        {
            string outerBindingName, innerRecursiveBindingName;
            // Unlike the setters, a dotted name never reaches the flat collection here. If its
            // group is missing, the result is null even when a flat binding has that exact dotted
            // name.
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetDataValue(innerRecursiveBindingName);
                }
                return null;
            }
            return DataBindingCollection.GetDataValue(bindingName);
        }

        /// <summary>
        /// Resolves the name in three steps. An exact group name subscribes to the group's own
        /// event, which a RecursiveDataBinding raises when any binding it subscribed to changes. A
        /// dotted name with a known outer group subscribes to that single inner binding. Any other
        /// name goes to the flat collection. The exact match is checked first so that a group key
        /// such as "a.b" is not split into group "a" and binding "b".
        /// </summary>
        public void AddOnDataChanged(string bindingName, Action onDataChanged)
        {
            RecursiveDataBinding Binding = GetRecursiveBindingWithExactName(bindingName);
            if (Binding != null)
            {
                Binding.OnDataChanged += onDataChanged;
            }
            else
            {
                string innerRecursiveBindingName;
                Binding = GetRecursiveBinding(bindingName, out innerRecursiveBindingName);
                if (Binding != null)
                {
                    Binding.AddOnDataChanged(innerRecursiveBindingName, onDataChanged);
                }
                else
                {
                    DataBindingCollection.AddOnDataChanged(bindingName, onDataChanged);
                }
            }
        }

        /// <summary>
        /// Resolves the name in the same order as AddOnDataChanged. Otherwise the removal would
        /// target a different binding and the original listener would stay attached.
        /// </summary>
        public void RemoveOnDataChanged(string bindingName, Action onDataChanged)
        {
            RecursiveDataBinding Binding = GetRecursiveBindingWithExactName(bindingName);
            if (Binding != null)
            {
                Binding.OnDataChanged -= onDataChanged;
            }
            else
            {
                string innerRecursiveBindingName;
                Binding = GetRecursiveBinding(bindingName, out innerRecursiveBindingName);
                if (Binding != null)
                {
                    Binding.RemoveOnDataChanged(innerRecursiveBindingName, onDataChanged);
                }
                else
                {
                    DataBindingCollection.RemoveOnDataChanged(bindingName, onDataChanged);
                }
            }
        }

        /// <summary>
        /// Tries the flat collection first, then the group named before the last separator, and
        /// returns null when neither has the binding. The returned binding may live inside a group.
        /// </summary>
        public IDataBinding<string> GetStringBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetStringBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetStringBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as GetStringBinding.
        /// </summary>
        public IDataBinding<int> GetIntBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetIntBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetIntBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as GetStringBinding, returning null when nothing matches.
        /// </summary>
        public IDataBinding<float> GetFloatBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetFloatBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetFloatBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as GetStringBinding.
        /// </summary>
        public IDataBinding<bool> GetBoolBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetBoolBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetBoolBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as GetStringBinding.
        /// </summary>
        public IDataBinding<object> GetObjectBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetObjectBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetObjectBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as GetStringBinding, for ObscuredBool bindings.
        /// </summary>
        public IDataBinding<ObscuredBool> GetObscuredBoolBinding(string bindingName)
        {
            var dDatabinding = DataBindingCollection.GetObscuredBoolBinding(bindingName);
            if (dDatabinding != null)
            {
                return dDatabinding;
            }
            string outerBindingName, innerRecursiveBindingName;
            RecursiveDataBinding Binding;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.GetObscuredBoolBinding(innerRecursiveBindingName);
                }
            }
            return null;
        }

        #region Creating DataBindings

        /// <summary>
        /// Returns false for a null or empty name and for a name already used by a group. Only
        /// group keys are checked, so a flat binding with the same name does not block it. Dotted
        /// names are accepted and stored whole, which is how nested paths such as "a.b" become
        /// reachable. When value is null, the group creates its own collection. The listener goes
        /// on the group-wide event, so it hears changes from the group's inner bindings.
        /// </summary>
        public bool AddRecursiveBinding(string bindingName,
                IDataBindingCollection value = default,
                Action listener = default)
        {
            // Input validation
            if (string.IsNullOrEmpty(bindingName) ||
                RecursiveBindings.ContainsKey(bindingName))
            {
                return false;
            }
            
            // Operation
            var RecursiveDB = new RecursiveDataBinding(value);
            if (listener != null)
            {
                RecursiveDB.OnDataChanged += listener;
            }
            RecursiveBindings.Add(bindingName, RecursiveDB);

            // return
            return true;
        }
       
        /// <summary>
        /// A dotted name is added only inside an existing group. If that group is missing, the
        /// method returns false and does not fall back to adding the dotted name to the flat
        /// collection. A name without the separator goes to the flat collection, whose own rules
        /// decide duplicates.
        /// </summary>
        public bool AddStringBinding(string bindingName, string initialValue = default,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddStringBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddStringBinding(
                bindingName, initialValue, listener);
        }

        /// <summary>
        /// This polling overload routes the same way, passing the function through to whichever
        /// collection stores the binding.
        /// </summary>
        public bool AddStringBinding(string bindingName, Func<string> pollingFunction,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddStringBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddStringBinding
                   (bindingName, pollingFunction, listener);
        }

        /// <summary>
        /// Uses the same routing as AddStringBinding. A null initialValue is passed on unchanged
        /// for the target collection to interpret.
        /// </summary>
        public bool AddIntBinding(string bindingName, int? initialValue = default,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddIntBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddIntBinding(
                bindingName, initialValue, listener);
        }


        /// <summary>
        /// This polling overload routes the same way as the value overload above.
        /// </summary>
        public bool AddIntBinding(string bindingName, Func<int> pollingFunction,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddIntBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddIntBinding
                    (bindingName, pollingFunction, listener);
        }

        /// <summary>
        /// Uses the same routing as AddStringBinding, for float bindings.
        /// </summary>
        public bool AddFloatBinding(string bindingName, float? initialValue = default,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddFloatBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddFloatBinding(
                bindingName, initialValue, listener);
        }

        /// <summary>
        /// This polling overload routes the same way as the value overload above.
        /// </summary>
        public bool AddFloatBinding(string bindingName, Func<float> pollingFunction,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddFloatBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddFloatBinding
                   (bindingName, pollingFunction, listener);
        }

        /// <summary>
        /// Uses the same routing as AddStringBinding, for bool bindings.
        /// </summary>
        public bool AddBoolBinding(string bindingName, bool? initialValue = default,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddBoolBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddBoolBinding(
                   bindingName, initialValue, listener);
        }

        /// <summary>
        /// This polling overload routes the same way as the value overload above.
        /// </summary>
        public bool AddBoolBinding(string bindingName, Func<bool> pollingFunction,
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddBoolBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddBoolBinding
                   (bindingName, pollingFunction, listener);
        }

        /// <summary>
        /// Uses the same routing as AddStringBinding. Unlike the other value overloads,
        /// initialValue has no default here.
        /// </summary>
        public bool AddObjectBinding(string bindingName, object initialValue, 
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddObjectBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddObjectBinding(
                   bindingName, initialValue, listener);
        }

        /// <summary>
        /// This polling overload routes the same way as the value overload above.
        /// </summary>
        public bool AddObjectBinding(string bindingName, Func<object> pollingFunction, 
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddObjectBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddObjectBinding
                   (bindingName, pollingFunction, listener);
        }

        /// <summary>
        /// Uses the same routing as AddStringBinding, for ObscuredBool bindings.
        /// </summary>
        public bool AddObscuredBoolBinding(string bindingName, ObscuredBool? initialValue = default, 
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddObscuredBoolBinding(
                        innerRecursiveBindingName, initialValue, listener);
                }
                return false;
            }
            return DataBindingCollection.AddObscuredBoolBinding(
                    bindingName, initialValue, listener);
        }

        /// <summary>
        /// This polling overload routes the same way as the value overload above.
        /// </summary>
        public bool AddObscuredBoolBinding(string bindingName, Func<ObscuredBool> pollingFunction, 
                Action listener = default)
        {
            string outerBindingName, innerRecursiveBindingName;
            if (GetRecursiveBindingComponents(bindingName, out outerBindingName, out innerRecursiveBindingName))
            {
                RecursiveDataBinding Binding;
                if (RecursiveBindings.TryGetValue(outerBindingName, out Binding))
                {
                    return Binding.AddObscuredBoolBinding(
                        innerRecursiveBindingName, pollingFunction, listener);
                }
                return false;
            }
            return DataBindingCollection.AddObscuredBoolBinding
                   (bindingName, pollingFunction, listener);
        }
        #endregion
    }
}
