/*
 * Keeps saved values in memory as a two-level map from file id to tag id to value, and turns that
 * whole map into one gzip-compressed byte array and back. Save methods write into the map through
 * GetOrCreate, which creates a file's inner map on its first write. Load methods read from the map
 * and fall back to the caller's default when the file, the tag or the stored type doesn't match.
 * ExtractBytesInternal flattens the map with TransformToSerializable, runs BinaryFormatter over it
 * and compresses the result. InjectBytesInternal decompresses, deserializes through
 * SavedTypesBinder and rebuilds the map with TransformFromSerializable, replacing all earlier
 * contents. Save, load and batch methods log their errors and return them in a PersistenceResult
 * instead of throwing.
 */
using CalbeVio.Persistence.OwnType;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using CalbeVio.Logging;

namespace CalbeVio.Persistence.Helper
{
    /// <summary>
    /// Everything an instance holds lives in Dictionary, and nothing leaves memory until a caller
    /// takes the bytes from ExtractBytesInternal. InjectBytesInternal overwrites the in-memory
    /// state as a whole rather than merging into it.
    /// </summary>
    public class PersistenceHelperByteArray : PersistenceHelperBase
    {
        /// <summary>
        /// Chunk size for each Read in Decompress. It limits only a single read, not the size of
        /// the decompressed data, which collects in a growing MemoryStream.
        /// </summary>
        const int TEMP_BUFFER_LENGTH = 1024;

        /// <summary>
        /// The outer key is the file id and the inner key is the tag id. The save methods below
        /// store boxed ints, bools, floats or strings, copied lists of those, or a
        /// Queue&lt;object&gt; for OwnType values. What batch items store depends on
        /// PersistentItem.Write.
        /// </summary>
        protected Dictionary<string, Dictionary<string, object>> Dictionary;

        /// <summary>
        /// Starts with an empty map, so ExistsInternal returns false and every load yields its
        /// default until values are saved or injected.
        /// </summary>
        public PersistenceHelperByteArray()
        {
            Dictionary = new Dictionary<string, Dictionary<string, object>>();
        }

        /// <summary>
        /// Sets the MONO_REFLECTION_SERIALIZER environment variable for the running process.
        /// ExtractBytesInternal and InjectBytesInternal both call it right before they use
        /// BinaryFormatter, so the variable is set whichever of them runs first.
        /// </summary>
        protected static void HackMono()
        {
            Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        }

        /// <summary>
        /// Drops every file and tag at once, while DeleteInternal with an empty tag drops only one
        /// file.
        /// </summary>
        public void DeleteAllInternal()
        {
            Dictionary.Clear();
        }


        /// <summary>
        /// Replaces the whole in-memory store with the contents of bytes in the form
        /// ExtractBytesInternal produces. The steps run in a fixed order: decompress, clear,
        /// deserialize, rebuild. Exceptions from these steps are not caught here.
        /// </summary>
        public void InjectBytesInternal(byte[] bytes)
        {
            // Decompression runs before the clear, so if it throws, Dictionary keeps its old
            // contents.
            bytes = Decompress(bytes);

            // From here on the old contents are gone, even if deserialization fails later. An
            // empty decompressed array leaves the store empty.
            Dictionary.Clear();

            if (bytes != null && bytes.Length > 0)
            {
                using (var stream = new MemoryStream(bytes))
                {
                    var deserializer = new BinaryFormatter();
                    // The binder is attached before Deserialize so that every type named in the
                    // stream is checked first. A rejected type makes Deserialize throw, and the
                    // store stays cleared.
                    deserializer.Binder = new SavedTypesBinder();
                    HackMono();

                    // The as cast yields null when the stream's root is some other allowed type,
                    // such as a bare List<int>. In that case the store simply stays empty.
                    var theObject = deserializer.Deserialize(stream) as List<KeyValuePair<string, List<KeyValuePair<string, object>>>>;

                    if (theObject != null)
                    {
                        TransformFromSerializable(theObject);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the formatter build only the types this helper writes: the lists and pairs of the
        /// saved dictionary and the primitive, string, list and queue values of its entries.
        /// </summary>
        private class SavedTypesBinder : SerializationBinder
        {
            /// <summary>
            /// Rebuilds the assembly-qualified name from the two parts the stream supplies and
            /// resolves it with Type.GetType. A name that doesn't resolve comes back null and is
            /// rejected the same way as a type that isn't allowed.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsSavedType(type)) throw new SerializationException("Type not allowed in saved data: " + typeName);
                return type;
            }

            /// <summary>
            /// Checks a type recursively, so every generic argument must pass as well. For example,
            /// List&lt;KeyValuePair&lt;string, object&gt;&gt; passes because List&lt;&gt; and
            /// KeyValuePair&lt;,&gt; are listed and string and object pass. Dictionary&lt;string,
            /// object&gt; fails at the generic-definition test. Arrays and non-generic classes
            /// other than string and object fail because they are neither primitive nor generic.
            /// </summary>
            private static bool IsSavedType(Type type)
            {
                // IsPrimitive covers int, bool and float, the scalar types the save methods store.
                // object passes because the saved pair values are declared as object.
                if (type.IsPrimitive || type == typeof(string) || type == typeof(object)) return true;
                if (!type.IsGenericType) return false;
                var definition = type.GetGenericTypeDefinition();
                return (definition == typeof(List<>) || definition == typeof(Queue<>) || definition == typeof(KeyValuePair<,>)) && Array.TrueForAll(type.GetGenericArguments(), IsSavedType);
            }
        }

        /// <summary>
        /// Produces the bytes that InjectBytesInternal reads back: the TransformToSerializable
        /// snapshot, serialized with BinaryFormatter and then gzip-compressed. Dictionary itself is
        /// left unchanged. If a stored value can't be serialized, Serialize throws, and the
        /// exception leaves this method.
        /// </summary>
        public byte[] ExtractBytesInternal()
        {
            byte[] result = null;

            using (var stream = new MemoryStream())
            {
                var serializer = new BinaryFormatter();

                HackMono();
                serializer.Serialize(stream, TransformToSerializable());
                // ToArray copies only the bytes actually written, not the stream's larger internal
                // buffer.
                result = stream.ToArray();
            }
            return Compress(result);
        }

        /// <summary>
        /// Flattens the two-level map into lists of pairs, the shape that InjectBytesInternal casts
        /// back to. Values go into the pairs by reference and are not copied. A file whose inner
        /// map is empty is left out. For example, a file whose only tag was deleted no longer
        /// exists after a round trip through bytes, so ExistsInternal(fileId, null) turns from true
        /// to false.
        /// </summary>
        protected List<KeyValuePair<string, List<KeyValuePair<string, object>>>> TransformToSerializable()
        {
            var result = new List<KeyValuePair<string, List<KeyValuePair<string, object>>>>();
            foreach (var outerKey in Dictionary.Keys)
            {
                var outerValue = Dictionary[outerKey];
                var innerResult = new List<KeyValuePair<string, object>>();
                foreach (var innerKey in outerValue.Keys)
                {
                    var innerValue = outerValue[innerKey];
                    var pair = new KeyValuePair<string, object>(innerKey, innerValue);
                    innerResult.Add(pair);
                }
                if (innerResult.Count > 0)
                {
                    result.Add(new KeyValuePair<string, List<KeyValuePair<string, object>>>(outerKey, innerResult));
                }
            }
            return result;
        }

        /// <summary>
        /// Rebuilds Dictionary from the serialized shape. Inner entries go in through the indexer,
        /// so a repeated tag id keeps its last value. Outer entries go in through Add, which throws
        /// on a repeated file id and leaves behind the files added so far. Files with no tags are
        /// skipped, which matches the rule in TransformToSerializable.
        /// </summary>
        protected void TransformFromSerializable(List<KeyValuePair<string, List<KeyValuePair<string, object>>>> theObject)
        {
            // Clearing here as well means this method replaces the store even when it is called
            // directly and not through InjectBytesInternal.
            Dictionary.Clear();

            foreach (var outerValue in theObject)
            {
                var innerResult = new Dictionary<string, object>();
                foreach (var innerValue in outerValue.Value)
                {
                    innerResult[innerValue.Key] = innerValue.Value;
                }
                if (innerResult.Count > 0)
                {
                    Dictionary.Add(outerValue.Key, innerResult);
                }
            }
        }

        /// <summary>
        /// Gzips input into a new MemoryStream. ToArray must run after the inner using ends,
        /// because disposing the GZipStream writes the remaining compressed data and trailer.
        /// MemoryStream.ToArray still works after the stream has been closed.
        /// </summary>
        byte[] Compress(byte[] input)
        {
            byte[] result;
            using (var inputStream = new MemoryStream())
            {
                using (var compressStream = new Unity.IO.Compression.GZipStream(inputStream, Unity.IO.Compression.CompressionMode.Compress))
                {
                    compressStream.Write(input, 0, input.Length);
                }
                result = inputStream.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Reads the whole gzip stream in chunks of TEMP_BUFFER_LENGTH until Read returns 0, so
        /// output of any length is collected. For instance, 2500 bytes might arrive as reads of
        /// 1024, 1024 and 452, followed by the 0 that ends the loop.
        /// </summary>
        byte[] Decompress(byte[] input)
        {
            using (var inputStream = new MemoryStream(input))
            {
                using (var decompressStream = new Unity.IO.Compression.GZipStream(inputStream, Unity.IO.Compression.CompressionMode.Decompress))
                {
                    using (var resultStream = new MemoryStream())
                    {
                        var loadedByte = 0;
                        var tempBuffer = new byte[TEMP_BUFFER_LENGTH];
                        while ((loadedByte = decompressStream.Read(tempBuffer, 0, TEMP_BUFFER_LENGTH)) > 0)
                        {
                            resultStream.Write(tempBuffer, 0, loadedByte);
                        }
                        return resultStream.ToArray();
                    }
                }
            }
        }
        /// <summary>
        /// Returns the inner map for fileId and adds an empty one first if it is missing, so every
        /// save creates its file on demand. A file created this way that never receives a tag is
        /// dropped by TransformToSerializable.
        /// </summary>
        protected Dictionary<string, object> GetOrCreate(string fileId)
        {
            if (!Dictionary.TryGetValue(fileId, out var fileDict))
            {
                fileDict = new Dictionary<string, object>();
                Dictionary.Add(fileId, fileDict);
            }
            return fileDict;
        }


        /// <summary>
        /// With a null or empty tagId, this checks only whether the file exists, even a file with
        /// no tags left. Otherwise both the file and the tag must be present. A null fileId makes
        /// the dictionary throw ArgumentNullException, which this method does not catch.
        /// </summary>
        public override bool ExistsInternal(string fileId, string tagId)
        {
            bool result;
            if (string.IsNullOrEmpty(tagId))
            {
                result = Dictionary.ContainsKey(fileId);
            }
            else
            {
                result = Dictionary.TryGetValue(fileId, out var fileDict) && fileDict.ContainsKey(tagId);
            }
            return result;
        }

        /// <summary>
        /// Follows the same empty-tag rule as ExistsInternal: with no tagId the whole file is
        /// removed, otherwise only the one tag. Removing a file or tag that is missing does
        /// nothing. Removing the last tag leaves an empty file in memory, and ExistsInternal still
        /// reports that file until the next round trip through bytes.
        /// </summary>
        public override void DeleteInternal(string fileId, string tagId)
        {
            if (string.IsNullOrEmpty(tagId))
            {
                Dictionary.Remove(fileId);
            }
            else
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    fileDict.Remove(tagId);
                }
            }
        }

        /// <summary>
        /// Writes every item into the same file map, so one batch always targets a single file. A
        /// failing item doesn't stop the others: it is logged, and only the first such failure
        /// becomes the returned result. The outer catch handles failures outside the items, such as
        /// GetOrCreate throwing on a null fileId or items being null, and replaces the result with
        /// a file-level error.
        /// </summary>
        public override PersistenceResult SaveBatchInternal(string fileId, List<PersistentItem> items)
        {
            PersistenceResult result = new PersistenceResult(true);
            try
            {
                var fileDict = GetOrCreate(fileId);

                foreach (var item in items)
                {
                    try
                    {
                        item.Write(fileDict);
                    }
                    catch (Exception theException)
                    {
                        LogErrorSave(fileId, item.TagId, theException);

                        // The detailed message goes to the general log only when debugging is on.
                        // LogErrorSave runs either way.
                        if (Logging.Logging.IsDebugging)
                            Logging.Logging.Log(this, "Error in SaveBatch: " + fileId + "/" + item.TagId + "/" + theException.Message);

                        // Keeps only the first item failure. With three items where the second and
                        // third fail, the result carries the path of the second one.
                        if (result.IsSuccess)
                        {
                            result = new PersistenceResult(GetPath(fileId, item.TagId), theException);
                        }
                    }
                }
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, "batch", theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveBatch: " + fileId + "/batch/" + theException.Message);

                // Overwrites any earlier item failure, because a failure at this level means the
                // batch as a whole did not run through.
                result = new PersistenceResult(GetPath(fileId), theException);
            }

            return result;
        }

        /// <summary>
        /// Mirrors SaveBatchInternal, except that it never creates the file. When fileId is
        /// missing, TryGetValue leaves fileDict null, and that null is what each item's Load
        /// receives.
        /// </summary>
        public override PersistenceResult LoadBatchInternal(string fileId, List<PersistentItem> items)
        {
            PersistenceResult result = new PersistenceResult(true);
            try
            {
                Dictionary.TryGetValue(fileId, out var fileDict);

                foreach (var item in items)
                {
                    try
                    {
                        item.Load(fileDict);
                    }
                    catch (Exception theException)
                    {
                        LogErrorLoad(fileId, item.TagId, theException);

                        if (Logging.Logging.IsDebugging)
                            Logging.Logging.Log(this, "Error in LoadBatch: " + fileId + "/" + item.TagId + "/" + theException.Message);

                        if (result.IsSuccess)
                        {
                            result = new PersistenceResult(GetPath(fileId, item.TagId), theException);
                        }
                    }
                }
            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, "batch", theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadBatch: " + fileId + "/batch/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId), theException);
            }

            return result;
        }

        /// <summary>
        /// Builds the path text used in error results and debug messages. For file "save" and tag
        /// "level", it returns "save/level".
        /// </summary>
        private string GetPath(string fileId, string tagId)
        {
            return fileId + "/" + tagId;
        }

        /// <summary>
        /// The file-level form, with no tag part, used when a whole batch fails.
        /// </summary>
        private string GetPath(string fileId)
        {
            return fileId;
        }
        /// <summary>
        /// Stores the boxed value under the tag and replaces any earlier value, whatever its type.
        /// A null fileId makes GetOrCreate throw, and that failure comes back as a failed result.
        /// The scalar save methods that follow work the same way and differ only in the stored
        /// type.
        /// </summary>
        public override PersistenceResult SaveInternalInt(string fileId, string tagId, int value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                // Later loads unbox with an exact-type cast, so a value saved here can be read
                // back only through LoadInternalInt. LoadInternalFloat on the same tag returns its
                // default.
                fileDict[tagId] = value;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalInt: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Works the same as SaveInternalInt but stores a boxed bool, which only LoadInternalBool
        /// unboxes.
        /// </summary>
        public override PersistenceResult SaveInternalBool(string fileId, string tagId, bool value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = value;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalBool: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Works the same as SaveInternalInt but stores a boxed float, which only LoadInternalFloat
        /// unboxes.
        /// </summary>
        public override PersistenceResult SaveInternalFloat(string fileId, string tagId, float value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = value;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalFloat: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// A null value is stored as it is. LoadInternalString later turns a stored null into its
        /// default.
        /// </summary>
        public override PersistenceResult SaveInternalString(string fileId, string tagId, string value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = value;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalString: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Stores the Queue&lt;object&gt; that OwnType's WriteToMemory fills, not the T value
        /// itself. Every object placed in that queue must also pass SavedTypesBinder when the bytes
        /// are read back. LoadInternalOwnType hands the same queue to ReadFromMemory.
        /// </summary>
        public override PersistenceResult SaveInternalOwnType<T>(string fileId, string tagId, T value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                var queue = new Queue<object>();
                OwnType<T>.CreateNew(value).WriteToMemory(queue);

                fileDict[tagId] = queue;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalOwnType: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Stores a copy of the list, so later changes to the caller's list don't reach the saved
        /// value. A null list makes the List constructor throw ArgumentNullException, which comes
        /// back as a failed result.
        /// </summary>
        public override PersistenceResult SaveInternalInts(string fileId, string tagId, List<int> value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = new List<int>(value);
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalInts: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Copies the list in the same way as SaveInternalInts, storing a List&lt;bool&gt;.
        /// </summary>
        public override PersistenceResult SaveInternalBools(string fileId, string tagId, List<bool> value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = new List<bool>(value);
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalBools: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Copies the list in the same way as SaveInternalInts, storing a List&lt;float&gt;.
        /// </summary>
        public override PersistenceResult SaveInternalFloats(string fileId, string tagId, List<float> value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = new List<float>(value);
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalFloats: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Copies the list in the same way as SaveInternalInts, storing a List&lt;string&gt;. Null
        /// elements are copied as they are.
        /// </summary>
        public override PersistenceResult SaveInternalStrings(string fileId, string tagId, List<string> value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                fileDict[tagId] = new List<string>(value);
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalStrings: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Packs a list of OwnType values into one queue: first the item count, then each item's
        /// data in order. For two items, the queue holds 2, then what the first item wrote, then
        /// what the second item wrote. LoadInternalOwnTypes relies on that leading count to know
        /// how many items to read.
        /// </summary>
        public override PersistenceResult SaveInternalOwnTypes<T>(string fileId, string tagId, List<T> value)
        {
            PersistenceResult result;

            try
            {
                var fileDict = GetOrCreate(fileId);
                var queue = new Queue<object>();

                queue.Enqueue(value.Count);
                foreach (var item in value)
                {
                    OwnType<T>.CreateNew(item).WriteToMemory(queue);
                }

                fileDict[tagId] = queue;
                result = new PersistenceResult(true);
            }
            catch (Exception theException)
            {
                LogErrorSave(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in SaveInternalOwnTypes: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return result;
        }

        /// <summary>
        /// Falls back to defaultValue with a success result when the file or tag is missing. It
        /// does the same when the stored value is not a boxed int, because unboxing needs the exact
        /// type and throws InvalidCastException otherwise. A stored null throws
        /// NullReferenceException instead, which reaches the outer catch and yields defaultValue
        /// with a failed result.
        /// </summary>
        public override PersistenceResult LoadInternalInt(string fileId, string tagId, out int result, int defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (int)theObject;
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                // Success is reported on every path that reaches this line, including the
                // fallbacks to defaultValue. Only the catch below produces a failed result.
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalInt: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Uses the same lookup and fallbacks as LoadInternalInt, unboxing a bool.
        /// </summary>
        public override PersistenceResult LoadInternalBool(string fileId, string tagId, out bool result, bool defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (bool)theObject;
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalBool: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }


            return persistenceResult;
        }

        /// <summary>
        /// Uses the same lookup and fallbacks as LoadInternalInt, unboxing a float. A tag saved
        /// with SaveInternalInt and the value 3 reads back here as defaultValue, because a boxed
        /// int does not unbox to float.
        /// </summary>
        public override PersistenceResult LoadInternalFloat(string fileId, string tagId, out float result, float defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (float)theObject;
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalFloat: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// The reference cast lets a stored null through, and the null check below replaces it with
        /// defaultValue. A stored value that isn't a string throws InvalidCastException and also
        /// yields defaultValue. Both cases report success.
        /// </summary>
        public override PersistenceResult LoadInternalString(string fileId, string tagId, out string result, string defaultValue)
        {
            PersistenceResult persistenceResult;

            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (string)theObject;
                            if (result == null)
                            {
                                result = defaultValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalString: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Rebuilds T through OwnType from the stored queue. A value that isn't a
        /// Queue&lt;object&gt;, such as a string saved under the same tag, yields defaultValue with
        /// success. Exceptions from ReadFromMemory other than InvalidCastException reach the outer
        /// catch and yield defaultValue with a failed result.
        /// </summary>
        public override PersistenceResult LoadInternalOwnType<T>(string fileId, string tagId, out T result, T defaultValue)
        {
            PersistenceResult persistenceResult;

            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            var queue = (Queue<object>)theObject;
                            if (queue == null)
                            {
                                result = defaultValue;
                            }
                            else
                            {
                                var ownType = OwnType<T>.CreateNew(null);
                                // ReadFromMemory receives a copy, so whatever it takes out of the
                                // queue, the stored queue stays as saved and the tag can be loaded
                                // again.
                                ownType.ReadFromMemory(new Queue<object>(queue));
                                var nextResult = ownType.Data;
                                // When T is a value type this comparison is never true, so
                                // defaultValue replaces only a null reference result.
                                if (nextResult == null)
                                {
                                    nextResult = defaultValue;
                                }
                                result = nextResult;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalOwnType: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, so changes the caller makes to it also
        /// change the saved value. A missing tag, a stored null or a value that isn't a
        /// List&lt;int&gt; all yield defaultValue with success.
        /// </summary>
        public override PersistenceResult LoadInternalInts(string fileId, string tagId, out List<int> result, List<int> defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (List<int>)theObject;
                            if(result == null)
                            {
                                result = defaultValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalInts: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Works like LoadInternalInts for List&lt;bool&gt;, and also returns the stored list
        /// without copying it.
        /// </summary>
        public override PersistenceResult LoadInternalBools(string fileId, string tagId, out List<bool> result, List<bool> defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (List<bool>)theObject;
                            if (result == null)
                            {
                                result = defaultValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalBools: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }


            return persistenceResult;
        }

        /// <summary>
        /// Works like LoadInternalInts for List&lt;float&gt;, and also returns the stored list
        /// without copying it.
        /// </summary>
        public override PersistenceResult LoadInternalFloats(string fileId, string tagId, out List<float> result, List<float> defaultValue)
        {
            PersistenceResult persistenceResult;
            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (List<float>)theObject;
                            if (result == null)
                            {
                                result = defaultValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalFloats: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Works like LoadInternalInts for List&lt;string&gt;, and also returns the stored list
        /// without copying it.
        /// </summary>
        public override PersistenceResult LoadInternalStrings(string fileId, string tagId, out List<string> result, List<string> defaultValue)
        {
            PersistenceResult persistenceResult;

            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            result = (List<string>)theObject;
                            if(result == null)
                            {
                                result = defaultValue;
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalString: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }

        /// <summary>
        /// Reverses SaveInternalOwnTypes: it reads the leading count, then builds that many items
        /// from the rest of the queue in order. Unlike LoadInternalOwnType, an item whose Data is
        /// null is added as null rather than replaced with a default.
        /// </summary>
        public override PersistenceResult LoadInternalOwnTypes<T>(string fileId, string tagId, out List<T> result, List<T> defaultValue)
        {
            PersistenceResult persistenceResult;

            try
            {
                if (Dictionary.TryGetValue(fileId, out var fileDict))
                {
                    if (fileDict.TryGetValue(tagId, out var theObject))
                    {
                        try
                        {
                            var queue = (Queue<object>)theObject;
                            if(queue == null)
                            {
                                result = defaultValue;
                            }
                            else
                            { 
                                // Works on a copy, so reading here takes nothing out of the stored
                                // queue.
                                queue = new Queue<object>(queue);
                                // For a queue saved as 2 followed by two items' data, count is 2
                                // and the loop below runs twice. A first element that isn't a
                                // boxed int throws InvalidCastException, and the method yields
                                // defaultValue.
                                var count = (int)queue.Dequeue();
                                // count also sets the new list's initial capacity.
                                result = new List<T>(count);
                                for (int i=0; i < count; ++i)
                                {
                                    var ownType = OwnType<T>.CreateNew(null);
                                    ownType.ReadFromMemory(queue);
                                    result.Add(ownType.Data);
                                }
                            }
                        }
                        catch (InvalidCastException)
                        {
                            result = defaultValue;
                        }
                    }
                    else
                    {
                        result = defaultValue;
                    }
                }
                else
                {
                    result = defaultValue;
                }
                persistenceResult = new PersistenceResult(true);

            }
            catch (Exception theException)
            {
                LogErrorLoad(fileId, tagId, theException);

                if (Logging.Logging.IsDebugging)
                    Logging.Logging.Log(this, "Error in LoadInternalOwnTypes: " + GetPath(fileId, tagId) + "/" + theException.Message);

                result = defaultValue;
                persistenceResult = new PersistenceResult(GetPath(fileId, tagId), theException);
            }

            return persistenceResult;
        }


    }
}
