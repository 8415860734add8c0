/*
 * Persists the gravel choice as two ints, protUniqueId then seed, reading them only when the
 * shared "version" parameter is at least 1. The default constructor gives 0 for both.
 */
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;

namespace AquariumEngine {
    public class GravelPersister : OwnTypeData {
        public GravelPersister() : this(0, 0) {
        }
        public GravelPersister(int protUniqueId, int seed) {
            this.protUniqueId = protUniqueId;
            this.seed = seed;
        }

        public int protUniqueId { get; private set; }
        public int seed { get; private set; }

        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = (int)PersistenceParameterHack.GetParameter("version");

            if (currentVersion >= 1) {
                // The order here must match WriteInternal.
                protUniqueId = ReadInt(ownType);
                seed = ReadInt(ownType);
            }
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            WriteInt(ownType, protUniqueId);
            WriteInt(ownType, seed);
        }
    }
}
