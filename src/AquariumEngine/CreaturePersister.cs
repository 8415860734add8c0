/*
 * Persists one creature as its int protUniqueId, reading it only when the shared "version"
 * parameter is at least 1. Otherwise the id stays 0 from the default constructor.
 */
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;

namespace AquariumEngine {
    public class CreaturePersister : OwnTypeData {
        public CreaturePersister() : this(0) {
        }
        public CreaturePersister(int protUniqueId) {
            this.protUniqueId = protUniqueId;
        }

        public int protUniqueId { get; private set; }

        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = (int)PersistenceParameterHack.GetParameter("version");

            if (currentVersion >= 1) {

                protUniqueId = ReadInt(ownType);
            }
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            WriteInt(ownType, protUniqueId);
        }
    }
}
