/*
 * Central scene singleton that starts the game and holds the prototype libraries, shared materials
 * and prefabs assigned in the inspector. Awake builds the prototypes and persistence settings,
 * loads the save file or the bundled default game, then runs the UI setup steps in a fixed order.
 * Aquarium data lives in a list of AquaPersister records, and a single Aquarium component shows
 * one of them at a time; the active record is written back before each switch and on save. Static
 * settings tie frame rates to Unity's Time and Application values and derive per-step factors from
 * the physics rate. Update and FixedUpdate advance the caustic animation and a fixed-step counter.
 */
using System.Collections.Generic;
using UnityEngine;
using CalbeVio.Persistence;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;
using CalbeVio.MyLake3D;
using System;
using CalbeVio.MyLake3D.UI;
using AquariumEngine;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Frames of the caustic animation, cycled in order by UpdateCaustic. The array must not be
    /// empty, since the current frame is read by index.
    /// </summary>
    public Texture2D[] causticTextures;
    /// <summary>
    /// Seconds left until the next caustic frame.
    /// </summary>
    private float nextCausticIn = 0;
    public float causticDeltaTime = 0.033f;
    private int currentCaustic = 0;


    /// <summary>
    /// Returns the frame chosen by currentCaustic, which UpdateCaustic keeps inside the array
    /// bounds.
    /// </summary>
    private UnityEngine.Texture2D GetCausticTexture()
    {
        return this.causticTextures[currentCaustic];
    }

    private float _causticPhase = 0;
    private UnityEngine.Vector2 _causticOffset = UnityEngine.Vector2.zero;
    private UnityEngine.Vector2 _causticTiling = UnityEngine.Vector2.one;

    /// <summary>
    /// Copies the current caustic frame, offset and tiling into the material's "_Caustic" slot. The
    /// values are copied at call time, so the material shows the state from the last UpdateCaustic
    /// before this call.
    /// </summary>
    public void UpdateCausticMaterial(Material material)
    {
        material.SetTexture("_Caustic", this.GetCausticTexture());
        material.SetTextureOffset("_Caustic", this._causticOffset);
        material.SetTextureScale("_Caustic", this._causticTiling);
    }

    void UpdateCaustic()
    {
        this.nextCausticIn -= Time.deltaTime;
        // When the countdown runs out, the frame advances by one and wraps to 0 after the last
        // frame. At the default 0.033 s this is about 30 frames a second, and never more than one
        // per Update.
        if (this.nextCausticIn <= 0)
        {
            this.nextCausticIn = this.causticDeltaTime;
            this.currentCaustic++;
            if (this.currentCaustic >= this.causticTextures.Length)
                this.currentCaustic = 0;
        }

        // The phase grows by deltaTime times _maxDeltaTime (0.1), so one full 2π cycle takes about
        // 2π / 0.1 ≈ 63 seconds.
        this._causticPhase += Time.deltaTime * _maxDeltaTime;

        // Subtracting instead of resetting to 0 keeps the overshoot, so the phase stays continuous
        // within [0, 2π).
        if (this._causticPhase >= Mathf.PI * 2)
            this._causticPhase -= Mathf.PI * 2;

        // The offset moves around a circle of radius 0.5.
        this._causticOffset.x = Mathf.Sin(this._causticPhase) * 0.5f;
        this._causticOffset.y = Mathf.Cos(this._causticPhase) * 0.5f;
        // Tiling swings between 0.04 and 0.06, at twice the rate of the offset.
        this._causticTiling.x = 0.05f + Mathf.Sin(this._causticPhase * 2) * 0.01f;
        this._causticTiling.y = 0.05f + Mathf.Cos(this._causticPhase * 2) * 0.01f;

    }


    bool _shadowEnabled = false;
    public bool shadowEnabled
    {
        get
        {
            return _shadowEnabled;
        }
        set
        {

            // The aquarium is told to update its shadow behaviour only when the value really
            // changes. The aquarium must already exist, which is why Load sets this only after
            // creating it.
            if (_shadowEnabled != value)
            {
                _shadowEnabled = value;
                aquarium.UpdateDynamicShadowBehaviour();
            }
        }
    }

    bool _useHighQualityCollider = false;
    public bool useHighQualityCollider
    {
        get
        {
            return _useHighQualityCollider;
        }
        set
        {

            // As with shadows, the aquarium is called only on a real change and must already
            // exist.
            if (_useHighQualityCollider != value)
            {


                _useHighQualityCollider = value;
                aquarium.UpdatePreciseColliderBehaviour();
            }
        }
    }

    /// <summary>
    /// Premium flag stored as an ObscuredBool from the anti-cheat library. Load fills it from the
    /// game data.
    /// </summary>
    private ObscuredBool _premium = false;
    public ObscuredBool isPremiumVersion
    {
        get
        {
            return _premium;
        }
    }

    /// <summary>
    /// Replaces the flag that isPremiumVersion returns.
    /// </summary>
    public void _SetPremiumVersion(ObscuredBool p)
    {
        _premium = p;
    }


    /// <summary>
    /// Flags for the TV popups, restored from the game data in Load.
    /// </summary>
    public bool tvFoodModePopupShown { get; set; }
    public bool tvKnockModePopupShown { get; set; }
    public bool tvFishCamPopupShown { get; set; }
    public bool tvFishEyeCamPopupShown { get; set; }
    public bool tvMoveModePopupShown { get; set; }

    #region Persistence

    /// <summary>
    /// Save format versions. CurrentPersistVersion points at the newest one, which adds creature
    /// counts.
    /// </summary>
    public const int                      __initialPersistVersion           = 1; //default is 1
    public const int                      __persistVersionAddTV             = 2; 
    public const int                      __persistVersionAddCreatureCount  = 3;
    public const int                      CurrentPersistVersion             = __persistVersionAddCreatureCount;
    private const string                  _encryptPasswordFileSystem        = "ENCRYPT_PASSWORD_FILESYSTEM_PLACEHOLDER";
    private const string                  _encryptPasswordPlayerPrefs       = "ENCRYPT_PASSWORD_PLAYERPREFS_PLACEHOLDER";

    /// <summary>
    /// Built in AwakePersistence. Save, Load, ExistSavegame and the string-list helpers all read
    /// through it, so it must be set before any of them runs.
    /// </summary>
    private PersistenceSettings           persistenceSettings;
    /// <summary>
    /// One record per aquarium, indexed by aquariumIndex. Load fills it and AddAquarium caps it at
    /// maxAquariums.
    /// </summary>
    private List<AquaPersister>           aquaData;
    /// <summary>
    /// File name and tag under which the whole game is stored. The bundled default game is read
    /// with the same pair.
    /// </summary>
    const string _fileName = "save";
    const string _fileTag = "x";
    const string _versionTag = "y";

    private void AwakePersistence()
    {
        // Registers the six custom persisted types together with the encryption passwords for
        // file-system and PlayerPrefs storage.
        persistenceSettings = SettingsHelper.GetPersistenceSettings(
            encryptPasswordFileSystem: GameManager._encryptPasswordFileSystem,
            encryptPasswordPlayerPrefs: GameManager._encryptPasswordPlayerPrefs,
            ownTypeDatas: new List<CalbeVio.Persistence.OwnType.OwnTypeData>()
            {
                new DecoPersister(),
				new AquaPersister(),
				new BackgroundPersister(),
				new GravelPersister(),
				new CreaturePersister(),
				new GamePersister()
            }
        );

		// workaround for IL2CPP AOT to compile necessary code
		object dummy = new CalbeVio.Persistence.OwnType.OwnType<DecoPersister>();
		dummy = new CalbeVio.Persistence.OwnType.OwnType<AquaPersister>();
		dummy = new CalbeVio.Persistence.OwnType.OwnType<BackgroundPersister>();
		dummy = new CalbeVio.Persistence.OwnType.OwnType<GravelPersister>();
		dummy = new CalbeVio.Persistence.OwnType.OwnType<CreaturePersister>();
		dummy = new CalbeVio.Persistence.OwnType.OwnType<GamePersister>();
		if (dummy != null)
			dummy = null;
    }

    
    /// <summary>
    /// Writes the active aquarium's state into its slot, then saves every aquarium plus the current
    /// index as one record. Failures are logged, not thrown. Does nothing until Load has created
    /// the aquarium.
    /// </summary>
    public void Save()
    {
        if (aquarium == null)
            return;
        aquaData[aquariumIndex] = aquarium.GetPersistData();
        GamePersister gameData = new GamePersister(aquaData, aquariumIndex);

        IPersistenceHandler fileSystemHandler = persistenceSettings.GetPersistenceFileSystem();
        PersistenceResult persistenceResult = fileSystemHandler.SaveOwnType(_fileName, _fileTag, gameData);
        if (!persistenceResult.IsSuccess)
            persistenceResult.LogError();

    }

    public const int maxAquariums = 5;
    /// <summary>
    /// Appends an empty aquarium record while fewer than 5 exist and reports whether it did. It
    /// neither switches to the new aquarium nor saves.
    /// </summary>
    public bool AddAquarium()
    {
        if (aquaData.Count < maxAquariums)
        {
            AquaPersister aquaData = new AquaPersister();
            this.aquaData.Add(aquaData);
            return true;
        }
        return false;
    }

    public Aquarium aquarium { get; private set; }
    public int aquariumIndex { get; private set; }

    /// <summary>
    /// Checks only that the save file exists, not that it can be read.
    /// </summary>
    public bool ExistSavegame()
    {
        IPersistenceHandler fileSystemHandler = persistenceSettings.GetPersistenceFileSystem();
        return fileSystemHandler.Exists(_fileName);
    }


    /// <summary>
    /// Decodes the default game from the bytes in defaultGame, afresh on every access. A failed
    /// load is logged.
    /// </summary>
    private GamePersister defaultGamePersistData
    {
        get
        {
            PersistenceHandlerByteArray persistenceData = persistenceSettings.GetPersistenceByteArray();
            persistenceData.InjectBytes(this.defaultGame.bytes);
            GamePersister gameData;
            PersistenceResult persistenceResult = persistenceData.LoadOwnType(_fileName, _fileTag, out gameData);
            if (!persistenceResult.IsSuccess)
                persistenceResult.LogError();
            return gameData;
        }
    }

    /// <summary>
    /// Setting the index to -1 makes SetAquariumAtIndex treat the first selection as fresh, so it
    /// does not write back a previous aquarium.
    /// </summary>
    public void Load()
    {
        aquariumIndex = -1;

        // Each call creates a new Aquarium object.
        GameObject aquaGameObject = new GameObject("Aquarium");
        aquarium = aquaGameObject.AddComponent<Aquarium>();


        GamePersister gameData = null;
        var fileSystemHandler = persistenceSettings.GetPersistenceFileSystem();
        // Falls back to the default game when there is no save file, the load fails, or the load
        // yields null.
        if (ExistSavegame())
        {
            GamePersister loadedData;
            PersistenceResult persistenceResult = fileSystemHandler.LoadOwnType(_fileName, _fileTag, out loadedData);
            if (persistenceResult.IsSuccess)
            {
                if (loadedData != null)
                    gameData = loadedData;
            }
            else
                persistenceResult.LogError();
        }

        bool usedDefaultGame = false;
        if (gameData == null)
        {
            gameData = defaultGamePersistData;
            usedDefaultGame = true;
        }

        this._premium = gameData.premiumVersion;
        aquaData = gameData.aquariums;
        // SetAquariumAtIndex clamps the index, so a stored index past the end of the list selects
        // the last aquarium.
        SetAquariumAtIndex(gameData.currentAquariumIdx);
        GameManager.SetGlobalVolume(gameData.globalVolume);
        GameManager.SetBubbleVolume(gameData.bubbleVolume);
        this.shadowEnabled = gameData.fishShadows;
        this.fpsEnabled = gameData.showFPS;
        this.tvFoodModePopupShown = gameData.tvFoodModePopupShown;
        this.tvFishCamPopupShown = gameData.tvFishCamPopupShown;
        this.tvFishEyeCamPopupShown = gameData.tvFishEyeCamPopupShown;
        this.tvKnockModePopupShown = gameData.tvKnockModePopupShown;
        this.tvMoveModePopupShown = gameData.tvMoveModePopupShown;
        // A start from the default game always renders at 30 fps. A real save restores its own
        // setting.
        if (usedDefaultGame)
        {
            render60Fps = false;
        }
        else
        {
            render60Fps = gameData.fastRender;
        }
        // Physics always starts at 30 Hz, which also resets the Fac values below.
        physics60Fps = false;
    }

    /// <summary>
    /// Clamps idx to the last index; for example, 7 with 3 aquariums becomes 2. A negative result
    /// (as with an empty list) or the already active index only logs a warning. The switch is
    /// refused while canLeaveEditDecoMode is false. Otherwise the current aquarium's data is stored
    /// back and its content destroyed, then the new record is loaded into the same Aquarium
    /// component.
    /// </summary>
    public void SetAquariumAtIndex(int idx)
    {
        idx = Mathf.Min(idx, aquaData.Count - 1);

        if (idx >= 0 && idx != aquariumIndex)
        {
            if (aquarium.canLeaveEditDecoMode)
            {
                if (aquariumIndex >= 0)
                {
                    aquaData[aquariumIndex] = aquarium.GetPersistData();
                    aquarium.Destroy();
                }
                aquariumIndex = idx;
                aquarium.Load(aquaData[idx]);
            }
            else
            {
                Debug.LogWarning("Place deco first");
            }
        }
        else
        {
            Debug.LogWarning("Aquadata wrong");
        }
    }

    public void NextAquarium()
    {

        // Cycles forward and wraps around: with 5 aquariums, index 4 goes to 0.
        SetAquariumAtIndex(aquariumIndex + 1 < aquaData.Count ? aquariumIndex + 1 : 0);
    }


    /// <summary>
    /// Stores a nested string list under its own file name and tag. The result of the save is
    /// ignored.
    /// </summary>
    public void SaveStringsList(List<List<string>> data, string fileName, string tagName)
    {
        IPersistenceHandler fileSystemHandler = persistenceSettings.GetPersistenceFileSystem();
        fileSystemHandler.SaveStringsList(fileName, tagName, data);
    }

    /// <summary>
    /// Returns whatever the handler wrote to the out value. The load result is not checked.
    /// </summary>
    public List<List<string>> LoadStringsList(string fileName, string tagName)
    {
        IPersistenceHandler fileSystemHandler = persistenceSettings.GetPersistenceFileSystem();
        List<List<string>> data;
        fileSystemHandler.LoadStringsList(fileName, tagName, out data);
        return data;
    }

    #endregion

    #region PreviewMaterials

    /// <summary>
    /// Serialized bytes of the default game, used when no usable save exists.
    /// </summary>
    public ByteArrayP defaultGame;


    public PrototypeLibrary decorationPrototypes;
    public PrototypeLibrary gravelPrototypes;
    public PrototypeLibrary creaturePrototypes;
    public PrototypeLibrary foodPrototypes;
    public PrototypeLibrary backgroundPrototypes;


    public Material GravelBaseMaterial;
    public Material BackgroundBaseMaterial;
    public Material BackgroundBaseAlphaMaterial;
    public Material BackgroundColorBaseMaterial;


    public PhysicMaterial FishPhysMaterial;
    public PhysicMaterial BorderPhysMaterial;



    public Material PreviewFishMaterial;
    public Material PreviewFishAlphaMaterial;
    public Material PreviewDecoMaterial;
    public Material PreviewStarfishMaterial;

    public Shader SmoothDecoShader;
    public Shader DefaultDecoShader;


    /// <summary>
    /// Builds every prototype library. Awake runs this before persistence setup and loading.
    /// </summary>
    void AwakePrototypes()
    {
        decorationPrototypes.Create();
        gravelPrototypes.Create();
        creaturePrototypes.Create();
        foodPrototypes.Create();
        backgroundPrototypes.Create();
    }


    /// <summary>
    /// An unknown creature id logs a warning and returns null, so callers must check the result.
    /// </summary>
    public CreaturePrototype GetCreaturePrototypeById(int id)
    {
        Prototype proto;
        creaturePrototypes.prototypesById.TryGetValue(id, out proto);

        if (proto == null)
        {
            Debug.LogWarning("Trying to get unknown Fish " + id);
            return null;
        }

        return (CreaturePrototype)proto;
    }

    /// <summary>
    /// An unknown decoration id also logs a warning and returns null.
    /// </summary>
    public DecorationPrototype GetDecorationPrototypeById(int id)
    {
        Prototype proto;
        decorationPrototypes.prototypesById.TryGetValue(id, out proto);

        if (proto == null)
        {
            Debug.LogWarning("Trying to get unknown Decoration " + id);
            return null;
        }

        return (DecorationPrototype)proto;
    }

    public GravelPrototype GetGravelPrototypeById(int id)
    {
        Prototype proto;
        gravelPrototypes.prototypesById.TryGetValue(id, out proto);

        // An unknown gravel id falls back to the first sorted gravel prototype, so that library
        // must not be empty.
        if (proto == null)
        {
            Debug.LogWarning("Trying to get unknown Gravel " + id);
            proto = gravelPrototypes.prototypesSorted[0];
        }

        return (GravelPrototype)proto;
    }

    public BackgroundPrototype GetBackgroundPrototypeById(int id)
    {
        Prototype proto;
        backgroundPrototypes.prototypesById.TryGetValue(id, out proto);

        // An unknown background id likewise falls back to the first sorted background prototype.
        if (proto == null)
        {
            Debug.LogWarning("Trying to get unknown Background " + id);
            proto = backgroundPrototypes.prototypesSorted[0];
        }

        return (BackgroundPrototype)proto;
    }
    #endregion


    static bool _useAntiAliasing = false;
    /// <summary>
    /// Switches QualitySettings between 4x multisampling and none.
    /// </summary>
    public static bool useAntiAliasing
    {
        get
        {
            return _useAntiAliasing;
        }
        set
        {
            _useAntiAliasing = value;

            if (_useAntiAliasing)
                QualitySettings.antiAliasing = 4;
            else
                QualitySettings.antiAliasing = 0;
        }

    }

    /// <summary>
    /// Fixed step lengths for 30 Hz and 60 Hz physics, and the cap on frame delta time, which
    /// UpdateCaustic also uses as its phase speed.
    /// </summary>
    const float _deltaTime30Fps = 1.0f / 30;
    const float _deltaTime60Fps = 1.0f / 60;
    const float _maxDeltaTime = 0.1f;
    /// <summary>
    /// Clamp range for bubblePitch.
    /// </summary>
    public const float _minPitch = 0.75f;
    public const float _maxPitch = 1.15f;


    static bool _Physics60Fps = false;
    /// <summary>
    /// Sets the fixed step to 1/30 s or 1/60 s and caps frame delta time at 0.1 s. At 30 Hz each
    /// factor is the square of its 60 Hz value; for example, 0.95 × 0.95 = 0.9025. Applying it once
    /// per 30 Hz step therefore matches two 60 Hz steps. Each Inv value is 1 minus its factor.
    /// </summary>
    public static bool physics60Fps
    {
        get
        {
            return _Physics60Fps;
        }
        set
        {
            GameManager._Physics60Fps = value;
            Time.fixedDeltaTime = !_Physics60Fps ? _deltaTime30Fps : _deltaTime60Fps;
            Time.maximumDeltaTime = GameManager._maxDeltaTime;

            GameManager._Fac95 = !_Physics60Fps ? 0.9025f : 0.95f;
            GameManager._Fac95Inv = 1 - GameManager._Fac95;
            GameManager._Fac99 = !_Physics60Fps ? 0.980100040f : 0.99f;
            GameManager._Fac99Inv = 1 - GameManager._Fac99;

            GameManager._Fac90 = !_Physics60Fps ? 0.80999994f : 0.9f;
            GameManager._Fac90Inv = 1 - GameManager._Fac90;
            GameManager._Fac80 = !_Physics60Fps ? 0.64000005f : 0.8f;
            GameManager._Fac80Inv = 1 - GameManager._Fac80;
        }
    }

    /// <summary>
    /// Counts fixed steps since startup.
    /// </summary>
    static long stepCounter = 0;
    static bool _isAt15FpsStep = false;
    private void FixedUpdateTime()
    {
        stepCounter = stepCounter + 1;
        // Marks every 4th step at 60 Hz and every 2nd step at 30 Hz, so the flag is true 15 times
        // per simulated second at either rate.
        _isAt15FpsStep = GameManager.physics60Fps ? stepCounter % 4 == 0 : stepCounter % 2 == 0;

    }

    
    public static bool isAt15FpsStep
    {
        get
        {
            return _isAt15FpsStep;
        }
    }


    static bool _Render60Fps = false;
    /// <summary>
    /// Sets Application.targetFrameRate to 30 or 60.
    /// </summary>
    public static bool render60Fps
    {
        get
        {
            return _Render60Fps;
        }
        set
        {
            _Render60Fps = value;
            Application.targetFrameRate = !_Render60Fps ? 30 : 60;
        }

    }

    #region FAC

    /// <summary>
    /// These defaults hold the 60 Hz values until physics60Fps is first set. Load sets it to 30 Hz,
    /// which replaces them with the squared values.
    /// </summary>
    private static float _Fac95 = 0.95f;
    private static float _Fac95Inv = 1f - 0.95f;

    public static float Fac95
    {
        get { return _Fac95; }
        private set { _Fac95 = value; }
    }

    public static float Fac95Inv
    {
        get { return _Fac95Inv; }
        private set { _Fac95Inv = value; }
    }



    private static float _Fac99 = 0.99f;
    private static float _Fac99Inv = 1f - 0.99f;

    public static float Fac99
    {
        get { return _Fac99; }
        private set { _Fac99 = value; }
    }

    public static float Fac99Inv
    {
        get { return _Fac99Inv; }
        private set { _Fac99Inv = value; }
    }




    private static float _Fac90 = 0.9f;
    private static float _Fac90Inv = 1f - 0.9f;

    public static float Fac90
    {
        get { return _Fac90; }
        private set { _Fac90 = value; }
    }

    public static float Fac90Inv
    {
        get { return _Fac90Inv; }
        private set { _Fac90Inv = value; }
    }




    private static float _Fac80 = 0.8f;
    private static float _Fac80Inv = 1f - 0.8f;

    public static float Fac80
    {
        get { return _Fac80; }
        private set { _Fac80 = value; }
    }

    public static float Fac80Inv
    {
        get { return _Fac80Inv; }
        private set { _Fac80Inv = value; }
    }

    #endregion



    #region SmallDecoRocks

    public Material smallDecoRockMaterial;
    public Mesh[] smallDecoRockMeshes;

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so every mesh index can be picked. The
    /// array must not be empty.
    /// </summary>
    public Mesh GetRandomStoneMesh()
    {
        return smallDecoRockMeshes[UnityEngine.Random.Range(0, smallDecoRockMeshes.Length)];
    }
    #endregion

    #region AudioManagement

    /// <summary>
    /// Audio category name used both to play the bubbles and to set their volume.
    /// </summary>
    private static string bubblesName = "Bubbles";
    /// <summary>
    /// The bubble sound started last, kept so pitch changes reach it while it plays.
    /// </summary>
    private static AudioObject bubbleSoundObject = null;
    private static float _bubblePitch = 1.0f;

    public static float globalVolume
    {
        get
        {
            return AudioController.GetGlobalVolume();
        }
    }

    public static float bubbleVolume
    {
        get
        {
            return AudioController.GetCategoryVolume(bubblesName);
        }
    }

    /// <summary>
    /// Clamps to [0, 1]: 1.3 becomes 1 and -0.2 becomes 0.
    /// </summary>
    public static void SetGlobalVolume(float v)
    {

        v = Mathf.Min(Mathf.Max(v, 0), 1.0f);
        AudioController.SetGlobalVolume(v);
    }

    public static void SetBubbleVolume(float v)
    {
        v = Mathf.Min(Mathf.Max(v, 0), 1.0f);
        AudioController.SetCategoryVolume(bubblesName, v);
    }

    /// <summary>
    /// Starts the bubble sound only if it is not already playing, then applies the current pitch.
    /// At a bubble volume of 0 it instead stops the sound and drops the reference.
    /// </summary>
    public static void PlayBubbles()
    {
        bool useagain = bubbleVolume > 0;

        if (useagain)
        {
            if (!AudioController.IsPlaying(bubblesName))
            {
                bubbleSoundObject = AudioController.Play(bubblesName);
                if (bubbleSoundObject != null)
                    bubbleSoundObject.pitch = bubblePitch;
            }
        }
        else
        {
            AudioController.Stop(bubblesName);
            bubbleSoundObject = null;
        }
    }

    public static float bubblePitch
    {
        get
        {
            return GameManager._bubblePitch;
        }
        set
        {
            // Clamped to [0.75, 1.15], so 1.5 becomes 1.15.
            GameManager._bubblePitch = Mathf.Clamp(value, _minPitch, _maxPitch);
            if (bubbleSoundObject != null)
                bubbleSoundObject.pitch = _bubblePitch;
        }
    }



    public static void StopBubbles()
    {

        AudioController.Stop(bubblesName);


    }

    public static AudioObject PlaySound(string name)
    {
        return AudioController.Play(name);

    }


    #endregion


    protected static GameManager instance;

    /// <summary>
    /// Always false.
    /// </summary>
    public static bool isTvVersion
    {
        get {
            return false;
        }
    }

    /// <summary>
    /// If Awake has not set the instance yet, searches the scene for one and logs an error. It logs
    /// a second error if none is found.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (GameManager)FindObjectOfType(typeof(GameManager));
                Debug.LogError("GameManager Instance was not set. This should never happen. Problems with Awake code may happen.");
                if (instance == null)
                    Debug.LogError("An instance of GameManager is needed in the scene, but there is none.");
            }
            return instance;
        }
    }

    #region Startup
    private void Awake()
    {
        // The first GameManager becomes the instance and survives scene loads. Any later one
        // destroys its own game object at once.
        if (instance == null)
        {
            instance = this;
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);


            // Keeps the screen awake. The 60 fps target set here is later replaced in Load through
            // render60Fps.
            UnityEngine.Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
            UnityEngine.Application.targetFrameRate = 60;

            // The numbered UI setup calls bracket the loading. Step 0 runs before anything else,
            // step 1 after the save is loaded and the connector states are injected, and step 2
            // after ConnectToUI.
            UIInterface.Setup0ToBeCalledAtTheVeryBeginning();

            AwakePrototypes();
            // Persistence settings must exist before Load, which reads the save through them.
            AwakePersistence();
            Load();
            UIConnection.InjectConnectorPersistenceStates();

            UIInterface.Setup1ToBeCalledAfterGameProgressLoadedAndBeforeConnectingToUI();

            UIConnection.ConnectToUI();


            UIInterface.Setup2ToBeCalledAfterConnectionToUIEstablished();


        }
        else
            UnityEngine.Object.DestroyImmediate(this.gameObject);
    }

    bool _rendererPaused = false;

    /// <summary>
    /// Pausing turns off the current aquarium's camera and sends the aquarium to hidden; unpausing
    /// reverses both. It goes through the static Aquarium.currentAquarium, so an aquarium must
    /// already be loaded.
    /// </summary>
    public bool rendererPaused
    {
        get
        {
            return _rendererPaused;
        }

        set
        {
            _rendererPaused = value;
            if (_rendererPaused)
            {
                Aquarium.currentAquarium.aquariumCamera.camEnabled = false;
                Aquarium.currentAquarium.SendToHidden(true);
            }
            else
            {
                Aquarium.currentAquarium.aquariumCamera.camEnabled = true;
                Aquarium.currentAquarium.SendToHidden(false);
            }
        }
    }

    #endregion
    #region MonoBehaviourCalls

    public GameObject ShadowCameraPrefab;

    public FishTriangleInfo fishTriangleInfo;
    void Start()
    {
    }
    void OnApplicationQuit()
    {
        Save();
    }
    /// <summary>
    /// Saves only when the app goes into pause, not when it resumes.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
            Save();
    }


    void Update()
    {
        // Updates the shared tick count before the caustic animation advances.
        CalbeVio.BBHelper.Updatesystemticks();

        UpdateCaustic();
    }

    void FixedUpdate()
    {
        FixedUpdateTime();
    }


    // Prefabs for creature things that are loaded in the editor
    public GameObject SnailPrefab;
    public ParticleSystem GroundDirtParticlePrefab;
    public ParticleSystem SwimmingDirtParticlePrefab;
    public ParticleSystem NibbleDirtParticlePrefab;

    public GameObject BgPreviewUpperPrefab;
    public GameObject BgPreviewLowerPrefab;
    public GameObject BgPreviewColorPrefab;
    public GameObject GravelPreviewPrefab;
    public GameObject BubbleIconPrefab;

    #endregion

    public Shader SmoothGravelBgShader;
    /// <summary>
    /// Unloads unused assets, then forces a garbage collection.
    /// </summary>
    public static void GarbageCollect()
    {

        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// Restored from the game data in Load.
    /// </summary>
    public bool fpsEnabled = false;
}
