/*
 * Saves and loads a background choice as an int protUniqueId followed by the inverted flag. It
 * reads only when the shared "version" parameter is at least 1.
 */
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;

namespace AquariumEngine {
    public class BackgroundPersister : OwnTypeData {
        public BackgroundPersister() : this(0, false) { }

        /// <summary>
        /// The flipped argument is stored as inverted; the default constructor gives id 0, not
        /// inverted.
        /// </summary>
        public BackgroundPersister(int protUniqueId, bool flipped) {
            this.protUniqueId = protUniqueId;
            this.inverted = flipped;
        }

        public int protUniqueId { get; private set; }
        public bool inverted { get; private set; }


        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = (int)PersistenceParameterHack.GetParameter("version");

            if (currentVersion >= 1) {
                protUniqueId = ReadInt(ownType);
                inverted = ReadBool(ownType);
            }
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            WriteInt(ownType, protUniqueId);
            WriteBool(ownType, inverted);
        }
    }
}
