/*
 * Saves and loads values in files through the ES2 API, with one file per fileId and each value
 * kept under its own tag inside that file. The single-value methods build a "fileId?tag=tagId"
 * path for every call. Loads check that the tag exists first and fall back to the caller's default
 * when it does not. Every exception is logged and returned as a failed PersistenceResult that
 * carries the path and the exception, so callers get a result rather than a throw. The batch
 * methods open one writer or reader for the whole file and let each PersistentItem write or read
 * its own tag.
 */
namespace CalbeVio.Persistence.Helper
{
    using Logging;
    using OwnType;
    using System;
    using System.Collections.Generic;

    public class PersistenceHelperFileSystem : PersistenceHelperBase
    {
        public PersistenceHelperFileSystem() { }

        /// <summary>
        /// A null tagId asks about the file itself, and any other tagId asks about that one tag.
        /// The branch is needed because GetPath(fileId, null) would give "fileId?tag=" instead of
        /// the bare file path.
        /// </summary>
        public override bool ExistsInternal(string fileId, string tagId)
            => ES2.Exists(tagId == null ? GetPath(fileId) : GetPath(fileId, tagId), GetSettings());

        public override void DeleteInternal(string fileId, string tagId)
        {
            // Because of the existence check, deleting a missing file or tag does nothing and
            // makes no ES2 delete call.
            if (ExistsInternal(fileId, tagId))
            {
                ES2.Delete(tagId == null ? GetPath(fileId) : GetPath(fileId, tagId), GetSettings());
            }
        }

        /// <summary>
        /// Writes every item into one file through a single writer and commits them with one Save
        /// call. An item that throws is logged and skipped, and the loop goes on, so the remaining
        /// items are still written. For example, if items A, B and C are saved and B and C both
        /// throw, both errors are logged and the result points at "fileId?tag=B".
        /// </summary>
        public override PersistenceResult SaveBatchInternal(string fileId, List<PersistentItem> items)
        {
            // The result starts as success and changes only when an item or the whole batch fails.
            // An empty items list still creates the writer, calls Save and returns success.
            var result = new PersistenceResult(true);
            try
            {
                using (var writer = ES2Writer.Create(GetPath(fileId), GetSettings()))
                {
                    foreach (var item in items)
                    {
                        try
                        {
                            item.Write(writer);
                        }
                        catch (Exception e)
                        {
                            LogErrorSave(fileId, item.TagId, e);
                            // The debug log is an extra message on top of LogErrorSave, not a
                            // replacement for it.
                            if (Logging.IsDebugging)
                            {
                                Logging.Log(this, "Error in SaveBatch: " + fileId + "/" + item.TagId + "/" + e.Message);
                            }

                            // Keeps the first failure. Once result is no longer successful, later
                            // item errors are only logged.
                            if (result.IsSuccess)
                            {
                                result = new PersistenceResult(GetPath(fileId, item.TagId), e);
                            }
                        }
                    }

                    // Save runs after the loop even if some items failed, so the items that wrote
                    // successfully are kept even when the result reports an error.
                    writer.Save();
                }
            }
            catch (Exception e)
            {
                // A failure outside a single item, such as creating the writer or the final Save,
                // replaces any item-level result with one that names the whole file path.
                LogErrorSave(fileId, "batch", e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveBatch: " + fileId + "/batch/" + e.Message);
                }

                result = new PersistenceResult(GetPath(fileId), e);
            }

            return result;
        }

        /// <summary>
        /// Works like SaveBatchInternal. Every item gets a chance to load, the first item error
        /// becomes the result, and a failure outside the items overrides it with a file-level
        /// error. An empty items list returns success without touching any item.
        /// </summary>
        public override PersistenceResult LoadBatchInternal(string fileId, List<PersistentItem> items)
        {
            var result = new PersistenceResult(true);
            try
            {
                // If the file doesn't exist,
                // load every item without a reader.
                if (!ExistsInternal(fileId, null))
                {
                    foreach (var item in items)
                    {
                        try
                        {
                            // The cast selects the ES2Reader overload of Load, because a bare null
                            // would also match the dictionary overload. With a null reader each
                            // item keeps its current value and still calls its listener.
                            item.Load((ES2Reader)null);
                        }
                        catch (Exception e)
                        {
                            LogErrorLoad(fileId, item.TagId, e);
                            if (Logging.IsDebugging)
                            {
                                Logging.Log(this, "Error in LoadBatch: " + fileId + "/" + item.TagId + "/" + e.Message);
                            }

                            if (result.IsSuccess)
                            {
                                result = new PersistenceResult(GetPath(fileId, item.TagId), e);
                            }
                        }
                    }
                }
                else
                {
                    // This branch runs only when the file exists. An item whose tag is missing
                    // from the file falls back to its default inside its own Load.
                    using (var reader = ES2Reader.Create(GetPath(fileId), GetSettings()))
                    {
                        foreach (var item in items)
                        {
                            try
                            {
                                // Each item reads its own tag from the shared reader, and an
                                // exception from one item does not stop the rest.
                                item.Load(reader);
                            }
                            catch (Exception e)
                            {
                                LogErrorLoad(fileId, item.TagId, e);
                                if (Logging.IsDebugging)
                                {
                                    Logging.Log(this, "Error in LoadBatch: " + fileId + "/" + item.TagId + "/" + e.Message);
                                }

                                if (result.IsSuccess)
                                {
                                    result = new PersistenceResult(GetPath(fileId, item.TagId), e);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, "batch", e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadBatch: " + fileId + "/batch/" + e.Message);
                }

                // A file-level failure replaces any item-level result, so the reported path is the
                // bare fileId.
                result = new PersistenceResult(GetPath(fileId), e);
            }

            return result;
        }

        /// <summary>
        /// A new settings object is built on every call, so the encryption flag and password are
        /// read again for each ES2 operation.
        /// </summary>
        private ES2Settings GetSettings()
            => new ES2Settings
            {
                encrypt = Settings.UseEncryptionFileSystem,
                encryptionPassword = Settings.PasswordFileSystem
            };

        /// <summary>
        /// For example, fileId "player" and tagId "score" give "player?tag=score", the path form
        /// that addresses one tag inside a file.
        /// </summary>
        private string GetPath(string fileId, string tagId)
            => $"{fileId}?tag={tagId}";

        /// <summary>
        /// The bare fileId addresses the whole file. The batch methods and the file-level existence
        /// check use this form.
        /// </summary>
        private string GetPath(string fileId)
            => fileId;

        /// <summary>
        /// Saves one int under its tag. Any exception is logged, and in debug mode also printed,
        /// then returned as a failed result that names the tag path. The other typed save methods
        /// follow this pattern and differ only in the value type they pass to ES2.Save.
        /// </summary>
        public override PersistenceResult SaveInternalInt(string fileId, string tagId, int value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalInt: " + fileId + "/" + tagId + "/" + e.Message);
                }

                // The failure result uses the tag path, not the file path, so the caller can tell
                // which value failed.
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalBool(string fileId, string tagId, bool value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalBool: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalFloat(string fileId, string tagId, float value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalFloat: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalString(string fileId, string tagId, string value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalString: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        /// <summary>
        /// The value is wrapped in an OwnType&lt;T&gt; before saving, so the tag holds the wrapper
        /// rather than a raw T. LoadInternalOwnType expects this wrapper and unwraps its Data.
        /// </summary>
        public override PersistenceResult SaveInternalOwnType<T>(string fileId, string tagId, T value)
        {
            try
            {
                ES2.Save(OwnType<T>.CreateNew(value), GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalOwnType: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        /// <summary>
        /// The whole list is saved under one tag. It is read back with LoadInternalInts, which uses
        /// ES2.LoadList rather than the single-value ES2.Load.
        /// </summary>
        public override PersistenceResult SaveInternalInts(string fileId, string tagId, List<int> value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalInts: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalBools(string fileId, string tagId, List<bool> value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalBools: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalFloats(string fileId, string tagId, List<float> value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalFloats: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalStrings(string fileId, string tagId, List<string> value)
        {
            try
            {
                ES2.Save(value, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalStrings: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult SaveInternalOwnTypes<T>(string fileId, string tagId, List<T> value)
        {
            try
            {
                // The capacity is set to the input count so the wrapper list does not grow while
                // it is filled. A null value list throws here, and the catch turns that into a
                // failed result.
                var typedList = new List<OwnType<T>>(value.Count);
                foreach (var v in value)
                {
                    // Wrap each value into an OwnType instance.
                    typedList.Add(OwnType<T>.CreateNew(v));
                }

                ES2.Save(typedList, GetPath(fileId, tagId), GetSettings());
                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorSave(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in SaveInternalOwnTypes: " + fileId + "/" + tagId + "/" + e.Message);
                }

                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        /// <summary>
        /// Returns success with defaultValue when the tag does not exist, so a missing value is not
        /// an error. For example, with nothing stored at "fileId?tag=lives" and a defaultValue of
        /// 3, the out value is 3 and the result is successful.
        /// </summary>
        public override PersistenceResult LoadInternalInt(string fileId, string tagId, out int result, int defaultValue)
        {
            try
            {
                // The check is made on the tag path, so a missing file and a missing tag both lead
                // to the default.
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.Load<int>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalInt: " + fileId + "/" + tagId + "/" + e.Message);
                }

                // The out parameter must be assigned on every path, so a value that could not be
                // read is reported as defaultValue alongside the failed result.
                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalBool(string fileId, string tagId, out bool result, bool defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.Load<bool>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalBool: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalFloat(string fileId, string tagId, out float result, float defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.Load<float>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalFloat: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalString(string fileId, string tagId, out string result, string defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.Load<string>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalString: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalOwnType<T>(string fileId, string tagId, out T result, T defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    // Reads the OwnType<T> wrapper written by SaveInternalOwnType and returns its
                    // Data, not the wrapper.
                    result = ES2.Load<OwnType<T>>(GetPath(fileId, tagId), GetSettings()).Data;
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalOwnType: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalInts(string fileId, string tagId, out List<int> result, List<int> defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    // List loads use ES2.LoadList with the element type. When the tag is missing,
                    // the caller's defaultValue list comes back as the same reference, not a copy.
                    result = ES2.LoadList<int>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalInts: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalBools(string fileId, string tagId, out List<bool> result, List<bool> defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.LoadList<bool>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalBools: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalFloats(string fileId, string tagId, out List<float> result, List<float> defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.LoadList<float>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalFloats: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalStrings(string fileId, string tagId, out List<string> result, List<string> defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    result = ES2.LoadList<string>(GetPath(fileId, tagId), GetSettings());
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalString: " + fileId + "/" + tagId + "/" + e.Message);
                }

                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }

        public override PersistenceResult LoadInternalOwnTypes<T>(string fileId, string tagId, out List<T> result, List<T> defaultValue)
        {
            try
            {
                if (ExistsInternal(fileId, tagId))
                {
                    // Unwrap objects
                    var typedList = ES2.LoadList<OwnType<T>>(GetPath(fileId, tagId), GetSettings());
                    // The unwrapped list is built new with the loaded count. The wrappers are
                    // dropped once their Data has been copied out.
                    result = new List<T>(typedList.Count);
                    foreach (var v in typedList)
                    {
                        result.Add(v.Data);
                    }
                }
                else
                {
                    result = defaultValue;
                }

                return new PersistenceResult(true);
            }
            catch (Exception e)
            {
                LogErrorLoad(fileId, tagId, e);
                if (Logging.IsDebugging)
                {
                    Logging.Log(this, "Error in LoadInternalOwnTypes: " + fileId + "/" + tagId + "/" + e.Message);
                }

                // On failure the out list is reassigned to defaultValue, so any partly unwrapped
                // list is discarded.
                result = defaultValue;
                return new PersistenceResult(GetPath(fileId, tagId), e);
            }
        }
    }
}
