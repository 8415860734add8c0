/*
 * Holds one bool under a tag and copies it to or from a plain dictionary or an ES2 reader and
 * writer. Each load replaces Data, using the current Data as the fallback, and then always calls
 * OnLoad with the result, even when nothing was found.
 */
namespace CalbeVio.Persistence
{
    using System;
    using System.Collections.Generic;

    public class PersistentBoolItem : PersistentItem
    {
        protected Action<bool> OnLoad;

        /// <summary>
        /// Lets callers pass the callback before the value. It forwards to the main constructor
        /// with the arguments reordered.
        /// </summary>
        public PersistentBoolItem(string tagId, Action<bool> onLoad = null, bool value = default)
            : this(tagId, value, onLoad)
        {
        }

        public PersistentBoolItem(string tagId, bool value = default, Action<bool> onLoad = null)
        {
            TagId = tagId;
            Data = value;
            OnLoad = onLoad;
        }

        protected void Notify()
            => OnLoad?.Invoke(Data);

        public string TagId { get; protected set; }

        /// <summary>
        /// This property contains data of type bool.
        /// </summary>
        public bool Data { get; protected set; }

        public void Write(Dictionary<string, object> dictionary)
            => dictionary[TagId] = Data;

        protected void Load(Dictionary<string, object> dictionary, bool defaultValue)
        {
            if (dictionary == null)
            {
                Data = defaultValue;
            }
            else
            {
                // Load object and cast it explicitly.
                // Or: If the cast failed, load default value and cast it explicitly.

                if (!dictionary.TryGetValue(TagId, out object rawData))
                {
                    // A missing key falls back to the default, which for the public Load is the
                    // current Data. Data therefore stays the same, but OnLoad still fires.
                    rawData = defaultValue;
                }

                try
                {
                    Data = (bool)rawData;
                }
                catch (InvalidCastException)
                {
                    // A stored value of another type, such as a boxed int, fails the unboxing
                    // cast, so the default is kept.
                    Data = defaultValue;
                }
            }

            Notify();
        }

        public void Load(Dictionary<string, object> dictionary)
            => Load(dictionary, Data);

        public void Write(ES2Writer writer)
            => writer.Write(Data, TagId);

        protected void Load(ES2Reader reader, bool defaultValue)
        {
            // A null reader, which is used when the batch file does not exist, and a missing tag
            // both keep the default.
            if (reader != null && reader.TagExists(TagId))
            {
                Data = reader.Read<bool>(TagId);
            }
            else
            {
                Data = defaultValue;
            }

            Notify();
        }

        public void Load(ES2Reader reader)
            => Load(reader, Data);
    }
}
