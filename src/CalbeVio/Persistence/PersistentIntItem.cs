/*
 * Holds one int under a tag and copies it to or from a dictionary or an ES2 reader and writer.
 * Each load falls back to the current Data when the source, the tag or a matching value is absent,
 * and always calls OnLoad with the resulting Data.
 */
namespace CalbeVio.Persistence
{
    using System;
    using System.Collections.Generic;

    public class PersistentIntItem : PersistentItem
    {
        protected Action<int> OnLoad;

        /// <summary>
        /// This constructor takes only a callback and starts the value at 0.
        /// </summary>
        public PersistentIntItem(string tagId, Action<int> onLoad = null)
            : this(tagId, 0, onLoad)
        {
        }

        public PersistentIntItem(string tagId, int value = 0, Action<int> onLoad = null)
        {
            TagId = tagId;
            Data = value;
            OnLoad = onLoad;
        }

        protected void Notify()
            => OnLoad?.Invoke(Data);

        public string TagId { get; protected set; }

        /// <summary>
        /// This value contains data of type int.
        /// </summary>
        public int Data { get; protected set; }

        public void Write(Dictionary<string, object> dictionary)
            => dictionary[TagId] = Data;

        protected void Load(Dictionary<string, object> dictionary, int defaultValue)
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
                    // A missing key keeps the current value as the default, so Data is unchanged
                    // but listeners are still notified.
                    rawData = defaultValue;
                }

                try
                {
                    // A boxed long such as 5L fails unboxing to int even though the number fits,
                    // so the current Data is kept.
                    Data = (int)rawData;
                }
                catch (InvalidCastException)
                {
                    Data = defaultValue;
                }
            }

            Notify();
        }

        public void Load(Dictionary<string, object> dictionary)
            => Load(dictionary, Data);

        public void Write(ES2Writer writer)
            => writer.Write(Data, TagId);

        protected void Load(ES2Reader reader, int defaultValue)
        {
            // A null reader, passed when the batch file does not exist, or a missing tag keeps the
            // default.
            if (reader != null && reader.TagExists(TagId))
            {
                Data = reader.Read<int>(TagId);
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
