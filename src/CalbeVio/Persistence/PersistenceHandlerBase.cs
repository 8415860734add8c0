/*
 * Offers a singleton MonoBehaviour front for saving and loading values by file id and tag id, and
 * forwards every call to the PersistenceHelper a subclass supplies. Save calls replace a null
 * string or list with an empty one before forwarding. Load calls pass the caller's default
 * through, or supply a new empty list when no default is given. On Unity's Start the subclass
 * initializes first, and then any settings it assigned are registered with the helper. The save
 * and load session hooks are virtual and succeed without doing anything unless overridden.
 */
using CalbeVio.Logging;
using CalbeVio.Persistence.Helper;
using CalbeVio.Persistence.OwnType;
using CalbeVio.Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.Persistence
{
    /// <summary>
    /// T is the concrete handler type passed to Singleton&lt;T&gt; and must be a MonoBehaviour.
    /// </summary>
    public abstract class PersistenceHandlerBase<T> : Singleton<T>, IPersistenceHandler where T : MonoBehaviour
    {
        /// <summary>
        /// Holds the settings from the last RegisterSettings call; Start also reads it, so a value
        /// a subclass assigns in InitOnStart is registered automatically.
        /// </summary>
        protected PersistenceSettings Settings;

        protected abstract void InitOnStart();
        
        /// <summary>
        /// Read on every call, so it must return a non-null helper before any save, load or
        /// RegisterSettings call, including the call Start makes.
        /// </summary>
        protected abstract PersistenceHelperBase PersistenceHelper { get; }
        
        public abstract PersistenceFeatures Features { get; }

        /// <summary>
        /// Unity calls Start once before the component's first frame. InitOnStart runs before the
        /// Settings check, so any value it assigns is picked up.
        /// </summary>
        private void Start()
        {
            InitOnStart();
            
            if (Settings != null)
            {
                RegisterSettings(Settings);
            }
        }

        /// <summary>
        /// Settings is stored before the helper is called, so it reflects the latest call even if
        /// the helper throws.
        /// </summary>
        public virtual void RegisterSettings(PersistenceSettings settings)
        {
            if (Logging.Logging.IsDebugging)
            {
                Logging.Logging.Info(this, "RegisterSettings");
            }
            
            Settings = settings;
            PersistenceHelper.RegisterSettings(settings);
        }

        #region Save

        public PersistenceResult SaveInt(string fileId, string tagId, int value)
        {
            return PersistenceHelper.SaveInternalInt(fileId, tagId, value);
        }

        public PersistenceResult SaveBool(string fileId, string tagId, bool value)
        {
            return PersistenceHelper.SaveInternalBool(fileId, tagId, value);
        }

        public PersistenceResult SaveFloat(string fileId, string tagId, float value)
        {
            return PersistenceHelper.SaveInternalFloat(fileId, tagId, value);
        }

        public PersistenceResult SaveString(string fileId, string tagId, string value)
        {
            // A null string is passed on as string.Empty, so the helper never receives null from
            // here.
            return PersistenceHelper.SaveInternalString(fileId, tagId, value ?? string.Empty);
        }

        /// <summary>
        /// Unlike the other save methods, a null value is passed to the helper unchanged.
        /// </summary>
        public PersistenceResult SaveOwnType<T2>(string fileId, string tagId, T2 value) where T2 : OwnTypeData, new()
        {
            return PersistenceHelper.SaveInternalOwnType(fileId, tagId, value);
        }

        public PersistenceResult SaveStrings(string fileId, string tagId, List<string> values)
        {
            // Here and in the other list saves, a null list is replaced with a new empty list, so
            // the helper gets an empty list instead of null.
            return PersistenceHelper.SaveInternalStrings(fileId, tagId, values ?? new List<string>(0));
        }

        public PersistenceResult SaveStringsList(string fileId, string tagId, List<List<string>> values)
        {
            return PersistenceHelper.SaveInternalStringsList(fileId, tagId, values ?? new List<List<string>>(0));
        }

        public PersistenceResult SaveInts(string fileId, string tagId, List<int> values)
        {
            return PersistenceHelper.SaveInternalInts(fileId, tagId, values ?? new List<int>(0));
        }

        public PersistenceResult SaveBools(string fileId, string tagId, List<bool> values)
        {
            return PersistenceHelper.SaveInternalBools(fileId, tagId, values ?? new List<bool>(0));
        }

        public PersistenceResult SaveFloats(string fileId, string tagId, List<float> values)
        {
            return PersistenceHelper.SaveInternalFloats(fileId, tagId, values ?? new List<float>(0));
        }
        
        public PersistenceResult SaveOwnTypes<T2>(string fileId, string tagId, List<T2> values)
            where T2 : OwnTypeData, new()
        {
             return PersistenceHelper.SaveInternalOwnTypes(fileId, tagId, values ?? new List<T2>(0));
        }

        #endregion

        #region Load

        public PersistenceResult LoadInt(string fileId, string tagId, out int result, int defaultValue = 0)
        {
            return PersistenceHelper.LoadInternalInt(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadBool(string fileId, string tagId, out bool result, bool defaultValue = false)
        {
            return PersistenceHelper.LoadInternalBool(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadFloat(string fileId, string tagId, out float result, float defaultValue = 0f)
        {
            return PersistenceHelper.LoadInternalFloat(fileId, tagId, out result, defaultValue);
        }

        /// <summary>
        /// A missing string defaults to the empty string, which is also what SaveString passes on
        /// for null.
        /// </summary>
        public PersistenceResult LoadString(string fileId, string tagId, out string result, string defaultValue = "")
        {
            return PersistenceHelper.LoadInternalString(fileId, tagId, out result, defaultValue);
        }

        /// <summary>
        /// The default is null unless the caller gives one, unlike the list loads without a
        /// default, which supply an empty list.
        /// </summary>
        public PersistenceResult LoadOwnType<T2>(string fileId, string tagId, out T2 result, T2 defaultValue = null)
            where T2 : OwnTypeData, new()
        {
            PersistenceResult loadResult = PersistenceHelper.LoadInternalOwnType(fileId, tagId, out result, defaultValue);
            return loadResult;
        }

        public PersistenceResult LoadStrings(string fileId, string tagId, out List<string> result)
        {
            // A new empty list is created as the default on each call, so separate calls never
            // share a default list.
            return LoadStrings(fileId, tagId, out result, new List<string>(0));
        }

        public PersistenceResult LoadStringsList(string fileId, string tagId, out List<List<string>> result)
        {
            return LoadStringsList(fileId, tagId, out result, new List<List<string>>(0));
        }

        /// <summary>
        /// The explicit defaultValue may be null and is passed to the helper as given.
        /// </summary>
        public PersistenceResult LoadStrings(string fileId, string tagId, out List<string> result, List<string> defaultValue)
        {
            return PersistenceHelper.LoadInternalStrings(fileId, tagId, out result, defaultValue);
        }

        /// <summary>
        /// Here too the default is null when it is omitted.
        /// </summary>
        public PersistenceResult LoadOwnTypes<T2>(string fileId, string tagId, out List<T2> result,
            List<T2> defaultValue = null) where T2 : OwnTypeData, new()
        {
            return PersistenceHelper.LoadInternalOwnTypes(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadStringsList(string fileId, string tagId, out List<List<string>> result, List<List<string>> defaultValue)
        {
            return PersistenceHelper.LoadInternalStringsList(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadInts(string fileId, string tagId, out List<int> result)
        {
            return LoadInts(fileId, tagId, out result, new List<int>(0));
        }

        public PersistenceResult LoadInts(string fileId, string tagId, out List<int> result, List<int> defaultValue)
        {
            return PersistenceHelper.LoadInternalInts(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadBools(string fileId, string tagId, out List<bool> result)
        {
            return LoadBools(fileId, tagId, out result, new List<bool>(0));
        }

        public PersistenceResult LoadBools(string fileId, string tagId, out List<bool> result, List<bool> defaultValue)
        {
            return PersistenceHelper.LoadInternalBools(fileId, tagId, out result, defaultValue);
        }

        public PersistenceResult LoadFloats(string fileId, string tagId, out List<float> result)
        {
            return LoadFloats(fileId, tagId, out result, new List<float>(0));
        }

        public PersistenceResult LoadFloats(string fileId, string tagId, out List<float> result, List<float> defaultValue)
        {
            return PersistenceHelper.LoadInternalFloats(fileId, tagId, out result, defaultValue);
        }

        #endregion

        #region Helper

        /// <summary>
        /// tagId is optional and is forwarded as null when omitted; the helper decides what a null
        /// tag means.
        /// </summary>
        public virtual bool Exists(string fileId, string tagId = null)
        {
            return PersistenceHelper.ExistsInternal(fileId, tagId);
        }

        /// <summary>
        /// Forwards in the same way as Exists, with a null tagId when it is omitted.
        /// </summary>
        public virtual void Delete(string fileId, string tagId = null)
        {
            PersistenceHelper.DeleteInternal(fileId, tagId);
        }
        
        #endregion

        #region Batch
        
        /// <summary>
        /// Forwards the whole item list for one file in a single helper call.
        /// </summary>
        public PersistenceResult SaveBatch(string fileId, List<PersistentItem> items)
        {
            return PersistenceHelper.SaveBatchInternal(fileId, items);
        }

        public PersistenceResult LoadBatch(string fileId, List<PersistentItem> items)
        {
            return PersistenceHelper.LoadBatchInternal(fileId, items);
        }
        
        #endregion
        
        #region Encrypted only

        /// <summary>
        /// The base implementation does nothing and reports success; subclasses may override it.
        /// </summary>
        protected virtual bool StartSaveInternal()
        {
            return true;
        }

        protected virtual bool EndSaveInternal()
        {
            return true;
        }

        protected virtual bool StartLoadInternal()
        {
            return true;
        }

        /// <summary>
        /// Unlike the other hooks, the base reports false, so DeleteAll fails unless a subclass
        /// overrides it.
        /// </summary>
        protected virtual bool DeleteAllInternal()
        {
            return false;
        }

        /// <summary>
        /// The public methods only call the protected hooks, so subclasses change this behaviour by
        /// overriding the hooks.
        /// </summary>
        public bool StartSave()
        {
            return StartSaveInternal();
        }

        public bool EndSave()
        {
            return EndSaveInternal();
        }

        public bool StartLoad()
        {
            return StartLoadInternal();
        }

        public bool DeleteAll()
        {
            return DeleteAllInternal();
        }

        #endregion
    }
}
