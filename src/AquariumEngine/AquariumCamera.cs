/*
 * Drives a Unity camera over an aquarium in four modes: a manual view, an auto camera that drifts
 * between creatures and fixed points, a follow camera that tracks the selected creature, and a
 * swimming camera placed at the selected creature. The three mode flags exclude each other through
 * their setters: turning one on clears the other two, and turning one off calls ResetView. Input
 * callbacks registered in Start either change the normalized view values xPos, yPos and zoom, or
 * drag the selected decoration. Each frame, Update either steers the swimming camera directly, or
 * moves those values for the active mode, clamps them, and turns them into a position (MoveTo) and
 * then a rotation and field of view (LookAt).
 */
using UnityEngine;
using CalbeVio.Input;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using CalbeVio;
using CalbeVio.MyLake3D;

namespace AquariumEngine{
	public class AquariumCamera : MonoBehaviour
	{
		/// <summary>
		/// Range, in seconds, from which the auto camera draws the wait before it picks a new
		/// target.
		/// </summary>
		private const float autoCamTargetChangeIVMin = 8f;
		private const float autoCamTargetChangeIVMax = 15f; 
		private const float distFromAquariumCenter = 50f; 
		private const int _decoHitLayer = 4096;
		private const int _creatureHitLayer = 256;
		/// <summary>
		/// Seconds the swimming camera keeps looking toward one other creature before it picks a
		/// new one.
		/// </summary>
		private const float swimCamTargetChangeTime = 10f;

		/// <summary>
		/// Normalized pan per second used by Move, scaled by Time.deltaTime.
		/// </summary>
		private static Vector2 tvMoveSpeed = new Vector2(0.66f, 1.3f);
		/// <summary>
		/// Per-axis clamp on the auto camera's distance to its target, which limits how hard it
		/// accelerates.
		/// </summary>
		private static Vector3 autoCamMinVelocity = new Vector3(-0.125f, -0.125f, -0.125f);
		private static Vector3 autoCamMaxVelocity = new Vector3(0.125f, 0.125f, 0.125f); 
		/// <summary>
		/// Fixed auto camera targets, given in the same (xPos, yPos, zoom) space as the view
		/// values.
		/// </summary>
		private static Vector3[] autoCamStaticTargets = new Vector3[] { new Vector3(-1, -1,0.5f),new Vector3(-1, 1,0.5f),new Vector3(1, -1,0.5f),new Vector3(1, 1,0.5f),new Vector3(0, 0, 0),new Vector3(.5f, -1, .8f),new Vector3(-.5f, -1, .8f) };

		private Aquarium _aquarium;
		public Aquarium aquarium
		{
			get 
			{
				return _aquarium;
			}
		}
		public Camera myCamera{get; private set;}

		/// <summary>
		/// Horizontal pan in -1..1 after UpdatePosition clamps it; 0 centres the view.
		/// </summary>
		private float xPos;

		public float yPos;

		/// <summary>
		/// 0 shows the widest view and 1 the closest; UpdatePosition clamps it to 0..1.
		/// </summary>
		public float zoom;

		/// <summary>
		/// Converts pan pixels into xPos/yPos units; LookAt recomputes it every frame from the
		/// visible area.
		/// </summary>
		private Vector2 pixelToUnitsMult = Vector2.one;

		private bool _followFishCamera;
		public bool followFishCamera
		{
			get
			{
				return _followFishCamera;
			}
			set
			{
				// The setters call each other, so the field is stored first; the nested setters
				// then see this mode as on, and their ResetView calls do not reset the view.
				_followFishCamera = value;

				if(_followFishCamera)
				{
					autoCamera = false;
					swimmingCamera = false;
				}
				else
				{
					ResetView();
				}
			}
		}

		private float nextAutoCamTargetChange;
		private Vector3 autoCamVelocity;
		private Vector3 autoCamNonFishTargetPosition;
		private bool _autoCamera;
		public bool autoCamera
		{
			get
			{
				return _autoCamera;
			}
			set
			{
				_autoCamera = value;

				if(_autoCamera)
				{
					followFishCamera = false;
					swimmingCamera = false;

					nextAutoCamTargetChange = 0;
					autoCamVelocity = Vector3.zero;
				}
				else
				{
					ResetView();
				}
			}
		}

		private void SetSwimCamAttributes()
		{
			myCamera.clearFlags = CameraClearFlags.Skybox;
			myCamera.fieldOfView = 40;
			myCamera.nearClipPlane = 0.01f;
			RenderSettings.fog = false;
			Aquarium.currentAquarium.ShowBorder(true);
		}

		private void SetDefaultCamAttributes()
		{
			myCamera.clearFlags = CameraClearFlags.Skybox;
			myCamera.nearClipPlane = 1f;
			RenderSettings.fog = false;
			Aquarium.currentAquarium.ShowBorder(false);
		}

		/// <summary>
		/// Clears pan and zoom only when no camera mode remains active.
		/// </summary>
		private void ResetView()
		{
			if(!followFishCamera && !autoCamera && !swimmingCamera)
			{
				Reset();
			}
		}	

		private bool _swimmingCamera;
		public bool swimmingCamera
		{
			get
			{
				return _swimmingCamera;
			}
			set
			{
				_swimmingCamera = value;
				
				if(_swimmingCamera)
				{
					followFishCamera = false;
					autoCamera = false;
				}
				else
				{
					// Turning swimming off releases the creature and restores the default camera
					// settings. Every mode setter that turns swimming off goes through this path,
					// so it needs the aquarium from Create and the camera from Start.
					if(aquarium.selectedCreature != null)
					{
						aquarium.selectedCreature.SetCamFollowingMe(false);
					}
					SetDefaultCamAttributes();
					ResetView();
				}
			}
		}

		public bool isCameraFollowingFish
		{
			get
			{
				return followFishCamera || swimmingCamera;
			}
		}

		private Transform _myTransform;
		private bool _myTransformSet;
		public Transform myTransform
		{
			get 
			{
				if(!_myTransformSet)
				{
					_myTransform = transform;
					_myTransformSet = true;
				}
				return _myTransform;
			}
		}

		public bool camEnabled
		{
			get
			{
				return myCamera.enabled;
			}
			set
			{
				myCamera.enabled = value;
			}
		}

		public void Create(Aquarium aquarium)
		{
			_aquarium = aquarium;
		}

		public void Reset()
		{
			xPos = 0;
			yPos = 0;
			zoom = 0;
		}

		void Start () 
		{
			myTransform.localPosition = Aquarium.center + new Vector3(0, 0, distFromAquariumCenter);
			myTransform.localEulerAngles = new Vector3(0, 180, 0);

			// The Camera component is created here, so the mode setters and the input handlers
			// need Start to have run first.
			myCamera = gameObject.AddComponent<Camera>();
			myCamera.clearFlags = CameraClearFlags.Skybox;
			myCamera.orthographic = false;
			myCamera.useOcclusionCulling = true;
			myCamera.nearClipPlane = 1f;
			myCamera.farClipPlane = 100;
			myCamera.cullingMask = 206848;
			myCamera.depth = 0;

			// Registers every touch callback; the swipe, long-touch and rotation handlers do
			// nothing.
			SettingsHelper.GetInputSettings(new InputBlockingSettings(true), OnTap, OnLongTouch, OnPinch, OnPan, OnRotation, OnSwipe, OnTouch);
		}

		private bool selectedDecoWasHitAtStart = false;

		private float nextSwimCamTargetChange;
		private Creature swimCamCreatureTarget;
		private Vector2 swimCamRotationVelocity = Vector2.zero;

		/// <summary>
		/// Selects the decoration whose child collider is hit. A miss, or a hit with no Decoration
		/// in its parents, clears the selection.
		/// </summary>
		private void SelectDeco(Vector3 position)
		{
			Ray ray = myCamera.ScreenPointToRay(position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, float.MaxValue, _decoHitLayer))
			{
				Decoration decoration = hit.transform.GetComponentInParent<Decoration>();
				if(decoration != null)
				{
					if(aquarium.selectedDecoration != decoration)
					{
						aquarium.selectedDecoration = decoration;
					}
						return;
				}
			}
			aquarium.selectedDecoration = null;
		}

		private bool DoWeHitSelectedDeco(Vector3 position)
		{
			Ray ray = myCamera.ScreenPointToRay(position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, float.MaxValue, _decoHitLayer))
			{
				Decoration decoration = hit.transform.GetComponentInParent<Decoration>();
				return decoration != null && aquarium.selectedDecoration == decoration;
			}

			return false;
		}

		/// <summary>
		/// Finds where the tap ray meets the plane at the aquarium's back depth, then annoys every
		/// fish within 20 units of that point.
		/// </summary>
		private void Knock(Vector3 position)
		{
			Plane plane = new Plane(Vector3.forward,new Vector3(0, 0, Aquarium.dimension.z));
 	
			Ray ray = myCamera.ScreenPointToRay(position);

			float rayDistance;

			plane.Raycast(ray, out rayDistance);

			Vector3 point = ray.GetPoint(rayDistance);

			List<Fish> fishes = aquarium.GetFishesInArea(point, 20f);

			foreach(var f in fishes)
			{
				f.Annoy();
			}

			GameManager.PlaySound("knock");
		}

		/// <summary>
		/// Drops food where the tap ray crosses the plane at the aquarium's centre depth.
		/// </summary>
		private void Food(Vector3 position)
		{
			Ray ray = myCamera.ScreenPointToRay(position);
			Plane plane = new Plane(Vector3.forward, Vector3.forward * Aquarium.center.z);
			float rayDistance;
			plane.Raycast(ray, out rayDistance);
			aquarium.AddFood(ray.GetPoint(rayDistance), FoodType.Default);
			GameManager.PlaySound("feed");
		}

		public void NewFishSelected()
		{
			if(swimmingCamera)
			{
				SetSwimCamAttributes();
				ResetSwimCam();
				aquarium.selectedCreature.SetCamFollowingMe(true);
			}
		}

		/// <summary>
		/// The Fish must sit on the hit transform itself, not on a parent. The previous creature
		/// stops being followed before the selection changes, and in swimming mode the camera jumps
		/// to the new fish.
		/// </summary>
		private void SelectFish(Vector3 position)
		{
			Ray ray = myCamera.ScreenPointToRay(position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit, float.MaxValue, _creatureHitLayer))
			{
				Fish newSelectedCreature = null;
				newSelectedCreature = hit.transform.GetComponent<Fish>();
				if(newSelectedCreature)
				{
					if(aquarium.selectedCreature != newSelectedCreature)
					{
						if(aquarium.selectedCreature != null)
						{
							aquarium.selectedCreature.SetCamFollowingMe(false);
						}

						aquarium.selectedCreature = newSelectedCreature;
					}

					if(swimmingCamera)
					{
						SetSwimCamAttributes();
						ResetSwimCam();
						aquarium.selectedCreature.SetCamFollowingMe(true);
					}
						return;
				}
			}
			// A miss clears the selection and, in swimming mode, restores the default camera
			// settings.
			if(swimmingCamera)
			{
				SetDefaultCamAttributes();
				if(aquarium.selectedCreature != null)
				{
					aquarium.selectedCreature.SetCamFollowingMe(false);
				}
			}
			aquarium.selectedCreature = null;
		}

		void OnTap(Vector2 position)
		{
			// Feed mode takes priority over knock mode; selecting fish and decorations can still
			// happen on the same tap.
			if(aquarium.feedMode)Food(position);
			else if(aquarium.knockMode) Knock(position);

			if (isCameraFollowingFish)
				SelectFish(position);

			if (aquarium.editDecoMode)
				SelectDeco(position);
		}

		void OnTouch(Vector2 position, bool finished)
		{
			if (autoCamera || isCameraFollowingFish)
				return;

			// Remembers, at touch start, whether the finger is on the selected decoration. A
			// finished touch resets it to false, so OnPan only drags a decoration when the drag
			// began on it.
			selectedDecoWasHitAtStart = !finished && DoWeHitSelectedDeco(position);
		}

		void OnSwipe(SwipeDirections direction, Vector2 startPoint, Vector2 endpoint, float velocity)
		{
		}

		void OnPinch(float deltaPosition)
		{
			// && binds tighter than ||, so this reads autoCamera || (following && selectedCreature
			// != null).
			if (autoCamera || isCameraFollowingFish && aquarium.selectedCreature != null)
				return;

			zoom += deltaPosition * 0.5f;
		}

		void OnLongTouch(Vector2 position, bool finished)
		{
		}

		void OnPan(Vector2 position, Vector2 deltaTranslation, bool finished)
		{
			if (autoCamera || (isCameraFollowingFish && aquarium.selectedCreature != null))
				return;

			if(finished)
			{
				// Ending a drag snaps the decoration back to its last valid position.
				if(aquarium.selectedDecoration != null)
				{
					aquarium.selectedDecoration.SetToLastValidPosition();
				}
				return;
			}

			if(aquarium.selectedDecoration != null && selectedDecoWasHitAtStart)
			{
				Vector2 delta;
				delta.x = deltaTranslation.x / Screen.width;
				delta.y = deltaTranslation.y / Screen.height;

				// newDelta.x is the visible width at the decoration's distance:
				// 2·tan(fov/2)·aspect·distance. For example, fov 60, aspect 1.5 and distance 50
				// give 86.6, so a drag of 10% of the screen width moves the decoration 8.66 units.
				float distance = Vector3.Distance(aquarium.selectedDecoration.myTransform.position, myTransform.position);      
				Vector2 newDelta;
				newDelta.x = Mathf.Tan(myCamera.fieldOfView*0.5f*Mathf.Deg2Rad) * myCamera.aspect * distance * 2;
				// Vertical screen drags move the decoration along z (depth), scaled by the same
				// width times 4.
				newDelta.y = newDelta.x * -delta.y * 4f;
				newDelta.x *= -delta.x; // x is switched on opposite side

				Vector3 newDecoPos = aquarium.selectedDecoration.myTransform.position;
				newDecoPos.x += newDelta.x;
				newDecoPos.z += newDelta.y;

				aquarium.selectedDecoration.SetPosition(newDecoPos);
			}
			else
			{
				// Panning without a decoration moves the view; LookAt refreshes pixelToUnitsMult
				// every frame.
				xPos += deltaTranslation.x * pixelToUnitsMult.x;
				yPos -= deltaTranslation.y * pixelToUnitsMult.y;
			}
		}

		void OnRotation(Vector2 position, float deltaRotation, bool finished)
		{
		}

		void Update () 
		{
			UpdatePosition();
		}

		/// <summary>
		/// Meant to be called once per frame while a direction is held, because each step is scaled
		/// by Time.deltaTime.
		/// </summary>
		public void Move(MoveDirection direction)
		{
			if(autoCamera)
			{
				return;
			}

			switch(direction)
			{
				case MoveDirection.Left:
					xPos += Time.deltaTime * tvMoveSpeed.x;
					break;
				case MoveDirection.Right:
					xPos -= Time.deltaTime * tvMoveSpeed.x;
					break;
				case MoveDirection.Up:
					yPos += Time.deltaTime * tvMoveSpeed.y;
					break;
				case MoveDirection.Down:
					yPos -= Time.deltaTime * tvMoveSpeed.y;
					break;
			}
		}

		void MoveTo()
		{
			float _yPos = Mathf.Clamp(yPos, -1f, 1f);
			Vector3 pos;
			// Maps xPos from -1..1 to 0..dimension.x; for example, xPos 0 puts the camera at the
			// horizontal centre. The camera sits at twice the aquarium's depth.
			pos.x = (1f + xPos) * Aquarium.dimension.x * 0.5f;
			pos.y = (1f + _yPos) * 0.5f * Aquarium.dimension.y;
			pos.z = Aquarium.dimension.z * 2;
			myTransform.localPosition = pos;
		}

		void LookAt()
		{
			// The visible width runs from the full height fitted to the screen (zoom 0) down to a
			// quarter of the aquarium width (zoom 1). For example, dimension (100, 50), aspect
			// 1.778 and zoom 0.5 give 88.9 − 0.5·63.9 = 56.9 wide and 32 high.
			float aquariumPossibleWidth = Aquarium.dimension.y * myCamera.aspect;
			float cameraMinWidth = Aquarium.dimension.x * 0.25f;
			float delta = aquariumPossibleWidth - cameraMinWidth;
			float maxWidth = aquariumPossibleWidth - zoom * delta;

			maxWidth = Mathf.Min(maxWidth, Aquarium.dimension.y * myCamera.aspect); // maxWidth can be at most visible width of camera
			
			float maxHeight = Mathf.Min(maxWidth / myCamera.aspect, Aquarium.dimension.y); // maxHeight can be at most visible height of camera
			
			// Units per pixel, scaled by 3 over the aquarium size so that pan pixels become
			// normalized xPos/yPos.
			pixelToUnitsMult = new Vector2(maxWidth / Screen.width * (3 / Aquarium.dimension.x), maxHeight / Screen.height * (3 / Aquarium.dimension.y));

			Vector3 newRot = Vector3.zero;
			Vector2 l, r;
			// The visible window's left edge slides with xPos across the width left over, from 0
			// to dimension.x − maxWidth.
			l.x = (1f + xPos) * (Aquarium.dimension.x - maxWidth) * 0.5f;
			l.y = 0;
			r.x = l.x + maxWidth;
			r.y = 0;
			Vector2 p;
			p.x = myTransform.localPosition.x;
			p.y = myTransform.localPosition.z;

			float lAngle, rAngle;
			if (Mathf.Approximately(p.y, 0f))
			{
				lAngle = 90f;
				rAngle = -90f;
			}
			else
			{
				// Angles from the camera's (x, z) position to both edges of the window. Their mean
				// gives the yaw, and their spread divided by aspect gives one candidate for the
				// vertical field of view.
				lAngle = Mathf.Atan((p.x - l.x) / p.y) * Mathf.Rad2Deg;
				rAngle = Mathf.Atan((p.x - r.x) / p.y) * Mathf.Rad2Deg;
			}
			
			float yFOVAngle = Mathf.Abs(lAngle - rAngle) / myCamera.aspect;
			
			newRot.y = 180 + (lAngle + rAngle) * 0.5f;
			
			float xFOVAngle = 0;
			
			float _yPos = Mathf.Clamp(yPos, -1f, 1f);
			// The same construction done vertically, with height and yPos, gives the pitch and a
			// horizontal field-of-view candidate.
			l.x = (1f + _yPos) * (Aquarium.dimension.y - maxHeight) * 0.5f;
			r.x = l.x + maxHeight;
			
			p.x = myTransform.localPosition.y;
			l.y = 0;
			r.y = 0;
			p.y = myTransform.localPosition.z;

			lAngle = Mathf.Atan((p.x - l.x) / p.y) * Mathf.Rad2Deg;
			rAngle = Mathf.Atan((p.x - r.x) / p.y) * Mathf.Rad2Deg;
			
			xFOVAngle = Mathf.Abs(lAngle - rAngle) * myCamera.aspect;
			
			newRot.x =  (lAngle + rAngle) * 0.5f;
			
			myTransform.localEulerAngles = newRot;
			
			// Uses the smaller of the two candidates; the horizontal one is first turned into a
			// vertical angle with atan(tan(h/2)/aspect)·2, so the whole window fits on both axes.
			myCamera.fieldOfView = Mathf.Min(yFOVAngle, (Mathf.Atan(Mathf.Tan(xFOVAngle * Mathf.Deg2Rad * 0.5f)/myCamera.aspect)) * 2 * Mathf.Rad2Deg);
		}

		/// <summary>
		/// Turns a world position into (xPos, yPos, zoom). x and y map 0..dimension to -1..1, and z
		/// maps the front to 0.75 and the back to 0.5; for example, half depth gives 0.625.
		/// </summary>
		private Vector3 GetTargetXYZPos(Vector3 realPosition)
		{
			Vector3 targetPos;
			targetPos.x = (realPosition.x / Aquarium.dimension.x - 0.5f) * 2f;
			targetPos.y = (realPosition.y / Aquarium.dimension.y - 0.5f) * 2f;
			targetPos.x =  Mathf.Clamp(targetPos.x, -1f, 1f);
			targetPos.y =  Mathf.Clamp(targetPos.y, -1f, 1f);
			targetPos.z = Mathf.Clamp01(0.75f - realPosition.z/Aquarium.dimension.z*0.25f);

			return targetPos;
		}

		private void ResetSwimCam()
		{
			// Puts the camera at the creature's centre with its yaw offset by −90°. Clearing the
			// target makes MoveSwimCamera choose a new one on its next call.
			myTransform.localPosition = aquarium.selectedCreature.centerPoint.position;
			Vector3 newRot = aquarium.selectedCreature.myTransform.localEulerAngles;
			newRot.y -= 90f;
			myTransform.localEulerAngles = newRot;
			swimCamCreatureTarget = null;
			swimCamRotationVelocity = Vector2.zero;
		}

		private void MoveSwimCamera()
		{
			Vector3 pos = aquarium.selectedCreature.centerPoint.position;
			// Keeps the camera inside the aquarium with a margin, then moves it halfway toward the
			// creature each frame, which smooths the motion.
			pos = BBHelper.ClampVector3(pos, new Vector3(1, 4, 1), Aquarium.dimension - Vector3.one);
			
			pos = pos * 0.5f + myTransform.localPosition * 0.5f;
			myTransform.localPosition = pos;

			nextSwimCamTargetChange -= Time.deltaTime;
			if(swimCamCreatureTarget == null || nextSwimCamTargetChange <= 0)
			{
				nextSwimCamTargetChange = swimCamTargetChangeTime;
				if(aquarium.curCreatureCount > 1)
				{
					// Repeats until it finds a creature other than the selected one; the count
					// check above ensures one exists.
					while(true)
					{
						swimCamCreatureTarget = aquarium.getCreatureAt(Random.Range(0,aquarium.curCreatureCount));
						if(swimCamCreatureTarget != aquarium.selectedCreature)
						{
							break;
						}
					}
				}
				else
					swimCamCreatureTarget = null;
			}

			Vector3 direction;
			if(swimCamCreatureTarget != null)
			{
				// Direction from the look-target creature to the camera. With no other creature,
				// the camera uses the selected fish's forward direction instead.
				direction = (myTransform.position - swimCamCreatureTarget.myTransform.position).normalized;
			}
			else
			{
				direction = aquarium.selectedCreature.myTransform.forward;
			}

			float height, yPos;
			BBHelper.getAngles(direction, out height, out yPos);

			float minAngle;
			float maxAngle = 90f;

			// The lowest allowed pitch comes from the horizontal distance to the farthest corner
			// and the height up to 5 units above the top, plus half the field of view. For
			// example, at pos (10, 20, 10) in dimension (100, 50, 60) the distance is 103 and the
			// height 35, giving −18.8° + 20° = 1.2° with a 40° field of view.
			float circleRadius = Mathf.Max(pos.x, Aquarium.dimension.x - pos.x);
			float circleRadZ = Mathf.Max(pos.z, Aquarium.dimension.z - pos.z);

			circleRadius = Mathf.Sqrt(circleRadius * circleRadius + circleRadZ * circleRadZ);

			float heightTop = Aquarium.dimension.y - pos.y + 5;
			minAngle = -Mathf.Atan(heightTop/circleRadius)*Mathf.Rad2Deg;

			minAngle += myCamera.fieldOfView * 0.5f;

			if(height > 180)
			{
				height -= 360;
			}

			if(height < minAngle)
			{
				height = minAngle;
			}
			else if(height > maxAngle)
			{
				height = maxAngle;
			}

			Vector3 newRot = myTransform.localEulerAngles;
			// Spring-like rotation: speed decays by 10% per frame and grows with the shortest
			// angle to the target (capped at ±120°/s). It is limited to ±20°/s, and the pitch is
			// wrapped to ±180° before it is clamped to minAngle..90.
			swimCamRotationVelocity *= 0.9f;
			swimCamRotationVelocity.x += Mathf.Clamp(Mathf.DeltaAngle(newRot.x,height), -120f, 120f) * Time.deltaTime;
			swimCamRotationVelocity.y += Mathf.Clamp(Mathf.DeltaAngle(newRot.y,yPos), -120f, 120f) * Time.deltaTime;
			swimCamRotationVelocity.x = Mathf.Clamp(swimCamRotationVelocity.x, -20f, 20f);
			swimCamRotationVelocity.y = Mathf.Clamp(swimCamRotationVelocity.y, -20f, 20f);
			newRot.x += swimCamRotationVelocity.x * Time.deltaTime;
			newRot.y += swimCamRotationVelocity.y * Time.deltaTime;
			if(newRot.x > 180f)
			{
				newRot.x -= 360f;
			}
			else if(newRot.x < -180f)
			{
				newRot.x += 360f;
			}
			if(newRot.x < minAngle)
			{
				newRot.x = minAngle;
			}
			else if(newRot.x > maxAngle)
			{
				newRot.x = maxAngle;
			}

			newRot.z = 0f;

			myTransform.localEulerAngles = newRot;
		}

		private void UpdatePosition () 
		{
			if(swimmingCamera && aquarium.selectedCreature != null)
			{
				MoveSwimCamera();
				// Returns early, so MoveTo and LookAt do not overwrite the transform the swimming
				// camera just set.
				return;
			}
			else if(autoCamera)
			{
				if( nextAutoCamTargetChange <= Time.time )
				{
					// About 80% of retargets pick a random creature; the rest, or a failed pick,
					// fall back to a random fixed target. The next change comes after 8–15 s.
					if(Random.value > 0.2f)
					{
						aquarium.SelectRandomCreatureForAutoCam();
					}
					else
					{
						aquarium.selectedCreature = null;
					}
					if(aquarium.selectedCreature == null)
					{
						autoCamNonFishTargetPosition = autoCamStaticTargets[Random.Range(0,autoCamStaticTargets.Length)];
					}
					nextAutoCamTargetChange = Time.time + Random.Range(autoCamTargetChangeIVMin, autoCamTargetChangeIVMax);
				}
				
				Vector3 targetPos;
				if(aquarium.selectedCreature != null)
				{
					targetPos = GetTargetXYZPos(aquarium.selectedCreature.centerPoint.position);
				}
				else
				{
					targetPos = autoCamNonFishTargetPosition;
				}

				Vector3 diff = targetPos - new Vector3(xPos,yPos,zoom);

				if(aquarium.selectedCreature == null)
				{					
					// A fixed target that is nearly reached in x and y triggers an immediate
					// retarget on the next frame.
					if(BBHelper.QLengthVector3XY(diff) < 0.05f)
					{
						nextAutoCamTargetChange = 0;
					}
				}
				diff = BBHelper.ClampVector3(diff, autoCamMinVelocity, autoCamMaxVelocity);

				// The velocity keeps 98% of itself each frame and adds a small part of the clamped
				// distance, which gives a slow, drifting approach.
				autoCamVelocity = autoCamVelocity * 0.98f + diff * 0.02f * Time.deltaTime;
				xPos += autoCamVelocity.x;
				yPos += autoCamVelocity.y;
				zoom += autoCamVelocity.z;
			}
			else if(followFishCamera && aquarium.selectedCreature != null)
			{
				Vector3 targetPos = GetTargetXYZPos(aquarium.selectedCreature.centerPoint.position);
				// Moves 20% of the remaining way toward the creature each frame.
				xPos = xPos * 0.8f + targetPos.x * 0.2f;
				yPos = yPos * 0.8f + targetPos.y * 0.2f;
				zoom = zoom * 0.8f + targetPos.z * 0.2f;
			}

			// Clamps every mode's result, including pan and pinch input, before it reaches MoveTo
			// and LookAt.
			xPos = Mathf.Clamp(xPos, -1f, 1f);
			yPos = Mathf.Clamp(yPos, -1f, 1f);
			zoom = Mathf.Clamp01(zoom);
			MoveTo();
			LookAt();
		}
	}
}
