/*
 * Holds a list of bool under a tag, saves it to a dictionary or through an ES2 writer, and
 * restores it from either. Loading falls back to the current list when the source or tag is
 * missing or the stored value is not a List<bool>. Every load ends by passing Data to OnLoad.
 */
namespace CalbeVio.Persistence
{
    using System;
    using System.Collections.Generic;

    public class PersistentBoolsItem : PersistentItem
    {
        protected Action<List<bool>> OnLoad;

        public PersistentBoolsItem(string tagId, Action<List<bool>> onLoad = null)
            : this(tagId, null, onLoad)
        {
        }

        public PersistentBoolsItem(string tagId, List<bool> value = null, Action<List<bool>> onLoad = null)
        {
            TagId = tagId;
            // A null value becomes an empty list, so a newly built item never starts with a null
            // Data.
            Data = value ?? new List<bool>(0);
            OnLoad = onLoad;
        }

        public string TagId { get; protected set; }

        /// <summary>
        /// This property contains data of type List of bool.
        /// </summary>
        public List<bool> Data { get; protected set; }

        protected void Notify()
            => OnLoad?.Invoke(Data);

        /// <summary>
        /// Stores the list reference itself, so later changes to Data also show through the
        /// dictionary entry.
        /// </summary>
        public void Write(Dictionary<string, object> dictionary)
            => dictionary[TagId] = Data;

        protected void Load(Dictionary<string, object> dictionary, List<bool> defaultValue)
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
                    // A stored bool[] or a list of another element type fails this cast, so the
                    // default list is kept.
                    Data = (List<bool>)rawData;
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

        protected void Load(ES2Reader reader, List<bool> defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // The list returned by ReadList replaces the reference held in Data. The previous
                // list object is left unchanged.
                Data = reader.ReadList<bool>(TagId);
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
