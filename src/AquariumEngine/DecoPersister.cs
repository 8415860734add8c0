/*
 * Persists one decoration as its int protUniqueId and three floats: x position, z position and
 * rotation around y. No y position is stored, so height is not saved. Loading runs only when the
 * shared "version" parameter is at least 1.
 */
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;

namespace AquariumEngine {
    public class DecoPersister : OwnTypeData {
        public DecoPersister() : this(0, 0, 0, 0) { }

        public DecoPersister(int protUniqueId, float xPosition, float zPosition, float yRotation) {
            this.protUniqueId = protUniqueId;
            this.xPosition = xPosition;
            this.zPosition = zPosition;
            this.yRotation = yRotation;
        }

        public int protUniqueId { get; private set; }
        public float xPosition { get; private set; }
        public float zPosition { get; private set; }
        public float yRotation { get; private set; }


        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = (int)PersistenceParameterHack.GetParameter("version");

            if (currentVersion >= 1) {
                // The read order of id, x, z and rotation must mirror WriteInternal, because the
                // values are read back in sequence.
                protUniqueId = ReadInt(ownType);
                xPosition = ReadFloat(ownType);
                zPosition = ReadFloat(ownType);
                yRotation = ReadFloat(ownType);
            }
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            WriteInt(ownType, protUniqueId);
            WriteFloat(ownType, xPosition);
            WriteFloat(ownType, zPosition);
            WriteFloat(ownType, yRotation);
        }
    }
}
