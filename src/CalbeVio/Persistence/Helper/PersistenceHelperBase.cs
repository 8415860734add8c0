using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using MiniJSON;
using CalbeVio.Persistence.OwnType;
using JetBrains.Annotations;

namespace CalbeVio.Persistence.Helper {
    /// <summary>
    /// Abstract persistence helper base. This is the interface between a specific implementation of data
    /// storage such as file streams, playerprefs or ES2 and the rest of CalbeVio. This abstract implementation
    /// provides the most data formats and allows easy creation of own implementations. Methods with the suffix
    /// "Internal" are the ones that need to be overridden in these implementations
    /// </summary>
	public abstract class PersistenceHelperBase {
        /// <summary>
        /// Template for the count of the data of a list
        /// </summary>
        [NotNull]
        private const string LISTS_COUNT = "{0}_XcntX";
        /// <summary>
        /// Template for the data entry of a list entry
        /// </summary>
        [NotNull]
        private const string LISTS_ENTRY = "{0}_XitemX_{1}";

        /// <summary>
        /// Settings of this instance
        /// </summary>
        protected PersistenceSettings Settings;

        /// <summary>
        /// Implementation for saving an int. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalInt(string fileId, string tagId, int value);

        /// <summary>
        /// Implementation for saving a boolean. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalBool(string fileId, string tagId, bool value);
        
        /// <summary>
        /// Implementation for saving a float. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalFloat(string fileId, string tagId, float value);
        
        /// <summary>
        /// Implementation for saving a string. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalString(string fileId, string tagId, string value);

        /// <summary>
        /// Implementation for saving a generic ownType that supports saving. This is optionally executed within an 
        /// own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        /// <typeparam name="T">
        /// The OwnType this function is going to store
        /// </typeparam>
        public abstract PersistenceResult SaveInternalOwnType<T>(string fileId, string tagId, T value) where T : OwnTypeData, new();
        

        /// <summary>
        /// Implementation for saving a list of ints. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalInts(string fileId, string tagId, List<int> value);
        
        /// <summary>
        /// Implementation for saving a list of floats. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalFloats(string fileId, string tagId, List<float> value);
        
        /// <summary>
        /// Implementation for saving a list of bools. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalBools(string fileId, string tagId, List<bool> value);
        
        /// <summary>
        /// Implementation for saving a list of strings. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        public abstract PersistenceResult SaveInternalStrings(string fileId, string tagId, List<string> value);
        
        /// <summary>
        /// Implementation for saving a list of generic ownTypes that support saving. This is optionally executed 
        /// within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='value'>
        /// The value to set.
        /// </param>
        /// <typeparam name="T">
        /// The OwnType this function is going to store
        /// </typeparam>
        public abstract PersistenceResult SaveInternalOwnTypes<T>(string fileId, string tagId, List<T> value) where T : OwnTypeData, new();

        /// <summary>
        /// Implementation for loading an int. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalInt(string fileId, string tagId, out int result, int defaultValue);
        
        /// <summary>
        /// Implementation for loading an bool. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalBool(string fileId, string tagId, out bool result, bool defaultValue);
        
        /// <summary>
        /// Implementation for loading an float. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalFloat(string fileId, string tagId, out float result, float defaultValue);
        
        /// <summary>
        /// Implementation for loading an string. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalString(string fileId, string tagId, out string result, string defaultValue);

        /// <summary>
        /// Implementation for loading an OwnType instance. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        /// <typeparam name="T">
        /// The ownType of the OwnTypeData that is going to be loaded.
        /// </typeparam>
        public abstract PersistenceResult LoadInternalOwnType<T>(string fileId, string tagId, out T result, T defaultValue) where T : OwnTypeData, new();
        
        /// <summary>
        /// Implementation for loading a list of ints. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalInts(string fileId, string tagId, out List<int> result, List<int> defaultValue);
        
        /// <summary>
        /// Implementation for loading a list of bools. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalBools(string fileId, string tagId, out List<bool> result, List<bool> defaultValue);
        
        /// <summary>
        /// Implementation for loading a list of floats. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalFloats(string fileId, string tagId, out List<float> result, List<float> defaultValue);
        
        /// <summary>
        /// Implementation for loading a list of strings. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalStrings(string fileId, string tagId, out List<string> result, List<string> defaultValue);

        /// <summary>
        /// Implementation for loading a list of generic OwnTypes. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='result'>
        /// The result of the loaded value, if the operation was successful.
        /// </param>
        /// <param name='defaultValue'>
        /// The default value, that is going to be returned, if the load was not successful.
        /// </param>
        public abstract PersistenceResult LoadInternalOwnTypes<T>(string fileId, string tagId, out List<T> result, List<T> defaultValue = null) where T : OwnTypeData, new();

        /// <summary>
        /// Implementation for checking if a value exists. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <returns>
        /// If the passed metadata does exist.
        /// </returns>
        public abstract bool ExistsInternal(string fileId, string tagId);

        /// <summary>
        /// Implementation for deleting a value. This is optionally executed within an own thread
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        public abstract void DeleteInternal(string fileId, string tagId);
        
        //Batch operation internals - they are here to make optimisations possible.

        /// <summary>
        /// Implementation for saving a batch of data - they are all going to be saved within the same file 
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='items'>
        /// An enumerator to step through the Items to be saved.
        /// </param>
        public abstract PersistenceResult SaveBatchInternal(string fileId, List<PersistentItem> items);

        /// <summary>
        /// Implementation for loading a batch of data - they are all going to be loaded from the same file 
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='items'>
        /// The Items to be loaded.
        /// </param>
        public abstract PersistenceResult LoadBatchInternal(string fileId, List<PersistentItem> items);

        /// <summary>
        /// Implementation for SaveInternalStringsList, that is based of the Batch internals, so it's fast
        /// </summary>
        /// <returns>
        /// The saving result - with error cause if saving did not work.
        /// </returns>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='values'>
        /// The data to save
        /// </param>
        public PersistenceResult SaveInternalStringsList(string fileId, string tagId, List<List<string>> values) {

            // The capacity is values.Count + 1 because the count item is added before the entries.
            // For example, 3 inner lists give 4 batch items.
            List<PersistentItem> persistentItems = new List<PersistentItem>(values.Count + 1);
            // The count is saved under "{tagId}_XcntX". The loader reads this key first to learn
            // how many entry keys it has to read.
            persistentItems.Add(new PersistentIntItem(GetListCount(tagId), values.Count));
            for (int j = 0; j < values.Count; j++) {
                // Each inner list is saved under "{tagId}_XitemX_{j}". For example, tagId "scores"
                // with j = 2 gives "scores_XitemX_2".
                PersistentStringsItem item = new PersistentStringsItem(GetListEntry(tagId, j), values[j]);
                persistentItems.Add(item);
            }

            // The count and all entries go through one batch call. An empty outer list still
            // writes a count of 0.
            return SaveBatchInternal(fileId, persistentItems);
        }

        /// <summary>
        /// Implementation for LoadInternalStringsList, that is based of the Batch internals, so it's fast
        /// </summary>
        /// <returns>
        /// The loading result - with error cause if loading did not work.
        /// </returns>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='values'>
        /// Where the read data is saved.
        /// </param>
        /// <param name='defaultValues'>
        /// The default value to use if reading did not work or has missing data.
        /// </param>
        public PersistenceResult LoadInternalStringsList(string fileId, string tagId, out List<List<string>> values, List<List<string>> defaultValues) {
            //As first, load count of items
            int count = 0;
            // The count is loaded with a default of -1. If the load fails or gives a negative
            // count, the caller gets defaultValues unchanged, along with the count load's result.
            PersistenceResult countLoad;
            // The assignment inside the condition keeps the count load's result, so it can be
            // returned as-is when the load fails.
            if (!(countLoad = LoadInternalInt(fileId, GetListCount(tagId), out count, -1)).IsSuccess || count < 0) {
                values = defaultValues;
                return countLoad;
            }

            //We can now initabilize all result fields, by either calling them with the blank list or the parameters
            //value, if they do not exist
            List<string> blankList = new List<string>();
            // First every slot is filled from defaultValues, or with the shared blank list once
            // the index is past defaultValues.Count. Slots that the batch does not overwrite keep
            // these values.
            values = new List<List<string>>(count);
            for(int i = 0; i < count; i++) {
                // This reads defaultValues.Count whenever count is above 0, so defaultValues must
                // not be null on that path. One blank list instance is shared by every slot past
                // the defaults.
                values.Add(i >= defaultValues.Count ? blankList : defaultValues[i]);
            }
            // An out parameter cannot be captured by an anonymous method, so this local holds the
            // same list for the callbacks below to write into.
            List<List<string>> valuesInner = values; //For being reference copy

            //Now create the set of items, we need to load in one go.
            if(count == 0) {
                // A stored count of 0 returns success with an empty list and makes no batch call.
                return new PersistenceResult(true);
            }
            List<PersistentItem> persistentItems = new List<PersistentItem>(count);
            for(int i = 0; i < count; i++) {
                // Each callback needs its own index. A per-iteration copy keeps every delegate
                // from seeing the loop's final value of i.
                int copyOfI = i;
                // The blank list is passed as each item's starting value. The callback then writes
                // the loaded list into slot copyOfI of the result.
                PersistentStringsItem item = new PersistentStringsItem(GetListEntry(tagId, i), blankList, 
                   delegate(List<string> arg) {
                    // This assigns into valuesInner, which is the same list object as values, so
                    // results written during LoadBatchInternal reach the caller.
                    valuesInner[copyOfI] = arg;
                });

                // The entry keys must match the "{tagId}_XitemX_{i}" pattern used by
                // SaveInternalStringsList, or saved entries will not be found.
                persistentItems.Add(item);
            }

            //done, go and load it
            return LoadBatchInternal(fileId, persistentItems);
        }

        /// <summary>
        /// Registers the setting with this helper.
        /// </summary>
        /// <param name="settings">The settings to register with this helper.</param>
        public void RegisterSettings(PersistenceSettings settings) {
            // The Log* methods below read Settings.AnalyticsHandler, so they need this to be
            // called first. Settings itself must not be null when they run.
            Settings = settings;
        }

        /// <summary>
        /// If an exception was thrown within saving, this function can be called to log it.
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='exception'>
        /// The exception - will probably be logged as user feedback message
        /// </param>
        public void LogErrorSave(string fileId, string tagId, Exception exception) {
            // If no analytics handler is set, save errors are dropped without any output.
            if (Settings.AnalyticsHandler == null) {
                return;
            }
            
            // The event label combines file and tag, for example "FileA/userID".
            string name = fileId + "/" + tagId;
            Settings.AnalyticsHandler.LogEvent("persistence.save.error", name, exception.Message, 0);
        }

        /// <summary>
        /// If an exception was thrown within the helper, this function can be called to log it.
        /// </summary>
        /// <param name="exception">
        /// The exception - will be logged as user feedback message, if a message is passed to the Log. If the param 
        /// is null, "none" will be set, instead.
        /// </param>
        /// <param name="message">
        /// The message of the exception to be logged. 
        /// </param>
        public void LogError(string message, Exception exception = null) {
            // If no analytics handler is set, the error is dropped without any output.
            if (Settings.AnalyticsHandler == null) {
                return;
            }

            // A null exception is reported as "none", so this method can be used for errors that
            // have no exception.
            Settings.AnalyticsHandler.LogEvent("persistence.error", message, exception == null ? "none" : exception.Message, 0);
        }

        /// <summary>
        /// If an exception was thrown within loading, this function can be called to log it.
        /// </summary>
        /// <param name='fileId'>
        /// The metadata to determine the storage file - PlayerPrefs, File A, File B...
        /// </param>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='exception'>
        /// The exception - will probably be logged as user feedback message
        /// </param>
        public void LogErrorLoad(string fileId, string tagId, Exception exception) {
            // If no analytics handler is set, load errors are dropped without any output.
            if (Settings.AnalyticsHandler == null) {
                return;
            }
            // Uses the same "fileId/tagId" label format as LogErrorSave, so save and load events
            // can be matched up.
            string name = fileId + "/" + tagId;
            Settings.AnalyticsHandler.LogEvent("persistence.load.error", name, exception.Message, 0);
        }

        /// <summary>
        /// Gets the metadata under which a item's list count is saved
        /// </summary>
        /// <returns>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </returns>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        [NotNull]
        private string GetListCount([NotNull] string tagId) {
            // For example, tagId "scores" gives "scores_XcntX". Save and load both build the count
            // key here so they stay in step.
            return string.Format(LISTS_COUNT, tagId);
        }

        /// <summary>
        /// Gets the metadata under which a item's list entry is saved
        /// </summary>
        /// <returns>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </returns>
        /// <param name='tagId'>
        /// The metadata to determine the storage location within the file - "userID", "accumulated_score"...
        /// </param>
        /// <param name='itemIndex'>
        /// The index of the item, to load - this is 0-based.
        /// </param>
        [NotNull]
        private string GetListEntry([NotNull] string tagId, int itemIndex) {
            // For example, tagId "scores" with index 0 gives "scores_XitemX_0". The index is
            // formatted with no padding.
            return string.Format(LISTS_ENTRY, tagId, itemIndex);
        }
	}
}
