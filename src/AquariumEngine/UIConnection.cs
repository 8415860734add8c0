/*
 * Connects the game state held in GameManager and Aquarium to the UI layer reached through
 * UIInterface bindings and listeners. ConnectToUI sets the static initialized flag, then for each
 * setting pushes the current game value into its binding through one of the *Updated methods and
 * subscribes to the binding's change event, so a UI edit is written back to the game and echoed to
 * the binding again. The food, knock, fish-cam and fish-eye-cam listeners share the static
 * lastDirection and lastClickTime through isClick. ConnectToUI also fills the fish, decoration,
 * background and gravel carousels, and Update refreshes the selected-decoration overlay each frame
 * while deco editing is on. Persisted UI data goes out through AddConnectorPersistenceListeners
 * and comes back through InjectConnectorPersistenceStates, under the same constant names.
 */
using System.Collections.Generic;

using CodeStage.AntiCheat.ObscuredTypes;

using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Scrolling;
using CalbeVio.UI.Slider;
using CalbeVio.MyLake3D.UI;
using CalbeVio.MyLake3D.UI.Joystick.Binding;

using UnityEngine.Events;
using UnityEngine.EventSystems;


namespace AquariumEngine {

public class UIConnection : UnityEngine.MonoBehaviour {
	
	/// <summary>
	/// Each constant is passed as both string arguments to SaveStringsList and LoadStringsList, so
	/// changing one leaves data saved under the old value unread.
	/// </summary>
	public const string _fileBillingData = "a";
	public const string _fileNotificationData = "b";
	public const string _fileExternalSettings = "c";
	
	/// <summary>
	/// Registers three save handlers. Each writes the nested string list the UI hands over under
	/// its own constant, which InjectConnectorPersistenceStates uses to read it back.
	/// </summary>
	public static void AddConnectorPersistenceListeners() {
		UIInterface.AddListenerPersistBilling(
			(List<List<string>> data) => {
				GameManager.Instance.SaveStringsList(data, _fileBillingData, _fileBillingData);
			}
		);
		UIInterface.AddListenerPersistNotifications(
			(List<List<string>> data) => {
				GameManager.Instance.SaveStringsList(data, _fileNotificationData, _fileNotificationData);
			}
		);
		UIInterface.AddListenerPersistExternalSettings(
			delegate(List<List<string>> data) {
				GameManager.Instance.SaveStringsList(data, _fileExternalSettings, _fileExternalSettings);
			}
		);
	}
		
	/// <summary>
	/// Loads the three lists under the same constants the save listeners use and injects each into
	/// its UI component.
	/// </summary>
	public static void InjectConnectorPersistenceStates() {
		UIInterface.InjectBillingPersistedState(GameManager.Instance.LoadStringsList(_fileBillingData, _fileBillingData));
		UIInterface.InjectNotificationsPersistedState(GameManager.Instance.LoadStringsList(_fileNotificationData, _fileNotificationData));
		UIInterface.InjectExternalSettingsPersistedState(GameManager.Instance.LoadStringsList(_fileExternalSettings, _fileExternalSettings));
	}
	
	/// <summary>
	/// Set by ConnectToUI. Until then ShowRating works only on its backing field and Update does
	/// nothing.
	/// </summary>
	static bool initialized = false;
	/// <summary>
	/// Shared by every listener that calls isClick, so a click accepted in one mode also throttles
	/// the others.
	/// </summary>
	static MoveDirection lastDirection = MoveDirection.None;
	static float lastClickTime;

	/// <summary>
	/// A new direction is always accepted. The same direction is accepted only for the FirstClick
	/// or AdditionalManualClickOrAutoAdditionalClick modes, and only when more than one second has
	/// passed since the last accepted click. For example, Left accepted at 10.0, Left again at 10.6
	/// is rejected (0.6), at 11.2 accepted, while Right at 10.3 is accepted at once. A rejected
	/// call leaves the timestamp alone, so the second is counted from the last accepted click.
	/// </summary>
	static bool isClick(MoveInfo mvInfo) {
		bool isClick = false;
		if (mvInfo.Direction == lastDirection) {
			if (mvInfo.MoveMode == MoveInfo.MoveModes.FirstClick || mvInfo.MoveMode == MoveInfo.MoveModes.AdditionalManualClickOrAutoAdditionalClick) {
				// Abs makes the comparison independent of the order of the subtraction.
				if (UnityEngine.Mathf.Abs(lastClickTime - UnityEngine.Time.realtimeSinceStartup) > 1.0f) {
					isClick = true;
				}
			}
		} else {
			isClick = true;
		}
		if (isClick) {
			lastClickTime = UnityEngine.Time.realtimeSinceStartup;
			lastDirection = mvInfo.Direction;
		}
		return isClick;
	}

	static bool _ShowRating = true;
	/// <summary>
	/// After connection the binding is the source of truth for reads. The setter always updates the
	/// field and forwards the value to the binding only once initialized.
	/// </summary>
	public static bool ShowRating {
		get {
			if (initialized) {
				return UIInterface.GetBindingShowRating().DataValue;
			} else {
				return _ShowRating;
			}
		}
		set {
			_ShowRating = value;
			if (initialized) {
				UIInterface.GetBindingShowRating().AsWritable().DataValue = _ShowRating;
			}
		}
	}

	public static void ConnectToUI() {

		// Set first, so ShowRating and Update switch to the bindings from here on.
		initialized = true;

		AddConnectorPersistenceListeners();

		// The first delegate pauses the renderer and the second resumes it; UIInterface decides
		// when each one fires.
		UIInterface.AddListenersRequiresRendering(
			delegate() { GameManager.Instance.rendererPaused = true; },
			delegate() { GameManager.Instance.rendererPaused = false; }
		);

		UIInterface.GetBindingShowRating().AsWritable().DataValue = _ShowRating;

		//isPremiumVersion
		premiumVersionUpdated();
		// Pattern used for every setting below: the current value is written before the handler is
		// attached. On a change the handler stores the new value in the game, then the *Updated
		// method writes the game's value back to the binding.
		UIInterface.GetBindingPremiumVersion().OnDataChangedAdvanced += delegate(ObscuredBool obj) {
			GameManager.Instance._SetPremiumVersion(obj);
			premiumVersionUpdated();
		};


		//soundVolume
		volumeSfxUpdated();
		UIInterface.GetBindingSettingsVolumeSfx().OnDataChangedAdvanced += delegate(object obj) {
			// Slider handlers cast the payload to SliderBindingData, so a payload of another type
			// throws InvalidCastException.
			GameManager.SetGlobalVolume(((SliderBindingData)obj).Value);
			volumeSfxUpdated();
		};

		//bubbleVolume
		volumeBubbleUpdated();
		UIInterface.GetBindingSettingsVolumeBubbles().OnDataChangedAdvanced += delegate(object obj) {
			GameManager.SetBubbleVolume(((SliderBindingData)obj).Value);
			volumeBubbleUpdated();
		};

		//tvFoodModePopUpShown
		tvFoodPopupUpdated();
		// The TV popup flags are only stored in GameManager and are not echoed back to the
		// binding.
		UIInterface.GetBindingTVFoodModePopupShown().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.tvFoodModePopupShown = obj;
		};

		//tvKnockModePopUpShown
		tvKnockModePopupUpdated();
		UIInterface.GetBindingTVKnockModePopupShown().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.tvKnockModePopupShown = obj;
		};
		

		//tvFishCamPopUpShown
		tvFishCamPopupUpdated();
		UIInterface.GetBindingTVFishCamPopupShown().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.tvFishCamPopupShown = obj;
		};
		

		//tvFishEyeCamPopUpShown
		tvFishEyeCamPopupUpdated();
		UIInterface.GetBindingTVFishEyeCamPopupShown().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.tvFishEyeCamPopupShown = obj;
		};
		

		//tvMoveModePopUpShown
		tvMoveModePopupUpdated();
		UIInterface.GetBindingTVMoveModePopupShown().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.tvMoveModePopupShown = obj;
		};
				

		//shadowEnabled
		fishShadowUpdated();
		UIInterface.GetBindingSettingsFishShadows().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.shadowEnabled = obj;
			fishShadowUpdated();
		};

		//fpsEnabled
		fpsUpdatedShow();
		UIInterface.GetBindingSettingsFrameRateShow().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.Instance.fpsEnabled = obj;
			fpsUpdatedShow();
		};

		//render60Fps
		fpsUpdatedHigh();
		UIInterface.GetBindingSettingsFrameRateHigh().OnDataChangedAdvanced += delegate(bool obj) {
			// render60Fps is static on GameManager, unlike the per-instance flags above.
			GameManager.render60Fps = obj;
			fpsUpdatedHigh();
		};
		
		//bubblePitch
		pitchBubblesUpdated();
		UIInterface.GetBindingSettingsPitchBubbles().OnDataChangedAdvanced += delegate(object obj) {
			// The UI range for this slider is 0.75 to 1.15, set in pitchBubblesUpdated.
			GameManager.bubblePitch = ((SliderBindingData)obj).Value;
			pitchBubblesUpdated();
		};

		//useAntiAliasing
		antialiasUpdated();
		UIInterface.GetBindingSettingsAntialias().OnDataChangedAdvanced += delegate(bool obj) {
			GameManager.useAntiAliasing = obj;
			antialiasUpdated();
		};
		
		//max number of fishes
		maxFishCountUpdated();
		UIInterface.GetBindingSettingsFishCount().OnDataChangedAdvanced += delegate(object obj) {
			// The float slider value is truncated toward zero, so 20.7 becomes 20. The range 16 to
			// 28 is set in maxFishCountUpdated.
			Aquarium.maximumCreatureCount = (int)((SliderBindingData)obj).Value;
			maxFishCountUpdated();
		};

		//currentAquarium.autoCamMode
		autoCamModeUpdated();
		// Option bindings are looked up by name. These strings must match the ones in the *Updated
		// methods below. The handler writes to whatever aquarium is current when the event fires.
		UIInterface.GetBindingOptionSelected("CameraAuto").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.autoCamMode = obj;
			autoCamModeUpdated();
		};

		//currentAquarium.followCamMode
		followCamModeUpdated();
		UIInterface.GetBindingOptionSelected("CameraFishEye").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.followCamMode = obj;
			followCamModeUpdated();
		};

		//currentAquarium.fishCamMode
		fishCamModeUpdated();
		UIInterface.GetBindingOptionSelected("CameraFish").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.fishCamMode = obj;
			fishCamModeUpdated();
		};

		//currentAquarium.feedMode
		feedModeUpdated();
		UIInterface.GetBindingOptionSelected("InteractFood").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.feedMode = obj;
			feedModeUpdated();
		};

		//currentAquarium.editDecoMode
		editDecoUpdated();
		UIInterface.GetBindingOptionSelected("CustomizeDeco").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.editDecoMode = obj;
			editDecoUpdated();
		};

		//currentAquarium.nightMode
		nightModeUpdated();
		UIInterface.GetBindingOptionSelected("InteractLight").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.nightMode = obj;
			nightModeUpdated();
		};

		//currentAquarium.knockMode
		knockModeUpdated();
		UIInterface.GetBindingOptionSelected("InteractKnock").OnDataChangedAdvanced += delegate(bool obj) {
			Aquarium.currentAquarium.knockMode = obj;
			knockModeUpdated();
		};
		


		//aquariums
		AddAquariumSelectConnector(0);
		// Indexes 0 to 4 map onto the five entries of aquariumSelectBindingNames; an index past
		// the array throws IndexOutOfRangeException.
		AddAquariumSelectConnector(1);
		AddAquariumSelectConnector(2);
		AddAquariumSelectConnector(3);
		AddAquariumSelectConnector(4);


		//food mode controls
		UIInterface.AddListenerAutoPlaceFood((object para) => {
			// Payloads that are not MoveInfo are ignored; the is test also rejects null.
			if (para != null && para is MoveInfo) {
				MoveInfo mvInfo = (MoveInfo)para;
				bool isClick = UIConnection.isClick(mvInfo);
				if (isClick) {
					// Up and Down clicks pass isClick and so update the throttle state, but they
					// add no food.
					if (mvInfo.Direction == MoveDirection.Left || mvInfo.Direction == MoveDirection.Right) {
						Aquarium.currentAquarium.AddFood(mvInfo.Direction);
						GameManager.PlaySound("feed");
					}
				}
			}
		});
		
		//knock mode controls
		UIInterface.AddListenerAutoKnock((object para) => {
			if (para != null && para is MoveInfo) {
				MoveInfo mvInfo = (MoveInfo)para;
				bool isClick = UIConnection.isClick(mvInfo);
				if (isClick) {
					// Knock ignores the direction; any accepted click disturbs every creature and
					// plays the sound.
					Aquarium.currentAquarium.AnnoyAllCreatures();
					GameManager.PlaySound("knock");
				}
			}
		});

		//fish cam mode controls
		UIInterface.AddListenerAutoFishCam((object para) => {
			if (para != null && para is MoveInfo) {
				MoveInfo mvInfo = (MoveInfo)para;
				bool isClick = UIConnection.isClick(mvInfo);
				if (isClick) {
					if (mvInfo.Direction == MoveDirection.Left || mvInfo.Direction == MoveDirection.Right) {
						// Only horizontal clicks cycle the followed fish.
						Aquarium.currentAquarium.SelectAnotherFish(mvInfo.Direction);
					}
				}
			}
		});
		
		// The fish-eye camera uses the same throttled left/right fish selection as the fish
		// camera.
		UIInterface.AddListenerAutoFishEyeCam((object para) => {
			if (para != null && para is MoveInfo) {
				MoveInfo mvInfo = (MoveInfo)para;
				bool isClick = UIConnection.isClick(mvInfo);
				if (isClick) {
					if (mvInfo.Direction == MoveDirection.Left || mvInfo.Direction == MoveDirection.Right) {
						Aquarium.currentAquarium.SelectAnotherFish(mvInfo.Direction);
					}
				}
			}
		});

		// Camera moves are not passed through isClick, so every event moves the camera.
		UIInterface.AddListenerMoveMode((object para) => {
			if (para != null && para is MoveInfo) {
				MoveInfo mvInfo = (MoveInfo)para;
				Aquarium.currentAquarium.aquariumCamera.Move(mvInfo.Direction);
			}
		});

		// Rotation runs on pointer down rather than on press, turning the selected decoration 90
		// degrees per touch, and only in deco edit mode.
		UIInterface.AddListenerActionsPointerDown((string buttonName) => {
			if (buttonName.Equals("CustomizeSelectedDecoRotate")) {
				if (Aquarium.currentAquarium.editDecoMode && Aquarium.currentAquarium.selectedDecoration != null) {
					Aquarium.currentAquarium.selectedDecoration.Rotate(90.0f);
				}
			}
		});
		
		UIInterface.AddListenerActionsPressed((string buttonName) => {
			// Selections are resolved once per press. A selection flagged ShouldBeIgnoredByLogic
			// counts as null, so the per-item buttons below do nothing for it. The casts assume
			// each carousel holds only its own model type.
			CreatureCarouselItemModel selCreature = UIInterface.CustomizeFishSelection != null && !UIInterface.CustomizeFishSelection.ShouldBeIgnoredByLogic() ? (CreatureCarouselItemModel)UIInterface.CustomizeFishSelection : null;
			DecoCarouselItemModel selDeco = UIInterface.CustomizeDecoSelection != null && !UIInterface.CustomizeDecoSelection.ShouldBeIgnoredByLogic() ? (DecoCarouselItemModel)UIInterface.CustomizeDecoSelection : null;
			BackgroundCarouselItemModel selBackground = UIInterface.CustomizeBackgroundSelection != null && !UIInterface.CustomizeBackgroundSelection.ShouldBeIgnoredByLogic() ? (BackgroundCarouselItemModel)UIInterface.CustomizeBackgroundSelection : null;
			GravelCarouselItemModel selGravel = UIInterface.CustomizeGravelSelection != null && !UIInterface.CustomizeGravelSelection.ShouldBeIgnoredByLogic() ? (GravelCarouselItemModel)UIInterface.CustomizeGravelSelection : null;

			// Clear and Random act without a selection; the selection is only refreshed if
			// present.
			if (buttonName.Equals("CustomizeFishClear")) {
				Aquarium.currentAquarium.RemoveAllCreatures(true);
				if (selCreature != null) { selCreature.RefreshAfterChange(); }
			} else if (buttonName.Equals("CustomizeFishRandom")) {
				Aquarium.currentAquarium.RandomFishes(true);
				if (selCreature != null) { selCreature.RefreshAfterChange(); }
			} else if (buttonName.Equals("CustomizeFishMinus")) {
				if (selCreature != null) {
					Aquarium.currentAquarium.RemoveCreatureByPrototype(selCreature.prototype, true);
					selCreature.RefreshAfterChange();
				}
			} else if (buttonName.Equals("CustomizeFishPlus")) {
				if (selCreature != null) {
					Aquarium.currentAquarium.InsertCreaturePrototype(selCreature.prototype, true);
					selCreature.RefreshAfterChange();
				}
			} else if (buttonName.Equals("CustomizeSelectedDecoDelete")) {
				// Deletes the decoration picked in the scene, not the one selected in the
				// carousel.
				if (Aquarium.currentAquarium.editDecoMode && Aquarium.currentAquarium.selectedDecoration != null) {
					Aquarium.currentAquarium.RemoveDeco(Aquarium.currentAquarium.selectedDecoration, true);
				}
			} else if (buttonName.Equals("CustomizeDecoPlus")) {
				if (Aquarium.currentAquarium.editDecoMode && selDeco != null) {
					UnityEngine.Vector3 position;
					float rotation;

					// Insertion happens only when a free position is found; otherwise the error
					// sound plays and nothing changes.
					bool ok = Aquarium.currentAquarium.GetAvailableDecoPosition(selDeco.prototype, out position, out rotation);
					if (ok) {
						Aquarium.currentAquarium.InsertDecoPrototype(selDeco.prototype, position, rotation, true);
						selDeco.RefreshAfterChange();
					} else {
						GameManager.PlaySound("error");
					}
				}
			} else if (buttonName.Equals("CustomizeDecoMinus")) {
				if (Aquarium.currentAquarium.editDecoMode && selDeco != null) {
					Aquarium.currentAquarium.RemoveDecoByPrototype(selDeco.prototype, true);
					selDeco.RefreshAfterChange();
				}
			} else if (buttonName.Equals("CustomizeDecoClear")) {
				if (Aquarium.currentAquarium.editDecoMode) {
					Aquarium.currentAquarium.RemoveAllDeco(true);
					if (selDeco != null) { selDeco.RefreshAfterChange(); }
				}
			} else if (buttonName.Equals("CustomizeBackgroundSelect")) {
				// The window closes even when no usable selection exists.
				if (selBackground != null) { Aquarium.currentAquarium.SetBackground(selBackground.prototype); }
				UIInterface.CloseCurrentWindow();
			} else if (buttonName.Equals("CustomizeGravelSelect")) {
				if (selGravel != null) { Aquarium.currentAquarium.SetGravel(selGravel.prototype); }
				UIInterface.CloseCurrentWindow();
			} else if (buttonName.Equals("CustomizeDecoBumps")) {
				Aquarium.currentAquarium.RandomGravelHeight();
			} else if (buttonName.Equals("CustomizeDecoExit")) {
				// The mode is cleared here and then echoed so the CustomizeDeco toggle in the UI
				// turns off too.
				Aquarium.currentAquarium.editDecoMode = false;
				editDecoUpdated();
			}
		});

		//Fishes
		List<Prototype> prototypesCreature = GameManager.Instance.creaturePrototypes.prototypesSorted;
		// Index 0 is read directly, so an empty prototype list throws ArgumentOutOfRangeException
		// here. The same holds for the three carousels below.
		int startIndex = 0;
		CreaturePrototype prototypeCreature = (CreaturePrototype)prototypesCreature[startIndex];
		CreatureCarouselItemModel selectedCreatureForStart = new CreatureCarouselItemModel(prototypeCreature);
		List<CarouselItemModel> carouselModels = new List<CarouselItemModel>();
		// The start model instance is reused at position 0, so the initial selection is the same
		// object the carousel list holds, not a separate copy.
		for (var i = 0; i < prototypesCreature.Count; i++) {
			if (i == startIndex) {
				carouselModels.Add(selectedCreatureForStart);
			} else {
				carouselModels.Add(new CreatureCarouselItemModel((CreaturePrototype)prototypesCreature[i]));
			}
		}
		UIInterface.SetFishesForCustomizeFish(carouselModels);
		UIInterface.SetInitialFishForCustomizeFish(selectedCreatureForStart);
		UIInterface.SetCustomizeFishSelectionChangedHandler(delegate(CarouselItemModel model) {
			// Models flagged to be ignored return before any cast or refresh.
			if (model.ShouldBeIgnoredByLogic()) { return; }
			CreatureCarouselItemModel selCreature = (CreatureCarouselItemModel)UIInterface.CustomizeFishSelection;
			selCreature = (CreatureCarouselItemModel)model;
			selCreature.RefreshAfterChange();
		});

		//Decorations
		List<Prototype> prototypesDeco = GameManager.Instance.decorationPrototypes.prototypesSorted;
		// Same construction as the fish carousel, for decorations.
		startIndex = 0;
		DecorationPrototype prototypeDeco = (DecorationPrototype)prototypesDeco[startIndex];
		DecoCarouselItemModel selectedDecoForStart = new DecoCarouselItemModel(prototypeDeco);
		carouselModels = new List<CarouselItemModel>();
		for (var i = 0; i < prototypesDeco.Count; i++) {
			if (i == startIndex) {
				carouselModels.Add(selectedDecoForStart);
			} else {
				carouselModels.Add(new DecoCarouselItemModel((DecorationPrototype)prototypesDeco[i]));
			}
		}
		UIInterface.SetDecosForCustomizeDeco(carouselModels);
		UIInterface.SetInitialDecoForCustomizeDeco(selectedDecoForStart);
		UIInterface.SetCustomizeDecoSelectionChangedHandler(delegate(CarouselItemModel model) {
			if (model.ShouldBeIgnoredByLogic()) { return; }
			DecoCarouselItemModel selDeco = (DecoCarouselItemModel)UIInterface.CustomizeDecoSelection;
			selDeco = (DecoCarouselItemModel)model;
			selDeco.RefreshAfterChange();
		});

		//Background
		List<Prototype> prototypesBackground = GameManager.Instance.backgroundPrototypes.prototypesSorted;
		// Same construction, for backgrounds.
		startIndex = 0;
		BackgroundPrototype prototypeBackground = (BackgroundPrototype)prototypesBackground[startIndex];
		BackgroundCarouselItemModel selectedBackgroundForStart = new BackgroundCarouselItemModel(prototypeBackground);
		carouselModels = new List<CarouselItemModel>();
		for (var i = 0; i < prototypesBackground.Count; i++) {
			if (i == startIndex) {
				carouselModels.Add(selectedBackgroundForStart);
			} else {
				carouselModels.Add(new BackgroundCarouselItemModel((BackgroundPrototype)prototypesBackground[i]));
			}
		}
		UIInterface.SetBackgroundsForCustomizeBackground(carouselModels);
		UIInterface.SetInitialBackgroundForCustomizeBackground(selectedBackgroundForStart);
		UIInterface.SetCustomizeBackgroundSelectionChangedHandler(delegate(CarouselItemModel model) {
			if (model.ShouldBeIgnoredByLogic()) { return; }
			BackgroundCarouselItemModel selBackground = (BackgroundCarouselItemModel)UIInterface.CustomizeBackgroundSelection;
			selBackground = (BackgroundCarouselItemModel)model;
			selBackground.RefreshAfterChange();
		});
		
		//Gravel
		List<Prototype> prototypesGravel = GameManager.Instance.gravelPrototypes.prototypesSorted;
		// Same construction, for gravel.
		startIndex = 0;
		GravelPrototype prototypeGravel = (GravelPrototype)prototypesGravel[startIndex];
		GravelCarouselItemModel selectedGravelForStart = new GravelCarouselItemModel(prototypeGravel);
		carouselModels = new List<CarouselItemModel>();
		for (var i = 0; i < prototypesGravel.Count; i++) {
			if (i == startIndex) {
				carouselModels.Add(selectedGravelForStart);
			} else {
				carouselModels.Add(new GravelCarouselItemModel((GravelPrototype)prototypesGravel[i]));
			}
		}
		UIInterface.SetGravelsForCustomizeGravel(carouselModels);
		UIInterface.SetInitialGravelForCustomizeGravel(selectedGravelForStart);
		UIInterface.SetCustomizeGravelSelectionChangedHandler(delegate(CarouselItemModel model) {
			if (model.ShouldBeIgnoredByLogic()) { return; }
			GravelCarouselItemModel selGravel = (GravelCarouselItemModel)UIInterface.CustomizeGravelSelection;
			selGravel = (GravelCarouselItemModel)model;
			selGravel.RefreshAfterChange();
		});
	}

	/// <summary>
	/// Runs every frame on this component, but does work only while deco editing is on and after
	/// ConnectToUI.
	/// </summary>
	void Update() {
		if (Aquarium.currentAquarium.editDecoMode && initialized) {
			UpdateDecoInfo();
		}
	}
	
	void UpdateDecoInfo() {
		// The as cast gives an empty nullable when the binding is null or holds another type, and
		// then nothing is written.
		System.Nullable<UIInterface.CustomizeSelectedDecoInformation> nullObj = UIInterface.GetBindingCustomizeSelectedDeco().DataValue as System.Nullable<UIInterface.CustomizeSelectedDecoInformation>;
		if (nullObj.HasValue) {
			UIInterface.CustomizeSelectedDecoInformation infoSelectedDeco;
			if (Aquarium.currentAquarium.editDecoMode && Aquarium.currentAquarium.selectedDecoration != null) {
				var selDeco = Aquarium.currentAquarium.selectedDecoration;
				// The hook position is treated as a fraction of the screen, since it is multiplied
				// by the reference resolution below.
				var pos = selDeco.screenHookPosition;
				
				var scaler = UIManager.Instance.CanvasScaler;
				var refRes = scaler.referenceResolution;
				// One axis of the reference resolution is adjusted by the camera aspect. A match
				// value of exactly 1.0 scales the width; any other value, including partial
				// blends, divides the height.
				if (scaler.matchWidthOrHeight == 1.0f) {
					refRes.x = refRes.x * Aquarium.currentAquarium.aquariumCamera.myCamera.aspect;
				} else {
					refRes.y = refRes.y / Aquarium.currentAquarium.aquariumCamera.myCamera.aspect;
				}
				
				// Keeps the overlay 125 units from the top and bottom edges and 250 from the
				// sides. For example, with a height of 1080, a y of 0.05 gives 54, clamped to 125,
				// and a y of 0.95 gives 1026, clamped to 955.
				pos.y = UnityEngine.Mathf.Clamp(pos.y * refRes.y, 125, refRes.y - 125);
				pos.x = UnityEngine.Mathf.Clamp(pos.x * refRes.x, 250, refRes.x - 250);
				infoSelectedDeco = new UIInterface.CustomizeSelectedDecoInformation(pos.x, pos.y, selDeco.prototype.prototypeName, true);
			} else {
				// With no selected decoration the overlay gets zero coordinates, an empty name and
				// a false visibility flag.
				infoSelectedDeco = new UIInterface.CustomizeSelectedDecoInformation(0.0f, 0.0f, string.Empty, false);
			}
			UIInterface.GetBindingCustomizeSelectedDeco().AsWritable().DataValue = infoSelectedDeco;
		}
	}


	/// <summary>
	/// Indexed by aquarium index; AddAquariumSelectConnector and its handler read entries 0 to 4.
	/// </summary>
	static string[] aquariumSelectBindingNames = new string[] {
		"SelectTank1", "SelectTank2", "SelectTank3", "SelectTank4", "SelectTank5"
	};
	
	//handle aquarium selection update
	static void AddAquariumSelectConnector(int aquaIndex) {
		// Initially only the option whose index equals the current aquarium index is set to true.
		UIInterface.GetBindingOptionSelected(aquariumSelectBindingNames[aquaIndex]).AsWritable().DataValue = GameManager.Instance.aquariumIndex == aquaIndex;
		// Only selection (true) events are handled. A switch is attempted only for a different
		// index, and the bindings are updated only if GameManager reports the new index afterward.
		// A negative old index has no option to clear.
		UIInterface.GetBindingOptionSelected(aquariumSelectBindingNames[aquaIndex]).OnDataChangedAdvanced += delegate(bool obj) {
			if (obj) {
				int oldIndex = GameManager.Instance.aquariumIndex;
				if (oldIndex != aquaIndex) {
					GameManager.Instance.SetAquariumAtIndex(aquaIndex);
					if (GameManager.Instance.aquariumIndex == aquaIndex) {
						UIInterface.GetBindingOptionSelected(aquariumSelectBindingNames[aquaIndex]).AsWritable().DataValue = true;
						if (oldIndex >= 0) {
							UIInterface.GetBindingOptionSelected(aquariumSelectBindingNames[oldIndex]).AsWritable().DataValue = false;
						}
					}
				}
			}
		};
	}

	public static void premiumVersionUpdated() {
		UIInterface.GetBindingPremiumVersion().AsWritable().DataValue = GameManager.Instance.isPremiumVersion;
	}
	
	public static void volumeSfxUpdated() {
		// Volume sliders span 0 to 1.
		SliderBindingData volumeSfxUIModel = new SliderBindingData(GameManager.globalVolume, 0, 1);
		UIInterface.GetBindingSettingsVolumeSfx().AsWritable().DataValue = volumeSfxUIModel;
	}
	
	public static void volumeBubbleUpdated() {
		SliderBindingData volumeUIModel = new SliderBindingData(GameManager.bubbleVolume, 0, 1);
		UIInterface.GetBindingSettingsVolumeBubbles().AsWritable().DataValue = volumeUIModel;
	}
	
	public static void fishShadowUpdated() {
		UIInterface.GetBindingSettingsFishShadows().AsWritable().DataValue = GameManager.Instance.shadowEnabled;
	}
	
	public static void fpsUpdatedShow() {
		UIInterface.GetBindingSettingsFrameRateShow().AsWritable().DataValue = GameManager.Instance.fpsEnabled;
	}

	public static void fpsUpdatedHigh() {
		UIInterface.GetBindingSettingsFrameRateHigh().AsWritable().DataValue = GameManager.render60Fps;
	}

	public static void pitchBubblesUpdated() {
		// Pitch slider range is 0.75 to 1.15.
		SliderBindingData bubblePitchSfxModel = new SliderBindingData(GameManager.bubblePitch, 0.75f, 1.15f);
		UIInterface.GetBindingSettingsPitchBubbles().AsWritable().DataValue = bubblePitchSfxModel;
	}

	public static void antialiasUpdated() {
		UIInterface.GetBindingSettingsAntialias().AsWritable().DataValue = GameManager.useAntiAliasing;
	}

	public static void maxFishCountUpdated() {
		// Fish count slider range is 16 to 28; the handler truncates the value back to int.
		SliderBindingData countSfxModel = new SliderBindingData(Aquarium.maximumCreatureCount, 16, 28);
		UIInterface.GetBindingSettingsFishCount().AsWritable().DataValue = countSfxModel;
	}

	public static void autoCamModeUpdated() {
		// Each option-mode method reads Aquarium.currentAquarium at call time, so calling it after
		// a tank switch reflects the new tank.
		UIInterface.GetBindingOptionSelected("CameraAuto").AsWritable().DataValue = Aquarium.currentAquarium.autoCamMode;
	}

	public static void followCamModeUpdated() {
		UIInterface.GetBindingOptionSelected("CameraFishEye").AsWritable().DataValue = Aquarium.currentAquarium.followCamMode;
	}

	public static void fishCamModeUpdated() {
		UIInterface.GetBindingOptionSelected("CameraFish").AsWritable().DataValue = Aquarium.currentAquarium.fishCamMode;
	}

	public static void feedModeUpdated() {
		UIInterface.GetBindingOptionSelected("InteractFood").AsWritable().DataValue = Aquarium.currentAquarium.feedMode;
	}

	public static void editDecoUpdated() {
		UIInterface.GetBindingOptionSelected("CustomizeDeco").AsWritable().DataValue = Aquarium.currentAquarium.editDecoMode;
	}

	public static void nightModeUpdated() {
		UIInterface.GetBindingOptionSelected("InteractLight").AsWritable().DataValue = Aquarium.currentAquarium.nightMode;
	}

	public static void knockModeUpdated() {
		UIInterface.GetBindingOptionSelected("InteractKnock").AsWritable().DataValue = Aquarium.currentAquarium.knockMode;
	}



	public static void tvFoodPopupUpdated() {
		// Mirrors the flag from GameManager into the UI; the change handlers for these flags never
		// call these methods.
		UIInterface.GetBindingTVFoodModePopupShown().AsWritable().DataValue = GameManager.Instance.tvFoodModePopupShown;
	}

	public static void tvKnockModePopupUpdated() {
		UIInterface.GetBindingTVKnockModePopupShown().AsWritable().DataValue = GameManager.Instance.tvKnockModePopupShown;
	}	
	
	public static void tvFishCamPopupUpdated() {
		UIInterface.GetBindingTVFishCamPopupShown().AsWritable().DataValue = GameManager.Instance.tvFishCamPopupShown;
	}
	
	public static void tvFishEyeCamPopupUpdated() {
		UIInterface.GetBindingTVFishEyeCamPopupShown().AsWritable().DataValue = GameManager.Instance.tvFishEyeCamPopupShown;
	}
	
	public static void tvMoveModePopupUpdated() {
		UIInterface.GetBindingTVMoveModePopupShown().AsWritable().DataValue = GameManager.Instance.tvMoveModePopupShown;
	}
	

	/// <summary>
	/// Opens a dialog with the localized headline, body text and OK label; every other argument is
	/// null.
	/// </summary>
	public static void ShowPopupEditDecoModeNotClose () {
		UIInterface.OpenDialog(
			UIInterface.GetLocalisationHandler().GetString("ui.popup.editdecolocked.headline"),
			UIInterface.GetLocalisationHandler().GetString("ui.popup.editdecolocked.text"),
			null,
			UIInterface.GetLocalisationHandler().GetString("ui.dialog.button.ok"),
			null,
			null,
			null,
			null,
			null,
			null
		);
	}
	
}
}
