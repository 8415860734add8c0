/*
 * Holds a list of float under a tag and moves it between a dictionary or an ES2 writer and reader.
 * Each load keeps the current list as the fallback for a missing source, a missing tag or a value
 * of the wrong type, and always ends by passing Data to OnLoad.
 */
namespace CalbeVio.Persistence
{
    using System;
    using System.Collections.Generic;

    public class PersistentFloatsItem : PersistentItem
    {
        protected Action<List<float>> OnLoad;

        public PersistentFloatsItem(string tagId, Action<List<float>> onLoad = null)
            : this(tagId, null, onLoad)
        {
        }

        public PersistentFloatsItem(string tagId, List<float> value = null, Action<List<float>> onLoad = null)
        {
            TagId = tagId;
            // Replaces a null value with an empty list, so Data is not null right after
            // construction.
            Data = value ?? new List<float>(0);
            OnLoad = onLoad;
        }

        public string TagId { get; protected set; }

        /// <summary>
        /// This property contains data of type List of float.
        /// </summary>
        public List<float> Data { get; protected set; }

        protected void Notify()
            => OnLoad?.Invoke(Data);

        /// <summary>
        /// The dictionary receives the list reference, not a copy, so later changes to Data also
        /// show there.
        /// </summary>
        public void Write(Dictionary<string, object> dictionary)
            => dictionary[TagId] = Data;

        protected void Load(Dictionary<string, object> dictionary, List<float> defaultValue)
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
                    rawData = defaultValue;
                }

                try
                {
                    // A stored float[] or List<double> fails this cast, so the default list is
                    // kept.
                    Data = (List<float>)rawData;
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

        protected void Load(ES2Reader reader, List<float> defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // ReadList's result becomes the new Data reference, and the old list is not filled
                // in place.
                Data = reader.ReadList<float>(TagId);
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
