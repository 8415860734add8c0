// The aquarium's part of the scene: GameManager with its prototype libraries, the placeholder prototype prefabs and the
// blank assets (textures, materials, meshes) the inspector would hold.
using System.Collections.Generic;
using AquariumEngine;
using CalbeVio;
using UnityEngine;

namespace Host
{
    /// <summary>Blank assets: a texture, material, mesh or sprite where the project holds art.</summary>
    internal static class Assets
    {
        internal static Texture2D Texture(string name)
        {
            var t = new Texture2D(2, 2);
            t.name = name;
            return t;
        }

        internal static Material Material(string name)
        {
            var m = new Material(Shader.Find("Standard"));
            m.name = name;
            return m;
        }

        internal static Sprite Sprite(string name)
        {
            var s = UnityEngine.Sprite.Create(Texture(name), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            s.name = name;
            return s;
        }

        /// <summary>A unit box of 8 vertices; with two submeshes the second holds triangles 1 and 2 of the first face.</summary>
        internal static Mesh Mesh(string name, int subMeshes = 1)
        {
            var m = new Mesh();
            m.name = name;
            m.vertices = new[]
            {
                new Vector3(-0.5f, -0.5f, -0.5f), new Vector3(0.5f, -0.5f, -0.5f), new Vector3(0.5f, 0.5f, -0.5f), new Vector3(-0.5f, 0.5f, -0.5f),
                new Vector3(-0.5f, -0.5f, 0.5f), new Vector3(0.5f, -0.5f, 0.5f), new Vector3(0.5f, 0.5f, 0.5f), new Vector3(-0.5f, 0.5f, 0.5f)
            };
            m.uv = new Vector2[8];
            m.normals = new Vector3[8];
            m.colors = new Color[8];
            m.subMeshCount = subMeshes;
            m.SetTriangles(new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7 }, 0);
            if (subMeshes > 1) m.SetTriangles(new[] { 0, 1, 5, 0, 5, 4 }, 1);
            return m;
        }
    }

    internal static class SceneAquarium
    {
        /// <summary>Fills the GameManager object (inactive) and the prefabs under the inactive holder.</summary>
        internal static GameManager Build(GameObject gmGo, Transform prefabs, ByteArrayP defaultGame)
        {
            var gm = gmGo.AddComponent<GameManager>();
            gm.defaultGame = defaultGame;
            gm.causticTextures = new[] { Assets.Texture("Caustic0") };
            gm.GravelBaseMaterial = Assets.Material("GravelBase");
            gm.BackgroundBaseMaterial = Assets.Material("BackgroundBase");
            gm.BackgroundBaseAlphaMaterial = Assets.Material("BackgroundBaseAlpha");
            gm.BackgroundColorBaseMaterial = Assets.Material("BackgroundColorBase");
            gm.PreviewFishMaterial = Assets.Material("PreviewFish");
            gm.PreviewFishAlphaMaterial = Assets.Material("PreviewFishAlpha");
            gm.PreviewDecoMaterial = Assets.Material("PreviewDeco");
            gm.PreviewStarfishMaterial = Assets.Material("PreviewStarfish");
            gm.smallDecoRockMaterial = Assets.Material("SmallDecoRock");
            gm.smallDecoRockMeshes = new[] { Assets.Mesh("SmallDecoRock") };

            gm.GroundDirtParticlePrefab = Particles("GroundDirt", prefabs);
            gm.SwimmingDirtParticlePrefab = Particles("SwimmingDirt", prefabs);
            gm.NibbleDirtParticlePrefab = Particles("NibbleDirt", prefabs);
            gm.ShadowCameraPrefab = Scene.Child("ShadowCamera", prefabs);
            gm.ShadowCameraPrefab.AddComponent<Camera>();
            gm.BgPreviewUpperPrefab = MeshObject("BgPreviewUpper", prefabs);
            gm.BgPreviewLowerPrefab = MeshObject("BgPreviewLower", prefabs);
            gm.BgPreviewColorPrefab = MeshObject("BgPreviewColor", prefabs);
            gm.GravelPreviewPrefab = MeshObject("GravelPreview", prefabs);
            gm.BubbleIconPrefab = MeshObject("BubbleIcon", prefabs);

            var tri = Scene.Child("FishTriangleInfo", gmGo.transform).AddComponent<FishTriangleInfo>();
            // Each fin part is one triangle of the fish mesh's second submesh.
            tri.triLeftPelvic = new[] { 0, 1, 5 };
            tri.triRightPelvic = new[] { 0, 5, 4 };
            tri.triLeftPectoral = new[] { 0, 1, 5 };
            tri.triRightPectoral = new[] { 0, 5, 4 };
            tri.triTail = new[] { 0, 1, 5 };
            tri.triBack = new[] { 0, 5, 4 };
            tri.triAnal = new[] { 0, 1, 5 };
            gm.fishTriangleInfo = tri;

            // One placeholder of each kind the code tells apart: a free swimmer and a schooling ground fish, a starfish;
            // a rock with a swim path and a nibble spot, an anemone, a caulerpa and tubeworms; two gravels; an image and
            // a colour background. One more of each kind, set up as one already there, is premium (the angelfish, the
            // driftwood, the coral, the lagoon background): locked in the free game.
            gm.creaturePrototypes = Library("CreaturePrototypes", gmGo, Fish(prefabs, "Fish", 1, SwimType.FreeSwimmer, SocialType.Neutral),
                Fish(prefabs, "Tetra", 2, SwimType.Default, SocialType.School), Starfish(prefabs), Fish(prefabs, "Angelfish", 4, SwimType.FreeSwimmer, SocialType.Neutral));
            gm.decorationPrototypes = Library("DecorationPrototypes", gmGo, Decoration(prefabs, "Rock", 1, Rock), Decoration(prefabs, "Anemone", 2, Dynamic<AnemoneVerlet>),
                Decoration(prefabs, "Caulerpa", 3, Dynamic<CaulerpaVerlet>), Decoration(prefabs, "Tubeworms", 4, Tubeworms), Decoration(prefabs, "Driftwood", 5, Rock));
            gm.gravelPrototypes = Library("GravelPrototypes", gmGo, Gravel(prefabs, "Sand", 1), Gravel(prefabs, "Pebbles", 2), Gravel(prefabs, "Coral", 3));
            gm.backgroundPrototypes = Library("BackgroundPrototypes", gmGo, Background(prefabs, "Reef", 1, BackgroundType.Image), Background(prefabs, "Blue", 2, BackgroundType.Color),
                Background(prefabs, "Lagoon", 3, BackgroundType.Image));
            gm.foodPrototypes = Library("FoodPrototypes", gmGo, Food(prefabs));
            foreach (var library in new[] { gm.creaturePrototypes, gm.decorationPrototypes, gm.gravelPrototypes, gm.backgroundPrototypes })
                library.prototypes[library.prototypes.Length - 1].isPremium = true;
            return gm;
        }

        static PrototypeLibrary Library(string name, GameObject gmGo, params Prototype[] prototypes)
        {
            var lib = Scene.Child(name, gmGo.transform).AddComponent<PrototypeLibrary>();
            lib.prototypes = prototypes;
            return lib;
        }

        static T Proto<T>(GameObject go, int id, string key) where T : Prototype
        {
            var p = go.AddComponent<T>();
            p.uniqueId = id;
            p.sortIndex = id;
            p.translationKey = key;
            return p;
        }

        static GameObject MeshObject(string name, Transform parent, int layer = 0)
        {
            var go = Scene.Child(name, parent);
            go.layer = layer;
            go.AddComponent<MeshFilter>().sharedMesh = Assets.Mesh(name);
            go.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material(name);
            return go;
        }

        static ParticleSystem Particles(string name, Transform parent)
        {
            var go = Scene.Child(name, parent);
            var ps = go.AddComponent<ParticleSystem>();
            var r = go.GetComponent<ParticleSystemRenderer>() ?? go.AddComponent<ParticleSystemRenderer>();
            r.sharedMaterial = Assets.Material(name);
            return ps;
        }

        /// <summary>The fish: root with the prototype, a Rigidbody, the tap collider (layer 8) and FishBones; a skinned mesh
        /// with two materials and two submeshes; the shadow projector; the spine of 8 bones with the fins on it.</summary>
        static FishPrototype Fish(Transform prefabs, string name, int id, SwimType swim, SocialType social)
        {
            var go = Scene.Child(name, prefabs);
            go.layer = 8;
            var proto = Proto<FishPrototype>(go, id, "fish." + id + ".name");
            proto.badassValue = id;
            proto.fishType = swim;
            proto.socialType = social;
            var body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            // The tap collider is a trigger: fish sense each other and the scenery through it (avoidance), and food is
            // eaten by the mouth, not consumed by bumping into the body.
            var tapCollider = go.AddComponent<SphereCollider>();
            tapCollider.radius = 1f;
            tapCollider.isTrigger = true;
            var bones = go.AddComponent<FishBones>();

            var skin = Scene.Child("Body", go.transform);
            skin.layer = 13;
            var smr = skin.AddComponent<SkinnedMeshRenderer>();
            smr.sharedMesh = Assets.Mesh("FishBody", 2);
            smr.sharedMaterials = new[] { Assets.Material("Fish"), Assets.Material("FishAlpha") };
            proto.shadowProjector = Scene.Child("Shadow", go.transform).AddComponent<Projector>();

            var spineRoot = Scene.Child("Spine", go.transform).AddComponent<FEBoneSpineRoot>();
            spineRoot.CreateSpine();
            var spine = spineRoot.spineBones;
            // Calculate takes each bone's distance from the root as a share of the spine's length: the laid spine's.
            spineRoot.spineLength = spine[spine.Length - 1].distFromRoot;
            spineRoot.centerBone = spine[3].transform;
            spineRoot.preciseColliderData = new[] { new SpineCapsuleColliderData { radius = 0.5f, height = 2f, direction = 0, spineIdx = 3 } };
            smr.rootBone = spineRoot.transform;
            bones.spineRootBone = spineRoot;

            var head = spine[0].transform;
            bones.leftEyeBone = Bone<FEBoneEye>("LeftEye", head);
            bones.rightEyeBone = Bone<FEBoneEye>("RightEye", head);
            bones.upperJarBone = Bone<FEBoneUpperJar>("UpperJaw", head);
            bones.lowerJarBone = Bone<FEBoneLowerJar>("LowerJaw", head);
            bones.leftGillBone = Bone<FEBoneGill>("LeftGill", head);
            bones.rightGillBone = Bone<FEBoneGill>("RightGill", head);
            bones.leftPectoralFinBones = Bones<FEBonePectoralFin>("LeftPectoral", head, 2);
            bones.rightPectoralFinBones = Bones<FEBonePectoralFin>("RightPectoral", head, 2);
            bones.bellyBones = Bones<FEBoneBelly>("Belly", spine[2].transform, 3);
            bones.leftPelvicBone = Bone<FEBonePelvicFin>("LeftPelvic", spine[2].transform);
            bones.rightPelvicBone = Bone<FEBonePelvicFin>("RightPelvic", spine[2].transform);
            bones.leftPelvicBone.bellyBone = bones.bellyBones[1];
            bones.rightPelvicBone.bellyBone = bones.bellyBones[1];
            bones.backFinBones = Bones<FEBoneBackFin>("BackFin", spine[3].transform, 2);
            bones.analFinBones = Bones<FEBoneAnalFin>("AnalFin", spine[4].transform, 2);
            bones.tailFinBones = Bones<FEBoneTailFin>("TailFin", spine[spine.Length - 1].transform, 2);
            return proto;
        }

        static T Bone<T>(string name, Transform parent) where T : FEBone
        {
            return Scene.Child(name, parent).AddComponent<T>();
        }

        static T[] Bones<T>(string name, Transform parent, int count) where T : FEBone
        {
            var result = new T[count];
            for (int i = 0; i < count; i++) result[i] = Bone<T>(name + i, i == 0 ? parent : result[i - 1].transform);
            return result;
        }

        /// <summary>A decoration: one place circle, one bottom point, a mesh, a fish-avoidance collider (layer 9), a
        /// tap collider (layer 12) and what its kind adds.</summary>
        static DecorationPrototype Decoration(Transform prefabs, string name, int id, System.Action<GameObject, DecorationPrototype> kind)
        {
            var go = Scene.Child(name, prefabs);
            var proto = Proto<DecorationPrototype>(go, id, "deco." + id + ".name");
            proto.placeCircles = new[] { new Circle2 { position = Vector2.zero, radius = 1.5f } };
            proto.bottomPoints = new[] { Vector3.zero };
            proto.canBeStatic = true;
            proto.sphereColliderInfos = new List<SphereColliderInfo> { new SphereColliderInfo { radius = 1f, position = new Vector3(0, 0.5f, 0) } };
            proto.capsuleColliderInfos = new List<CapsuleColliderInfo>();
            var mesh = MeshObject("Mesh", go.transform, 9);
            mesh.transform.localScale = new Vector3(2, 4, 2);
            mesh.transform.localPosition = new Vector3(0, 2, 0);
            mesh.AddComponent<BoxCollider>();
            var select = Scene.Child("Select", go.transform);
            select.layer = 12;
            // A trigger: selecting turns the decoration's solid colliders off, and a drag must still hit this one.
            var tapCollider = select.AddComponent<BoxCollider>();
            tapCollider.size = new Vector3(2, 4, 2);
            tapCollider.isTrigger = true;
            select.transform.localPosition = new Vector3(0, 2, 0);
            kind(go, proto);
            return proto;
        }

        /// <summary>A long rock: a second collider sphere off its turning axis (inside a second place circle, so a free
        /// spot found for it holds it), a swim path of three points over the rock and a nibble spot on its side.</summary>
        static void Rock(GameObject go, DecorationPrototype proto)
        {
            proto.sphereColliderInfos.Add(new SphereColliderInfo { radius = 1f, position = new Vector3(1.5f, 0.5f, 0) });
            proto.placeCircles = new[] { proto.placeCircles[0], new Circle2 { position = new Vector2(1.5f, 0), radius = 1f } };
            var path = Scene.Child("Path", go.transform).AddComponent<BBPath>();
            for (int i = 0; i < 3; i++) Scene.Child("Point" + i, path.transform).transform.localPosition = new Vector3(i - 1, 3, 0);
            var nibble = Scene.Child("Nibble", go.transform);
            nibble.transform.localPosition = new Vector3(0, 1, 1);
            nibble.AddComponent<BBNibbleTarget>();
        }

        /// <summary>The swaying part on a child (its mesh is made by the script), with the anemone fish's target sphere.</summary>
        static void Dynamic<T>(GameObject go, DecorationPrototype proto) where T : DynamicDecoComponent
        {
            var child = Scene.Child("Plant", go.transform);
            var renderer = child.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Assets.Material(go.name);
            var plant = child.AddComponent<T>();
            Scene.Set(plant, "myMeshRenderer", renderer);
            plant.targetCenter = new Vector3(0, 1, 0);
            plant.targetRadius = 1f;
            proto.dynamicComponent = plant;
        }

        static void Tubeworms(GameObject go, DecorationPrototype proto)
        {
            var worm = Scene.Child("Tubeworm", go.transform);
            worm.transform.localPosition = new Vector3(0, 2, 0);
            worm.AddComponent<Tubeworm>().fanMaterialSource = Assets.Material("TubewormFan");
        }

        /// <summary>A starfish: the prototype, its body's Rigidbody and root bone on the root (one arm: the body crawls
        /// on it), the skinned mesh and the shadow projector.</summary>
        static StarfishPrototype Starfish(Transform prefabs)
        {
            var go = Scene.Child("Starfish", prefabs);
            var proto = Proto<StarfishPrototype>(go, 3, "fish.3.name");
            proto.shadowProjector = Scene.Child("Shadow", go.transform).AddComponent<Projector>();
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<SphereCollider>().radius = 0.5f;
            var root = go.AddComponent<StarfishBoneRoot>();
            root.uprighter = go.AddComponent<StarfishBoneUprighter>();
            root.arms = new[] { new StarfishArm { boneRoot = root, bones = new StarfishBone[] { root } } };
            var skin = Scene.Child("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
            skin.sharedMesh = Assets.Mesh("StarfishBody");
            skin.sharedMaterial = Assets.Material("Starfish");
            return proto;
        }

        static GravelPrototype Gravel(Transform prefabs, string name, int id)
        {
            var proto = Proto<GravelPrototype>(Scene.Child(name, prefabs), id, "gravel." + id + ".name");
            proto.textureA = Assets.Texture("SandA");
            proto.textureB = Assets.Texture("SandB");
            proto.textureSmoothA = Assets.Texture("SandSmoothA");
            proto.textureSmoothB = Assets.Texture("SandSmoothB");
            proto.stoneColors = new Color[0];
            proto.stonePlacement = GravelPrototype.StonePlacement.None;
            return proto;
        }

        static BackgroundPrototype Background(Transform prefabs, string name, int id, BackgroundType type)
        {
            var proto = Proto<BackgroundPrototype>(Scene.Child(name, prefabs), id, "background." + id + ".name");
            proto.type = type;
            proto.placement = BackgroundTexPlacement.Top;
            proto.texture = Assets.Texture("Reef");
            proto.topColor = new Color(0.1f, 0.4f, 0.6f);
            proto.bottomColor = new Color(0f, 0.1f, 0.2f);
            return proto;
        }

        /// <summary>A flake: the prototype with its meshes and filter, the Food script, a Rigidbody and a collider.</summary>
        static FoodPrototype Food(Transform prefabs)
        {
            var go = Scene.Child("Flake", prefabs);
            var proto = Proto<FoodPrototype>(go, 1, "food.1.name");
            proto.foodType = FoodType.Default;
            proto.meshes = new[] { Assets.Mesh("Flake") };
            proto.myMeshFilter = go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material("Flake");
            go.AddComponent<Food>();
            go.AddComponent<Rigidbody>().useGravity = false;
            go.AddComponent<SphereCollider>().radius = 0.1f;
            go.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            return proto;
        }
    }
}
