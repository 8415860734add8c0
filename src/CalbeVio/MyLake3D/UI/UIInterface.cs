/*
 * Connects game logic to a data-bound UI through static members only. It names UI actions, options
 * and events as string constants, hands out bindings from the DataBindingManager singleton and
 * registers listeners with the EventManager singleton. Most binding getters look a binding up by
 * name and, when it is missing, add it with a default or run the Setup method for its group, which
 * adds the whole group once. Each of the four customize carousels (fish, deco, gravel, background)
 * keeps its item list, initial item and selection handler in static fields, and ad items are
 * spliced into each list unless the premium binding is true. Startup runs Setup0, then Setup1 once
 * game progress is loaded, then Setup2 once the UI is connected; persisted state that arrives
 * before Setup1 is held and injected there.
 */
using System;
using System.Collections.Generic;
using CalbeVio.MyLake3D.UI.Button;
using CodeStage.AntiCheat.ObscuredTypes;
using CalbeVio.UI.Scrolling;
using CalbeVio.UI.Window.Dialog;
using CalbeVio.MyLake3D.UI.Scrolling;
using UnityEngine;
using UnityEngine.Events;
using CalbeVio.Network.Notification;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.DataBinding;
using CalbeVio.UI.Slider;
using UnityEngine.SceneManagement;

namespace CalbeVio.MyLake3D.UI
{
	/// <summary>
	/// Every field, property and method of the class is static, so the lists, handlers, remembered
	/// state and selections below are shared by all callers for the life of the app domain.
	/// </summary>
	public class UIInterface
	{
		//action names coming from the ui
		public const string ActionCustomizeDecoAdd = "CustomizeDecoAdd";
		/// <summary>
		/// Deco carousel actions; like every Action constant here, these are strings the game
		/// compares against what the ActionPressed and ActionPointerDown listeners receive.
		/// </summary>
		public const string ActionCustomizeDecoClear = "CustomizeDecoClear";
		public const string ActionCustomizeDecoMinus = "CustomizeDecoMinus";
		public const string ActionCustomizeDecoPlus = "CustomizeDecoPlus";

		public const string ActionCustomizeFishClear = "CustomizeFishClear";
		public const string ActionCustomizeFishRandom = "CustomizeFishRandom";
		public const string ActionCustomizeFishMinus = "CustomizeFishMinus";
		public const string ActionCustomizeFishPlus = "CustomizeFishPlus";

		public const string ActionCustomizeSelectedDecoRotate = "CustomizeSelectedDecoRotate";
		public const string ActionCustomizeSelectedDecoDelete = "CustomizeSelectedDecoDelete";

		public const string ActionCustomizeDecoBumps = "CustomizeDecoBumps";
		public const string ActionCustomizeDecoExit = "CustomizeDecoExit";

		public const string ActionCustomizeGravelSelect = "CustomizeGravelSelect";

		public const string ActionCustomizeBackgroundSelect = "CustomizeBackgroundSelect";

		/// <summary>
		/// Purchase-related action names, delivered through the same two action events as the
		/// customize actions.
		/// </summary>
		public const string ActionIAPRestore = "IAPRestore";
		public const string ActionIAPBuyPremium = "IAPBuyPremium";
		public const string ActionIAPBuyPremiumDiscounted = "IAPBuyPremiumDiscounted";

		/// 2nd call of actions comes from a different handler :/
		public const string ActionPressedEventName = "ActionPressed";
		/// <summary>
		/// Both names are EventManager event names: AddListenerActionsPressed and
		/// AddListenerActionsPointerDown subscribe UnityAction&lt;string&gt; listeners to them.
		/// </summary>
		public const string ActionPointerDownEventName = "ActionPointerDown";

		//indicates the selection in the main menu
		public const string MainMenuSelectionChangedName = "MainMenuSelectionChangedName";

		//options for which ui is shown
		public const string OptionSelectTank1 = "SelectTank1";
		public const string OptionSelectTank2 = "SelectTank2";
		public const string OptionSelectTank3 = "SelectTank3";
		public const string OptionSelectTank4 = "SelectTank4";
		public const string OptionSelectTank5 = "SelectTank5";

		/// <summary>
		/// Option names become the suffix of the BubbleButton2 binding names; for example
		/// GetBindingOptionSelected(OptionCustomizeDeco) works on
		/// "BubbleButton2Selected.CustomizeDeco", the flag IsInEditDecoMode reads.
		/// </summary>
		public const string OptionCustomizeGravel = "CustomizeGravel";
		public const string OptionCustomizeBackground = "CustomizeBackground";
		public const string OptionCustomizeDeco = "CustomizeDeco";
		public const string OptionCustomizeFish = "CustomizeFish";
		public const string OptionInteractFood = "InteractFood";
		public const string OptionInteractKnock = "InteractKnock";
		public const string OptionInteractLight = "InteractLight";
		public const string OptionInteractMove = "InteractMove";

		public const string OptionCameraFish = "CameraFish";
		public const string OptionCameraAuto = "CameraAuto";
		public const string OptionCameraFishEye = "CameraFishEye";

		/// <summary>
		/// Default value of the "BubbleButton.Opened" string binding when
		/// GetBindingOptionGroupOpened first creates it.
		/// </summary>
		public const string OptionNone = "None";

		//events that ui gets
		public const string AdInterstitialOpenedEventName = "InterstitialOpened";
		/// <summary>
		/// Event names the AddListenerInterstitial... and AddListenerBanner... methods subscribe to
		/// with parameterless listeners.
		/// </summary>
		public const string AdInterstitialClosedEventName = "InterstitialClosed";
		public const string AdBannerOpenedEventName = "BannerOpened";
		public const string AdBannerClosedEventName = "BannerClosed";

		//events that we have to install
		public const string AutoPlaceFoodEventName = "AutoPlaceFood";
		/// <summary>
		/// Event names for the automode listeners further down, which take a
		/// UnityAction&lt;object&gt; instead of a parameterless one.
		/// </summary>
		public const string AutoKnockEventName = "AutoKnock";
		public const string AutoFishCamEventName = "AutoFishCam";
		public const string AutoFishEyeCamEventName = "AutoFisheye";
		public const string AutoMoveModeEventName = "MoveMode";

		private const string BINDING_NAME_BUBBLEBUTTON2_SELECTED = "BubbleButton2Selected";
		/// <summary>
		/// Format strings in which {0} is replaced by an option name, giving one binding per option
		/// under a shared prefix, e.g. "BubbleButton2CanSelect.CustomizeFish".
		/// </summary>
		private const string BINDING_NAME_BUBBLEBUTTON2_SELECTED_FORMATTER = BINDING_NAME_BUBBLEBUTTON2_SELECTED + ".{0}";
		private const string BINDING_NAME_BUBBLEBUTTON2_CANSELECT = "BubbleButton2CanSelect";
		private const string BINDING_NAME_BUBBLEBUTTON2_CANSELECT_FORMATTER = BINDING_NAME_BUBBLEBUTTON2_CANSELECT + ".{0}";
		private const string BINDING_NAME_BUBBLEBUTTON2_CANDESELECT = "BubbleButton2CanDeselect";
		private const string BINDING_NAME_BUBBLEBUTTON2_CANDESELECT_FORMATTER = BINDING_NAME_BUBBLEBUTTON2_CANDESELECT + ".{0}";

		private const string BINDING_NAME_OPTIONGROUP = "BubbleButton";
		/// <summary>
		/// Resolves to "BubbleButton.Opened"; GetBindingOptionGroupOpened registers "BubbleButton"
		/// as a recursive binding before adding this child.
		/// </summary>
		private const string BINDING_NAME_OPTIONGROUP_OPENED = BINDING_NAME_OPTIONGROUP + ".Opened";
		private const string BINDING_NAME_CUSTOMIZESELECTEDDECO = "CustomizeSelectedDeco";
		private const string BINDING_NAME_SELECTED_FISH = "CustomizeFishWindowSelection";
		/// <summary>
		/// Children of the fish selection group are named prefix + "." + field, e.g.
		/// "CustomizeFishWindowSelection.SpeciesName"; SetupCustomizeFishBinding registers the bare
		/// prefix with AddRecursiveBinding before it adds these.
		/// </summary>
		private const string BINDING_NAME_SELECTED_FISH_SHOULD_BE_IGNORED_BY_LOGIC = BINDING_NAME_SELECTED_FISH + ".ShouldBeIgnoredByLogic";
		private const string BINDING_NAME_SELECTED_FISH_NAME = BINDING_NAME_SELECTED_FISH + ".SpeciesName";
		private const string BINDING_NAME_SELECTED_FISH_CURRENT_COUNT_IN_TANK = BINDING_NAME_SELECTED_FISH + ".CurrentCountInTank";
		private const string BINDING_NAME_SELECTED_FISH_IS_PREMIUM = BINDING_NAME_SELECTED_FISH + ".IsPremium";
		private const string BINDING_NAME_SELECTED_FISH_CURRENT_COUNT_IN_TANK_OVERALL = BINDING_NAME_SELECTED_FISH + ".CurrentCountInTankOverall";
		private const string BINDING_NAME_SELECTED_FISH_MAX_COUNT_IN_TANK_OVERALL = BINDING_NAME_SELECTED_FISH + ".MaxCountInTankOverall";

		private const string BINDING_NAME_SELECTED_DECO = "CustomizeDecoWindowSelection";
		/// <summary>
		/// Same prefix-dot-field scheme as the fish names, under "CustomizeDecoWindowSelection";
		/// SetupCustomizeDecoBinding registers the prefix first.
		/// </summary>
		private const string BINDING_NAME_SELECTED_DECO_SHOULD_BE_IGNORED_BY_LOGIC = BINDING_NAME_SELECTED_DECO + ".ShouldBeIgnoredByLogic";
		private const string BINDING_NAME_SELECTED_DECO_NAME = BINDING_NAME_SELECTED_DECO + ".DecoName";
		private const string BINDING_NAME_SELECTED_DECO_CURRENT_COUNT_IN_TANK = BINDING_NAME_SELECTED_DECO + ".CurrentCountInTank";
		private const string BINDING_NAME_SELECTED_DECO_IS_PREMIUM = BINDING_NAME_SELECTED_DECO + ".IsPremium";
		private const string BINDING_NAME_SELECTED_DECO_CURRENT_COUNT_IN_TANK_OVERALL = BINDING_NAME_SELECTED_DECO + ".CurrentCountInTankOverall";
		private const string BINDING_NAME_SELECTED_DECO_MAX_COUNT_IN_TANK_OVERALL = BINDING_NAME_SELECTED_DECO + ".MaxCountInTankOverall";

		private const string BINDING_NAME_SELECTED_GRAVEL = "CustomizeGravelWindowSelection";
		/// <summary>
		/// The gravel and background groups have no count fields, only name, premium and ignore
		/// flags.
		/// </summary>
		private const string BINDING_NAME_SELECTED_GRAVEL_NAME = BINDING_NAME_SELECTED_GRAVEL + ".GravelName";
		private const string BINDING_NAME_SELECTED_GRAVEL_IS_PREMIUM = BINDING_NAME_SELECTED_GRAVEL + ".IsPremium";
		private const string BINDING_NAME_SELECTED_GRAVEL_SHOULD_BE_IGNORED_BY_LOGIC = BINDING_NAME_SELECTED_GRAVEL + ".ShouldBeIgnoredByLogic";

		private const string BINDING_NAME_RATING_SHOW = "ShowRating";

		private const string BINDING_NAME_SELECTED_BACKGROUND = "CustomizeBackgroundWindowSelection";
		private const string BINDING_NAME_SELECTED_BACKGROUND_NAME = BINDING_NAME_SELECTED_BACKGROUND + ".BackgroundName";
		private const string BINDING_NAME_SELECTED_BACKGROUND_IS_PREMIUM = BINDING_NAME_SELECTED_BACKGROUND + ".IsPremium";
		private const string BINDING_NAME_SELECTED_BACKGROUND_SHOULD_BE_IGNORED_BY_LOGIC = BINDING_NAME_SELECTED_BACKGROUND + ".ShouldBeIgnoredByLogic";

		private const string BINDING_NAME_SETTINGS_VOLUME_SFX = "SettingsSfxVolume";
		private const string BINDING_NAME_SETTINGS_VOLUME_BUBBLE = "SettingsBubbleVolume";
		private const string BINDING_NAME_SETTINGS_PITCH_BUBBLE = "SettingsBubblePitch";
		private const string BINDING_NAME_SETTINGS_FISH_SHADOWS = "SettingsFishShadows";
		private const string BINDING_NAME_SETTINGS_FISH_COUNT = "SettingsFishCount";
		private const string BINDING_NAME_SETTINGS_ANTIALIAS = "SettingsAntialias";
		private const string BINDING_NAME_SETTINGS_FRAME_RATE_SHOW = "SettingsFrameRateShow";
		private const string BINDING_NAME_SETTINGS_FRAME_RATE_HIGH = "SettingsFrameRateHigh";

		// tutorial
		private const string BINDING_NAME_TV_FOOD_MODE_POPUP_SHOWN = "TVFoodModePopupShown";
		private const string BINDING_NAME_TV_MOVE_MODE_POPUP_SHOWN = "TVMoveModePopupShown";
		private const string BINDING_NAME_TV_KNOCK_MODE_POPUP_SHOWN = "TVKnockModePopupShown";
		private const string BINDING_NAME_TV_FISH_CAM_SHOWN = "TVFishCamPopupShown";
		private const string BINDING_NAME_TV_FISHEYE_CAM_SHOWN = "TVFishEyeCamPopupShown";
		private const string BINDING_NAME_JOYSTICK_CONNECTED = "JoysticksConnected";

		// hide / show buttons
		private const string BINDING_NAME_OPENER = "OpenerState";
		/// <summary>
		/// Read by InsertAdsIntoCarouselItemModels through GetBindingPremiumVersion; the value is
		/// held as an ObscuredBool, not a plain bool.
		/// </summary>
		private const string BINDING_NAME_PREMIUM_VERSION = "Premium";

		/// <summary>
		/// Value kept in the object binding named by BINDING_NAME_CUSTOMIZESELECTEDDECO;
		/// GetBindingCustomizeSelectedDeco seeds that binding with position (200, 200), name "Name"
		/// and Shown true.
		/// </summary>
		public struct CustomizeSelectedDecoInformation
		{
			public Vector2 Position;
			public string Name;
			public bool Shown;

			/// <summary>
			/// Passes the two vector components on to the float constructor, so both overloads
			/// build Position the same way; shown defaults to true in both.
			/// </summary>
			public CustomizeSelectedDecoInformation(Vector2 position, string name, bool shown = true) : this(position.x, position.y, name, shown)
			{
			}

			public CustomizeSelectedDecoInformation(float x, float y, string name, bool shown = true)
			{
				Position = new Vector2(x, y);
				Name = name;
				Shown = shown;
			}
		}

		/// <summary>
		/// Spacing of the inserted ad items, counted in positions of the list after insertion;
		/// SetupCustomizeFishBinding also uses it for the default overall fish count, 1 * 10 = 10.
		/// </summary>
		private const int ADS_PER_CAROUSEL_ITEMS = 10;

		/// <summary>
		/// Fish carousel state: the item list as stored by SetFishesForCustomizeFish (ads already
		/// inserted unless premium), an optional item to show first, and the single handler run on
		/// selection change; all three stay null until their setters run.
		/// </summary>
		private static List<CarouselItemModel> FishesForCustomizeFish;
		private static CarouselItemModel InitialFishForCustomizeFish;
		private static Action<CarouselItemModel> CustomizeFishSelectionChangedHandler;

		/// <summary>
		/// Deco carousel state, laid out and used the same way as the fish fields above.
		/// </summary>
		private static List<CarouselItemModel> DecosForCustomizeDeco;
		private static CarouselItemModel InitialDecoForCustomizeDeco;
		private static Action<CarouselItemModel> CustomizeDecoSelectionChangedHandler;

		/// <summary>
		/// Gravel carousel state, same layout as the fish fields.
		/// </summary>
		private static List<CarouselItemModel> GravelsForCustomizeGravel;
		private static CarouselItemModel InitialGravelForCustomizeGravel;
		private static Action<CarouselItemModel> CustomizeGravelSelectionChangedHandler;

		/// <summary>
		/// Background carousel state, same layout as the fish fields.
		/// </summary>
		private static List<CarouselItemModel> BackgroundsForCustomizeBackground;
		private static CarouselItemModel InitialBackgroundForCustomizeBackground;
		private static Action<CarouselItemModel> CustomizeBackgroundSelectionChangedHandler;

		/// <summary>
		/// One handler per persistence channel; the AddListenerPersist... methods assign rather
		/// than add, so a second registration replaces the first, and the Invoke methods do nothing
		/// while a handler is null.
		/// </summary>
		private static UnityAction<List<List<string>>> PersistBillingHandler;
		private static UnityAction<List<List<string>>> PersistExternalSettingsHandler;
		private static UnityAction<List<List<string>>> PersistNotificationsHandler;

		/// <summary>
		/// Single listener for notifications reaching a finished state, set by
		/// AddListenerNotificationEnteredFinishedState and called by
		/// InvokeNotificationEnteredFinishedState.
		/// </summary>
		private static UnityAction<NotificationClientState, NotificationFinishedStates> NotificationEnteredFinishedStateHandler;

		/// <summary>
		/// Persisted state injected before its target settings object existed; Setup1 pushes each
		/// non-null value into its target and resets the field to null. Only the latest value is
		/// kept, since a second injection before Setup1 overwrites the first.
		/// </summary>
		private static List<List<string>> InjectBillingPersistedStateRemembered;
		private static List<List<string>> InjectExternalSettingsPersistedStateRemembered;
		private static List<List<string>> InjectNotificationsPersistedStateRemembered;

		#region generic helper
		/// <summary>
		/// Removes, in place, every item whose ShouldBeIgnoredByLogic returns true and keeps the
		/// rest in order; the list must not be null, since Count is read on it.
		/// </summary>
		public static void RemoveAdsFromCarouselItemModels(List<CarouselItemModel> originalList)
		{
			for (int index = 0; index < originalList.Count; index++)
			{
				if (originalList[index].ShouldBeIgnoredByLogic())
				{
					originalList.RemoveAt(index);
					// Stepping back after RemoveAt makes the loop recheck the slot the next
					// element slid into; for [a, x, y, b] with x and y flagged, both are removed
					// at index 1 and the result is [a, b].
					index--;
				}
			}
		}

		/// <summary>
		/// Returns the carousel list with ad items spliced in; inline selects whether the given
		/// list is modified or a copy is made.
		/// </summary>
		private static List<CarouselItemModel> InsertAdsIntoCarouselItemModels(List<CarouselItemModel> originalList, bool inline = false)
		{
			// With premium on, nothing is inserted and the caller's own list is returned even when
			// inline is false, so no copy is made in that case.
			if ((bool)GetBindingPremiumVersion().DataValue)
			{
				return originalList;
			}
			// With inline false a copy receives the ad items and the caller's list stays as it
			// was; ReInsertAdsIntoCarouselItemModels passes true to change the stored lists in
			// place.
			List<CarouselItemModel> ret = inline ? originalList : new List<CarouselItemModel>(originalList);
			// The bound is re-read on each pass and grows with every insert. Trace with 25 items:
			// ads go in at 0 (26 items), 10 (27) and 20 (28), then 30 exceeds 28 and the loop
			// ends, so each ad is followed by up to nine content items.
			for (int index = 0; index <= ret.Count; index += ADS_PER_CAROUSEL_ITEMS)
			{
				// No ad is placed in the last slot or appended after the end. An empty list and a
				// one-item list therefore get no ad (index 0 equals Count or Count - 1), and 9
				// items get one ad at the front only, since index 10 then equals the new Count.
				if (index != ret.Count - 1 && index != ret.Count)
				{
					// A new ad model is created for each slot, so no two positions share an
					// instance.
					ret.Insert(index, new NativeAdCarouselItemModel());
				}
			}
			return ret;
		}
		#endregion

		#region data binding

		#region auto generated code
		//BEGIN AUTOGENERATED CODE
		protected static string GetBindingNameOpenerState()
		{
			// The name getters in this region only return a constant or format an option name into
			// one; the Get and Setup binding methods further down pass these names to the
			// DataBindingManager.
			return BINDING_NAME_OPENER;
		}

		protected static string GetBindingNamePremiumVersion()
		{
			return BINDING_NAME_PREMIUM_VERSION;
		}

		/// <summary>
		/// Returns "BubbleButton.Opened"; GetBindingOptionGroupOpened uses the constant directly
		/// for its first lookup and this getter for the add and the second lookup, which is the
		/// same string.
		/// </summary>
		protected static string GetBindingNameOptionGroundOpened()
		{
			return BINDING_NAME_OPTIONGROUP_OPENED;
		}

		/// <summary>
		/// string.Format over the formatter constant, e.g. "CameraFish" gives
		/// "BubbleButton2Selected.CameraFish". Any string is accepted, so a name not used elsewhere
		/// just yields a binding no other code reads.
		/// </summary>
		protected static string GetBindingNameOptionSelected(string optionName)
		{
			return string.Format(BINDING_NAME_BUBBLEBUTTON2_SELECTED_FORMATTER, optionName);
		}

		/// <summary>
		/// Same scheme under "BubbleButton2CanSelect", e.g. "InteractFood" gives
		/// "BubbleButton2CanSelect.InteractFood".
		/// </summary>
		protected static string GetBindingNameOptionCanSelect(string optionName)
		{
			return string.Format(BINDING_NAME_BUBBLEBUTTON2_CANSELECT_FORMATTER, optionName);
		}

		protected static string GetBindingNameOptionCanDeselect(string optionName)
		{
			return string.Format(BINDING_NAME_BUBBLEBUTTON2_CANDESELECT_FORMATTER, optionName);
		}

		protected static string GetBindingNameCustomizeSelectedDeco()
		{
			return BINDING_NAME_CUSTOMIZESELECTEDDECO;
		}

		protected static string GetBindingNameCustomizeFishSelectedFish()
		{
			return BINDING_NAME_SELECTED_FISH;
		}

		protected static string GetBindingNameCustomizeFishSelectedFishName()
		{
			return BINDING_NAME_SELECTED_FISH_NAME;
		}

		protected static string GetBindingNameCustomizeFishSelectedFishShouldBeIgnoredByLogic()
		{
			return BINDING_NAME_SELECTED_FISH_SHOULD_BE_IGNORED_BY_LOGIC;
		}

		protected static string GetBindingNameCustomizeFishSelectedFishCountInTank()
		{
			return BINDING_NAME_SELECTED_FISH_CURRENT_COUNT_IN_TANK;
		}

		protected static string GetBindingNameCustomizeFishSelectedFishPremium()
		{
			return BINDING_NAME_SELECTED_FISH_IS_PREMIUM;
		}

		protected static string GetBindingNameCustomizeFishOverallCountInTank()
		{
			return BINDING_NAME_SELECTED_FISH_CURRENT_COUNT_IN_TANK_OVERALL;
		}

		protected static string GetBindingNameCustomizeFishOverallMaxCountInTank()
		{
			return BINDING_NAME_SELECTED_FISH_MAX_COUNT_IN_TANK_OVERALL;
		}

		protected static string GetBindingNameCustomizeDecoSelectedDeco()
		{
			return BINDING_NAME_SELECTED_DECO;
		}

		protected static string GetBindingNameCustomizeDecoSelectedDecoShouldBeIgnoredByLogic()
		{
			return BINDING_NAME_SELECTED_DECO_SHOULD_BE_IGNORED_BY_LOGIC;
		}

		protected static string GetBindingNameCustomizeDecoSelectedDecoIsPremium()
		{
			return BINDING_NAME_SELECTED_DECO_IS_PREMIUM;
		}

		protected static string GetBindingNameCustomizeDecoSelectedDecoName()
		{
			return BINDING_NAME_SELECTED_DECO_NAME;
		}

		protected static string GetBindingNameCustomizeDecoSelectedDecoCountInTank()
		{
			return BINDING_NAME_SELECTED_DECO_CURRENT_COUNT_IN_TANK;
		}

		protected static string GetBindingNameCustomizeDecoOverallCountInTank()
		{
			return BINDING_NAME_SELECTED_DECO_CURRENT_COUNT_IN_TANK_OVERALL;
		}

		protected static string GetBindingNameCustomizeDecoOverallMaxCountInTank()
		{
			return BINDING_NAME_SELECTED_DECO_MAX_COUNT_IN_TANK_OVERALL;
		}

		protected static string GetBindingNameCustomizeGravelSelectedGravel()
		{
			return BINDING_NAME_SELECTED_GRAVEL;
		}

		protected static string GetBindingNameCustomizeGravelSelectedGravelShouldBeIgnoredByLogic()
		{
			return BINDING_NAME_SELECTED_GRAVEL_SHOULD_BE_IGNORED_BY_LOGIC;
		}

		protected static string GetBindingNameCustomizeGravelSelectedGravelIsPremium()
		{
			return BINDING_NAME_SELECTED_GRAVEL_IS_PREMIUM;
		}

		protected static string GetBindingNameCustomizeGravelSelectedGravelName()
		{
			return BINDING_NAME_SELECTED_GRAVEL_NAME;
		}

		protected static string GetBindingNameCustomizeBackgroundSelectedBackground()
		{
			return BINDING_NAME_SELECTED_BACKGROUND;
		}

		protected static string GetBindingNameCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic()
		{
			return BINDING_NAME_SELECTED_BACKGROUND_SHOULD_BE_IGNORED_BY_LOGIC;
		}

		protected static string GetBindingNameCustomizeBackgroundSelectedBackgroundIsPremium()
		{
			return BINDING_NAME_SELECTED_BACKGROUND_IS_PREMIUM;
		}

		protected static string GetBindingNameCustomizeBackgroundSelectedBackgroundName()
		{
			return BINDING_NAME_SELECTED_BACKGROUND_NAME;
		}

		protected static string GetBindingNameShowRating()
		{
			return BINDING_NAME_RATING_SHOW;
		}

		protected static string GetBindingNameSettingsVolumeSfx()
		{
			return BINDING_NAME_SETTINGS_VOLUME_SFX;
		}

		protected static string GetBindingNameSettingsVolumeBubbles()
		{
			return BINDING_NAME_SETTINGS_VOLUME_BUBBLE;
		}

		protected static string GetBindingNameSettingsPitchBubbles()
		{
			return BINDING_NAME_SETTINGS_PITCH_BUBBLE;
		}

		protected static string GetBindingNameSettingsFishShadows()
		{
			return BINDING_NAME_SETTINGS_FISH_SHADOWS;
		}

		protected static string GetBindingNameSettingsFishCount()
		{
			return BINDING_NAME_SETTINGS_FISH_COUNT;
		}

		protected static string GetBindingNameSettingsFrameRateShow()
		{
			return BINDING_NAME_SETTINGS_FRAME_RATE_SHOW;
		}

		protected static string GetBindingNameSettingsFrameRateHigh()
		{
			return BINDING_NAME_SETTINGS_FRAME_RATE_HIGH;
		}

		/// <summary>
		/// Used under this spelling by SetupSettingsBinding and GetBindingSettingsAntialias, which
		/// must agree for the lookup to find the added binding.
		/// </summary>
		protected static string GetBindingNameSettingsAnitalias()
		{
			return BINDING_NAME_SETTINGS_ANTIALIAS;
		}

		protected static string GetBindingNameTVFoodModePopupShown()
		{
			return BINDING_NAME_TV_FOOD_MODE_POPUP_SHOWN;
		}

		protected static string GetBindingNameTVMoveModePopupShown()
		{
			return BINDING_NAME_TV_MOVE_MODE_POPUP_SHOWN;
		}

		protected static string GetBindingNameTVKnockModePopupShown()
		{
			return BINDING_NAME_TV_KNOCK_MODE_POPUP_SHOWN;
		}

		protected static string GetBindingNameTVFishCamPopupShown()
		{
			return BINDING_NAME_TV_FISH_CAM_SHOWN;
		}

		protected static string GetBindingNameTVFishEyeCamPopupShown()
		{
			return BINDING_NAME_TV_FISHEYE_CAM_SHOWN;
		}

		/// <summary>
		/// The only public name getter in this region; SetupTVBinding adds the joystick binding
		/// under this name and looks it up again inside the connection-change handler.
		/// </summary>
		public static string GetBindingNameJoystickConnected()
		{
			return BINDING_NAME_JOYSTICK_CONNECTED;
		}
		//END AUTOGENERATED CODE
		#endregion

		#region behaviour
		public static bool IsInEditDecoMode()
		{
			// Reads the "BubbleButton2Selected.CustomizeDeco" flag. If the binding did not exist,
			// GetBindingOptionSelected creates it as false, so asking before the UI has set any
			// option gives false; the DataBindingManager singleton must exist, since the result is
			// dereferenced.
			return GetBindingOptionSelected(OptionCustomizeDeco).DataValue;
		}

		public static bool IsInFoodMode()
		{
			// Same pattern as IsInEditDecoMode, for the InteractFood option flag.
			return GetBindingOptionSelected(OptionInteractFood).DataValue;
		}

		public static bool IsInMoveMode()
		{
			return GetBindingOptionSelected(OptionInteractMove).DataValue;
		}

		public static bool IsInKnockMode()
		{
			return GetBindingOptionSelected(OptionInteractKnock).DataValue;
		}

		public static bool IsInCameraFishMode()
		{
			// Same pattern for the CameraFish option; the fish-eye check below uses a separate
			// flag, so the two are read independently.
			return GetBindingOptionSelected(OptionCameraFish).DataValue;
		}

		public static bool IsInCameraFishEyeMode()
		{
			return GetBindingOptionSelected(OptionCameraFishEye).DataValue;
		}

		/// <summary>
		/// Returns a fresh empty list while no fish list has been set, so callers can iterate
		/// without a null check; items added to that empty list are not kept.
		/// </summary>
		public static List<CarouselItemModel> GetFishesForCustomizeFish()
		{
			return FishesForCustomizeFish ?? new List<CarouselItemModel>(0);
		}

		/// <summary>
		/// Prefers the item given to SetInitialFishForCustomizeFish, then the first list item, then
		/// null for an empty or unset list. Unless premium is on, a list of two or more items has
		/// an ad item at index 0, so that fallback can be an ad item.
		/// </summary>
		public static CarouselItemModel GetInitialFishForCustomizeFish()
		{
			if (InitialFishForCustomizeFish != null)
			{
				return InitialFishForCustomizeFish;
			}
			List<CarouselItemModel> fishes = GetFishesForCustomizeFish();
			if (fishes.Count > 0)
			{
				return fishes[0];
			}
			return null;
		}

		public static void InvokeCustomizeFishSelectionChanged(CarouselItem item)
		{
			// Items without a model are ignored: neither the selection property nor the handler
			// sees them.
			if (item.Model != null)
			{
				// The property is set before the handler runs, so the handler can read
				// CustomizeFishSelection and already get the new model.
				CustomizeFishSelection = item.Model;
				if (CustomizeFishSelectionChangedHandler != null)
				{
					CustomizeFishSelectionChangedHandler.Invoke(item.Model);
				}
			}
		}

		/// <summary>
		/// Same empty-list fallback as GetFishesForCustomizeFish, for the deco list.
		/// </summary>
		public static List<CarouselItemModel> GetDecosForCustomizeDeco()
		{
			return DecosForCustomizeDeco ?? new List<CarouselItemModel>(0);
		}

		/// <summary>
		/// Same fallback order as the fish version: explicit initial item, then index 0 (which may
		/// be an ad item), then null.
		/// </summary>
		public static CarouselItemModel GetInitialDecoForCustomizeDeco()
		{
			if (InitialDecoForCustomizeDeco != null)
			{
				return InitialDecoForCustomizeDeco;
			}
			List<CarouselItemModel> decos = GetDecosForCustomizeDeco();
			if (decos.Count > 0)
			{
				return decos[0];
			}
			return null;
		}

		/// <summary>
		/// Same as the fish version: a null model is ignored, otherwise CustomizeDecoSelection is
		/// updated before the handler runs.
		/// </summary>
		public static void InvokeCustomizeDecoSelectionChanged(CarouselItem item)
		{
			if (item.Model != null)
			{
				CustomizeDecoSelection = item.Model;
				if (CustomizeDecoSelectionChangedHandler != null)
				{
					CustomizeDecoSelectionChangedHandler.Invoke(item.Model);
				}
			}
		}

		/// <summary>
		/// Same empty-list fallback, for the gravel list.
		/// </summary>
		public static List<CarouselItemModel> GetGravelsForCustomizeGravel()
		{
			return GravelsForCustomizeGravel ?? new List<CarouselItemModel>(0);
		}

		/// <summary>
		/// Same fallback order as the fish version, for gravel.
		/// </summary>
		public static CarouselItemModel GetInitialGravelForCustomizeGravel()
		{
			if (InitialGravelForCustomizeGravel != null)
			{
				return InitialGravelForCustomizeGravel;
			}
			List<CarouselItemModel> gravels = GetGravelsForCustomizeGravel();
			if (gravels.Count > 0)
			{
				return gravels[0];
			}
			return null;
		}

		/// <summary>
		/// Same as the fish version, updating CustomizeGravelSelection before the handler runs.
		/// </summary>
		public static void InvokeCustomizeGravelSelectionChanged(CarouselItem item)
		{
			if (item.Model != null)
			{
				CustomizeGravelSelection = item.Model;
				if (CustomizeGravelSelectionChangedHandler != null)
				{
					CustomizeGravelSelectionChangedHandler.Invoke(item.Model);
				}
			}
		}

		/// <summary>
		/// Same empty-list fallback, for the background list.
		/// </summary>
		public static List<CarouselItemModel> GetBackgroundsForCustomizeBackground()
		{
			return BackgroundsForCustomizeBackground ?? new List<CarouselItemModel>(0);
		}

		/// <summary>
		/// Same fallback order as the fish version, for backgrounds.
		/// </summary>
		public static CarouselItemModel GetInitialBackgroundForCustomizeBackground()
		{
			if (InitialBackgroundForCustomizeBackground != null)
			{
				return InitialBackgroundForCustomizeBackground;
			}
			List<CarouselItemModel> backgrounds = GetBackgroundsForCustomizeBackground();
			if (backgrounds.Count > 0)
			{
				return backgrounds[0];
			}
			return null;
		}

		/// <summary>
		/// Same as the fish version, updating CustomizeBackgroundSelection before the handler runs.
		/// </summary>
		public static void InvokeCustomizeBackgroundSelectionChanged(CarouselItem item)
		{
			if (item.Model != null)
			{
				CustomizeBackgroundSelection = item.Model;
				if (CustomizeBackgroundSelectionChangedHandler != null)
				{
					CustomizeBackgroundSelectionChangedHandler.Invoke(item.Model);
				}
			}
		}

		/// <summary>
		/// Forwards to the single registered billing listener; with none registered the data is
		/// discarded, unlike InjectBillingPersistedState, which holds data until Setup1.
		/// </summary>
		public static void InvokePersistBilling(List<List<string>> data)
		{
			if (PersistBillingHandler != null)
			{
				PersistBillingHandler.Invoke(data);
			}
		}

		/// <summary>
		/// Same forwarding rule as InvokePersistBilling, for external settings.
		/// </summary>
		public static void InvokePersistExternalSettings(List<List<string>> data)
		{
			if (PersistExternalSettingsHandler != null)
			{
				PersistExternalSettingsHandler.Invoke(data);
			}
		}

		/// <summary>
		/// Same forwarding rule as InvokePersistBilling, for notifications.
		/// </summary>
		public static void InvokePersistNotifications(List<List<string>> data)
		{
			if (PersistNotificationsHandler != null)
			{
				PersistNotificationsHandler.Invoke(data);
			}
		}

		/// <summary>
		/// Passes both states to the single registered listener, or does nothing when none is set.
		/// </summary>
		public static void InvokeNotificationEnteredFinishedState(NotificationClientState clientState, NotificationFinishedStates finishedState)
		{
			if (NotificationEnteredFinishedStateHandler != null)
			{
				NotificationEnteredFinishedStateHandler.Invoke(clientState, finishedState);
			}
		}

		/// <summary>
		/// Recomputes the ad slots of all four carousels in place. All four lists must already be
		/// set, because the removal loop reads Count on each.
		/// </summary>
		public static void ReInsertAdsIntoCarouselItemModels()
		{
			// Removal runs first so the insertion positions are computed over the lists without
			// flagged items.
			RemoveAdsFromCarouselItemModels(FishesForCustomizeFish);
			RemoveAdsFromCarouselItemModels(DecosForCustomizeDeco);
			RemoveAdsFromCarouselItemModels(GravelsForCustomizeGravel);
			RemoveAdsFromCarouselItemModels(BackgroundsForCustomizeBackground);
			// With premium now true, insertion returns each list unchanged, so the lists are left
			// without the items just removed.
			FishesForCustomizeFish = InsertAdsIntoCarouselItemModels(FishesForCustomizeFish, true);
			DecosForCustomizeDeco = InsertAdsIntoCarouselItemModels(DecosForCustomizeDeco, true);
			GravelsForCustomizeGravel = InsertAdsIntoCarouselItemModels(GravelsForCustomizeGravel, true);
			BackgroundsForCustomizeBackground = InsertAdsIntoCarouselItemModels(BackgroundsForCustomizeBackground, true);
		}

		public static void CloseCurrentWindow()
		{
			// Delegates to the WindowManager singleton, which decides which window is current.
			Singleton.Singleton<CalbeVio.UI.Window.WindowManager>.Instance.CloseCurrentWindow();
		}

		// setup methods
		public static void Setup0ToBeCalledAtTheVeryBeginning()
		{
			// Must run first so the key is in place before GetBindingPremiumVersion or anything
			// else creates an ObscuredBool.
			ObscuredBool.SetNewCryptoKey(127);
		}

		/// <summary>
		/// Call order inside matters: network settings before billing settings, and joystick
		/// settings before SetupTVBinding, which reads them.
		/// </summary>
		public static void Setup1ToBeCalledAfterGameProgressLoadedAndBeforeConnectingToUI()
		{
			// Localisation and joystick settings go to the UIManager; GetLocalisationHandler and
			// SetupTVBinding depend on these assignments.
			UIManager.Instance.LocalisationSettings = SettingsHelper.GetLocalisationSettings();
			UIManager.Instance.JoystickSettings = SettingsHelper.GetJoystickSettings();
			// The network settings receive the Manager's persist and finished-state callbacks plus
			// three notification types. InjectExternalSettingsPersistedState and
			// InjectNotificationsPersistedState check NetworkSettings for null, so state that
			// arrived earlier was held and is injected right after this.
			Manager.Instance.NetworkSettings = SettingsHelper.GetNetworkSettings(
				Manager.Instance.PersistExternalSettings,
				Manager.Instance.PersistNotifications,
				Manager.Instance.NotificationEnteredFinishedState,
				new List<NotificationTypes> {
					NotificationTypes.IAPDiscount,
					NotificationTypes.TextPictureAction,
					NotificationTypes.InstallApp
				}
			);
			// Held state is injected once and cleared, so calling Setup1 again does not inject it
			// a second time.
			if (InjectExternalSettingsPersistedStateRemembered != null)
			{
				Manager.Instance.NetworkSettings.GetNetwork().GetExternalSettings().InjectPersistentState(InjectExternalSettingsPersistedStateRemembered);
				InjectExternalSettingsPersistedStateRemembered = null;
			}
			if (InjectNotificationsPersistedStateRemembered != null)
			{
				Manager.Instance.NetworkSettings.GetNetwork().GetNotifications().InjectPersistentState(InjectNotificationsPersistedStateRemembered);
				InjectNotificationsPersistedStateRemembered = null;
			}
			// Billing settings take the NetworkSettings built above, so this assignment has to
			// follow it; the rest are the Manager's item definitions, per-store mappings and
			// purchase callbacks.
			Manager.Instance.BillingSettings = SettingsHelper.GetBillingSettings(
				Manager.Instance.NetworkSettings,
				Manager.Instance.GetIAPItemDefinitions(),
				Manager.Instance.GetIAPMappingGooglePlay(),
				Manager.Instance.GetIAPMappingAmazon(),
				Manager.Instance.GetIAPMappingIOS(),
				Manager.Instance.GetBillingByOtherAppSettings(),
				Manager.Instance.IAPInitialized,
				Manager.Instance.IAPSucceeded,
				Manager.Instance.IAPSucceededButPotentiallyCracked,
				Manager.Instance.IAPCancelled,
				Manager.Instance.IAPFailed,
				Manager.Instance.IAPRefunded,
				Manager.Instance.IAPRestored,
				Manager.Instance.IAPError,
				Manager.Instance.IAPPersist
			);
			// Same once-and-clear handling as above, for billing state received before
			// BillingSettings existed.
			if (InjectBillingPersistedStateRemembered != null)
			{
				Manager.Instance.BillingSettings.GetBilling().InjectPersistentState(InjectBillingPersistedStateRemembered);
				InjectBillingPersistedStateRemembered = null;
			}
			// Each Setup method returns early when its guard binding already exists, so groups
			// already created by a lazy getter are not added twice.
			SetupCustomizeFishBinding();
			SetupCustomizeDecoBinding();
			SetupCustomizeGravelBinding();
			SetupCustomizeBackgroundBinding();
			SetupSettingsBinding();
			SetupTVBinding();
			SetupOtherBinding();
			// Back-key handling is configured last, after the bindings exist.
			Manager.Instance.SetupBackKeyQuitApp();
		}

		/// <summary>
		/// Interstitial and banner settings take the NetworkSettings built in Setup1, so Setup1
		/// must have run first.
		/// </summary>
		public static void Setup2ToBeCalledAfterConnectionToUIEstablished()
		{
			// The native settings built here are passed on to the interstitial settings in the
			// next statement.
			Manager.Instance.NativeSettings = SettingsHelper.GetNativeSettings(5);
			Manager.Instance.InterstitialSettings = SettingsHelper.GetInterstitialSettings(
				Manager.Instance.NetworkSettings,
				Manager.Instance.NativeSettings,
				Manager.Instance.InterstitialOpened,
				Manager.Instance.InterstitialClosed,
				Manager.Instance.ShowInHouseInterstitial,
				Manager.Instance.ShowPubNativeInterstitial
			);
			Manager.Instance.BannerSettings = SettingsHelper.GetBannerSettings(
				Manager.Instance.NetworkSettings,
				Manager.Instance.BannerOpened,
				Manager.Instance.BannerClosed,
				Manager.Instance.BannerPosition,
				Manager.Instance.ShowInHouseBanner,
				Manager.Instance.CloseInHouseBanner
			);
			Manager.Instance.RatingSettings = SettingsHelper.GetRatingSettings();
		}

		// localisation
		public static CalbeVio.Localisation.LocalisationHandler GetLocalisationHandler()
		{
			// Requires Setup1 to have assigned LocalisationSettings, which this dereferences.
			return UIManager.Instance.LocalisationSettings.GetLocalisation();
		}

		// actions from ui
		public static void AddListenerActionsPressed(UnityAction<string> listener)
		{
			// Subscribes to the ActionPressed event; the listener receives a string argument.
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(ActionPressedEventName, listener);
		}

		public static void AddListenerActionsPointerDown(UnityAction<string> listener)
		{
			// Subscribes to the ActionPointerDown event, kept separate from ActionPressed.
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(ActionPointerDownEventName, listener);
		}

		public static void AddListenersRequiresRendering(UnityAction listenerNoRenderingNeeded, UnityAction listenerRenderingNeeded)
		{
			// Screen-covering windows announce start and end through these two events: the first
			// listener runs when covering starts, the second when it ends.
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener("WindowManager.CoversScreenStart", listenerNoRenderingNeeded);
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener("WindowManager.CoversScreenEnd", listenerRenderingNeeded);
		}

		//customize fish data
		public static void SetFishesForCustomizeFish(List<CarouselItemModel> fishItemModels)
		{
			// Stores the list with ads inserted. Unless premium is on this is a copy, so the
			// caller's list is not changed and later edits to it do not reach the carousel; with
			// premium on, the caller's list itself is stored.
			FishesForCustomizeFish = InsertAdsIntoCarouselItemModels(fishItemModels);
		}

		public static void SetInitialFishForCustomizeFish(CarouselItemModel fishItemModel)
		{
			// Null clears the choice, so GetInitialFishForCustomizeFish falls back to the first
			// list item.
			InitialFishForCustomizeFish = fishItemModel;
		}

		public static void SetCustomizeFishSelectionChangedHandler(Action<CarouselItemModel> codeToExecute)
		{
			// Replaces any earlier handler; null turns the callback off.
			CustomizeFishSelectionChangedHandler = codeToExecute;
		}

		/// <summary>
		/// Last model passed through InvokeCustomizeFishSelectionChanged; null until the first
		/// selection carrying a model. Only this class and subclasses can set it.
		/// </summary>
		public static CarouselItemModel CustomizeFishSelection { get; protected set; }

		//customize deco data
		public static void SetDecosForCustomizeDeco(List<CarouselItemModel> decoItemModels)
		{
			// Same copy-with-ads rule as SetFishesForCustomizeFish, for decos.
			DecosForCustomizeDeco = InsertAdsIntoCarouselItemModels(decoItemModels);
		}

		public static void SetInitialDecoForCustomizeDeco(CarouselItemModel decoItemModel)
		{
			// Null makes GetInitialDecoForCustomizeDeco fall back to the first list item.
			InitialDecoForCustomizeDeco = decoItemModel;
		}

		public static void SetCustomizeDecoSelectionChangedHandler(Action<CarouselItemModel> codeToExecute)
		{
			CustomizeDecoSelectionChangedHandler = codeToExecute;
		}

		/// <summary>
		/// Last model passed through InvokeCustomizeDecoSelectionChanged; null until the first such
		/// selection.
		/// </summary>
		public static CarouselItemModel CustomizeDecoSelection { get; protected set; }

		//customize gravel data
		public static void SetGravelsForCustomizeGravel(List<CarouselItemModel> gravelItemModels)
		{
			// Same copy-with-ads rule as SetFishesForCustomizeFish, for gravels.
			GravelsForCustomizeGravel = InsertAdsIntoCarouselItemModels(gravelItemModels);
		}

		public static void SetInitialGravelForCustomizeGravel(CarouselItemModel gravelItemModel)
		{
			InitialGravelForCustomizeGravel = gravelItemModel;
		}

		public static void SetCustomizeGravelSelectionChangedHandler(Action<CarouselItemModel> codeToExecute)
		{
			CustomizeGravelSelectionChangedHandler = codeToExecute;
		}

		/// <summary>
		/// Last model passed through InvokeCustomizeGravelSelectionChanged; null until the first
		/// such selection.
		/// </summary>
		public static CarouselItemModel CustomizeGravelSelection { get; protected set; }

		//customize background data
		public static void SetBackgroundsForCustomizeBackground(List<CarouselItemModel> BackgroundItemModels)
		{
			// Same copy-with-ads rule as SetFishesForCustomizeFish, for backgrounds.
			BackgroundsForCustomizeBackground = InsertAdsIntoCarouselItemModels(BackgroundItemModels);
		}

		public static void SetInitialBackgroundForCustomizeBackground(CarouselItemModel BackgroundItemModel)
		{
			InitialBackgroundForCustomizeBackground = BackgroundItemModel;
		}

		public static void SetCustomizeBackgroundSelectionChangedHandler(Action<CarouselItemModel> codeToExecute)
		{
			CustomizeBackgroundSelectionChangedHandler = codeToExecute;
		}

		/// <summary>
		/// Last model passed through InvokeCustomizeBackgroundSelectionChanged; null until the
		/// first such selection.
		/// </summary>
		public static CarouselItemModel CustomizeBackgroundSelection { get; protected set; }

		//misc
		public static YesNoCancelDialog OpenDialog(string title, string message, UnityAction closeAction, string button1Text, UnityAction button1Action, string button2Text = null, UnityAction button2Action = null, string button3Text = null, UnityAction button3Action = null, Sprite icon = null)
		{
			// OnOpenDialog runs before the dialog is built, and each of the four callbacks below
			// calls OnCloseDialog before the caller's action.
			Manager.Instance.OnOpenDialog();
			// Wrappers are passed for all four callbacks even when a button text is null, so the
			// caller's actions can be null and are only run when given.
			return UIManager.Instance.OpenDialog(
				title,
				message,
				delegate
				{
					// Close path: OnCloseDialog first, then the caller's closeAction if one was
					// supplied; the button wrappers below follow the same order.
					Manager.Instance.OnCloseDialog();
					if (closeAction != null)
					{
						closeAction();
					}
				},
				button1Text,
				delegate
				{
					Manager.Instance.OnCloseDialog();
					if (button1Action != null)
					{
						button1Action();
					}
				},
				button2Text,
				delegate
				{
					Manager.Instance.OnCloseDialog();
					if (button2Action != null)
					{
						button2Action();
					}
				},
				button3Text,
				delegate
				{
					Manager.Instance.OnCloseDialog();
					if (button3Action != null)
					{
						button3Action();
					}
				},
				icon
			);
		}

		//ads visibility
		public static void AddListenerInterstitialOpened(UnityAction listener)
		{
			// Listener for the InterstitialOpened event; AddListenerInterstitialClosed and the
			// banner methods below subscribe the same way to their own names.
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AdInterstitialOpenedEventName, listener);
		}

		public static void AddListenerInterstitialClosed(UnityAction listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AdInterstitialClosedEventName, listener);
		}

		public static void AddListenerBannerOpened(UnityAction listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AdBannerOpenedEventName, listener);
		}

		public static void AddListenerBannerClosed(UnityAction listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AdBannerClosedEventName, listener);
		}

		// listener for shop, called when billing code wants to cash in :)
		public static void AddListenerPersistBilling(UnityAction<List<List<string>>> listener)
		{
			// Assigns rather than adds: only the last registered listener receives billing data.
			PersistBillingHandler = listener;
		}

		// automode events
		public static void AddListenerAutoPlaceFood(UnityAction<object> listener)
		{
			// Subscribes to the AutoPlaceFood event; the other automode methods below do the same
			// for their own event names, each with a listener taking one object argument.
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AutoPlaceFoodEventName, listener);
		}

		public static void AddListenerAutoKnock(UnityAction<object> listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AutoKnockEventName, listener);
		}

		public static void AddListenerAutoFishCam(UnityAction<object> listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AutoFishCamEventName, listener);
		}

		public static void AddListenerAutoFishEyeCam(UnityAction<object> listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AutoFishEyeCamEventName, listener);
		}

		public static void AddListenerMoveMode(UnityAction<object> listener)
		{
			Singleton.Singleton<CalbeVio.UI.Events.EventManager>.Instance.AddListener(AutoMoveModeEventName, listener);
		}

		/// <summary>
		/// Forwards at once when BillingSettings exists; otherwise keeps the data for Setup1,
		/// replacing anything held earlier.
		/// </summary>
		public static void InjectBillingPersistedState(List<List<string>> data)
		{
			if (Manager.Instance.BillingSettings != null)
			{
				Manager.Instance.BillingSettings.GetBilling().InjectPersistentState(data);
			} else
			{
				InjectBillingPersistedStateRemembered = data;
			}
		}

		// listener for external settings, called when we get messages from other backend
		public static void AddListenerPersistExternalSettings(UnityAction<List<List<string>>> listener)
		{
			// Assigns rather than adds, like AddListenerPersistBilling.
			PersistExternalSettingsHandler = listener;
		}

		/// <summary>
		/// Forwards to the network's external settings when NetworkSettings exists, otherwise holds
		/// the data until Setup1.
		/// </summary>
		public static void InjectExternalSettingsPersistedState(List<List<string>> data)
		{
			if (Manager.Instance.NetworkSettings != null)
			{
				Manager.Instance.NetworkSettings.GetNetwork().GetExternalSettings().InjectPersistentState(data);
			} else
			{
				InjectExternalSettingsPersistedStateRemembered = data;
			}
		}

		// listener for notifications, called when user should see a notification
		public static void AddListenerPersistNotifications(UnityAction<List<List<string>>> listener)
		{
			// Assigns rather than adds; only the last listener receives notification data.
			PersistNotificationsHandler = listener;
		}

		/// <summary>
		/// Forwards to the network's notifications when NetworkSettings exists, otherwise holds the
		/// data until Setup1.
		/// </summary>
		public static void InjectNotificationsPersistedState(List<List<string>> data)
		{
			if (Manager.Instance.NetworkSettings != null)
			{
				Manager.Instance.NetworkSettings.GetNetwork().GetNotifications().InjectPersistentState(data);
			} else
			{
				InjectNotificationsPersistedStateRemembered = data;
			}
		}

		// notifications called when a notification could trigger
		public static void AddListenerNotificationEnteredFinishedState(UnityAction<NotificationClientState, NotificationFinishedStates> listener)
		{
			// Assigns rather than adds; only the last listener is called.
			NotificationEnteredFinishedStateHandler = listener;
		}

		// Customize Fish  
		public static IDataBinding<int> GetBindingCustomizeFishOverallCountInTank()
		{
			// Returns null when the DataBindingManager singleton is absent.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishOverallCountInTank());
			// A missing binding makes the whole fish group get created, then the lookup is
			// repeated. If the group's guard binding already exists but this one does not, setup
			// returns early and null comes back.
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishOverallCountInTank());
			}
			return ret;
		}

		/// <summary>
		/// Same lookup, create-group and retry pattern, for the overall maximum count.
		/// </summary>
		public static IDataBinding<int> GetBindingCustomizeFishOverallMaxCountInTank()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishOverallMaxCountInTank());
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishOverallMaxCountInTank());
			}
			return ret;
		}

		public static IDataBinding<int> GetBindingCustomizeFishSelectedFishCountInTank()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishSelectedFishCountInTank());
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishSelectedFishCountInTank());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeFishSelectedFishPremium()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeFishSelectedFishPremium());
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeFishSelectedFishPremium());
			}
			return ret;
		}

		public static IDataBinding<string> GetBindingCustomizeFishSelectedFishName()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<string> ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeFishSelectedFishName());
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeFishSelectedFishName());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeFishSelectedFishShouldBeIgnoredByLogic()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeFishSelectedFishShouldBeIgnoredByLogic());
			if (ret == null)
			{
				SetupCustomizeFishBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeFishSelectedFishShouldBeIgnoredByLogic());
			}
			return ret;
		}

		/// <summary>
		/// Creates every binding of the fish selection group with placeholder defaults; the lazy
		/// fish getters call it when their binding is missing.
		/// </summary>
		public static void SetupCustomizeFishBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// Only the overall-count binding is checked: if it exists the whole group is treated
			// as present.
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeFishOverallCountInTank());
			if (ret != null)
			{
				return;
			}
			// The recursive prefix is registered before the dotted child bindings that start with
			// it.
			dataBindingManager.AddRecursiveBinding(GetBindingNameCustomizeFishSelectedFish());
			// Defaults: overall count 1 * 10 = 10, overall maximum 15, selected count 5, not
			// premium, name "A name", not ignored.
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeFishOverallCountInTank(), 1 * ADS_PER_CAROUSEL_ITEMS);
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeFishOverallMaxCountInTank(), 15);
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeFishSelectedFishCountInTank(), 5);
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeFishSelectedFishPremium(), false);
			dataBindingManager.AddStringBinding(GetBindingNameCustomizeFishSelectedFishName(), "A name");
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeFishSelectedFishShouldBeIgnoredByLogic(), false);
		}

		// Customize Other  

		public static void SetupOtherBinding()
		{
			// Creates the ShowRating flag once, defaulting to true; GetBindingShowRating only
			// reads it.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameShowRating());
			if (ret != null)
			{
				return;
			}
			dataBindingManager.AddBoolBinding(GetBindingNameShowRating(), true);
		}

		// Customize Setting  
		public static IDataBinding<object> GetBindingSettingsVolumeSfx()
		{
			// Unlike the customize getters this never creates the binding: it returns null until
			// SetupSettingsBinding has run, and then an object binding holding the
			// SliderBindingData added there.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(GetBindingNameSettingsVolumeSfx());
			return ret;
		}

		/// <summary>
		/// Read-only lookup as well; null until SetupSettingsBinding has added the shadow flag.
		/// </summary>
		public static IDataBinding<bool> GetBindingSettingsFishShadows()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameSettingsFishShadows());
			return ret;
		}

		public static IDataBinding<bool> GetBindingSettingsAntialias()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameSettingsAnitalias());
			return ret;
		}

		public static IDataBinding<bool> GetBindingSettingsFrameRateShow()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameSettingsFrameRateShow());
			return ret;
		}

		public static IDataBinding<bool> GetBindingSettingsFrameRateHigh()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameSettingsFrameRateHigh());
			return ret;
		}

		public static IDataBinding<object> GetBindingSettingsVolumeBubbles()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(GetBindingNameSettingsVolumeBubbles());
			return ret;
		}

		public static IDataBinding<object> GetBindingSettingsFishCount()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(GetBindingNameSettingsFishCount());
			return ret;
		}

		public static IDataBinding<object> GetBindingSettingsPitchBubbles()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(GetBindingNameSettingsPitchBubbles());
			return ret;
		}

		/// <summary>
		/// Creates all settings bindings once: four bool flags and four slider bindings.
		/// </summary>
		public static void SetupSettingsBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// Only the fish-shadows flag is checked as the guard for the whole settings group.
			IDataBinding<bool> retFishShadows = dataBindingManager.GetBoolBinding(GetBindingNameSettingsFishShadows());
			if (retFishShadows != null)
			{
				return;
			}
			// Bool defaults: shadows on, frame-rate display off, high frame rate on, antialias on.
			dataBindingManager.AddBoolBinding(GetBindingNameSettingsFishShadows(), true);
			dataBindingManager.AddBoolBinding(GetBindingNameSettingsFrameRateShow(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameSettingsFrameRateHigh(), true);
			dataBindingManager.AddBoolBinding(GetBindingNameSettingsAnitalias(), true);
			// Each slider binding is seeded with a SliderBindingData built from three numbers; the
			// fish-count slider is the only one built from whole numbers.
			dataBindingManager.AddObjectBinding(GetBindingNameSettingsPitchBubbles(), new SliderBindingData(0.5f, 0.2f, 2.2f));
			dataBindingManager.AddObjectBinding(GetBindingNameSettingsVolumeSfx(), new SliderBindingData(0.9f, 0f, 1f));
			dataBindingManager.AddObjectBinding(GetBindingNameSettingsVolumeBubbles(), new SliderBindingData(0.75f, 0f, 1f));
			dataBindingManager.AddObjectBinding(GetBindingNameSettingsFishCount(), new SliderBindingData(16, 16, 28));
		}

		// TV  
		public static IDataBinding<bool> GetBindingTVFoodModePopupShown()
		{
			// Read-only lookup; null until SetupTVBinding has run.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVFoodModePopupShown());
			return ret;
		}

		public static IDataBinding<bool> GetBindingTVMoveModePopupShown()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVMoveModePopupShown());
			return ret;
		}

		public static IDataBinding<bool> GetBindingTVKnockModePopupShown()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVKnockModePopupShown());
			return ret;
		}

		public static IDataBinding<bool> GetBindingTVFishCamPopupShown()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVFishCamPopupShown());
			return ret;
		}

		public static IDataBinding<bool> GetBindingTVFishEyeCamPopupShown()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVFishEyeCamPopupShown());
			return ret;
		}

		/// <summary>
		/// Creates the five popup-shown flags as false and the joystick flag from the current
		/// joystick state, then keeps the joystick flag updated.
		/// </summary>
		public static void SetupTVBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// The food-mode popup flag is the guard; when present the whole group, including the
			// event subscription below, is skipped, so the handler is attached only by the run
			// that creates the group.
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameTVFoodModePopupShown());
			if (ret != null)
			{
				return;
			}
			dataBindingManager.AddBoolBinding(GetBindingNameTVFoodModePopupShown(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameTVKnockModePopupShown(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameTVFishCamPopupShown(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameTVFishEyeCamPopupShown(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameTVMoveModePopupShown(), false);
			// Needs UIManager.Instance.JoystickSettings, assigned at the top of Setup1 before this
			// method is called.
			dataBindingManager.AddBoolBinding(GetBindingNameJoystickConnected(), UIManager.Instance.JoystickSettings.GetJoystick().HasJoysticks);
			// The handler captures this DataBindingManager instance and writes each connection
			// change through the writable view of the joystick binding.
			UIManager.Instance.JoystickSettings.OnJoysticksConnectedChanged += delegate (bool obj) {
				dataBindingManager.GetBoolBinding(GetBindingNameJoystickConnected()).AsWritable().DataValue = obj;
			};
		}

		// Customize Deco  
		public static IDataBinding<int> GetBindingCustomizeDecoOverallCountInTank()
		{
			// Same lookup, create-group and retry pattern as the fish getters, using
			// SetupCustomizeDecoBinding.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoOverallCountInTank());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoOverallCountInTank());
			}
			return ret;
		}

		public static IDataBinding<int> GetBindingCustomizeDecoOverallMaxCountInTank()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoOverallMaxCountInTank());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoOverallMaxCountInTank());
			}
			return ret;
		}

		/// <summary>
		/// Works on the deco group's selected-count binding, not a fish binding, and creates the
		/// deco group when missing.
		/// </summary>
		public static IDataBinding<int> GetBindingCustomizeDecoSelectedFishCountInTank()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoSelectedDecoCountInTank());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoSelectedDecoCountInTank());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeDecoSelectedDecoIsPremium()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeDecoSelectedDecoIsPremium());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeDecoSelectedDecoIsPremium());
			}
			return ret;
		}

		public static IDataBinding<string> GetBindingCustomizeDecoSelectedDecoName()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<string> ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeDecoSelectedDecoName());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeDecoSelectedDecoName());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeDecoSelectedDecoShouldBeIgnoredByLogic()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeDecoSelectedDecoShouldBeIgnoredByLogic());
			if (ret == null)
			{
				SetupCustomizeDecoBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeDecoSelectedDecoShouldBeIgnoredByLogic());
			}
			return ret;
		}

		/// <summary>
		/// Creates every binding of the deco selection group with placeholder defaults; the lazy
		/// deco getters call it when their binding is missing.
		/// </summary>
		public static void SetupCustomizeDecoBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// Only the deco overall-count binding is checked as the guard for the group.
			IDataBinding<int> ret = dataBindingManager.GetIntBinding(GetBindingNameCustomizeDecoOverallCountInTank());
			if (ret != null)
			{
				return;
			}
			dataBindingManager.AddRecursiveBinding(GetBindingNameCustomizeDecoSelectedDeco());
			// Defaults: overall count 1, overall maximum 12, selected count 3, name "A deco", not
			// ignored, not premium.
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeDecoOverallCountInTank(), 1);
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeDecoOverallMaxCountInTank(), 12);
			dataBindingManager.AddIntBinding(GetBindingNameCustomizeDecoSelectedDecoCountInTank(), 3);
			dataBindingManager.AddStringBinding(GetBindingNameCustomizeDecoSelectedDecoName(), "A deco");
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeDecoSelectedDecoShouldBeIgnoredByLogic(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeDecoSelectedDecoIsPremium(), false);
		}

		// Customize Gravel  
		public static IDataBinding<string> GetBindingCustomizeGravelSelectedGravelName()
		{
			// Same lookup, create-group and retry pattern, using SetupCustomizeGravelBinding.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<string> ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeGravelSelectedGravelName());
			if (ret == null)
			{
				SetupCustomizeGravelBinding();
				ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeGravelSelectedGravelName());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeGravelSelectedGravelShouldBeIgnoredByLogic()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeGravelSelectedGravelShouldBeIgnoredByLogic());
			if (ret == null)
			{
				SetupCustomizeGravelBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeGravelSelectedGravelShouldBeIgnoredByLogic());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeGravelSelectedGravelIsPremium()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeGravelSelectedGravelIsPremium());
			if (ret == null)
			{
				SetupCustomizeGravelBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeGravelSelectedGravelIsPremium());
			}
			return ret;
		}

		/// <summary>
		/// Creates the gravel selection group: recursive prefix, name "A gravel", ignore flag
		/// false, premium flag false.
		/// </summary>
		public static void SetupCustomizeGravelBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// The guard here is the ignore flag, not a count binding, since the gravel group has
			// no counts.
			IDataBinding<bool> retShouldBeIgnored = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeGravelSelectedGravelShouldBeIgnoredByLogic());
			if (retShouldBeIgnored != null)
			{
				return;
			}
			dataBindingManager.AddRecursiveBinding(GetBindingNameCustomizeGravelSelectedGravel());
			dataBindingManager.AddStringBinding(GetBindingNameCustomizeGravelSelectedGravelName(), "A gravel");
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeGravelSelectedGravelShouldBeIgnoredByLogic(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeGravelSelectedGravelIsPremium(), false);
		}

		// Customize Background  
		public static IDataBinding<string> GetBindingCustomizeBackgroundSelectedBackgroundName()
		{
			// Same lookup, create-group and retry pattern, using SetupCustomizeBackgroundBinding.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<string> ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundName());
			if (ret == null)
			{
				SetupCustomizeBackgroundBinding();
				ret = dataBindingManager.GetStringBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundName());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic());
			if (ret == null)
			{
				SetupCustomizeBackgroundBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingCustomizeBackgroundSelectedBackgroundIsPremium()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundIsPremium());
			if (ret == null)
			{
				SetupCustomizeBackgroundBinding();
				ret = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundIsPremium());
			}
			return ret;
		}

		/// <summary>
		/// Creates the background selection group: recursive prefix, name "A Background", ignore
		/// and premium flags false.
		/// </summary>
		public static void SetupCustomizeBackgroundBinding()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return;
			}
			// The ignore flag is the guard binding, as in the gravel setup.
			IDataBinding<bool> retShouldBeIgnored = dataBindingManager.GetBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic());
			if (retShouldBeIgnored != null)
			{
				return;
			}
			dataBindingManager.AddRecursiveBinding(GetBindingNameCustomizeBackgroundSelectedBackground());
			dataBindingManager.AddStringBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundName(), "A Background");
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic(), false);
			dataBindingManager.AddBoolBinding(GetBindingNameCustomizeBackgroundSelectedBackgroundIsPremium(), false);
		}

		// buttons  
		public static IDataBinding<string> GetBindingOptionGroupOpened()
		{
			// Creates "BubbleButton" as a recursive binding and "BubbleButton.Opened" with value
			// "None" on first use, then returns the stored binding.
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<string> ret = dataBindingManager.GetStringBinding(BINDING_NAME_OPTIONGROUP_OPENED);
			if (ret == null)
			{
				dataBindingManager.AddRecursiveBinding(BINDING_NAME_OPTIONGROUP);
				dataBindingManager.AddStringBinding(GetBindingNameOptionGroundOpened(), OptionNone);
				ret = dataBindingManager.GetStringBinding(GetBindingNameOptionGroundOpened());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingOptionSelected(string optionName)
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			// Missing option flags are created as false under the shared "BubbleButton2Selected"
			// prefix, so every option name gets its own flag on first request.
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionSelected(optionName));
			if (ret == null)
			{
				dataBindingManager.AddRecursiveBinding(BINDING_NAME_BUBBLEBUTTON2_SELECTED);
				dataBindingManager.AddBoolBinding(GetBindingNameOptionSelected(optionName), false);
				ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionSelected(optionName));
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingOptionCanSelect(string optionName, bool defaultValue = false)
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			// defaultValue only matters on the call that creates the binding; later calls with
			// another default get the existing binding unchanged.
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionCanSelect(optionName));
			if (ret == null)
			{
				dataBindingManager.AddRecursiveBinding(BINDING_NAME_BUBBLEBUTTON2_CANSELECT);
				dataBindingManager.AddBoolBinding(GetBindingNameOptionCanSelect(optionName), defaultValue);
				ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionCanSelect(optionName));
			}
			return ret;
		}

		/// <summary>
		/// Same create-on-first-use rule as GetBindingOptionCanSelect, under the
		/// "BubbleButton2CanDeselect" prefix.
		/// </summary>
		public static IDataBinding<bool> GetBindingOptionCanDeselect(string optionName, bool defaultValue = false)
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<bool> ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionCanDeselect(optionName));
			if (ret == null)
			{
				dataBindingManager.AddRecursiveBinding(BINDING_NAME_BUBBLEBUTTON2_CANDESELECT);
				dataBindingManager.AddBoolBinding(GetBindingNameOptionCanDeselect(optionName), defaultValue);
				ret = dataBindingManager.GetBoolBinding(GetBindingNameOptionCanDeselect(optionName));
			}
			return ret;
		}

		public static IDataBinding<object> GetBindingCustomizeSelectedDeco()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			// On first use the binding is seeded with a CustomizeSelectedDecoInformation at (200,
			// 200) named "Name" and shown.
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(BINDING_NAME_CUSTOMIZESELECTEDDECO);
			if (ret == null)
			{
				dataBindingManager.AddObjectBinding(GetBindingNameCustomizeSelectedDeco(), new CustomizeSelectedDecoInformation(200, 200, "Name"));
				ret = dataBindingManager.GetObjectBinding(GetBindingNameCustomizeSelectedDeco());
			}
			return ret;
		}

		public static IDataBinding<object> GetBindingOpenerState()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			IDataBinding<object> ret = dataBindingManager.GetObjectBinding(GetBindingNameOpenerState());
			if (ret == null)
			{
				// The opener state starts as MenuShown when first requested.
				dataBindingManager.AddObjectBinding(GetBindingNameOpenerState(), Button.OpenerStates.MenuShown);
				ret = dataBindingManager.GetObjectBinding(GetBindingNameOpenerState());
			}
			return ret;
		}

		public static IDataBinding<ObscuredBool> GetBindingPremiumVersion()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			// Premium starts as false when first requested; InsertAdsIntoCarouselItemModels reads
			// it to decide whether to insert ads, so it should exist with the right value before
			// the carousel lists are set.
			IDataBinding<ObscuredBool> ret = dataBindingManager.GetObscuredBoolBinding(GetBindingNamePremiumVersion());
			if (ret == null)
			{
				dataBindingManager.AddObscuredBoolBinding(GetBindingNamePremiumVersion(), false);
				ret = dataBindingManager.GetObscuredBoolBinding(GetBindingNamePremiumVersion());
			}
			return ret;
		}

		public static IDataBinding<bool> GetBindingShowRating()
		{
			var dataBindingManager = Singleton.Singleton<DataBindingManager>.Instance;
			if (dataBindingManager == null)
			{
				return null;
			}
			// Read-only lookup; null until SetupOtherBinding has added the flag.
			return dataBindingManager.GetBoolBinding(GetBindingNameShowRating());
		}

		#endregion
		#endregion
	}
}
