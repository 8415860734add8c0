/*
 * Holds one aquarium's saved state (background, gravel, decoration list, creature list and
 * night-mode flag) and streams it through the OwnTypeData read and write hooks. Reading depends on
 * the "version" parameter that GamePersister sets before it reads its aquarium list. ReadInternal
 * must read the fields in the same order WriteInternal writes them.
 */
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;
using System.Collections.Generic;

namespace AquariumEngine {
    public class AquaPersister : OwnTypeData {
        /// <summary>
        /// The parameterless form yields empty lists and default background and gravel persisters,
        /// so no property is null before a read.
        /// </summary>
        public AquaPersister() : this(null, null, null, null, false) { }

        public AquaPersister(List<CreaturePersister> fishes, List<DecoPersister> decorations, BackgroundPersister background, GravelPersister gravel,  bool nightMode) {
            this.fishes = fishes ?? new List<CreaturePersister>(0); 
            this.decorations = decorations ?? new List<DecoPersister>(0); 
            this.background = background ?? new BackgroundPersister();
            this.gravel = gravel ?? new GravelPersister();
            this.nightMode = nightMode; 
        }

        public List<CreaturePersister> fishes { get; private set; }
        public List<DecoPersister> decorations { get; private set; }
        public BackgroundPersister background { get; private set; }
        public GravelPersister gravel { get; private set; }
        public bool nightMode { get; private set; }


        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = (int)PersistenceParameterHack.GetParameter("version");

            // With a version below 1, nothing is read and the constructor defaults stay.
            if (currentVersion >= 1) {
                background = ReadOwnType<T, BackgroundPersister>(ownType);
                gravel = ReadOwnType<T, GravelPersister>(ownType);
                decorations = ReadOwnTypes<T, DecoPersister>(ownType);
                fishes = ReadOwnTypes<T, CreaturePersister>(ownType);
                nightMode = ReadBool(ownType);
            }
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            WriteOwnType(ownType, background);
            WriteOwnType(ownType, gravel);
            WriteOwnTypes(ownType, decorations);
            WriteOwnTypes(ownType, fishes);
            WriteBool(ownType, nightMode);
        }
    }
}
