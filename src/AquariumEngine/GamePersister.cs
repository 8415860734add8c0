/*
 * Root save record. It reads or writes a format version, two global settings, the premium flag,
 * every aquarium, the current aquarium index, the volume and render options, and five tv popup
 * flags. While reading, the version is published as the "version" parameter so the nested aquarium
 * persisters can gate their own reads, and it is cleared when the read ends. Writing always
 * produces the version 3 layout.
 */
using System.Collections.Generic;
using CalbeVio.Persistence.OwnType;
using CalbeVio.Persistence;

namespace AquariumEngine {
    public class GamePersister : OwnTypeData {
        public GamePersister() : this(null, 0) { }

        /// <summary>
        /// Constructing one snapshots the current GameManager settings; musicVolume is fixed at 1
        /// rather than taken from elsewhere.
        /// </summary>
        public GamePersister(List<AquaPersister> aquariums, int currentAquarium) {
            premiumVersion = GameManager.Instance.isPremiumVersion;
            this.aquariums = aquariums ?? new List<AquaPersister>(0);
            this.currentAquariumIdx = currentAquarium;
            this.globalVolume = GameManager.globalVolume;
            this.bubbleVolume = GameManager.bubbleVolume;
            this.musicVolume = 1f;
            this.fishShadows = GameManager.Instance.shadowEnabled;
            this.showFPS = GameManager.Instance.fpsEnabled;
            this.fastRender = GameManager.render60Fps;
            this.fastPhysics = GameManager.physics60Fps;
            this.tvFoodModePopupShown = GameManager.Instance.tvFoodModePopupShown;
            this.tvKnockModePopupShown = GameManager.Instance.tvKnockModePopupShown;
            this.tvFishCamPopupShown = GameManager.Instance.tvFishCamPopupShown;
            this.tvFishEyeCamPopupShown = GameManager.Instance.tvFishEyeCamPopupShown;
            this.tvMoveModePopupShown = GameManager.Instance.tvMoveModePopupShown;
        }

        public List<AquaPersister> aquariums { get; private set; }
        public int currentAquariumIdx { get; private set; }

        public float globalVolume { get; private set; }
        public float bubbleVolume { get; private set; }
        public float musicVolume { get; private set; }
        public bool fishShadows { get; private set; }
        public bool premiumVersion { get; private set; }
        public bool showFPS { get; private set; }

        public bool fastRender { get; private set; }
        public bool fastPhysics { get; private set; }

        public bool tvFoodModePopupShown { get; private set; }
        public bool tvKnockModePopupShown { get; private set; }
        public bool tvFishCamPopupShown { get; private set; }
        public bool tvFishEyeCamPopupShown { get; private set; }
        public bool tvMoveModePopupShown { get; private set; }

        protected override void ReadInternal<T>(OwnType<T> ownType) {
            int currentVersion = ReadInt(ownType, 3); //fallback bei alten Persistenz-Files
            // This must happen before ReadOwnTypes below, because every nested persister reads
            // this parameter.
            PersistenceParameterHack.SetParameter("version", 0, currentVersion);

            // These two values are written right after the version and exist only from version 3,
            // so files of versions 1 and 2 skip straight to the premium flag. The values go to the
            // Aquarium and UIConnection statics, not to this object, and the statics are left
            // unchanged for older files.
            if (currentVersion >= 3) {
                Aquarium.maximumCreatureCount = ReadInt(ownType, 16);
                UIConnection.ShowRating = ReadBool(ownType, true);
            }
            if (currentVersion >= 1) {
                premiumVersion = ReadBool(ownType);
                aquariums = ReadOwnTypes<T, AquaPersister>(ownType);
                currentAquariumIdx = ReadInt(ownType);

                globalVolume = ReadFloat(ownType, 1);
                bubbleVolume = ReadFloat(ownType, 1);
                musicVolume = ReadFloat(ownType, 1);
                fishShadows = ReadBool(ownType);
                showFPS = ReadBool(ownType);
                fastRender = ReadBool(ownType, true);
                fastPhysics = ReadBool(ownType);
            }

            // The five popup flags are read only from version 2 on; for a version 1 file they keep
            // the values the object already had.
            if (currentVersion >= 2) {
                tvFoodModePopupShown = ReadBool(ownType);
                tvKnockModePopupShown = ReadBool(ownType);
                tvFishCamPopupShown = ReadBool(ownType);
                tvFishEyeCamPopupShown = ReadBool(ownType);
                tvMoveModePopupShown = ReadBool(ownType);
            }
            PersistenceParameterHack.ClearParameters("version");
        }

        protected override void WriteInternal<T>(OwnType<T> ownType) {
            // The field order below must match ReadInternal exactly, because the reader consumes
            // values in sequence. Any new field needs a higher version number here and a matching
            // gate there.
            WriteInt(ownType, 3);

            WriteInt(ownType, Aquarium.maximumCreatureCount);
            WriteBool(ownType, UIConnection.ShowRating);
            WriteBool(ownType, premiumVersion);
            WriteOwnTypes(ownType, aquariums);
            WriteInt(ownType, currentAquariumIdx);

            WriteFloat(ownType, globalVolume);
            WriteFloat(ownType, bubbleVolume);
            WriteFloat(ownType, musicVolume);
            WriteBool(ownType, fishShadows);
            WriteBool(ownType, showFPS);
            WriteBool(ownType, fastRender);
            WriteBool(ownType, fastPhysics);

            WriteBool(ownType, tvFoodModePopupShown);
            WriteBool(ownType, tvKnockModePopupShown);
            WriteBool(ownType, tvFishCamPopupShown);
            WriteBool(ownType, tvFishEyeCamPopupShown);
            WriteBool(ownType, tvMoveModePopupShown);
        }
    }
}
