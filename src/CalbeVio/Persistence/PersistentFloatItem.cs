/*
 * Holds one float under a tag and copies it to or from a dictionary or an ES2 reader and writer.
 * Load keeps the current value whenever the source, the tag or a castable value is missing, and it
 * always finishes by calling OnLoad with Data.
 */
namespace CalbeVio.Persistence
{
    using System;
    using System.Collections.Generic;

    public class PersistentFloatItem : PersistentItem
    {
        protected Action<float> OnLoad;

        /// <summary>
        /// This overload takes the callback second and forwards to the main constructor.
        /// </summary>
        public PersistentFloatItem(string tagId, Action<float> onLoad = null, float value = default)
            : this(tagId, value, onLoad)
        {
        }

        public PersistentFloatItem(string tagId, float value = default, Action<float> onLoad = null)
        {
            TagId = tagId;
            Data = value;
            OnLoad = onLoad;
        }

        public string TagId { get; protected set; }

        /// <summary>
        /// This property contains data of type float.
        /// </summary>
        public float Data { get; protected set; }

        public void Write(Dictionary<string, object> dictionary)
            => dictionary[TagId] = Data;

        protected void Notify()
            => OnLoad?.Invoke(Data);

        protected void Load(Dictionary<string, object> dictionary, float defaultValue)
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
                    // Unboxing needs an exact float. For example, 1.5 stored as a boxed double
                    // throws InvalidCastException, so Data keeps its current value.
                    Data = (float)rawData;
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

        protected void Load(ES2Reader reader, float defaultValue)
        {
            // Load(reader) passes Data as the default, so with a null reader or a missing tag the
            // value is kept and OnLoad fires with it.
            if (reader != null && reader.TagExists(TagId))
            {
                Data = reader.Read<float>(TagId);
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
