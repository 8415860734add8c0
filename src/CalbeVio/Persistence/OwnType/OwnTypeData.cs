/*
 * Base class for custom data objects that save themselves field by field. A subclass implements
 * WriteInternal and ReadInternal by calling the protected Write and Read helpers in the same
 * order. Each helper checks the parent OwnType's MemoryRepresentation: it uses that queue when it
 * is set, and otherwise the parent's ES2 Reader or Writer. Nested own types and lists of them
 * recurse through OwnType wrappers that share the parent's queue, so a single flat queue holds the
 * whole object tree. Read helpers catch every exception and return the caller's default, while
 * write helpers let exceptions through.
 */
using System;
using System.Collections.Generic;

namespace CalbeVio.Persistence.OwnType
{
    /// <summary>
    /// Subclasses need a parameterless constructor, because OwnType and Read create instances
    /// through the new() constraint.
    /// </summary>
    public abstract class OwnTypeData
    {
        /// <summary>
        /// Implementations fill this object by calling the Read helpers in exactly the order
        /// WriteInternal calls the Write helpers. Neither the queue nor the untagged stream writes
        /// carry field names, so position is all that links a value to its field.
        /// </summary>
        protected abstract void ReadInternal<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType) where T2 : OwnTypeData, new();

        protected abstract void WriteInternal<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType) where T2 : OwnTypeData, new();

        protected OwnTypeData()
        {
        }

        /// <summary>
        /// The queue wins whenever the parent has one, even if a Reader is also set, so the same
        /// ReadInternal code serves both in-memory and stream loading.
        /// </summary>
        protected static int ReadInt<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, int defaultValue = 0) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    // Unboxing must match the exact enqueued type. A boxed float read here throws
                    // InvalidCastException and falls back to defaultValue, but the entry has
                    // already been dequeued, so later reads stay aligned.
                    return (int)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.Read<int>();
            }
            catch (Exception)
            {
                // Also reached when the queue is empty, because Dequeue then throws. For example,
                // a queue written with two ints and read by three ReadInt calls gives the third
                // call defaultValue. It is likewise reached when neither a queue nor a Reader is
                // set.
                return defaultValue;
            }
        }

        /// <summary>
        /// Write helpers have no try/catch, so with no queue and a null Writer the exception
        /// reaches the caller.
        /// </summary>
        protected static void WriteInt<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, int val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }
        
        protected static float ReadFloat<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, float defaultValue = 0f) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (float)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.Read<float>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteFloat<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, float val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }

        protected bool ReadBool<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, bool defaultValue = false) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (bool)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.Read<bool>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteBool<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, bool val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }
        
        protected string ReadString<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, string defaultValue = null) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (string)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.Read<string>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteString<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, string val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }

        protected List<int> ReadInts<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<int> defaultValue = null) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    // Returns the same list object that was enqueued, so it is the writer's list
                    // instance, not a rebuilt one.
                    return (List<int>)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.ReadList<int>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteInts<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<int> val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }
        
        protected List<float> ReadFloats<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<float> defaultValue = null) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (List<float>)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.ReadList<float>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteFloats<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<float> val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }

        protected static List<bool> ReadBools<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<bool> defaultValue = null) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (List<bool>)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.ReadList<bool>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteBools<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<bool> val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }

        protected static List<string> ReadStrings<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<string> defaultValue = null) where T2 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    return (List<string>)parentOwnType.MemoryRepresentation.Dequeue();
                }
                
                return parentOwnType.Reader.ReadList<string>();
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        protected static void WriteStrings<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, List<string> val) where T2 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                parentOwnType.MemoryRepresentation.Enqueue(val);
            }
            else
            {
                parentOwnType.Writer.Write(val);
            }
        }
        
        /// <summary>
        /// T2 is only the parent's type and T3 is the nested data type; the nested value's fields
        /// are read inline from the same source as the parent's.
        /// </summary>
        protected static T3 ReadOwnType<T2, T3>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, T3 defaultValue = null)
            where T2 : OwnTypeData, new()
            where T3 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    // A fresh wrapper bound to the parent's queue consumes the nested object's
                    // entries and leaves the queue positioned at the parent's next field.
                    OwnType<T3> result = OwnType<T3>.CreateNew();
                    result.ReadFromMemory(parentOwnType.MemoryRepresentation);
                    T3 data = result.Data;
                    // A null nested result is replaced by defaultValue rather than returned.
                    if (data == null)
                    {
                        data = defaultValue;
                    }

                    return data;
                }
                
                // On the stream path the nested value is read as an OwnType<T3> and unwrapped; a
                // failure while reading or unwrapping lands in the catch and returns defaultValue.
                return parentOwnType.Reader.Read<OwnType<T3>>().Data;
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// On the memory path val must not be null, because WriteToMemory calls Write on the
        /// wrapped data.
        /// </summary>
        protected static void WriteOwnType<T2, T3>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType, T3 val) where T2 : OwnTypeData, new() 
            where T3 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                // A new wrapper is used because WriteToMemory stores the queue on it. Doing this
                // on the shared temporary would leave that queue attached and send its later
                // stream writes into memory.
                OwnType<T3> ownType = OwnType<T3>.CreateNew(val);

                ownType.WriteToMemory(parentOwnType.MemoryRepresentation);
            }
            else
            {
                // The stream path wraps val in the shared per-type temporary instance, so no
                // wrapper is allocated for each write.
                OwnType<T3> ownType = OwnType<T3>.GetTemporary(val);

                parentOwnType.Writer.Write(ownType);
            }
        }
        
        /// <summary>
        /// The memory layout is the element count followed by each element's entries in order. For
        /// two elements holding one int each, the queue holds [2, x, y].
        /// </summary>
        protected static List<T3> ReadOwnTypes<T2, T3>(OwnType<T2> parentOwnType, List<T3> defaultValue = null)
            where T2 : OwnTypeData, new()
            where T3 : OwnTypeData, new()
        {
            try
            {
                if (parentOwnType.MemoryRepresentation != null)
                {
                    // If the entry at this position is not a boxed int, the whole list falls back
                    // to defaultValue.
                    int listCount = (int)parentOwnType.MemoryRepresentation.Dequeue();
                    List<T3> result = new List<T3>(listCount);
                    for (int i = 0; i < listCount; i++)
                    {
                        OwnType<T3> ownType = OwnType<T3>.CreateNew();
                        ownType.ReadFromMemory(parentOwnType.MemoryRepresentation);
                        result.Add(ownType.Data);
                    }

                    return result;
                }
                
                // The stream path reads a list of wrappers and unwraps it; a null list becomes an
                // empty list through Decapsulate.
                return OwnType<T3>.Decapsulate(parentOwnType.Reader.ReadList<OwnType<T3>>());
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// On the memory path val must not be null, since Count is read first; the stream path
        /// turns a null list into an empty one through Encapsulate.
        /// </summary>
        protected static void WriteOwnTypes<T2, T3>(OwnType<T2> parentOwnType, List<T3> val) where T2 : OwnTypeData, new()
            where T3 : OwnTypeData, new()
        {
            if (parentOwnType.MemoryRepresentation != null)
            {
                // The count goes first so that ReadOwnTypes knows how many element groups to
                // consume.
                parentOwnType.MemoryRepresentation.Enqueue(val.Count);
                foreach (T3 t in val)
                {
                    OwnType<T3> ownType = OwnType<T3>.CreateNew(t);
                    ownType.WriteToMemory(parentOwnType.MemoryRepresentation);
                }
            }
            else
            {
                parentOwnType.Writer.Write<OwnType<T3>>(OwnType<T3>.Encapsulate(val));
            }
        }

        /// <summary>
        /// OwnType calls this entry point, which dispatches to the subclass's WriteInternal with
        /// the same parent wrapper.
        /// </summary>
        public void Write<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType) where T2 : OwnTypeData, new()
        {
            WriteInternal<T2>(parentOwnType);
        }

        /// <summary>
        /// Always builds a new T2 through its parameterless constructor and lets that instance read
        /// itself, so it never returns null.
        /// </summary>
        public static T2 Read<T2>(CalbeVio.Persistence.OwnType.OwnType<T2> parentOwnType) where T2 : OwnTypeData, new()
        {
            T2 ownType = CreateNew<T2>();
            ownType.ReadInternal(parentOwnType);
            return ownType;
        }

        public static T2 CreateNew<T2>() where T2 : OwnTypeData, new()
        {
            return new T2();
        }
    }
}
