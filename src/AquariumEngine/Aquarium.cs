/*
 * Owns one tank's contents and modes: creatures, decorations, pooled food, lights, camera, gravel
 * and background. Load builds the camera, folders, lights and wall colliders once per object, then
 * rebuilds gravel and background from the persisted data and inserts decorations before creatures
 * and food. Only after that does it apply the light color, whose setter pushes it to gravel,
 * background, particles, decorations and lights; GetPersistData writes the same pieces back.
 * Creatures stay sorted by badassValue, and a per-value cache of indices into that list is cleared
 * whenever the list changes. The static currentAquarium marks the last loaded tank, and most mode
 * setters switch each other off and refuse to change while an overlapping decoration keeps edit
 * mode open.
 */
using CalbeVio;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace AquariumEngine {
    public class Aquarium : MonoBehaviour {
        /// <summary>
        /// A point moving along a straight leg from startPosition toward a random tank position;
        /// NewSchoolTarget starts each leg from the current position.
        /// </summary>
        public class SchoolTarget {
            public Vector3 position;

            /// <summary>
            /// Distance covered so far on the current leg; NewSchoolTarget resets it to 0.
            /// </summary>
            public float currentlength;

            /// <summary>
            /// Full length of the leg, taken as the magnitude of the start-to-end vector before it
            /// is normalized.
            /// </summary>
            public float length;

            /// <summary>
            /// Unit vector of the leg, obtained by dividing the raw offset by length.
            /// </summary>
            public Vector3 direction;

            public Vector3 startPosition;

            public float speed;

            public float lastTimeUsed;
        }

        /// <summary>
        /// Cap tested by canDecoBeAdded; InsertDeco and InsertDecoPrototype refuse once the list
        /// holds this many.
        /// </summary>
        public const int maxDecorationCount = 10;

        /// <summary>
        /// Layer mask passed to the raycast and overlap tests that look for decorations.
        /// </summary>
        public const int decoLayerMask = 1536;

        /// <summary>
        /// Kept sorted ascending by prototype badassValue, because InsertCreature re-sorts after
        /// every add; GetAttackTargetIdx and the trimming in maximumCreatureCount rely on that
        /// order.
        /// </summary>
        private List<Creature> allCreatures;

        /// <summary>
        /// Maps a badassValue to the highest index in allCreatures holding a lower badassValue, or
        /// -1 if there is none. GetAttackTargetIdx fills it lazily, and every add or removal clears
        /// it because the indices shift.
        /// </summary>
        private Dictionary<int, int> upperIndexForChaseTarget;

        /// <summary>
        /// Static, so it is shared by every Aquarium; its setter works on currentAquarium.
        /// </summary>
        private static int _maximumCreatureCount = 16;

        /// <summary>
        /// Built on first use by prototypesForFree and then kept.
        /// </summary>
        private List<Prototype> _prototypesForFree;

        private Creature _selectedCreature;

        private List<Decoration> allDecorations;

        /// <summary>
        /// Nibble targets of the inserted decorations, kept in step by InsertDeco, RemoveDeco and
        /// RemoveAllDeco.
        /// </summary>
        private List<BBNibbleTarget> _allNibbles;

        private Decoration _selectedDecoration;

        /// <summary>
        /// Pool of idle Food objects per FoodType, filled by StartFood; AddFood takes from the
        /// front of a list and RemoveFood puts the object back.
        /// </summary>
        private Dictionary<FoodType, List<Food>> cachedFood;

        /// <summary>
        /// Food currently placed in the tank; canFoodBeAdded caps its size at maxFoodCount.
        /// </summary>
        private List<Food> activeFoodParticles;

        /// <summary>
        /// Serves both as the pool size per food type in StartFood and as the cap on active food.
        /// </summary>
        private int maxFoodCount = 10;

        private List<Light> lights = new List<Light>();

        /// <summary>
        /// Seconds elapsed in the current light fade. float.MaxValue means no fade is running,
        /// because Update advances it only while it is at most 1; the lightTargetColor setter
        /// resets it to 0.
        /// </summary>
        private float lightChangePhase = float.MaxValue;

        /// <summary>
        /// Color the fade in Update moves toward.
        /// </summary>
        private Color _lightTargetColor = dayColor;

        /// <summary>
        /// Color currently applied; assigning through lightColor spreads it to every lit object.
        /// </summary>
        private Color _lightColor = Color.white;

        /// <summary>
        /// Backing flags for the mode properties below; their setters turn conflicting modes off
        /// and notify UIConnection.
        /// </summary>
        private bool _followCamMode;

        private bool _autoCamMode;

        private bool _fishCamMode;

        private bool _feedMode;

        private bool _editDecoMode;

        private bool _nightMode;

        private bool _knockMode;

        /// <summary>
        /// Set at the start of Load. The static maximumCreatureCount setter acts on it, and
        /// selectedDecoration and InsertDeco select only when it is this instance.
        /// </summary>
        public static Aquarium currentAquarium;

        private const float decoCollisionSkinSize = 0f;

        /// <summary>
        /// Lowering the limit clamps the new value to 16..28 and trims creatures from the end of
        /// the sorted list until the count fits. Example: with 20 creatures, setting 10 clamps to
        /// 16 and destroys the last 4, which are the highest badassValue ones. Raising the limit
        /// skips the clamp and stores the value as given.
        /// </summary>
        public static int maximumCreatureCount {
            get {
                return _maximumCreatureCount;
            }
            set {
                if (value < _maximumCreatureCount) {
                    value = Mathf.Clamp(value, 16, 28);
                    // Each pass removes the last creature, so removal follows the badassValue
                    // order from the top down.
                    while (currentAquarium.allCreatures.Count > value) {
                        Creature creature = currentAquarium.allCreatures[currentAquarium.allCreatures.Count - 1];
                        // The selection is cleared first so a destroyed creature is never left
                        // selected.
                        if (currentAquarium.selectedCreature == creature) {
                            currentAquarium.selectedCreature = null;
                        }

                        // Every SchoolFishTarget in the tank is invalidated before a schooling
                        // fish leaves the list.
                        if (creature is Fish && ((FishPrototype)creature.prototype).socialType == SocialType.School) {
                            currentAquarium.InvalidateSchoolTargetsForAllCreatures();
                        }

                        if (currentAquarium.allCreatures.Remove(creature)) {
                            creature.RemoveVerletColliders();
                            if (creature is Fish && ((Fish)creature).target != null) {
                                ((Fish)creature).target.Invalidate();
                            }

                            // Removal shifts indices, so the cached chase indices are cleared.
                            currentAquarium.upperIndexForChaseTarget.Clear();
                            // DestroyImmediate removes the object at once rather than at the end
                            // of the frame.
                            DestroyImmediate(creature.gameObject);
                        }
                    }

                    // One collection after the whole trim rather than one per creature.
                    GameManager.GarbageCollect();
                }
                // Reached on both paths, so a raised limit is stored unclamped.
                _maximumCreatureCount = value;
            }
        }

        public int curCreatureCount {
            get {
                return allCreatures.Count;
            }
        }

        /// <summary>
        /// Load calls this before LoadCreature; InsertCreature and the chase cache need both
        /// collections to exist.
        /// </summary>
        private void StartCreatures() {
            allCreatures = new List<Creature>();
            upperIndexForChaseTarget = new Dictionary<int, int>();
        }

        /// <summary>
        /// Inserts persisted creatures in order until canCreatureBeAdded fails, so entries past the
        /// limit are dropped. Entries for which GetCreature gives null are skipped.
        /// </summary>
        private void LoadCreature(List<CreaturePersister> lData) {
            if (lData != null) {
                foreach (CreaturePersister lDatum in lData) {
                    if (!canCreatureBeAdded) {
                        break;
                    }
                    Creature creature = Creature.GetCreature(lDatum);
                    if (creature != null) {
                        InsertCreature(creature);
                    }
                }
            }
        }

        /// <summary>
        /// Built once from the prototypes whose isPremium is false; later changes to GameManager's
        /// prototype list are not picked up.
        /// </summary>
        private List<Prototype> prototypesForFree {
            get {
                if (_prototypesForFree == null) {
                    _prototypesForFree = new List<Prototype>();
                    foreach (Prototype prototype in GameManager.Instance.creaturePrototypes.prototypes) {
                        if (!prototype.isPremium) {
                            _prototypesForFree.Add(prototype);
                        }
                    }
                }
                return _prototypesForFree;
            }
        }

        /// <summary>
        /// Replaces the whole population with a random mix of distinct species whose counts add up
        /// to at most maximumCreatureCount.
        /// </summary>
        public void RandomFishes(bool playSfx = false) {
            RemoveAllCreatures();
            if (playSfx) {
                GameManager.PlaySound("dice");
            }

            List<Prototype> fishList;
            // Premium builds draw from a copy of the full list, free builds from the cached free
            // subset.
            if (GameManager.Instance.isPremiumVersion) {
                fishList = new List<Prototype>(GameManager.Instance.creaturePrototypes.prototypes);
            }
            else {
                fishList = prototypesForFree;
            }

            // The integer Random.Range excludes its upper bound, so 6 to 15 species, capped by how
            // many prototypes exist.
            int speciesCount = Math.Min(UnityEngine.Random.Range(6, 16), fishList.Count);
            int remainingCreatures = maximumCreatureCount;
            // averagePerSpecies is the average share per species; each species gets between
            // averagePerSpecies - 1 (at least 1) and averagePerSpecies + 2 fish.
            int averagePerSpecies = maximumCreatureCount / speciesCount;
            // Species chosen so far, used to keep the species distinct.
            List<CreaturePrototype> schoolFish = new List<CreaturePrototype>();
            for (int i = 0; i < speciesCount; i++) {
                CreaturePrototype creaturePrototype;
                // Redraws until an unused species is found; since speciesCount never exceeds
                // fishList.Count an unused one exists.
                do {
                    creaturePrototype = (CreaturePrototype)fishList[UnityEngine.Random.Range(0, fishList.Count)];
                }
                while (schoolFish.Contains(creaturePrototype));
                schoolFish.Add(creaturePrototype);
                // Never more than the remaining budget, so the total stays at the limit.
                int countForSpecies = Mathf.Min(remainingCreatures, UnityEngine.Random.Range(Mathf.Max(averagePerSpecies - 1, 1), averagePerSpecies + 3));
                // Example: limit 16 and 8 species give averagePerSpecies 2, so each species draws
                // 1 to 4 fish, trimmed to the remaining budget. The total can end below the limit
                // if the species run out first.
                for (int j = 0; j < countForSpecies; j++) {
                    InsertCreature(Creature.GetCreature(creaturePrototype));
                }

                remainingCreatures -= countForSpecies;
                // Stops picking new species once the budget is used up.
                if (remainingCreatures <= 0) {
                    break;
                }
            }
        }

        /// <summary>
        /// Clears the selection and chase cache first, destroys creatures from the back, then
        /// empties the list once at the end.
        /// </summary>
        public void RemoveAllCreatures(bool playSfx = false) {
            selectedCreature = null;
            upperIndexForChaseTarget.Clear();
            for (int i = allCreatures.Count - 1; i >= 0; i--) {
                Creature creature = allCreatures[i];
                creature.RemoveVerletColliders();
                // A fish's own target is invalidated before its object is destroyed.
                if (creature is Fish && ((Fish)creature).target != null) {
                    ((Fish)creature).target.Invalidate();
                }

                DestroyImmediate(creature.gameObject);
            }

            allCreatures.Clear();
            GameManager.GarbageCollect();
            if (playSfx) {
                GameManager.PlaySound("remove");
            }
        }

        /// <summary>
        /// The setter ignores creatures not in allCreatures and repeats of the current value;
        /// otherwise it deselects the old creature before selecting the new one.
        /// </summary>
        public Creature selectedCreature {
            get {
                return _selectedCreature;
            }
            set {
                if ((value == null || allCreatures.Contains(value)) && _selectedCreature != value) {
                    if (_selectedCreature != null) {
                        _selectedCreature.SetSelected(false);
                    }
                    _selectedCreature = value;
                    if (_selectedCreature != null) {
                        _selectedCreature.SetSelected(true);
                    }
                }
            }
        }

        /// <summary>
        /// Uniform pick among all creatures, Fish or not; an empty tank clears the selection.
        /// </summary>
        public void SelectRandomCreatureForAutoCam() {
            if (allCreatures.Count > 0) {
                selectedCreature = allCreatures[UnityEngine.Random.Range(0, allCreatures.Count)];
            }
            else {
                selectedCreature = null;
            }
        }

        /// <summary>
        /// Compared against the static limit, so lowering it elsewhere affects every tank.
        /// </summary>
        public bool canCreatureBeAdded {
            get {
                return allCreatures.Count < maximumCreatureCount;
            }
        }

        /// <summary>
        /// Orders ascending by badassValue. List.Sort is not stable, so creatures with equal values
        /// can swap places on any insert.
        /// </summary>
        private static int ComparerSortCreatureByBadass(Creature a, Creature b) {
            return a.prototype.badassValue.CompareTo(b.prototype.badassValue);
        }

        /// <summary>
        /// Returns true only when a new creature is added. It returns false for null, a full tank
        /// or a creature already in the list, though aquarium is assigned before the duplicate
        /// check. Each add re-parents the creature, re-sorts the list, clears the chase cache and
        /// adds verlet colliders.
        /// </summary>
        public bool InsertCreature(Creature creature) {
            if (creature != null && canCreatureBeAdded) {
                creature.aquarium = this;
                if (!allCreatures.Contains(creature)) {
                    allCreatures.Add(creature);
                    creature.myTransform.parent = folderCreature;
                    allCreatures.Sort(ComparerSortCreatureByBadass);
                    upperIndexForChaseTarget.Clear();
                    creature.AddVerletColliders();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates a creature from the prototype and returns it, or null when the tank is full or
        /// insertion fails; the splash sound plays only on success.
        /// </summary>
        public Creature InsertCreaturePrototype(CreaturePrototype creaturePrototype, bool playSfx = false) {
            if (canCreatureBeAdded) {
                Creature creature = Creature.GetCreature(creaturePrototype);
                if (InsertCreature(creature)) {
                    if (playSfx) {
                        GameManager.PlaySound("splash");
                    }
                    return creature;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the selection and school targets first, then invalidates the creature's own
        /// target, clears the cache, removes its colliders and destroys it. Nothing is destroyed if
        /// the creature was not in the list.
        /// </summary>
        public void RemoveCreature(Creature creature) {
            if (selectedCreature == creature) {
                selectedCreature = null;
            }

            // Every SchoolFishTarget is invalidated before the schooling fish is removed.
            if (creature is Fish && ((FishPrototype)creature.prototype).socialType == SocialType.School) {
                InvalidateSchoolTargetsForAllCreatures();
            }

            if (allCreatures.Remove(creature)) {
                if (creature is Fish && ((Fish)creature).target != null) {
                    ((Fish)creature).target.Invalidate();
                }

                upperIndexForChaseTarget.Clear();
                creature.RemoveVerletColliders();
                DestroyImmediate(creature.gameObject);
                GameManager.GarbageCollect();
            }
        }

        /// <summary>
        /// Removes the first creature, in sorted list order, whose prototype matches. Returns false
        /// when none matches.
        /// </summary>
        public bool RemoveCreatureByPrototype(CreaturePrototype creaturePrototype, bool playSfx = false) {
            Creature creature = null;
            foreach (Creature allCreature in allCreatures) {
                if (allCreature.prototype == creaturePrototype) {
                    creature = allCreature;
                    break;
                }
            }
            // Unity's bool conversion on a Unity object, false for null.
            if (creature) {
                RemoveCreature(creature);
                if (playSfx) {
                    GameManager.PlaySound("remove");
                }
                return true;
            }
            return false;
        }

        public int GetCreatureCountByPrototype(CreaturePrototype creaturePrototype) {
            int count = 0;
            using (List<Creature>.Enumerator enumerator = allCreatures.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    if (enumerator.Current.prototype == creaturePrototype) {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Compares squared distances so no square root is taken. Example: radius 3 becomes 9, and
        /// a fish center 2 units away (squared 4) is included. Only Fish are considered, measured
        /// from centerPoint.
        /// </summary>
        public List<Fish> GetFishesInArea(Vector3 center, float radius) {
            List<Fish> list = new List<Fish>();
            radius *= radius;
            using (List<Creature>.Enumerator enumerator = allCreatures.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Creature current = enumerator.Current;
                    if (!(current is Fish)) {
                        continue;
                    }
                    float sqrDistance = Vector3.SqrMagnitude(center - ((Fish)current).centerPoint.position);
                    if (sqrDistance <= radius) {
                        list.Add((Fish)current);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Starts a new leg at the target's current position toward a fresh random position from
        /// GetRandomPosition, with the covered distance reset and speed set to 2.
        /// </summary>
        private void NewSchoolTarget(ref SchoolTarget trg) {
            trg.startPosition = trg.position;
            trg.direction = GetRandomPosition() - trg.startPosition;
            trg.length = trg.direction.magnitude;
            trg.direction /= trg.length;
            trg.currentlength = 0f;
            trg.speed = 2f;
        }

        /// <summary>
        /// Picks a random other fish sharing the input's schoolingId, or null. The candidates are
        /// collected in the static possibleFish buffer, which is cleared at the start of each call.
        /// </summary>
        public Fish GetSchoolTarget(Fish input) {
            possibleFish.Clear();
            foreach (Creature allCreature in allCreatures) {
                if (allCreature != input && allCreature is Fish && ((FishPrototype)allCreature.prototype).schoolingId == input.prototype.schoolingId) {
                    possibleFish.Add((Fish)allCreature);
                }
            }

            if (possibleFish.Count > 0) {
                return possibleFish[UnityEngine.Random.Range(0, possibleFish.Count)];
            }
            return null;
        }

        /// <summary>
        /// Returns a random index into allCreatures among those with a strictly lower badassValue,
        /// or -1. The downward scan from the fish's own index stops at the first lower value;
        /// because the list is sorted, that is the highest such index, and it is cached per
        /// badassValue.
        /// </summary>
        public int GetAttackTargetIdx(Fish input) {
            if (!upperIndexForChaseTarget.TryGetValue(input.prototype.badassValue, out var value)) {
                value = -1;
                int ownIndex = allCreatures.IndexOf(input);
                // Example: badass values [1,1,3,5,5] and the fish at index 3 with 5. Index 2 holds
                // 3, so value becomes 2 and Random.Range(0, 3) returns 0, 1 or 2; the fish at
                // index 4 reuses the cached 2.
                for (int index = ownIndex - 1; index >= 0; index--) {
                    if (allCreatures[index].prototype.badassValue < input.prototype.badassValue) {
                        value = index;
                        break;
                    }
                }
                upperIndexForChaseTarget.Add(input.prototype.badassValue, value);
            }
            if (value >= 0) {
                return UnityEngine.Random.Range(0, value + 1);
            }
            return -1;
        }

        /// <summary>
        /// Returns null when index is past the end. Example: with 5 creatures, index 4 passes 5
        /// &gt;= 5 and index 5 gives null.
        /// </summary>
        public Creature getCreatureAt(int index) {
            if (allCreatures.Count >= index + 1)
                return allCreatures[index];
            return null;
        }

        /// <summary>
        /// Drops the current target of every fish; Destroy and leaving edit mode use this.
        /// </summary>
        public void InvalidateTargetsForAllCreatures() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish && ((Fish)allCreature).target != null) {
                    ((Fish)allCreature).target.Invalidate();
                }
            }
        }

        /// <summary>
        /// Like InvalidateTargetsForAllCreatures, but only targets that are SchoolFishTarget.
        /// </summary>
        public void InvalidateSchoolTargetsForAllCreatures() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish && ((Fish)allCreature).target != null && ((Fish)allCreature).target is SchoolFishTarget) {
                    ((Fish)allCreature).target.Invalidate();
                }
            }
        }

        /// <summary>
        /// Only starfish are re-placed; leaving edit mode calls this after decorations may have
        /// moved.
        /// </summary>
        public void ReplaceCreatures() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Starfish) {
                    ((Starfish)allCreature).Replace();
                }
            }
        }

        /// <summary>
        /// Deactivates or reactivates the creatures' game objects; edit mode hides them.
        /// </summary>
        public void HideCreatures(bool hidden) {
            foreach (Creature allCreature in allCreatures) {
                allCreature.gameObject.SetActive(!hidden);
            }
        }

        public void ResetSwimTime() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish) {
                    ((Fish)allCreature).ResetSwimTime();
                }
            }
        }

        public void AnnoyAllCreatures() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish) {
                    ((Fish)allCreature).Annoy();
                }
            }
        }

        /// <summary>
        /// Nearest Fish above idx in list order, skipping other creatures; idx -1 searches from the
        /// start.
        /// </summary>
        private Creature GetFishRightOfIdx(int idx) {
            for (int index = idx + 1; index < allCreatures.Count; index++) {
                if (allCreatures[index] is Fish) {
                    return allCreatures[index];
                }
            }

            return null;
        }

        /// <summary>
        /// Nearest Fish below idx in list order; idx equal to Count searches from the end.
        /// </summary>
        private Creature GetFishLeftOfIdx(int idx) {
            for (int index = idx - 1; index >= 0; index--) {
                if (allCreatures[index] is Fish) {
                    return allCreatures[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Cycles the camera selection to the neighbouring fish in sorted list order, wrapping
        /// around at either end. It works only in fish-cam or follow-cam mode. With no selection it
        /// starts from a random index.
        /// </summary>
        public void SelectAnotherFish(MoveDirection direction) {
            if (!fishCamMode && !followCamMode) {
                return;
            }

            int idx;
            if (selectedCreature != null) {
                idx = allCreatures.IndexOf(selectedCreature);
                selectedCreature.SetCamFollowingMe(false);
            }
            else {
                idx = UnityEngine.Random.Range(0, allCreatures.Count);
            }

            switch (direction) {
                case MoveDirection.Left:
                    // Example: with the selection at index 0, the left search finds nothing, so
                    // the search restarts from Count and picks the last fish.
                    selectedCreature = GetFishLeftOfIdx(idx);
                    if (selectedCreature == null) {
                        selectedCreature = GetFishLeftOfIdx(allCreatures.Count);
                    }
                    break;

                case MoveDirection.Right:
                    selectedCreature = GetFishRightOfIdx(idx);
                    if (selectedCreature == null) {
                        selectedCreature = GetFishRightOfIdx(-1);
                    }
                    break;
            }

            // The camera is told only when a fish was found; if no fish exists the selection stays
            // null.
            if (selectedCreature != null) {
                aquariumCamera.NewFishSelected();
            }
        }

        public int curDecorationCount {
            get {
                return allDecorations.Count;
            }
        }

        public List<BBNibbleTarget> allNibbles {
            get {
                return _allNibbles;
            }
        }

        /// <summary>
        /// Load calls this before LoadDecorations so insertion has lists to fill.
        /// </summary>
        private void StartDecoration() {
            allDecorations = new List<Decoration>();
            _allNibbles = new List<BBNibbleTarget>();
        }

        /// <summary>
        /// Places each persisted decoration at y 0 with its stored y rotation; InsertDeco handles
        /// the height. Path points and ground smoothing are refreshed once after all are placed.
        /// </summary>
        private void LoadDecorations(List<DecoPersister> lData) {
            if (lData != null) {
                foreach (DecoPersister lDatum in lData) {
                    Decoration decoration = Decoration.GetDecoration(lDatum);
                    if (decoration != null) {
                        InsertDeco(decoration, new Vector3(lDatum.xPosition, 0f, lDatum.zPosition), lDatum.yRotation);
                    }
                }
            }
            RefreshInternalDecoPathPoints();
            RefreshDecoGroundSmooth();
        }

        private ParticleSystem swimmingDirtPS;

        private Material swimmingDirtMaterial;

        private ParticleSystem nibbleDirtPS;

        private Material nibbleDirtMaterial;

        private Transform nibbleDirtTransform;

        /// <summary>
        /// One shared emitter is moved to the position and fires 8 particles, so it is repositioned
        /// on each call.
        /// </summary>
        public void EmitNibbleDirt(Vector3 position) {
            nibbleDirtTransform.position = position;
            nibbleDirtPS.Emit(8);
        }

        /// <summary>
        /// Besides the creature-selection rules, the setter acts only when this is currentAquarium.
        /// </summary>
        public Decoration selectedDecoration {
            get {
                return _selectedDecoration;
            }
            set {
                if ((value == null || allDecorations.Contains(value)) && _selectedDecoration != value && currentAquarium == this) {
                    if (_selectedDecoration != null) {
                        _selectedDecoration.SetSelected(false);
                    }
                    _selectedDecoration = value;
                    if (_selectedDecoration != null) {
                        _selectedDecoration.SetSelected(true);
                    }
                }
            }
        }

        public bool canDecoBeAdded {
            get {
                return allDecorations.Count < maxDecorationCount;
            }
        }

        /// <summary>
        /// Returns false when full or already present. Otherwise it sets the decoration dynamic
        /// before parenting, rotating and positioning it, and registers its nibbles. In edit mode
        /// on the current tank it selects and freezes the new decoration; outside edit mode it
        /// makes it static where possible.
        /// </summary>
        public bool InsertDeco(Decoration decoration, Vector3 position, float rotation = 0f) {
            if (canDecoBeAdded) {
                decoration.aquarium = this;
                if (!allDecorations.Contains(decoration)) {
                    decoration.SetDynamic();
                    allDecorations.Add(decoration);
                    decoration.myTransform.parent = folderDeco;
                    decoration.myTransform.localEulerAngles = new Vector3(0f, rotation, 0f);
                    decoration.SetPosition(position);
                    if (decoration.nibbles != null) {
                        _allNibbles.AddRange(decoration.nibbles);
                    }
                    if (editDecoMode && currentAquarium == this) {
                        selectedDecoration = decoration;
                        decoration.FreezeRigids(true);
                    }
                    if (!editDecoMode) {
                        decoration.SetStaticIfPossible();
                    }
                    return true;
                }
            }
            return false;
        }

        private void RefreshInternalDecoPathPoints() {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.RefreshInternalPathPoints();
            }
        }

        private void RefreshDecoGroundSmooth() {
            foreach (Decoration allDecoration in allDecorations) { 
                allDecoration.RefreshGroundSmooth();
            }
        }

        /// <summary>
        /// Premium prototypes are refused in free builds before any object is created; returns the
        /// inserted decoration or null.
        /// </summary>
        public Decoration InsertDecoPrototype(DecorationPrototype decorationPrototype, Vector3 position, float rotation = 0f, bool playSfx = false) {
            if (canDecoBeAdded) {
                if (!GameManager.Instance.isPremiumVersion && decorationPrototype.isPremium) {
                    return null;
                }
                Decoration decoration = Decoration.GetDecoration(decorationPrototype);
                if (InsertDeco(decoration, position, rotation)) {
                    if (playSfx) {
                        GameManager.PlaySound("splash");
                    }
                    return decoration;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the selection before removal; nibbles are taken out and the object destroyed only
        /// when the decoration was in the list.
        /// </summary>
        public void RemoveDeco(Decoration decoration, bool playSfx = false) {
            if (selectedDecoration == decoration) {
                selectedDecoration = null;
            }
            if (allDecorations.Remove(decoration)) {
                if (decoration.nibbles != null) {
                    foreach (BBNibbleTarget nibble in decoration.nibbles) {
                        _allNibbles.Remove(nibble);
                    }
                }

                DestroyImmediate(decoration.gameObject);
                GameManager.GarbageCollect();
                if (playSfx) {
                    GameManager.PlaySound("remove");
                }
            }
        }

        /// <summary>
        /// Clears the selection and all nibbles, destroys each decoration from the back, then
        /// empties the list once.
        /// </summary>
        public void RemoveAllDeco(bool playSfx = false) {
            selectedDecoration = null;
            _allNibbles.Clear();
            for (int i = allDecorations.Count - 1; i >= 0; i--) {
                Decoration decoration = allDecorations[i];
                DestroyImmediate(decoration.gameObject);
            }
            allDecorations.Clear();
            GameManager.GarbageCollect();
            if (playSfx) {
                GameManager.PlaySound("remove");
            }
        }

        /// <summary>
        /// Removes the first decoration with the given prototype and plays the sound here, since
        /// RemoveDeco is called without it.
        /// </summary>
        public bool RemoveDecoByPrototype(DecorationPrototype decoPrototype, bool playSfx = false) {
            Decoration decoration = null;
            foreach (Decoration allDecoration in allDecorations) {
                if (allDecoration.prototype == decoPrototype) {
                    decoration = allDecoration;
                    break;
                }
            }
            if (decoration) {
                RemoveDeco(decoration);
                if (playSfx) {
                    GameManager.PlaySound("remove");
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Freezes or unfreezes the rigid bodies of all decorations; used on entering and leaving
        /// edit mode.
        /// </summary>
        public void FreezeAllDecoForEditMode(bool freeze) {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.FreezeRigids(freeze);
            }
        }

        public int GetDecoCountByPrototype(DecorationPrototype decoPrototype) {
            int count = 0;
            using (List<Decoration>.Enumerator enumerator = allDecorations.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    if (enumerator.Current.prototype == decoPrototype) {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Out of bounds counts as overlapping. Otherwise each sphere and capsule from the
        /// decoration's prototype is moved from local to world space by its transform and tested
        /// against every other decoration, returning at the first hit.
        /// </summary>
        public bool IsDecoOverlapping(Decoration deco) {
            if (deco.isOutOfBounds()) {
                return true;
            }
            DecorationPrototype decoPrototype = deco.prototype;
            foreach (Decoration allDecoration in allDecorations) {
                if (allDecoration != deco) {
                    foreach (SphereColliderInfo info2 in decoPrototype.sphereColliderInfos) {
                        if (allDecoration.hasSphereCollision(deco.myTransform.TransformPoint(info2.position), info2.radius)) {
                            return true;
                        }
                    }
                    foreach (CapsuleColliderInfo info in decoPrototype.capsuleColliderInfos) {
                        if (allDecoration.hasCapsuleCollision(deco.myTransform.TransformPoint(info.positionA), deco.myTransform.TransformPoint(info.positionB), info.radius)) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A free spot for a new decoration: a random turn about Y and a position that keeps the
        /// turned place circles inside the tank and clear of every decoration's circles. False
        /// when 50 tries find none.
        /// </summary>
        public bool GetAvailableDecoPosition(DecorationPrototype prototype, out Vector3 position, out float rotation) {
            List<Circle2> circles = new List<Circle2>();
            for (int i = 0; i < 50; i++) {
                rotation = UnityEngine.Random.Range(0f, 360f);
                Rect rect = prototype.GetPlacementRect(rotation);
                // Keeps the rotated placement rect inside the tank. Example: xMin -3 and xMax 4
                // with width 55 give x in [3, 51], so the rect spans 0 to 55.
                position = new Vector3(UnityEngine.Random.Range(-rect.xMin, dimension.x - rect.xMax), 0f, UnityEngine.Random.Range(-rect.yMin, dimension.z - rect.yMax));
                circles.Clear();
                foreach (Circle2 circle in prototype.placeCircles) {
                    circles.Add(Circle2.RotateAroundOriginYAndTranslate(circle, rotation, new Vector2(position.x, position.z)));
                }
                // Zero skin, so circles that only touch do not count as colliding.
                if (!allDecorations.Exists(deco => deco.CheckPlacementCollision(circles, 0f))) {
                    return true;
                }
            }
            // Placeholder outputs on failure; callers should check the return value.
            position = Vector3.zero;
            rotation = 0f;
            return false;
        }

        /// <summary>
        /// Returns the first overlapping decoration in list order, or null. Load,
        /// canLeaveEditDecoMode and the editDecoMode setter use it.
        /// </summary>
        public Decoration GetAnyOverlappingDeco() {
            using (List<Decoration>.Enumerator enumerator = allDecorations.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    Decoration current = enumerator.Current;
                    if (IsDecoOverlapping(current)) {
                        return current;
                    }
                }
            }
            return null;
        }

        public void UpdateDecoHeightPosition(bool updateLastValid = false) {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.SetYPosition(updateLastValid);
            }
        }

        /// <summary>
        /// Casts a ray from the fish's center toward the target, reaching addedLength past it and
        /// at least 1 unit, and returns false on any decoration hit. Example: a target 2 away with
        /// the default 3 gives a 5-unit ray.
        /// </summary>
        public static bool CanTargetBeReachedWithoutDecoCollision(Fish fish, Vector3 target, float addedLength = 3f) {
            Vector3 position = fish.centerPoint.position;
            Vector3 dir = target - position;
            float distance = Mathf.Max(dir.magnitude + addedLength, 1f);
            Ray ray = new Ray(position, dir);
            if (Physics.Raycast(ray, distance, decoLayerMask)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Makes as many random picks as there are decorations, with repeats possible, and returns
        /// a random path from the first pick that has path points; null when none is hit or the
        /// tank is empty.
        /// </summary>
        public List<Vector3> GetRandomPath() {
            for (int i = allDecorations.Count; i > 0; i--) {
                Decoration decoration = allDecorations[UnityEngine.Random.Range(0, allDecorations.Count)];
                if (decoration.pathPoints.Count > 0) {
                    return decoration.pathPoints[UnityEngine.Random.Range(0, decoration.pathPoints.Count)];
                }
            }
            return null;
        }

        /// <summary>
        /// Same sampling as GetRandomPath, but returns one anemone position wrapped in a list so
        /// callers get the same shape as a path.
        /// </summary>
        public List<Vector3> GetRandomAnemonePosition() {
            for (int i = allDecorations.Count; i > 0; i--) {
                Decoration decoration = allDecorations[UnityEngine.Random.Range(0, allDecorations.Count)];
                if (decoration.isAnemone) {
                    List<Vector3> list = new List<Vector3>();
                    list.Add(decoration.GetRandomAnemonePosition());
                    return list;
                }
            }
            return null;
        }

        public void PrepareShadowCreation(bool prepare) {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.PrepareShadowCreation(prepare);
            }
        }

        public void SetDecoDynamic() {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.SetDynamic();
            }
        }

        public void SetDecoStatic() {
            foreach (Decoration allDecoration in allDecorations) {
                allDecoration.SetStaticIfPossible();
            }
        }

        /// <summary>
        /// Static light colors that nightMode switches between.
        /// </summary>
        private static UnityEngine.Color dayColor = Color.white;

        private static UnityEngine.Color nightColor = Color.blue;

        public Background background { get; private set; }

        public Gravel gravel { get; private set; }

        /// <summary>
        /// Tank size in world units. Positions are sampled from 0 to these values, so the tank
        /// starts at the origin and center is (27.5, 12.5, 12.5).
        /// </summary>
        private static Vector3 _dimension = new Vector3(55.0f, 25.0f, 25.0f);

        private static Vector3 _center = _dimension * 0.5f;

        public static Vector3 dimension {
            get {
                return _dimension;
            }
        }

        public static Vector3 center {
            get {
                return _center;
            }
        }

        /// <summary>
        /// Parent transforms made by CreateFolders; inserted decorations, creatures, food and
        /// lights are parented under them.
        /// </summary>
        private Transform folderDeco;

        private Transform folderCreature;

        private Transform folderFood;

        private Transform folderLight;

        public AquariumCamera aquariumCamera { get; private set; }

        private Color lightChangeStartColor;

        /// <summary>
        /// Sets currentAquarium first because several setters check it. Camera, folders, lights and
        /// colliders are built only on the first Load, detected by a missing camera. Null data
        /// gives default gravel and background and an empty tank in day light.
        /// </summary>
        public void Load(AquaPersister data) {
            currentAquarium = this;
            borderVisible = false;
            if (aquariumCamera == null) {
                CreateCamera();
                CreateFolders();
                CreateLights();
                CreateColliders();
            }

            aquariumCamera.Reset();
            _editDecoMode = false;
            // Persisters default to fresh instances when there is no saved data.
            GravelPersister gravelPersister = data == null ? new GravelPersister() : data.gravel;
            BackgroundPersister backgroundPersister = data == null ? new BackgroundPersister() : data.background;
            GravelPrototype gravelPrototypeById = GameManager.Instance.GetGravelPrototypeById(gravelPersister.protUniqueId);
            gravel = Gravel.GetGravel(gravelPrototypeById, this, gravelPersister.seed);
            BackgroundPrototype backgroundPrototypeById = GameManager.Instance.GetBackgroundPrototypeById(backgroundPersister.protUniqueId);
            background = Background.GetBackground(backgroundPrototypeById, this, backgroundPersister.inverted);
            StartDecoration();
            if (data != null) {
                LoadDecorations(data.decorations);
            }

            // The gravel light map is updated after decorations are placed and before creatures
            // are inserted.
            gravel.UpdateLightMap();
            StartCreatures();
            if (data != null) {
                LoadCreature(data.fishes);
            }

            // StartFood builds its pool only once, so later Loads reuse the existing food objects.
            StartFood();
            if (swimmingDirtPS == null) {
                swimmingDirtPS = Instantiate(GameManager.Instance.SwimmingDirtParticlePrefab);
                swimmingDirtPS.transform.parent = transform;
                swimmingDirtPS.transform.position = center;
                swimmingDirtMaterial = swimmingDirtPS.GetComponent<Renderer>().material;
            }
            if (nibbleDirtPS == null) {
                nibbleDirtPS = Instantiate(GameManager.Instance.NibbleDirtParticlePrefab);
                nibbleDirtTransform = nibbleDirtPS.transform;
                nibbleDirtTransform.parent = transform;
                nibbleDirtMaterial = nibbleDirtPS.GetComponent<Renderer>().material;
            }

            // Black first, so the lightColor setter sees a change and pushes the color to
            // everything even if it matches the old value. It must come after gravel, background
            // and both particle materials exist, since the setter uses them.
            _lightColor = Color.black;
            _nightMode = data != null && data.nightMode;
            lightColor = nightMode ? nightColor : dayColor;
            // The target is set directly rather than through its setter, so no fade starts.
            _lightTargetColor = lightColor;
            UIConnection.nightModeUpdated();
            GameManager.PlayBubbles();
            // A saved layout with overlaps opens edit mode with the offending decoration selected.
            Decoration decoration = GetAnyOverlappingDeco();
            if (decoration != null) {
                editDecoMode = true;
                selectedDecoration = decoration;
            }
            UpdateDynamicShadowBehaviour();
            UpdatePreciseColliderBehaviour();
        }

        /// <summary>
        /// Invalidates fish targets before gravel, background, decorations and creatures are
        /// destroyed. Food is only returned to its pool.
        /// </summary>
        public void Destroy() {
            InvalidateTargetsForAllCreatures();
            if (gravel != null) {
                DestroyImmediate(gravel.gameObject);
            }
            if (background != null) {
                DestroyImmediate(background.gameObject);
            }
            RemoveAllDeco();
            RemoveAllCreatures();
            RemoveAllFood();
            selectedCreature = null;
            selectedDecoration = null;
        }

        /// <summary>
        /// The AudioListener on the camera object makes sound heard from the camera's position.
        /// </summary>
        private void CreateCamera() {
            GameObject gameObject = new GameObject("Camera");
            gameObject.transform.parent = transform;
            aquariumCamera = gameObject.AddComponent<AquariumCamera>();
            aquariumCamera.Create(this);
            gameObject.AddComponent<AudioListener>();
        }

        private void CreateFolders() {
            folderDeco = new GameObject("Decoration").transform;
            folderDeco.parent = transform;
            folderCreature = new GameObject("Creature").transform;
            folderCreature.parent = transform;
            folderFood = new GameObject("Food").transform;
            folderFood.parent = transform;
            folderLight = new GameObject("Light").transform;
            folderLight.parent = transform;
        }

        /// <summary>
        /// True when any decoration collider lies within 0.5 units of the point.
        /// </summary>
        public bool hasDecoCollision(Vector3 point) {
            return Physics.OverlapSphere(point, 0.5f, decoLayerMask).Length > 0;
        }

        /// <summary>
        /// x and z stay one starfish radius inside the walls. Example: radius 2 gives x in [2, 53].
        /// Starting y at float.MinValue makes the Max keep the height found by
        /// GetPosForStarfishBone.
        /// </summary>
        public Vector3 GetRandomStarfishPosition(Starfish starfish) {
            Vector3 position = Vector3.zero;
            float radius = starfish.prototype.radius;
            position.x = UnityEngine.Random.Range(radius, dimension.x - radius);
            position.z = UnityEngine.Random.Range(radius, dimension.z - radius);
            position.y = float.MinValue;
            position.y = Mathf.Max(position.y, GetPosForStarfishBone(position, starfish.prototype.radius));
            return position;
        }

        /// <summary>
        /// Sphere-casts straight down from the tank top over its full height. It returns the hit
        /// height, or the gravel height at that x/z when nothing in starfishHitLayerMask is hit.
        /// </summary>
        private float GetPosForStarfishBone(Vector3 position, float radius) {
            Vector3 castOrigin = position;
            castOrigin.y = dimension.y;
            Ray ray = new Ray(castOrigin, Vector3.down);
            if (Physics.SphereCast(ray, radius, out var hitInfo, dimension.y, starfishHitLayerMask)) {
                return hitInfo.point.y;
            }

            return gravel.GetHeightAtPosition(castOrigin);
        }

        /// <summary>
        /// Draws random points and lifts them to the gravel surface. It returns the first one with
        /// no decoration within checkRadius, or the first draw when the check is off. There is no
        /// retry cap. Example: distFromSurface 2 limits y to [distFromGround, 23] before the lift.
        /// </summary>
        public Vector3 GetRandomPosition(bool checkDecoCollision = true, float checkRadius = 1.5f, float distFromSurface = 0f, float distFromGround = 0f) {
            while (true) {
                Vector3 position = new Vector3(UnityEngine.Random.Range(0f, dimension.x), UnityEngine.Random.Range(distFromGround, dimension.y - distFromSurface), UnityEngine.Random.Range(0f, dimension.z));
                float heightAtPosition = gravel.GetHeightAtPosition(position);
                position.y = Mathf.Max(heightAtPosition, position.y);
                if (!checkDecoCollision || Physics.OverlapSphere(position, checkRadius, decoLayerMask).Length == 0) {
                    return position;
                }
            }
        }

        /// <summary>
        /// Hiding always applies; showing is skipped in edit mode, which keeps creatures hidden.
        /// </summary>
        public void SendToHidden(bool hidden) {
            if (hidden || !editDecoMode) {
                HideCreatures(hidden);
            }
        }

        /// <summary>
        /// The phase counts seconds, so a fade lasts about one second. Mathf.SmoothStep clamps its
        /// t to 0..1, so the frame that pushes the phase past 1 lands exactly on the target and
        /// later frames do nothing. Alpha is forced to 1.
        /// </summary>
        private void Update() {
            if (lightChangePhase <= 1f) {
                lightChangePhase += Time.deltaTime;
                Color c = new Color();
                c.r = Mathf.SmoothStep(lightChangeStartColor.r, lightTargetColor.r, lightChangePhase);
                c.g = Mathf.SmoothStep(lightChangeStartColor.g, lightTargetColor.g, lightChangePhase);
                c.b = Mathf.SmoothStep(lightChangeStartColor.b, lightTargetColor.b, lightChangePhase);
                c.a = 1f;
                lightColor = c;
            }
        }

        public void FlipBackground() {
            background.inverted = !background.inverted;
        }

        /// <summary>
        /// Premium backgrounds are refused in free builds. The replacement starts uninverted and
        /// takes on the current border and mirror visibility.
        /// </summary>
        public bool SetBackground(BackgroundPrototype bgProt) {
            if (!GameManager.Instance.isPremiumVersion && bgProt.isPremium) {
                return false;
            }

            DestroyImmediate(background.gameObject);
            background = Background.GetBackground(bgProt, this, false);
            background.border.gameObject.SetActive(borderVisible);
            background.ShowMirror(borderVisible);
            GameManager.GarbageCollect();
            return true;
        }

        /// <summary>
        /// Works only in edit mode. It rebuilds the gravel with the same prototype and a new random
        /// seed, then moves decorations to the new height, also updating their last valid position,
        /// and refreshes the light map.
        /// </summary>
        public void RandomGravelHeight() {
            if (editDecoMode) {
                GravelPrototype prototype = gravel.prototype;
                int seed = UnityEngine.Random.Range(0, int.MaxValue);
                DestroyImmediate(gravel.gameObject);
                gravel = Gravel.GetGravel(prototype, this, seed);
                UpdateDecoHeightPosition(true);
                gravel.UpdateLightMap();
                GameManager.GarbageCollect();
                GameManager.PlaySound("sand");
            }
        }

        /// <summary>
        /// Premium gravel is refused in free builds. The current seed is reused for the new
        /// prototype, the mirror follows borderVisible, and decoration ground smoothing is
        /// refreshed.
        /// </summary>
        public bool SetGravel(GravelPrototype grProt) {
            if (!GameManager.Instance.isPremiumVersion && grProt.isPremium) {
                return false;
            }
            int seed = gravel.seed;
            DestroyImmediate(gravel.gameObject);
            gravel = Gravel.GetGravel(grProt, this, seed);
            gravel.UpdateLightMap();
            gravel.ShowMirror(borderVisible);
            RefreshDecoGroundSmooth();
            GameManager.GarbageCollect();
            return true;
        }

        /// <summary>
        /// Five 100-unit-thick static boxes on layer 19 enclose the tank. Example: the back wall's
        /// center z is 25 + 50 = 75, so it spans z 25 to 125.
        /// </summary>
        private void CreateColliders() {
            GameObject gameObject = new GameObject("Colliders");
            gameObject.transform.parent = transform;
            gameObject.isStatic = true;
            gameObject.layer = 19;
            float wallThickness = 100f;
            BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = GameManager.Instance.BorderPhysMaterial;
            boxCollider.size = new Vector3(dimension.x + wallThickness, dimension.y + wallThickness, wallThickness);
            boxCollider.center = new Vector3(dimension.x * 0.5f, dimension.y * 0.5f, dimension.z + wallThickness * 0.5f);
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = GameManager.Instance.BorderPhysMaterial;
            boxCollider.size = new Vector3(dimension.x + wallThickness, dimension.y + wallThickness, wallThickness);
            boxCollider.center = new Vector3(dimension.x * 0.5f, dimension.y * 0.5f, (0f - wallThickness) * 0.5f);
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = GameManager.Instance.BorderPhysMaterial;
            boxCollider.size = new Vector3(wallThickness, dimension.y + wallThickness, dimension.z + wallThickness);
            // The side walls sit 2 extra units outside the x range on each side.
            boxCollider.center = new Vector3((0f - wallThickness) * 0.5f - 2f, dimension.y * 0.5f, dimension.z * 0.5f);
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = GameManager.Instance.BorderPhysMaterial;
            boxCollider.size = new Vector3(wallThickness, dimension.y + wallThickness, dimension.z + wallThickness);
            boxCollider.center = new Vector3(dimension.x + wallThickness * 0.5f + 2f, dimension.y * 0.5f, dimension.z * 0.5f);
            boxCollider = gameObject.AddComponent<BoxCollider>();
            boxCollider.sharedMaterial = GameManager.Instance.BorderPhysMaterial;
            boxCollider.size = new Vector3(dimension.x + wallThickness, wallThickness, dimension.z + wallThickness);
            // The top box sits above Background.upperAquaBorder rather than above dimension.y.
            boxCollider.center = new Vector3(dimension.x * 0.5f, Background.upperAquaBorder + wallThickness * 0.5f, dimension.z * 0.5f);
        }

        /// <summary>
        /// Copies the global shadow setting to the shadow projectors of fish and starfish.
        /// </summary>
        public void UpdateDynamicShadowBehaviour() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish) {
                    ((Fish)allCreature).shadowProjector.enabled = GameManager.Instance.shadowEnabled;
                }
                else if (allCreature is Starfish) {
                    ((Starfish)allCreature).shadowProjector.enabled = GameManager.Instance.shadowEnabled;
                }
            }
        }

        /// <summary>
        /// Copies the global high-quality collider setting to every fish.
        /// </summary>
        public void UpdatePreciseColliderBehaviour() {
            foreach (Creature allCreature in allCreatures) {
                if (allCreature is Fish) {
                    ((Fish)allCreature).useHighQualityCollider = GameManager.Instance.useHighQualityCollider;
                }
            }
        }

        private void CreatePointLights() {
            // Four point lights above the tank, 10 units in from each side in x: one pair behind
            // the back wall at z + 10 and one pair over the middle depth.
            Vector3[] array = new Vector3[4]
{
                new Vector3(dimension.x - 10f, dimension.y + 1f, dimension.z + 10f),
                new Vector3(dimension.x - 10f, dimension.y + 5f, dimension.z * 0.5f),
                new Vector3(10f, dimension.y + 1f, dimension.z + 10f),
                new Vector3(10f, dimension.y + 5f, dimension.z * 0.5f)
};
            Vector3[] array2 = array;
            foreach (Vector3 position in array2) {
                GameObject gameObject = new GameObject("Light");
                gameObject.transform.parent = folderLight;
                gameObject.transform.position = position;
                gameObject.isStatic = true;
                Light light = gameObject.AddComponent<Light>();
                light.shadows = LightShadows.None;
                light.type = LightType.Point;
                light.range = 300f;
                light.color = lightColor;
                light.intensity = 0.33f;
                light.cullingMask = 8192;
                lights.Add(light);
            }
        }

        private void CreateDirLight() {
            GameObject gameObject = new GameObject("Light");
            gameObject.transform.parent = folderLight;
            gameObject.transform.position = Vector3.zero;
            gameObject.transform.localEulerAngles = new Vector3(70f, 180f, 180f);
            gameObject.isStatic = true;
            Light light = gameObject.AddComponent<Light>(); ;
            light.shadows = LightShadows.None;
            light.type = LightType.Directional;
            light.color = lightColor;
            light.intensity = 0.9f;
            light.cullingMask = 8192;
            lights.Add(light);
        }

        private void CreateLights() {
            CreatePointLights();
        }

        /// <summary>
        /// A new value starts a fade from the current color and resets the phase to 0. Setting the
        /// same value does nothing, so it does not restart a running fade.
        /// </summary>
        public Color lightTargetColor {
            get {
                return _lightTargetColor;
            }
            set {
                if (_lightTargetColor != value) {
                    _lightTargetColor = value;
                    lightChangePhase = 0f;
                    lightChangeStartColor = _lightColor;
                }
            }
        }

        /// <summary>
        /// Private. Each real change spreads the color to background, gravel, both particle
        /// materials, every decoration and every light, and sets ambient to 70% of it. Example:
        /// blue (0,0,1,1) gives ambient (0,0,0.7,0.7).
        /// </summary>
        public Color lightColor {
            get {
                return _lightColor;
            }
            private set {
                if (value != _lightColor) {
                    _lightColor = value;
                    background.SetEnvColor(_lightColor);
                    gravel.SetEnvColor(_lightColor);
                    swimmingDirtMaterial.SetColor("_EnvColor", _lightColor);
                    nibbleDirtMaterial.SetColor("_EnvColor", _lightColor);
                    foreach (Decoration allDecoration in allDecorations) {
                        allDecoration.SetEnvColor(_lightColor);
                    }
                    foreach (Light light in lights) {
                        light.color = _lightColor;
                    }
                    RenderSettings.ambientLight = _lightColor * 0.7f;
                }
            }
        }

        /// <summary>
        /// Refuses to change while canLeaveEditDecoMode is false. Turning it on switches off fish
        /// cam, follow cam and edit mode; turning it off clears the selected creature.
        /// </summary>
        public bool autoCamMode {
            get {
                return _autoCamMode;
            }
            set {
                if (!canLeaveEditDecoMode)
                    return;
                _autoCamMode = value;
                aquariumCamera.autoCamera = _autoCamMode;
                if (_autoCamMode) {
                    if (fishCamMode) {
                        fishCamMode = false;
                    }
                    if (followCamMode) {
                        followCamMode = false;
                    }
                    if (editDecoMode) {
                        editDecoMode = false;
                    }
                }
                else {
                    selectedCreature = null;
                }
                UIConnection.autoCamModeUpdated();
            }
        }

        /// <summary>
        /// Turning it on switches off fish cam, auto cam, edit, knock and feed modes, and on TV
        /// builds selects a fish right away. Turning it off clears the selection. The nested
        /// setters only turn modes off, so they do not call back into this one.
        /// </summary>
        public bool followCamMode {
            get {
                return _followCamMode;
            }
            set {
                if (!canLeaveEditDecoMode)
                    return;
                _followCamMode = value;
                aquariumCamera.swimmingCamera = _followCamMode;
                if (_followCamMode) {
                    if (fishCamMode) {
                        fishCamMode = false;
                    }
                    if (autoCamMode) {
                        autoCamMode = false;
                    }
                    if (editDecoMode) {
                        editDecoMode = false;
                    }
                    if (knockMode) {
                        knockMode = false;
                    }
                    if (feedMode) {
                        feedMode = false;
                    }
                    if (GameManager.isTvVersion) {
                        SelectAnotherFish(MoveDirection.Right);
                    }
                }
                else {
                    selectedCreature = null;
                }
                UIConnection.followCamModeUpdated();
            }
        }

        /// <summary>
        /// Mirrors followCamMode, driving the camera's followFishCamera flag instead of
        /// swimmingCamera.
        /// </summary>
        public bool fishCamMode {
            get {
                return _fishCamMode;
            }
            set {
                if (!canLeaveEditDecoMode)
                    return;
                _fishCamMode = value;
                aquariumCamera.followFishCamera = _fishCamMode;
                if (_fishCamMode) {
                    if (autoCamMode) {
                        autoCamMode = false;
                    }
                    if (followCamMode) {
                        followCamMode = false;
                    }
                    if (editDecoMode) {
                        editDecoMode = false;
                    }
                    if (knockMode) {
                        knockMode = false;
                    }
                    if (feedMode) {
                        feedMode = false;
                    }
                    if (GameManager.isTvVersion) {
                        SelectAnotherFish(MoveDirection.Right);
                    }
                }
                else {
                    selectedCreature = null;
                }
                UIConnection.fishCamModeUpdated();
            }
        }

        /// <summary>
        /// Turning it on switches off edit, knock, fish-cam and follow-cam modes; auto cam is left
        /// running.
        /// </summary>
        public bool feedMode {
            get {
                return _feedMode;
            }
            set {
                if (!canLeaveEditDecoMode)
                    return;
                _feedMode = value;
                if (_feedMode) {
                    if (editDecoMode) {
                        editDecoMode = false;
                    }
                    if (knockMode) {
                        knockMode = false;
                    }
                    if (fishCamMode) {
                        fishCamMode = false;
                    }
                    if (followCamMode) {
                        followCamMode = false;
                    }
                }
                UIConnection.feedModeUpdated();
            }
        }

        /// <summary>
        /// Has no effect on TV builds. Leaving is refused while a decoration overlaps: a popup
        /// shows, the offender is selected and the flag stays on. Entering hides creatures, freezes
        /// decorations and makes them dynamic.
        /// </summary>
        public bool editDecoMode {
            get {
                return _editDecoMode;
            }
            set {
                if (GameManager.isTvVersion) {
                    return;
                }
                if (_editDecoMode && !value) {
                    Decoration anyOverlappingDeco = GetAnyOverlappingDeco();
                    if (anyOverlappingDeco != null) {
                        UIConnection.ShowPopupEditDecoModeNotClose();
                        selectedDecoration = anyOverlappingDeco;
                        return;
                    }
                }
                _editDecoMode = value;
                if (_editDecoMode) {
                    HideCreatures(true);
                    FreezeAllDecoForEditMode(true);
                    SetDecoDynamic();
                    if (autoCamMode) {
                        autoCamMode = false;
                    }
                    if (fishCamMode) {
                        fishCamMode = false;
                    }
                    if (followCamMode) {
                        followCamMode = false;
                    }
                    if (feedMode) {
                        feedMode = false;
                    }
                    if (knockMode) {
                        knockMode = false;
                    }
                }
                else {
                    // The order on leaving: deselect, rebuild the light map, drop fish targets,
                    // refresh paths and ground smoothing, show creatures, re-place starfish, then
                    // unfreeze and make decorations static.
                    selectedDecoration = null;
                    gravel.UpdateLightMap();
                    InvalidateTargetsForAllCreatures();
                    RefreshInternalDecoPathPoints();
                    RefreshDecoGroundSmooth();
                    HideCreatures(false);
                    ReplaceCreatures();
                    FreezeAllDecoForEditMode(false);
                    SetDecoStatic();
                }
                UIConnection.editDecoUpdated();
            }
        }

        /// <summary>
        /// Has no edit-mode guard; each change starts a fade through lightTargetColor.
        /// </summary>
        public bool nightMode {
            get {
                return _nightMode;
            }
            set {
                _nightMode = value;
                if (_nightMode) {
                    lightTargetColor = nightColor;
                }
                else {
                    lightTargetColor = dayColor;
                }
                UIConnection.nightModeUpdated();
            }
        }

        /// <summary>
        /// Turning it on switches off edit, feed, fish-cam and follow-cam modes, like feedMode.
        /// </summary>
        public bool knockMode {
            get {
                return _knockMode;
            }
            set {
                if (!canLeaveEditDecoMode)
                    return;
                _knockMode = value;
                if (_knockMode) {
                    if (editDecoMode) {
                        editDecoMode = false;
                    }
                    if (feedMode) {
                        feedMode = false;
                    }
                    if (fishCamMode) {
                        fishCamMode = false;
                    }
                    if (followCamMode) {
                        followCamMode = false;
                    }
                }
                UIConnection.knockModeUpdated();
            }
        }

        /// <summary>
        /// True unless edit mode is on and some decoration still overlaps.
        /// </summary>
        public bool canLeaveEditDecoMode {
            get {
                return !editDecoMode || GetAnyOverlappingDeco() == null;
            }
        }

        /// <summary>
        /// Builds a snapshot of decorations, creatures, background, gravel and night mode that Load
        /// can take back.
        /// </summary>
        public AquaPersister GetPersistData() {
            List<DecoPersister> decorations = new List<DecoPersister>();
            foreach (Decoration decoration in allDecorations) {
                decorations.Add(decoration.GetPersistData());
            }
            List<CreaturePersister> creatures = new List<CreaturePersister>();
            foreach (Creature creature in allCreatures) {
                creatures.Add(creature.GetPersistData());
            }
            return new AquaPersister(creatures, decorations, background.GetPersistData(), gravel.GetPersistData(), nightMode);
        }

        /// <summary>
        /// Static buffer for GetSchoolTarget, shared by all aquariums and cleared at the start of
        /// each call.
        /// </summary>
        private static List<Fish> possibleFish = new List<Fish>();

        private const float foodPlacementRadius = 0.5f;

        /// <summary>
        /// Layer mask for the downward starfish sphere cast.
        /// </summary>
        public const int starfishHitLayerMask = 525824;

        /// <summary>
        /// Remembered so a replaced background or gravel gets the same border and mirror state.
        /// </summary>
        public bool borderVisible { get; private set; }

        public void ShowBorder(bool show) {
            background.border.gameObject.SetActive(show);
            background.ShowMirror(show);
            gravel.ShowMirror(show);
            borderVisible = show;
        }

        /// <summary>
        /// Runs its body only once per object, making maxFoodCount idle food objects per food
        /// prototype, keyed by foodType and parented to the food folder.
        /// </summary>
        private void StartFood() {
            if (cachedFood == null) {
                cachedFood = new Dictionary<FoodType, List<Food>>();
                activeFoodParticles = new List<Food>();
                foreach (Prototype prototype in GameManager.Instance.foodPrototypes.prototypes) {
                    FoodPrototype foodPrototype = (FoodPrototype)prototype;
                    List<Food> foodList = new List<Food>();
                    for (int i = 0; i < maxFoodCount; i++) {
                        Food food = foodPrototype.GetCachedFood(this);
                        food.myTransform.parent = folderFood;
                        foodList.Add(food);
                    }
                    cachedFood.Add(foodPrototype.foodType, foodList);
                }
            }
        }

        public bool canFoodBeAdded {
            get {
                return activeFoodParticles.Count < maxFoodCount;
            }
        }

        /// <summary>
        /// Example: with width 55, Left puts x at 0.5 to 0.7 of the width (27.5 to 38.5), Right at
        /// 0.3 to 0.5, and any other direction at 0.3 to 0.7. Height is 20 plus or minus 1.
        /// </summary>
        public void AddFood(MoveDirection direction) {
            float xFraction = UnityEngine.Random.Range(0.3f, 0.7f);
            if (direction == MoveDirection.Left) {
                xFraction = UnityEngine.Random.Range(0.5f, 0.7f);
            }
            else if (direction == MoveDirection.Right) {
                xFraction = UnityEngine.Random.Range(0.3f, 0.5f);
            }
            Vector3 position = new Vector3(dimension.x * xFraction, 20f + UnityEngine.Random.Range(-1f, 1f), dimension.z * UnityEngine.Random.Range(0.3f, 0.7f));
            AddFood(position);
        }

        /// <summary>
        /// Jitters the point by up to 0.5 in x and y and 2.5 in z, raises y to at least 6, then
        /// takes the first pooled food of the type and places it. Example: y 5.8 becomes 6.
        /// </summary>
        public void AddFood(Vector3 position, FoodType type = FoodType.Default) {
            if (canFoodBeAdded) {
                position += new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-2.5f, 2.5f));
                position.y = Mathf.Max(position.y, 6f);
                List<Food> foodList = cachedFood[type];
                Food food = foodList[0];
                foodList.RemoveAt(0);
                food.Place(position);
                activeFoodParticles.Add(food);
            }
        }

        /// <summary>
        /// Returns the food to its pool and invalidates it, but only if it was active.
        /// </summary>
        public void RemoveFood(Food food) {
            if (activeFoodParticles.Remove(food)) {
                cachedFood[food.foodType].Add(food);
                food.Invalidate();
            }
        }

        /// <summary>
        /// Returns every active food to its pool from the back, then empties the active list once.
        /// </summary>
        public void RemoveAllFood() {
            for (int i = activeFoodParticles.Count - 1; i >= 0; i--) {
                Food food = activeFoodParticles[i];
                cachedFood[food.foodType].Add(food);
                food.Invalidate();
            }
            activeFoodParticles.Clear();
        }

        /// <summary>
        /// With a 25% chance per call, gives the first active food with fewer than 2 chasers and
        /// registers the fish with AddChaser. Free swimmers skip food below y 10. Otherwise returns
        /// null.
        /// </summary>
        public Food GetFoodTarget(Fish fish) {
            if (activeFoodParticles.Count > 0 && UnityEngine.Random.value < 0.25f) {
                foreach (Food food in activeFoodParticles) {
                    if (food.chaseCount < 2) {
                        if (fish.prototype.fishType == SwimType.FreeSwimmer && food.myTransform.position.y < 10f) {
                            continue;
                        }
                        food.AddChaser();
                        return food;
                    }
                }
            }
            return null;
        }
    }
}
