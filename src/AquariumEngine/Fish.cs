/*
 * Simulates one aquarium fish as a Unity component, built at runtime from a prototype by the
 * static GetFish factories. Each physics step runs a cosmetic biology pass (breathing, fins, eyes,
 * belly), then the mover. The mover steers toward the current target, applies rigidbody velocity
 * and drag, bends the spine and keeps the fish above the gravel. It then hands control to the
 * brain, which replaces the target once it is invalid or reached. Stamina, hunger and an annoyance
 * counter shape which target comes next and how fast the fish pursues it. Trigger callbacks and
 * KeepInBounds add avoidance force between steps, and the next step consumes it.
 */
using UnityEngine;
using CalbeVio;
using VerletPhysics;

namespace AquariumEngine
{
	public class Fish : Creature
	{
		#region public
		public override void TriggerEscape (Creature aggressor)
		{
			// The old target is invalidated before it is replaced, so it stops being used.
			if (target != null) {
				target.Invalidate();
			}
			target = EscapeFishTarget.GetNewEscapeTarget(this, aggressor, maxStamina);
			// Escape speed is 0.55 plus up to 0.1 scaled by stamina; the turn speed builds on that
			// swim speed.
			newOverallSwimSpeed = getSpeed(0.55f, 0.1f);
			newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.35f);

			_isEscaping = true;
			// Random.Range(1f, 1f) returns 1, so the escape lasts one second; isEscaping clears
			// the flag lazily once that time passes.
			escapeEndsAt = Time.time + Random.Range(1f, 1f);
		}

		public FishPrototype prototype
		{
			get
			{
				return (FishPrototype)_prototype;
			}
		}
		#endregion

		private const float _stopEyeRenderDelta = 0.05f;
		private const float baseBreathIV = 3f * Mathf.PI;
		private const float _stopGillRenderDelta = 0.01f, _stopMouthRenderDelta = 0.01f;

		private const float pectoralSpeed = 12f;
		private const float finInnerMoveSpeed = 12f;
		private const int cancelAfterAvoidTime = 33;
		private const int _attackAnnoyBorder = 1000;
		private const float maxStamina = 10f;
		private const float _Zero = 0.0001f;
		private const float _rotateSpeed = 720.0072f;
		private const float _moveSpeed = 75f;
		private const float _minDrag = 0.2f;
		private const float _dragAdd = 0.5f;
		private const float suckDistance = 0.8f;

		#region adapter
		public FishVisual visual
		{
			get;
			private set;
		}

		/// <summary>
		/// Each lazy getter keeps a separate Set flag, so the lookup runs once even when it yields
		/// null.
		/// </summary>
		FishBones fishBones
		{
			get
			{
				if (!_fishBonesSet) {
					_fishBones = GetComponent<FishBones>();
					_fishBonesSet = true;
				}
				return _fishBones;
			}
		}

		public Transform lowPoint
		{
			get
			{
				if (!_lowPointSet) {
					_lowPoint = fishBones.leftPelvicBone.myTransform;
					_lowPointSet = true;
				}
				return _lowPoint;
			}
		}

		public override Transform centerPoint
		{
			get
			{
				if (!_centerPointSet) {
					_centerPoint = fishBones.spineRootBone.centerBone;
					_centerPointSet = true;
				}
				return _centerPoint;
			}
		}

		public Transform mouthPoint
		{
			get
			{
				if (!_mouthPointSet) {
					_mouthPoint = fishBones.spineRootBone.myTransform;
					_mouthPointSet = true;
				}
				return _mouthPoint;
			}
		}

		public Transform endPoint
		{
			get
			{
				if (!_endPointSet) {
					_endPoint = fishBones.spineRootBone.spineBones[fishBones.spineRootBone.spineBones.Length - 1].myTransform;
					_endPointSet = true;
				}
				return _endPoint;
			}
		}

		public Projector shadowProjector
		{
			get;
			private set;
		}

		/// <summary>
		/// Setting this creates or destroys the precise colliders on the spine root every time,
		/// even if the value is unchanged.
		/// </summary>
		public bool useHighQualityCollider
		{
			get
			{
				return _useHighQualityCollider;
			}
			set
			{
				_useHighQualityCollider = value;
				if (_useHighQualityCollider) {
					fishBones.spineRootBone.CreatePreciseColliders();
				} else {
					fishBones.spineRootBone.DestroyPreciseColliders();
				}
			}
		}


		/// <summary>
		/// Returns null when the id matches no prototype, when the prototype is not a
		/// FishPrototype, or when the inner factory refuses it.
		/// </summary>
		public static Fish GetFish (CreaturePersister persistData)
		{
			CreaturePrototype proto = GameManager.Instance.GetCreaturePrototypeById(persistData.protUniqueId);
			if (proto != null && proto is FishPrototype) {
				Fish fish = GetFish((FishPrototype)proto);
				return fish;
			}
			return null;
		}

		/// <summary>
		/// Clones the prototype object, moves its shadow projector reference onto a new Fish
		/// component and removes the cloned FishPrototype component. _prototype therefore points at
		/// the source prototype, not the clone. Premium prototypes yield null unless the game is
		/// the premium version.
		/// </summary>
		public static Fish GetFish (FishPrototype prototype)
		{
			if (!GameManager.Instance.isPremiumVersion && prototype.isPremium) {
				return null;
			}
			GameObject instance = Instantiate(prototype.gameObject) as GameObject;
			FishPrototype protoInstance = instance.GetComponent<FishPrototype>();
			Fish fish = instance.AddComponent<Fish>();
			fish.shadowProjector = protoInstance.shadowProjector;
			fish.shadowProjector.enabled = GameManager.Instance.shadowEnabled;
			DestroyImmediate(protoInstance);
			fish._prototype = prototype;

			FishVisual visual = instance.AddComponent<FishVisual>();
			// The renderer must have at least two material slots and a mesh with submesh 1; the
			// visual gets its own mesh copy so that edits do not touch the shared mesh.
			visual.material = fish.myRenderer.materials[0];
			visual.materialA = fish.myRenderer.materials[1];
			visual.mesh = FishVisual.getMeshCopy(fish.myRenderer.sharedMesh);
			visual.indices = fish.myRenderer.sharedMesh.GetIndices(1);
			visual.myRenderer.sharedMesh = visual.mesh;
			visual.cameraTransform = Aquarium.currentAquarium.aquariumCamera.myTransform;
			fish.visual = visual;

			return fish;
		}
		#endregion

		#region methods
		void Start ()
		{
			// The brain seeds the annoyance counter and the mover places the fish; both must run
			// before the first FixedUpdate reads the target.
			StartBrain();
			StartMover();
			StartBiology();
		}

		void FixedUpdate ()
		{
			// While the renderer is paused, all simulation stops, including stamina, hunger
			// display and target changes.
			if (GameManager.Instance.rendererPaused)
				return;

			// Biology runs first, so it reads fishYAcc, finDownPressure, avoidInProgress and
			// nearGround as the previous mover step left them.
			FixedUpdateBiology();
			FixedUpdateMover();
		}

		public void ResetSwimTime ()
		{
			fishBones.spineRootBone.swimTime = 0f;
		}

		public override void SetCamFollowingMe (bool following)
		{
			if (following) {
				// Layer 0 while the camera follows this fish, otherwise layer 13.
				myRenderer.gameObject.layer = 0;
			} else {
				myRenderer.gameObject.layer = 13;
			}
		}

		public override void AddVerletColliders ()
		{
			// The collider is created once and reused on later adds.
			if (verletCollider == null)
				verletCollider = new TransformVerletCollider(myTransform, 1f);

			VerletEngine.AddCollider(verletCollider);
		}

		public override void RemoveVerletColliders ()
		{
			if (verletCollider != null)
				VerletEngine.RemoveCollider(verletCollider);
		}
		#endregion

		#region private
		#region Biology private
		private float nextEyeMovement;
		private Vector2 eyePosition;
		private Vector2 eyeTargetPosition;
		private Vector2 lastRenderedEyePosition = Vector2.zero;

		private float mouthPhase, breathPhase;
		/// <summary>
		/// The values start out of range, so the first visible step always pushes gill, mouth and
		/// belly values to the visual.
		/// </summary>
		private float lastRenderedGillOpenValue = 100f;
		private float lastRenderedMouthOpenValue = 100f;

		private float leftPectoralPhase, rightPectoralPhase;
		private float leftPectoralForwardReduce = 1f, rightPectoralForwardReduce = 1f;

		private float fishYAcc;

		private float tailInnerMovePhase;

		/// <summary>
		/// Each fin keeps a down value that is smoothed toward a target, plus its own phase; the
		/// random start phases keep fish out of sync.
		/// </summary>
		private float backFinDown, backFinDownTarget = 0.5f, ownBackFinMovePhase;
		private float backAnalInnerMovePhase;
		private float analFinDown, analFinDownTarget = 0.5f, ownAnalFinMovePhase;
		private float pelvicFinDown, pelvicFinDownTarget = 0.5f, ownPelvicFinMovePhase;

		private float lastRenderedBellyPhase = -1f;
		private float bellyPhase;

		private void FixedUpdateBiology ()
		{
			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so every phase below
			// advances per physics step.
			Bio_Breathe();
			Bio_MovePectorals();
			Bio_MoveTailFin();
			Bio_MoveBackFinDown();
			Bio_MoveAnalFinDown();
			Bio_MovePelvicFinDown();
			Bio_MoveEyes();
			Bio_MoveBelly();
		}

		#region routines
		private void StartBiology ()
		{
			ownPelvicFinMovePhase = Random.Range(0f, 2 * Mathf.PI);
			ownAnalFinMovePhase = Random.Range(0f, 2 * Mathf.PI);
			ownBackFinMovePhase = Random.Range(0f, 2 * Mathf.PI);
			breathPhase = Random.Range(0f, 2 * Mathf.PI);
			mouthPhase = Random.Range(0f, 2 * Mathf.PI);
		}

		private void Bio_MoveEyes ()
		{
			// The countdown runs even while the fish is off screen; only picking targets and
			// rendering wait for visibility.
			nextEyeMovement -= Time.deltaTime;
			if (myRenderer.isVisible) {
				if (nextEyeMovement <= 0f) {
					float rand = Random.Range(0f, 2 * Mathf.PI);
					// A random angle times a random radius gives a target inside the unit disc.
					eyeTargetPosition = new Vector2(Mathf.Sin(rand) * Random.value, Mathf.Cos(rand) * Random.value);
					nextEyeMovement = Random.Range(1f, 3f);
				}
				eyePosition = eyePosition * GameManager.Fac90 + eyeTargetPosition * GameManager.Fac90Inv;
				// The visual is updated only when either axis has moved more than 0.05 since the
				// last render.
				if (((Mathf.Abs(lastRenderedEyePosition.x - eyePosition.x) > _stopEyeRenderDelta)
				     || (Mathf.Abs(lastRenderedEyePosition.y - eyePosition.y) > _stopEyeRenderDelta))) {
					visual.SetEye(eyePosition.x, eyePosition.y);
					lastRenderedEyePosition = eyePosition;
				}
			}
		}

		/// <summary>
		/// Opens the mouth at 8 per second, capped at 1; Bio_Breathe decays mouthPhase every step,
		/// so the mouth stays open only while this keeps being called.
		/// </summary>
		public void Bio_OpenMouth ()
		{
			if (mouthPhase < 1f) {
				mouthPhase += Time.deltaTime * 8f;
				mouthPhase = Mathf.Clamp01(mouthPhase);
			}
		}

		private void Bio_Breathe ()
		{
			// The breath rate is π·(5 − 4·stamina fraction) rad/s. A full 3π cycle takes 3 s at
			// full stamina and 0.6 s when exhausted.
			breathPhase += Time.deltaTime * Mathf.PI * (5f - normalizedStamina * 4f);
			mouthPhase *= GameManager.Fac90;
			if (myRenderer.isVisible) {
				// Gills open along sin over the first π of the cycle and stay shut (sin π = 0) for
				// the remaining 2π.
				float gillOpenValue = Mathf.Sin(Mathf.Min(breathPhase, Mathf.PI));
				// The mouth shows whichever is wider: the feeding opening or the breathing motion.
				float mouthOpenValue = Mathf.Max(mouthPhase, gillOpenValue);
				if (Mathf.Abs(lastRenderedGillOpenValue - gillOpenValue) > _stopGillRenderDelta) {
					lastRenderedGillOpenValue = gillOpenValue;
					visual.SetGillOpen(gillOpenValue);
				}
				if (Mathf.Abs(lastRenderedMouthOpenValue - mouthOpenValue) > _stopMouthRenderDelta) {
					lastRenderedMouthOpenValue = mouthOpenValue;
					visual.SetMouthOpen(mouthOpenValue);
				}
			}
			if (breathPhase >= baseBreathIV) {
				breathPhase = 0f;
			}
		}

		private void Bio_MovePectorals ()
		{
			if (myRenderer.isVisible) {
				// The fins fold back more as turning effort grows: (1 − turn speed × facing
				// fraction) squared. At a turn speed of 0.5 while fully facing the target, this
				// gives 0.25.
				float leftForwardMove = 1 - overallRotateSpeed * percentLookingAtTarget;
				leftForwardMove *= leftForwardMove;
				float rightForwardMove = leftForwardMove;
				float moveSpeed = pectoralSpeed * Mathf.Max(overallRotateSpeed, 0.5f);
				// fishYAcc is the signed yaw error in [−1, 1]. A positive value keeps the right
				// fin forward and beats the left faster; for 0.5, the left phase runs at 1.5×
				// speed.
				if (fishYAcc > 0) {
					rightForwardMove = Mathf.Max(rightForwardMove, fishYAcc);
					leftForwardMove *= 1 - fishYAcc;
					leftPectoralPhase += Time.deltaTime * moveSpeed * (1 + fishYAcc);
					rightPectoralPhase += Time.deltaTime * moveSpeed;
				} else {
					rightForwardMove *= 1 + fishYAcc;
					leftForwardMove = Mathf.Max(leftForwardMove, -fishYAcc);
					leftPectoralPhase += Time.deltaTime * moveSpeed;
					rightPectoralPhase += Time.deltaTime * moveSpeed * (1 - fishYAcc);
				}

				// The fold amounts are smoothed, so fins do not snap when the yaw error flips
				// sign.
				leftPectoralForwardReduce = leftPectoralForwardReduce * GameManager.Fac95 + leftForwardMove * GameManager.Fac95Inv;
				rightPectoralForwardReduce = rightPectoralForwardReduce * GameManager.Fac95 + rightForwardMove * GameManager.Fac95Inv;

				if (leftPectoralPhase > 2 * Mathf.PI) {
					leftPectoralPhase -= 2 * Mathf.PI;
				}
				if (rightPectoralPhase > 2 * Mathf.PI) {
					rightPectoralPhase -= 2 * Mathf.PI;
				}
				visual.MoveLeftPectoral(leftPectoralPhase, leftPectoralForwardReduce);
				visual.MoveRightPectoral(rightPectoralPhase, rightPectoralForwardReduce);
			}
		}

		private void Bio_MoveTailFin ()
		{
			if (myRenderer.isVisible) {
				tailInnerMovePhase += Time.deltaTime * finInnerMoveSpeed;
				if (tailInnerMovePhase >= Mathf.PI * 2f) {
					tailInnerMovePhase -= Mathf.PI * 2f;
				}
				visual.MoveTailFin(tailInnerMovePhase);
			}
		}

		private void Bio_MoveBackFinDown ()
		{
			if (myRenderer.isVisible) {
				if (avoidInProgress) {
					// During avoidance the phase is pinned at 270°, where sin = −1, which makes
					// the target 0 before finDownPressure is applied.
					ownBackFinMovePhase = 270f * Mathf.Deg2Rad;
				} else {
					// The phase advances slowly (0.4 rad/s) through the half where sin is positive
					// and quickly (5 rad/s) through the other half, so the fin spends most of its
					// time in the upper half of its range.
					float add = ownBackFinMovePhase <= Mathf.PI ? 0.4f : 5f;
					ownBackFinMovePhase += Time.deltaTime * add;
					if (ownBackFinMovePhase > 2 * Mathf.PI) {
						ownBackFinMovePhase -= 2 * Mathf.PI;
					}
				}

				// The back and anal fins share this inner ripple phase.
				backAnalInnerMovePhase += Time.deltaTime * finInnerMoveSpeed;
				if (backAnalInnerMovePhase >= Mathf.PI * 2f) {
					backAnalInnerMovePhase -= Mathf.PI * 2f;
				}

				backFinDownTarget = 0.5f + Mathf.Sin(ownBackFinMovePhase) * 0.5f;
				// finDownPressure is sqrt of the forward drive; it sets a floor on the target, so
				// a fast swimmer keeps its fins at least that far down.
				backFinDownTarget = Mathf.Max(backFinDownTarget, finDownPressure);
				backFinDown = backFinDown * 0.95f + backFinDownTarget * 0.05f;
				visual.MoveBackFinDown(backFinDown, backAnalInnerMovePhase);
			}
		}

		private void Bio_MoveAnalFinDown ()
		{
			if (myRenderer.isVisible) {
				// Being near the ground takes precedence over avoidance and pins the phase at 90°,
				// where sin = 1, which makes the target 1.
				if (nearGround) {
					ownAnalFinMovePhase = 90f * Mathf.Deg2Rad;
				} else if (avoidInProgress) {
					ownAnalFinMovePhase = 270f * Mathf.Deg2Rad;
				} else {
					float add = ownAnalFinMovePhase <= Mathf.PI ? 0.5f : 4f;
					ownAnalFinMovePhase += Time.deltaTime * add;
					if (ownAnalFinMovePhase > 2 * Mathf.PI) {
						ownAnalFinMovePhase -= 2 * Mathf.PI;
					}
				}

				analFinDownTarget = 0.5f + Mathf.Sin(ownAnalFinMovePhase) * 0.5f;
				analFinDownTarget = Mathf.Max(analFinDownTarget, finDownPressure);
				analFinDown = analFinDown * 0.95f + analFinDownTarget * 0.05f;
				visual.MoveAnalFinDown(analFinDown, backAnalInnerMovePhase);
			}
		}

		private void Bio_MovePelvicFinDown ()
		{
			if (myRenderer.isVisible) {
				if (nearGround) {
					ownPelvicFinMovePhase = 90 * Mathf.Deg2Rad;
				} else {
					// The pelvic fin phase advances at overallSwimSpeed rad/s, so it barely moves
					// while the fish idles.
					ownPelvicFinMovePhase += Time.deltaTime * overallSwimSpeed;
					if (ownPelvicFinMovePhase > 2 * Mathf.PI) {
						ownPelvicFinMovePhase -= 2 * Mathf.PI;
					}
				}
				pelvicFinDownTarget = 0.5f + Mathf.Sin(ownPelvicFinMovePhase) * 0.5f;
				pelvicFinDownTarget = Mathf.Max(pelvicFinDownTarget, finDownPressure);
				pelvicFinDown = pelvicFinDown * 0.95f + pelvicFinDownTarget * 0.05f;
				visual.MovePelvicFinDown(pelvicFinDown);
			}
		}

		private void Bio_MoveBelly ()
		{
			if (myRenderer.isVisible) {
				// The gill threshold of 0.01 is reused here, so belly changes smaller than that
				// are not pushed to the visual.
				if (Mathf.Abs(bellyPhase - lastRenderedBellyPhase) > _stopGillRenderDelta) {
					visual.SetBelly(bellyPhase);
					lastRenderedBellyPhase = bellyPhase;
				}
			}
		}
		#endregion // routines
		#endregion // Biology private

		#region Brain private
		private float stamina = maxStamina;
		private float overallSwimSpeed = 0.25f;
		private float newOverallSwimSpeed = 0.25f;
		private float overallRotateSpeed = 0.25f;
		private float newOverallRotateSpeed = 0.25f;
		private int avoidCounter;
		private int annoyedCounter;

		/// <summary>
		/// Thirty minutes in system ticks is the time a fully fed belly takes to empty.
		/// </summary>
		private static long foodDurability = 30 * BBHelper.ticksPerMinute;
		private long bellyEmptyAtTicks;

		#region routines
		private void StartBrain ()
		{
			// The counter starts at a random value in [0, 1000), so fish reach the attack
			// threshold at different times.
			annoyedCounter = Random.Range(0, _attackAnnoyBorder);
		}

		private void UpdateStamina ()
		{
			// Above a swim speed of 0.15, stamina drains by the speed per second; at or below it,
			// stamina recovers at 0.5 per second. It is clamped to [0, 10].
			if (overallSwimSpeed > 0.15f) {
				stamina -= overallSwimSpeed * Time.deltaTime;
			} else {
				stamina += Time.deltaTime * 0.5f;
			}
			stamina = Mathf.Clamp(stamina, 0f, maxStamina);
		}

		private float normalizedStamina {
			get {
				return stamina / maxStamina;
			}
		}

		private float getSpeed (float minSpeed, float maxAddonSpeed)
		{
			// The random bonus shrinks with stamina. For getSpeed(0.55, 0.1) at half stamina, the
			// result lies in [0.55, 0.6).
			return minSpeed + Random.Range(0f, normalizedStamina * maxAddonSpeed);
		}

		private float hunger {
			get {
				// Hunger is 1 minus the fraction of belly time left. With 15 of 30 minutes left it
				// is 0.5; once the empty time has passed, the clamp gives 1.
				return 1f - Mathf.Clamp01((bellyEmptyAtTicks - BBHelper.GetSystemTicks()) / ((float)foodDurability));
			}
		}

		private void UpdateBelly ()
		{
			bellyPhase = 1f - hunger;
		}

		private void FoodEaten (Food food)
		{
			// Only the missing share of food is credited. With hunger 0.6 and saturation 0.3, nine
			// minutes are added to whichever is later, now or the current empty time.
			long foodLasting = (long)(Mathf.Min(food.foodSaturationValue, hunger) * foodDurability);
			bellyEmptyAtTicks = BBHelper.GetSystemTicks() <= bellyEmptyAtTicks ? bellyEmptyAtTicks : BBHelper.GetSystemTicks();
			bellyEmptyAtTicks += foodLasting;
		}

		private void AvoidWasTriggered (bool triggered)
		{
			// In night mode neither counter changes.
			if (!aquarium.nightMode) {
				if (triggered && target != null) {
					switch (target.type) {
					case TargetType.Nibble:
					case TargetType.Food:
					case TargetType.Path: //just dont feel threatened my these
						avoidCounter = 0;
						break;
					default:
						// Every avoidance step while chasing a threatening target type also raises
						// annoyance toward the attack threshold.
						avoidCounter += 1;
						annoyedCounter += 1;
						break;
					}
					// After 33 consecutive avoidance steps the target is dropped; any step without
					// avoidance resets the run.
					if (avoidCounter >= cancelAfterAvoidTime) {
						target.Invalidate();
						avoidCounter = 0;
					}
				} else {
					avoidCounter = 0;
				}
			}
		}

		private bool TargetReached (float distToTarget, float percentLookingAtTarget)
		{
			switch (target.type) {
			case TargetType.Stay:
				return false;
			case TargetType.LookAt:
				return percentLookingAtTarget >= 0.8f;
			default:
				return distToTarget < target.reachDistance;
			}
		}

		private void SetNewTarget (float distToTarget, float percentLookingAtTarget)
		{
			// A hungry fish that is not escaping switches to food at once, without invalidating
			// the previous target.
			if (!isEscaping) {
				if (attractedByFood && !aquarium.nightMode) {
					Food food = aquarium.GetFoodTarget(this);
					if (food != null) {
						target = food;
						newOverallSwimSpeed = getSpeed(0.2f, 0.2f);
						newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.2f);
						return;
					}
				}
			}

			// On reaching a target, food is eaten first, then PositionReached lets the target
			// advance; the fish picks a new one only if the target is then invalid.
			if (!target.isValid || TargetReached(distToTarget, percentLookingAtTarget)) {
				if (target.type == TargetType.Food && target.isValid) {
					FoodEaten((Food)target);
				}
				target.PositionReached();
				if (!target.isValid) {
					bool wasRotationTarget = target is RotateFishTarget;
					target = null;
				
					//night mode takes precendence
					if (aquarium.nightMode) {
						// The choices below are tried in order. Night mode comes first, then
						// attack once annoyance reaches 1000, then schooling, anemone, path and
						// nibble. Several of the attraction checks roll a new random chance on
						// every call.
						target = DefaultFishTarget.GetNewRandomTarget(this, 15f, 5f);
						newOverallSwimSpeed = getSpeed(0.01f, 0.01f);
						newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.01f);
						annoyedCounter = 0;
					} else if (likesToAttack) {
						// Aggressive species always attack when annoyed; other species attack with
						// a 10% chance and otherwise drift slowly.
						if (prototype.socialType == SocialType.Aggressive || Random.value < 0.1f) {
							target = AttackFishTarget.GetNewAttackTarget(this, Random.Range(3f, 6f));
							newOverallSwimSpeed = getSpeed(0.5f, 0.2f);
						} else {
							target = DefaultFishTarget.GetNewRandomTarget(this, maxStamina, 2f);
							newOverallSwimSpeed = getSpeed(0.005f, 0.03f);
						}
						newOverallRotateSpeed = newOverallSwimSpeed;
						annoyedCounter = 0;
					} else if (likesToSchool) {
						target = SchoolFishTarget.GetNewSchoolTarget(this, 20f);
						newOverallSwimSpeed = getSpeed(0.03f, 0.05f);
						newOverallRotateSpeed = newOverallSwimSpeed;
					} else if (attractedByAnemone) {
						target = AnemoneFishTarget.GetNewAnemoneFishTarget(this, 20f);
						newOverallSwimSpeed = getSpeed(0.04f, 0.04f);
						newOverallRotateSpeed = newOverallSwimSpeed;
					} else if (attractedByPath) {
						target = PathFishTarget.GetNewPathTarget(this, 20f);
						newOverallSwimSpeed = getSpeed(0.05f, 0.05f);
						newOverallRotateSpeed = newOverallSwimSpeed;
					} else if (attractedByNibble) {
						target = NibbleFishTarget.GetNewNibbleTarget(this, 30f);
						newOverallSwimSpeed = getSpeed(0.1f, 0.1f);
						newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.1f);
					}
					// The fallback also covers a factory that returned null. A rotation target is
					// chosen with a 15% chance, but never twice in a row.
					if (target == null) {//random target
						if (!wasRotationTarget && Random.value < 0.15f) {
							target = RotateFishTarget.GetNewRotateTarget(this, out newOverallSwimSpeed, out newOverallRotateSpeed);
						} else {
							target = DefaultFishTarget.GetNewRandomTarget(this, 20f, 2f);
							// In 8% of cases the random wander gets a larger speed bonus.
							newOverallSwimSpeed = getSpeed(0.005f, Random.value < 0.08f ? 0.2f : 0.05f);
							newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.1f);
						}
					}
				}
			}
		}

		private bool attractedByFood {
			get {
				// The fish wants food once it is at least a quarter hungry, unless its current
				// valid target is already food or nibbling.
				return hunger >= 0.25f && (!target.isValid || target.type != TargetType.Food && target.type != TargetType.Nibble);
			}
		}

		private bool attractedByNibble {
			get {
				if (prototype.fishType == SwimType.FreeSwimmer)
					return false;
				return Random.value < 0.1f;
			}
		}

		private bool attractedByPath {
			get {
				if (prototype.fishType == SwimType.FreeSwimmer)
					return false;
				return Random.value < 0.1f;
			}
		}

		private bool attractedByAnemone {
			get {
				return prototype.socialType == SocialType.AnemoneFish && Random.value < 0.5f;
			}
		}

		private bool likesToSchool {
			get {
				return prototype.socialType == SocialType.School && Random.value < 0.66f;
			}
		}

		private bool likesToAttack {
			get {
				return annoyedCounter >= _attackAnnoyBorder;
			}
		}

		/// <summary>
		/// Annoy works like TriggerEscape with a short random wander instead of an escape target,
		/// and it is ignored at night or while already escaping.
		/// </summary>
		public void Annoy ()
		{
			if (aquarium.nightMode || isEscaping) return;
			if (target != null) {
				target.Invalidate();
			}
			target = DefaultFishTarget.GetNewRandomTarget(this, Random.Range(4f, 6f), 2f);
			newOverallSwimSpeed = getSpeed(0.55f, 0.1f);
			newOverallRotateSpeed = getSpeed(newOverallSwimSpeed, 0.35f);

			_isEscaping = true;
			escapeEndsAt = Time.time + Random.Range(1f, 1f);
		}

		float escapeEndsAt;
		bool _isEscaping;

		bool isEscaping {
			get {
				// The escape flag is cleared lazily when it is read after its end time.
				if (_isEscaping && Time.time >= escapeEndsAt) {
					_isEscaping = false;
				}
				return _isEscaping;
			}
		}
		#endregion // routines

		#endregion // Brain private

		#region Mover private
		public IFishTarget target { get; private set; }

		#region routines
		private void StartMover ()
		{
			// The fish starts at a random aquarium position, and both the rigidbody and the
			// transform are moved there so they agree.
			target = EmptyFishTarget.GetNewTarget(aquarium.GetRandomPosition(true, 1.5f, 0f, 0f));
			myRigidbody.position = target.position;
			myTransform.position = target.position;
		}

		private void FixedUpdateMover ()
		{
			Vector2 angles;
			float deltaTime = Time.deltaTime;


			#region calculate target angle and move forward
			Vector3 deltaVector;
			if (target.type == TargetType.Stay) {
				// A Stay target has no position; the fish's own −right axis serves as the
				// direction, and the distance is then always 1.
				deltaVector = -myTransform.right;
			}
			else {
				deltaVector = target.position - mouthPoint.position;
			}
			float distToTarget = deltaVector.magnitude;
			// avoidInProgress still holds what KeepInBounds set at the end of the previous step
			// plus any trigger callbacks since then.
			AvoidWasTriggered(avoidInProgress);


			if (target.type == TargetType.Food) {
				if (distToTarget < 3.2f) {
					Bio_OpenMouth();
				}
				// Within suckDistance, the food is pulled onto the mouth. Farther away, the fish
				// aims below the food by 10% of the distance: 0.5 units at a distance of 5.
				if (distToTarget < suckDistance) {
					target.MoveTo(mouthPoint.position);
					deltaVector = target.position - mouthPoint.position;
					distToTarget = deltaVector.magnitude;
				} else {
					deltaVector = target.position + (Vector3.down * distToTarget * 0.1f) - mouthPoint.position;
					distToTarget = deltaVector.magnitude;
				}
			} else if (target.type == TargetType.Nibble) {
				Bio_OpenMouth();
			}
			Vector3 localTargetDirection;
			// A near-zero distance leaves no direction, so it is not divided.
			if (distToTarget > _Zero) {
				localTargetDirection = deltaVector / distToTarget;
			} else {
				localTargetDirection = Vector3.zero;
			}

			if (target.type == TargetType.LookAt) {
				BBHelper.getAngles(-target.direction, out angles.x, out angles.y);
			} else {
				BBHelper.getAngles(localTargetDirection, out angles.x, out angles.y);
			}
			angles.y += 90f;

			// PreciseMove targets ease off inside 5 units; at 2.5 units the force is 0.5.
			float moveForce = target.type == TargetType.PreciseMove ? Mathf.Clamp01(distToTarget * 0.2f) : 1f;
			#endregion

			#region rotation
			Vector2 deltaAngle;
			// DeltaAngle(target, current) is current minus target, wrapped to [−180, 180], which
			// is why the rotate speed is subtracted below.
			deltaAngle.x = Mathf.DeltaAngle(angles.x, currentAngle.x);
			deltaAngle.y = Mathf.DeltaAngle(angles.y, currentAngle.y);

			// A 90° yaw error gives 0.5 looking at and 0.5 looking away.
			percentLookingOppositeTarget = Mathf.Abs(deltaAngle.y) / 180f;
			percentLookingAtTarget = 1f - percentLookingOppositeTarget;

			Vector2 targetRotateSpeed;
			targetRotateSpeed.x = deltaAngle.x / 180f * _rotateSpeed;
			targetRotateSpeed.y = Mathf.Sign(deltaAngle.y) * percentLookingOppositeTarget * _rotateSpeed;

			overallSwimSpeed = overallSwimSpeed * GameManager.Fac95 + newOverallSwimSpeed * GameManager.Fac95Inv;
			overallRotateSpeed = overallRotateSpeed * GameManager.Fac95 + newOverallRotateSpeed * GameManager.Fac95Inv;
			// Food targets skip the turn-speed scaling, so the fish turns onto food at full rate.
			if (target.type != TargetType.Food) {
				targetRotateSpeed *= Mathf.Max(overallRotateSpeed, 0.1f);
			}

			currentRotateSpeed.x = currentRotateSpeed.x * GameManager.Fac95 - targetRotateSpeed.x * GameManager.Fac95Inv;
			currentRotateSpeed.y = currentRotateSpeed.y * GameManager.Fac95 - targetRotateSpeed.y * GameManager.Fac95Inv;
			fishYAcc = deltaAngle.y / 180f;

			currentAngle.x += currentRotateSpeed.x * deltaTime;
			currentAngle.y += currentRotateSpeed.y * deltaTime;

			// Drag rises from 0.2 toward 0.7 as the fish faces away from its target or as
			// PreciseMove force drops.
			float brakeVal = Mathf.Max(Mathf.Sqrt(percentLookingOppositeTarget), 1f - moveForce);
			myRigidbody.drag = myRigidbody.drag * GameManager.Fac80 + (_minDrag + _dragAdd * brakeVal) * GameManager.Fac80Inv;
			// Only the applied pitch is clamped to ±60°; currentAngle.x itself stays unclamped.
			float pitchAngle = Mathf.Clamp(currentAngle.x, -60f, 60f);

			myTransform.localRotation = Quaternion.AngleAxis(currentAngle.y + 180f, Vector3.up);
			myTransform.localRotation = myTransform.localRotation * Quaternion.AngleAxis(pitchAngle, Vector3.back);
			#endregion

			#region movement
			float moveMult = percentLookingAtTarget * overallSwimSpeed;

			finDownPressure = Mathf.Sqrt(moveMult);

			Vector3 alignedMoveForce = new Vector3(localTargetDirection.x * moveMult, localTargetDirection.y * moveMult, localTargetDirection.z * moveMult);
			// The push is capped at the remaining distance, so it shrinks as the fish closes in.
			alignedMoveForce = Vector3.ClampMagnitude(alignedMoveForce, distToTarget);
			// Nibble targets ignore avoidance. School, escape and path targets take the full
			// avoidance force; all other types take half.
			if (avoidInProgress && target.type != TargetType.Nibble) {
				if (target.type != TargetType.School
				    && target.type != TargetType.Escape
				    && target.type != TargetType.Path) {
					alignedMoveForce += obstacleAvoidForce * deltaTime * 0.5f;
				} else {
					alignedMoveForce += obstacleAvoidForce * deltaTime;
				}
			}
			Vector3 localVelocity = myRigidbody.velocity * GameManager.Fac99 + alignedMoveForce * moveForce * _moveSpeed * GameManager.Fac99Inv;
			// Outside the box on x, z or the top, outward velocity is damped by 0.8 each step; the
			// floor is handled in KeepInBounds.
			if ((myTransform.position.x < 0 && localVelocity.x < 0)
			    || (myTransform.position.x > Aquarium.dimension.x && localVelocity.x > 0)) {
				localVelocity.x *= 0.8f;
			}
			if (myTransform.position.y > Aquarium.dimension.y && localVelocity.y > 0) {
				localVelocity.y *= 0.8f;
			}
			if ((myTransform.position.z < 0 && localVelocity.z < 0)
			    || (myTransform.position.z > Aquarium.dimension.z && localVelocity.z > 0)) {
				localVelocity.z *= 0.8f;
			}
			myRigidbody.velocity = localVelocity;
			#endregion

			#region swimAnim
			// The spine bends toward the yaw error. Each step's change is limited by turn speed,
			// smoothed, and added to a bend that decays.
			float bendVal = deltaAngle.y / 180f;
			float bendChange = bendVal - fishBones.spineRootBone.bendPhase;
			float pushVal = deltaTime * 4f * Mathf.Abs(bendVal) * Mathf.Sqrt(overallRotateSpeed);
			pushVal = Mathf.Clamp(bendChange, -pushVal, pushVal);
			currentBendChange = currentBendChange * GameManager.Fac90 + pushVal * GameManager.Fac90Inv;
			fishBones.spineRootBone.bendPhase *= GameManager.Fac99;
			fishBones.spineRootBone.bendPhase += currentBendChange;
			// Swim time advances at no less than 0.1 speed, so the tail keeps moving while the
			// fish idles.
			fishBones.spineRootBone.swimTime += deltaTime * Mathf.Max(Mathf.Pow(overallSwimSpeed, 0.75f), 0.1f);
			if (myRenderer.isVisible) {
				fishBones.spineRootBone.Calculate(overallSwimSpeed, overallRotateSpeed);
			}
			#endregion

			// Accumulators are cleared before KeepInBounds and the next trigger callbacks refill
			// them for the following step.
			obstacleAvoidForce = Vector3.zero;
			avoidInProgress = false;
			KeepInBounds();
			UpdateStamina();
			UpdateBelly();
			// Retargeting runs last and uses this step's distance and facing.
			SetNewTarget(distToTarget, percentLookingAtTarget);
		}

		#region keep in bounds
		private void KeepInBounds ()
		{
			Vector3 mouthPos = mouthPoint.position;
			Vector3 lowPos = lowPoint.position;
			Vector3 endPos = endPoint.position;

			float heightAtMouth = aquarium.gravel.GetHeightAtPosition(mouthPos);
			// The lowest of mouth, pelvic and tail points is compared with the gravel height under
			// the mouth.
			float minHeight = Mathf.Min(mouthPos.y, Mathf.Min(lowPos.y, endPos.y));
			if (heightAtMouth > minHeight - 3f) { //ground is close
				nearGround = true;
				if (heightAtMouth > minHeight - 1f) { //too close
					avoidInProgress = true; 
					obstacleAvoidForce += Vector3.up;
					// Within 0.5 units, a moving or turning visible fish kicks up dirt below its
					// centre.
					if (heightAtMouth > minHeight - 0.5f) { //stir it up ...
						if (overallSwimSpeed > 0.1f || currentRotateSpeed.y > 0.1f) {
							if (myRenderer.isVisible) {
								Vector3 pos = centerPoint.position;
								pos.y = heightAtMouth;
								aquarium.gravel.EmitDirt(pos);
							}
						}
						// A fish below the gravel is lifted by the difference and loses downward
						// velocity. With the lowest point at 2 and gravel at 2.3, it rises by 0.3.
						if (heightAtMouth > minHeight) { //pull up
							mouthPos = myTransform.localPosition; 
							mouthPos.y += heightAtMouth - minHeight;
							myTransform.localPosition = mouthPos;
							Vector3 velocity = myRigidbody.velocity;
							if (velocity.y < 0f) {
								velocity.y = 0f;
								myRigidbody.velocity = velocity;
							}
						}
					}
				}
			} else {
				nearGround = false;
			}
		}
		#endregion

		void OnTriggerEnter (Collider other)
		{
			OnTrigger(other);
		}

		void OnTriggerStay (Collider other)
		{
			OnTrigger(other);
		}

		void OnTrigger (Collider other)
		{
			// The push runs from the other collider's bounds centre to the fish centre; it is not
			// normalized, so its length is the distance between the two centres.
			avoidInProgress = true;
			Vector3 seperateRepultionForce = centerPoint.position - other.bounds.center;
			obstacleAvoidForce += seperateRepultionForce;
		}

		void OnDrawGizmos ()
		{
			// Gizmos draw the target and a red line from the fish to it.
			if (target == null)
				return;
			target.DrawGizmo();
			Gizmos.color = new Color(1, 0, 0, 1);
			Gizmos.DrawLine(myTransform.position, target.position);
		}
		#endregion // routines
		#endregion // Mover private

		#region attributes
		// MOVER
		private Vector3 currentAngle;
		/// <summary>
		/// x is pitch and y is yaw, both in degrees.
		/// </summary>
		private Vector3 currentRotateSpeed;
		private float currentBendChange;
		private Vector3 obstacleAvoidForce;

		/// <summary>
		/// Set by KeepInBounds and trigger callbacks, read during the next mover step and by the
		/// fin routines.
		/// </summary>
		private bool avoidInProgress;
		private float percentLookingOppositeTarget;
		private float percentLookingAtTarget;
		private float finDownPressure;
		private bool nearGround;
 
		// OTHER
		private FishBones _fishBones;
		private bool _fishBonesSet;

		private Transform _lowPoint;
		private bool _lowPointSet;
		private Transform _mouthPoint;
		private bool _mouthPointSet;
		private Transform _endPoint;
		private bool _endPointSet;

		private bool _useHighQualityCollider;
		private VerletCollider verletCollider;
		#endregion // attributes
		#endregion // private
	}
}
