/*
 * Wraps an OwnTypeData value as an ES2 type so it can go to an ES2 stream or into a Queue<object>
 * in memory. Write and Read set the wrapper's Writer or Reader, then let the data object handle
 * its own fields through the OwnTypeData helpers, which use the queue whenever
 * MemoryRepresentation is set. The static helpers build wrappers and convert lists of data to and
 * from lists of wrappers.
 */
using System.Collections.Generic;

namespace CalbeVio.Persistence.OwnType
{
    public class OwnType<T2> : ES2Type where T2 : OwnTypeData, new()
    {
        /// <summary>
        /// Static fields are per closed generic type, so each T2 gets its own shared instance.
        /// </summary>
        private static OwnType<T2> TemporaryOwnTypeObject;

        public T2 Data;

        public OwnType()
            : base(typeof(string))
        {
            // The base constructor is given typeof(string), then type and hash are replaced with
            // this closed generic type, so each OwnType<T2> is identified by its own type and
            // hash.
            FromES2Type(GetType());
        }

        private void FromES2Type(System.Type type)
        {
            this.type = type;
            this.hash = GetHash(this.type);
        }

        public ES2Writer Writer { get; protected set; }

        public ES2Reader Reader { get; protected set; }

        public Queue<object> MemoryRepresentation { get; protected set; }

        public override void Write(object data, ES2Writer writer)
        {
            OwnType<T2> ownType = (OwnType<T2>)data;
            ownType.Writer = writer;
            ownType.Data.Write(ownType);
        }

        public override object Read(ES2Reader reader)
        {
            OwnType<T2> ownType = new OwnType<T2>();
            ownType.Reader = reader;
            ownType.Data = OwnTypeData.Read(ownType);
            return ownType;
        }

        /// <summary>
        /// The queue is consumed from the front, so fields must be read in the order they were
        /// enqueued, and nested own types take their entries from this same queue.
        /// </summary>
        public void ReadFromMemory(Queue<object> memoryObject)
        {
            MemoryRepresentation = memoryObject;
            Data = OwnTypeData.Read(this);
        }

        public void WriteToMemory(Queue<object> memoryObject)
        {
            MemoryRepresentation = memoryObject;
            Data.Write(this);
        }

        public static OwnType<T2> CreateNew(T2 data = null)
        {
            OwnType<T2> ownType = new OwnType<T2>();
            ownType.Data = data;
            return ownType;
        }
        
        /// <summary>
        /// Each call for a given T2 returns the same instance with Data overwritten, so any earlier
        /// returned reference now sees the new value.
        /// </summary>
        public static OwnType<T2> GetTemporary(T2 data = null)
        {
            if (TemporaryOwnTypeObject == null)
            {
                TemporaryOwnTypeObject = new OwnType<T2>();
            }
            
            TemporaryOwnTypeObject.Data = data;
            return TemporaryOwnTypeObject;
        }

        /// <summary>
        /// A null list gives an empty one, and a null element becomes a wrapper with null Data.
        /// </summary>
        public static List<OwnType<T2>> Encapsulate(List<T2> source)
        {
            if (source == null)
            {
                return new List<OwnType<T2>>(0);
            }

            List<OwnType<T2>> ownTypes = new List<OwnType<T2>>(source.Count);
            foreach (T2 t in source)
            {
                OwnType<T2> ownType = OwnType<T2>.CreateNew(t);
                ownTypes.Add(ownType);
            }

            return ownTypes;
        }

        public static List<T2> Decapsulate(List<OwnType<T2>> source)
        {
            if (source == null)
            {
                return new List<T2>(0);
            }

            List<T2> ownTypes = new List<T2>(source.Count);
            foreach (OwnType<T2> t in source)
            {
                ownTypes.Add(t.Data);
            }

            return ownTypes;
        }
    }
}
