using CalbeVio.Persistence.OwnType;
using System;
using System.Collections.Generic;

namespace CalbeVio.Persistence
{
    //
    // Summary:
    //     Wrapper class for persistent data storage. This class directly supports all of
    //     the primitive types supported by the persistence system. For cusotm types (e.g.
    //     enum) use OwnType struct.
    public class PersistentOwnTypeItem<T2> : PersistentItem where T2 : OwnTypeData, new()
    {
        //
        // Summary:
        //     Delegate called when the item has been loaded
        protected Action<T2> OnLoad;

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        //
        //   value:
        //     Value to wrap (optional)
        public PersistentOwnTypeItem(string tagId, Action<T2> onLoad = null, T2 value = default(T2))
            : this(tagId, value, onLoad)
        {
        }

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   value:
        //     Value to wrap (optional)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentOwnTypeItem(string tagId, T2 value = default(T2), Action<T2> onLoad = null)
        {
            TagId = tagId;
            Data = value;
            OnLoad = onLoad;
        }

        //
        // Summary:
        //     Invoke the OnLoad delegates, if any.
        protected void Notify()
        {
            if (OnLoad != null)
            {
                OnLoad(Data);
            }
        }

        //
        // Summary:
        //     Identifier of the data tag
        public string TagId { get; protected set; }

        //
        // Summary:
        //     The wrapped own type value
        public T2 Data { get; protected set; }

        //
        // Summary:
        //     Write the own type value to the given dictionary, under the right tag identifier.
        //     Dictionary must not be null
        public void Write(Dictionary<string, object> dictionary)
        {
            // The whole record is flattened into one queue of values in field order, and that
            // queue is stored under the tag; a load must dequeue in exactly the same order.
            Queue<object> queue = new Queue<object>();
            // A fresh OwnType is used because it carries the queue as its MemoryRepresentation;
            // the shared temporary object must not hold a queue.
            OwnType<T2>.CreateNew(Data).WriteToMemory(queue);
            // An existing entry for the same tag is replaced, not merged.
            dictionary[TagId] = queue;
        }

        //
        // Summary:
        //     Load the object from the given dictionary under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default
        //     value is kept.
        protected void Load(Dictionary<string, object> dictionary, T2 defaultValue)
        {
            if (dictionary == null)
            {
                Data = defaultValue;
            }
            else if (!dictionary.TryGetValue(TagId, out object value))
            {
                Data = defaultValue;
            }
            else
            {
                try
                {
                    // A stored value of another type throws InvalidCastException and falls back to
                    // the default; an empty slot (null) also gives the default.
                    Queue<object> queue = (Queue<object>)value;
                    if (queue == null)
                    {
                        Data = defaultValue;
                    }
                    else
                    {
                        OwnType<T2> ownType = OwnType<T2>.CreateNew();
                        ownType.ReadFromMemory(new Queue<object>(queue));
                        T2 data = ownType.Data;
                        // A record that came back as null is replaced by the default, so callers
                        // never see null unless the default is null.
                        if (data == null)
                        {
                            data = defaultValue;
                        }

                        Data = data;
                    }
                }
                catch (InvalidCastException)
                {
                    Data = defaultValue;
                }
            }

            // OnLoad fires on every load path, including when the default was used.
            Notify();
        }

        //
        // Summary:
        //     Load the item from the given dictionary under the right tag identifier and with
        //     the default value of this item. If no value is found for the tag, then the default
        //     value is kept as well. The dictionary must not be null.
        public void Load(Dictionary<string, object> dictionary)
        {
            // Passing the current Data as default means a missing tag leaves the item unchanged
            // rather than resetting it.
            Load(dictionary, Data);
        }

        //
        // Summary:
        //     Write the own type to the given ES2 writer, under the right tag identifier.
        //     The writer must not be null.
        public void Write(ES2Writer writer)
        {
            // GetTemporary reuses one shared OwnType per T2, so this write must finish before
            // another write of the same T2 overwrites its Data.
            writer.Write(OwnType<T2>.GetTemporary(Data), TagId);
        }

        //
        // Summary:
        //     Load the own type from the given ES2 writer under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default value
        //     is used. If a null value is found, then the default value is used as well.
        protected void Load(ES2Reader reader, T2 defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // Unlike the dictionary path, a null record read from the file is stored as is,
                // not replaced by the default.
                Data = reader.Read<OwnType<T2>>(TagId).Data;
            }
            else
            {
                Data = defaultValue;
            }

            Notify();
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the default of this item. If no value is found for the tag, then the default
        //     value is used. If a null value is found, then the default value is used as well.
        //     The reader must not be null.
        public void Load(ES2Reader reader)
        {
            // The current Data acts as the default, so a missing tag or a null reader leaves the
            // value as it was.
            Load(reader, Data);
        }
    }

    //
    // Summary:
    //     Wrapper class for persistent data storage. This class directly supports all of
    //     the primitive types supported by the persistence system. For cusotm types (e.g.
    //     enum) use OwnType struct.
    public class PersistentOwnTypesItem<T2> : PersistentItem where T2 : OwnTypeData, new()
    {
        //
        // Summary:
        //     Delegate called when the item has been loaded
        protected Action<List<T2>> OnLoad;

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentOwnTypesItem(string tagId, Action<List<T2>> onLoad = null)
            : this(tagId, null, onLoad)
        {
        }

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   value:
        //     Value to wrap (optional)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentOwnTypesItem(string tagId, List<T2> value = null, Action<List<T2>> onLoad = null)
        {
            TagId = tagId;
            // Data is never null after construction; an empty list with zero capacity is used when
            // no value is given.
            Data = value ?? new List<T2>(0);
            OnLoad = onLoad;
        }

        //
        // Summary:
        //     Identifier of the data tag
        public string TagId { get; protected set; }

        //
        // Summary:
        //     The wrapped values
        public List<T2> Data { get; protected set; }

        //
        // Summary:
        //     Invoke the OnLoad delegates, if any.
        protected void Notify()
        {
            this.OnLoad?.Invoke(Data);
        }

        //
        // Summary:
        //     Write the object to the given dictionary, under the right tag identifier. Dictionary
        //     must not be null
        public void Write(Dictionary<string, object> dictionary)
        {
            Queue<object> queue = new Queue<object>();
            // The count goes first so a load knows how many records to dequeue; for example two
            // records give [2, fields of the first, fields of the second].
            queue.Enqueue(Data.Count);
            foreach (T2 datum in Data)
            {
                OwnType<T2> ownType = OwnType<T2>.CreateNew(datum);

                // Each record appends its own fields to the same shared queue, after the count and
                // any earlier records.
                ownType.WriteToMemory(queue);
            }

            dictionary[TagId] = queue;
        }

        //
        // Summary:
        //     Load the object from the given dictionary under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default
        //     value is kept.
        protected void Load(Dictionary<string, object> dictionary, List<T2> defaultValue)
        {
            if (dictionary == null)
            {
                Data = defaultValue;
            }
            else if (!dictionary.TryGetValue(TagId, out object value))
            {
                Data = defaultValue;
            }
            else
            {
                try
                {
                    // A value of another type falls back to the default.
                    Queue<object> queue = (Queue<object>)value;
                    if (queue == null)
                    {
                        Data = defaultValue;
                    }
                    else
                    {
                        // The count must be an int at the head of the queue; a count that is not
                        // an int causes InvalidCastException, which falls back to the default.
                        queue = new Queue<object>(queue);
                        int listCount = (int)queue.Dequeue();
                        // A new list replaces Data, so references to the old list held by callers
                        // are not updated.
                        Data = new List<T2>(listCount);
                        for (int i = 0; i < listCount; i++)
                        {
                            OwnType<T2> ownType = OwnType<T2>.CreateNew();
                            ownType.ReadFromMemory(queue);
                            // Null records are kept as null entries; only the whole-list fallback
                            // uses the default.
                            Data.Add(ownType.Data);
                        }
                    }
                }
                catch (InvalidCastException)
                {
                    Data = defaultValue;
                }
            }

            // OnLoad fires whether the stored list or the default was used.
            Notify();
        }

        //
        // Summary:
        //     Load the item from the given dictionary under the right tag identifier and with
        //     the default value of this item. If no value is found for the tag, then the default
        //     value is kept as well. The dictionary must not be null.
        public void Load(Dictionary<string, object> dictionary)
        {
            Load(dictionary, Data);
        }

        //
        // Summary:
        //     Write the object to the given ES2 writer, under the right tag identifier. The
        //     writer must not be null.
        public void Write(ES2Writer writer)
        {
            // Each record gets its own wrapper here, unlike the single-item write, so the shared
            // temporary object is not involved.
            writer.Write<OwnType<T2>>(OwnType<T2>.Encapsulate(Data), TagId);
        }

        //
        // Summary:
        //     Load the object from the given ES2 writer under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default value
        //     is used. If a null value is found, then the default value is used as well.
        protected void Load(ES2Reader reader, List<T2> defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // Decapsulate turns a null list into an empty list rather than the default.
                Data = OwnType<T2>.Decapsulate(reader.ReadList<OwnType<T2>>(TagId));
            }
            else
            {
                Data = defaultValue;
            }

            Notify();
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the default of this item. If no value is found for the tag, then the default
        //     value is used. If a null value is found, then the default value is used as well.
        //     The reader must not be null.
        public void Load(ES2Reader reader)
        {
            Load(reader, Data);
        }
    }

    //
    // Summary:
    //     Wrapper class for persistent data storage. This class directly supports all of
    //     the primitive types supported by the persistence system. For cusotm types (e.g.
    //     enum) use OwnType struct.
    public class PersistentStringItem : PersistentItem
    {
        //
        // Summary:
        //     Delegate called when the item has been loaded
        protected Action<string> OnLoad;

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentStringItem(string tagId, Action<string> onLoad = null)
            : this(tagId, string.Empty, onLoad)
        {
        }

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   value:
        //     Value to wrap (optional)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentStringItem(string tagId, string value = "", Action<string> onLoad = null)
        {
            TagId = tagId;
            // A null value is stored as an empty string, so Data starts non-null.
            Data = value ?? string.Empty;
            OnLoad = onLoad;
        }

        //
        // Summary:
        //     Identifier of the data tag
        public string TagId { get; protected set; }

        //
        // Summary:
        //     The wrapped value
        public string Data { get; protected set; }

        //
        // Summary:
        //     Invoke the OnLoad delegates, if any.
        protected void Notify()
        {
            this.OnLoad?.Invoke(Data);
        }

        //
        // Summary:
        //     Write the value to the given dictionary, under the right tag identifier. Dictionary
        //     must not be null
        public void Write(Dictionary<string, object> dictionary)
        {
            // The string is stored directly, with no queue wrapping.
            dictionary[TagId] = Data;
        }

        //
        // Summary:
        //     Load the value from the given dictionary under the right tag identifier and with
        //     the given default. If no value is found for the tag, then the default value is
        //     kept.
        protected void Load(Dictionary<string, object> dictionary, string defaultValue)
        {
            if (dictionary == null)
            {
                Data = defaultValue;
            }
            else
            {
                if (!dictionary.TryGetValue(TagId, out object value))
                {
                    // A missing tag runs through the same cast as a stored value, so it ends up as
                    // the default.
                    value = defaultValue;
                }

                try
                {
                    // A stored value that is not a string causes InvalidCastException and falls
                    // back to the default; a stored null stays null.
                    Data = (string)value;
                }
                catch (InvalidCastException)
                {
                    Data = defaultValue;
                }
            }

            Notify();
        }

        //
        // Summary:
        //     Load the item from the given dictionary under the right tag identifier and with
        //     the default value of this item. If no value is found for the tag, then the default
        //     value is kept as well. The dictionary must not be null.
        public void Load(Dictionary<string, object> dictionary)
        {
            Load(dictionary, Data);
        }

        //
        // Summary:
        //     Write the value to the given ES2 writer, under the right tag identifier. The
        //     writer must not be null.
        public void Write(ES2Writer writer)
        {
            writer.Write(Data, TagId);
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default value
        //     is used. If a null value is found, then the default value is used as well.
        protected void Load(ES2Reader reader, string defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // A null string in the file is kept, not replaced by the default.
                Data = reader.Read<string>(TagId);
            }
            else
            {
                Data = defaultValue;
            }

            Notify();
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the default of this item. If no value is found for the tag, then the default
        //     value is used. If a null value is found, then the default value is used as well.
        //     The reader must not be null.
        public void Load(ES2Reader reader)
        {
            Load(reader, Data);
        }
    }

    //
    // Summary:
    //     Wrapper class for persistent data storage. This class directly supports all of
    //     the primitive types supported by the persistence system. For cusotm types (e.g.
    //     enum) use OwnType struct.
    public class PersistentStringsItem : PersistentItem
    {
        //
        // Summary:
        //     Delegate called when the item has been loaded
        protected Action<List<string>> OnLoad;

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentStringsItem(string tagId, Action<List<string>> onLoad = null)
            : this(tagId, null, onLoad)
        {
        }

        //
        // Summary:
        //     Constructor
        //
        // Parameters:
        //   tagId:
        //     Id of the data tag (unique identifier for save files)
        //
        //   value:
        //     Value to wrap (optional)
        //
        //   onLoad:
        //     Delegate called when the item has been loaded (optional)
        public PersistentStringsItem(string tagId, List<string> value = null, Action<List<string>> onLoad = null)
        {
            TagId = tagId;
            // A null value becomes an empty list, so Data starts non-null.
            Data = value ?? new List<string>(0);
            OnLoad = onLoad;
        }

        //
        // Summary:
        //     Identifier of the data tag
        public string TagId { get; protected set; }

        //
        // Summary:
        //     The wrapped value
        public List<string> Data { get; protected set; }

        protected void Notify()
        {
            this.OnLoad?.Invoke(Data);
        }

        //
        // Summary:
        //     Write the value to the given dictionary, under the right tag identifier. Dictionary
        //     must not be null
        public void Write(Dictionary<string, object> dictionary)
        {
            // The list itself is stored, not a copy, so later changes to Data show up in the
            // dictionary.
            dictionary[TagId] = Data;
        }

        //
        // Summary:
        //     Load the value from the given dictionary under the right tag identifier and with
        //     the given default. If no value is found for the tag, then the default value is
        //     kept.
        protected void Load(Dictionary<string, object> dictionary, List<string> defaultValue)
        {
            if (dictionary == null)
            {
                Data = defaultValue;
            }
            else
            {
                if (!dictionary.TryGetValue(TagId, out object value))
                {
                    value = defaultValue;
                }

                try
                {
                    // A stored value that is not a List<string> falls back to the default; the
                    // loaded list is the same instance that is in the dictionary.
                    Data = (List<string>)value;
                }
                catch (InvalidCastException)
                {
                    Data = defaultValue;
                }
            }

            Notify();
        }

        //
        // Summary:
        //     Load the item from the given dictionary under the right tag identifier and with
        //     the default value of this item. If no value is found for the tag, then the default
        //     value is kept as well. The dictionary must not be null.
        public void Load(Dictionary<string, object> dictionary)
        {
            Load(dictionary, Data);
        }

        //
        // Summary:
        //     Write the value to the given ES2 writer, under the right tag identifier. The
        //     writer must not be null.
        public void Write(ES2Writer writer)
        {
            writer.Write(Data, TagId);
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the given default. If no value is found for the tag, then the default value
        //     is used. If a null value is found, then the default value is used as well.
        protected void Load(ES2Reader reader, List<string> defaultValue)
        {
            if (reader != null && reader.TagExists(TagId))
            {
                // This replaces Data with the list the reader returns; the default is used only
                // when the tag is missing.
                Data = reader.ReadList<string>(TagId);
            }
            else
            {
                Data = defaultValue;
            }

            Notify();
        }

        //
        // Summary:
        //     Load the value from the given ES2 writer under the right tag identifier and
        //     with the default of this item. If no value is found for the tag, then the default
        //     value is used. If a null value is found, then the default value is used as well.
        //     The reader must not be null.
        public void Load(ES2Reader reader)
        {
            Load(reader, Data);
        }
    }
}
