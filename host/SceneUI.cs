// The UI's part of the scene: the Canvas with the bubble menu (Opener, groups, grouped buttons), the click catcher,
// the modal background, the native-ad objects and the window templates (dialog, customise, settings, help, purchase).
using System;
using CalbeVio.Ads.Native;
using CalbeVio.MyLake3D.Ads;
using CalbeVio.MyLake3D.UI.Ads;
using CalbeVio.MyLake3D.UI.Button;
using CalbeVio.MyLake3D.UI.Elements;
using CalbeVio.MyLake3D.UI.General;
using CalbeVio.MyLake3D.UI.Joystick;
using CalbeVio.MyLake3D.UI.Text;
using CalbeVio.MyLake3D.UI.Window;
using CalbeVio.UI;
using CalbeVio.UI.General;
using CalbeVio.UI.Scrolling;
using CalbeVio.UI.Slider;
using CalbeVio.UI.Text;
using CalbeVio.UI.Toggle;
using CalbeVio.UI.Window.Dialog;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UButton = UnityEngine.UI.Button;
using UText = UnityEngine.UI.Text;
using UWindow = CalbeVio.UI.Window.Window;

namespace Host
{
    internal class SceneUI
    {
        internal YesNoCancelDialog Dialog;
        internal GameObject ModalBackground;
        internal NativeInterstitialWindow NativeInterstitial;
        internal NativeBannerAd NativeBanner;
        internal NativeAd NativeCarouselAd;
        internal InAppPurchaseWindow InAppPurchase;

        UIManager UIManager;
        CalbeVio.MyLake3D.Manager Manager;
        Transform Canvas;

        /// <summary>The bubble menu: group name, then its options (selectable; the state is the game's) and their windows.</summary>
        static readonly string[][] Groups =
        {
            new[] { "Tanks", "SelectTank1", "SelectTank2", "SelectTank3", "SelectTank4", "SelectTank5" },
            new[] { "Customize", "CustomizeFish", "CustomizeDeco", "CustomizeGravel", "CustomizeBackground" },
            new[] { "Interact", "InteractFood", "InteractKnock", "InteractLight", "InteractMove" },
            new[] { "Camera", "CameraAuto", "CameraFish", "CameraFishEye" },
            new[] { "More", "Settings", "Help", "Premium" },
        };

        internal static SceneUI Build(GameObject canvas, UIManager uiManager, CalbeVio.MyLake3D.Manager manager)
        {
            var ui = new SceneUI { UIManager = uiManager, Manager = manager, Canvas = canvas.transform };
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1920, 1080);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1920, 1080);
            ui.Build();
            return ui;
        }

        void Build()
        {
            // Behind everything: a tap on the free screen folds the menu to the opener.
            var catcher = Scene.Child("ClickCatcher", Canvas, true, 1920, 1080);
            catcher.AddComponent<Image>();
            // Not a navigation stop: a touch on it clears the selection (which would block the aquarium's touches).
            catcher.AddComponent<ClickCatcherAsButton>().navigation = new Navigation { mode = Navigation.Mode.None };

            // Windows the menu opens: templates, inactive under the Canvas; each open clones one.
            var fish = Customize<CustomizeFishWindow>("CustomizeFishWindow", "{0}: {1} in the tank, {2} fish in all",
                new[] { "CustomizeFishWindowSelection.SpeciesName", "CustomizeFishWindowSelection.CurrentCountInTank", "CustomizeFishWindowSelection.CurrentCountInTankOverall" },
                "CustomizeFishPlus", "CustomizeFishMinus", "CustomizeFishRandom", "CustomizeFishClear");
            var deco = Customize<CustomizeDecoWindow>("CustomizeDecoWindow", "{0}: {1} in the tank, {2} decorations in all",
                new[] { "CustomizeDecoWindowSelection.DecoName", "CustomizeDecoWindowSelection.CurrentCountInTank", "CustomizeDecoWindowSelection.CurrentCountInTankOverall" },
                "CustomizeDecoPlus", "CustomizeDecoMinus", "CustomizeDecoClear");
            var gravel = Customize<CustomizeGravelWindow>("CustomizeGravelWindow", "{0}", new[] { "CustomizeGravelWindowSelection.GravelName" }, "CustomizeGravelSelect");
            var background = Customize<CustomizeBackgroundWindow>("CustomizeBackgroundWindow", "{0}", new[] { "CustomizeBackgroundWindowSelection.BackgroundName" }, "CustomizeBackgroundSelect");
            var settings = Settings();
            var help = Help();
            InAppPurchase = Purchase();

            // The bubble menu: the opener, and the lower menu with a group button per group and its grouped buttons.
            var openerGo = Scene.Child("Opener", Canvas, true, 120, 120);
            var openerImage = openerGo.AddComponent<Image>();
            var openerButton = openerGo.AddComponent<UButton>();
            openerGo.AddComponent<Animator>();
            var opener = openerGo.AddComponent<Opener>();
            Scene.Set(opener, "Image", openerImage);
            Scene.Set(opener, "MenuHiddenGraphic", Assets.Sprite("MenuHidden"));
            Scene.Set(opener, "MenuOpenGraphic", Assets.Sprite("MenuOpen"));
            Wire(openerButton.onClick, (UnityAction)opener.OnClick);

            var menu = Scene.Child("LowerMenu", Canvas, true, 1920, 200);
            menu.AddComponent<Animator>();
            menu.AddComponent<LowerMenu>();
            foreach (var group in Groups)
            {
                var header = Button("Group" + group[0], menu.transform, group[0]);
                header.gameObject.AddComponent<Animator>();
                var groupButton = header.gameObject.AddComponent<GroupButton>();
                Scene.Set(groupButton, "BubbleButtonType", group[0]);
                Wire(header.onClick, (UnityAction)groupButton.OnClick);
                for (int i = 1; i < group.Length; i++)
                {
                    string option = group[i];
                    UWindow window = option == "CustomizeFish" ? fish : option == "CustomizeGravel" ? gravel : option == "CustomizeBackground" ? background
                        : option == "Settings" ? settings : option == "Help" ? help : option == "Premium" ? (UWindow)InAppPurchase : null;
                    // Options the game keeps a state for can be selected (and all but the tanks deselected); their
                    // state comes from the game, not from the scene. Buttons that open a window are plain actions.
                    bool state = window == null;
                    var grouped = Grouped(option, menu.transform, group[0], state, state && !option.StartsWith("SelectTank"), state, window);
                    // The purchase bubble shows only while the game is not premium.
                    if (option == "Premium") Enable<EnableBindingIfPremiumGroupedButton>(grouped.gameObject, "", true, true);
                }
            }

            // Shown only while the decorations are edited.
            var editDeco = Scene.Child("EditDecoMenu", Canvas, true, 1920, 200);
            Grouped("CustomizeDecoAdd", editDeco.transform, "None", false, false, false, deco, "CustomizeDeco");
            Grouped("CustomizeDecoBumps", editDeco.transform, "None", false, false, false, null, "CustomizeDeco");
            Grouped("CustomizeDecoExit", editDeco.transform, "None", false, false, false, null, "CustomizeDeco");
            Grouped("CustomizeSelectedDecoRotate", editDeco.transform, "None", false, false, false, null, "CustomizeDeco", true);
            Grouped("CustomizeSelectedDecoDelete", editDeco.transform, "None", false, false, false, null, "CustomizeDeco");

            ModalBackground = Scene.Child("ModalBackground", Canvas, true, 1920, 1080);
            ModalBackground.AddComponent<Image>();
            ModalBackground.SetActive(false);

            NativeBanner = Ad<NativeBannerAd>("NativeBanner", NativeAdType.Banner);
            NativeCarouselAd = Ad<NativeAd>("NativeCarouselAd", NativeAdType.Icon);
            NativeInterstitial = Interstitial();
            Dialog = DialogTemplate();

            // The frame-rate readout, shown while the settings ask for it (the counter shows and hides its text's parent).
            var frameRate = Scene.Child("FrameRate", Canvas, true, 300, 60);
            Text("Readout", frameRate.transform);
            frameRate.AddComponent<FrameRateCounterMyLake>();
        }

        /// <summary>An EnableBinding-type component as the inspector sets it: the bool binding it follows, Inverse, and for
        /// the premium kinds IfNotPremium. The kinds used here show and hide the object through its CanvasGroup.</summary>
        static void Enable<T>(GameObject go, string key, bool inverse, bool ifNotPremium = false) where T : EnableBinding
        {
            var enable = go.AddComponent<T>();
            Scene.Set(enable, "DataBindingKey", key);
            Scene.Set(enable, "Inverse", inverse);
            if (enable is EnableBindingIfPremium) Scene.Set(enable, "IfNotPremium", ifNotPremium);
        }

        /// <summary>Scene wiring of a UnityEvent (a persistent call, which Instantiate carries over to the clone).</summary>
        static void Wire(UnityEventBase ev, Delegate call) { EngineDriver.AddPersistentListener(ev, call); }

        static UText Text(string name, Transform parent, string text = "")
        {
            var t = Scene.Child(name, parent, true, 400, 60).AddComponent<UText>();
            t.text = text;
            return t;
        }

        /// <summary>A Text whose content a TextBinding keeps: a localisation key, or a format over data-binding keys.</summary>
        static TextBinding Bound(string name, Transform parent, TextBindingTypes type, string value, params string[] dataKeys)
        {
            var tb = Text(name, parent).gameObject.AddComponent<TextBinding>();
            tb.Binding.BindingSpecification.Type = type;
            tb.Binding.BindingSpecification.Value = value;
            var parameters = new[] { tb.Binding.Parameter1, tb.Binding.Parameter2, tb.Binding.Parameter3 };
            for (int i = 0; i < dataKeys.Length; i++)
            {
                parameters[i].Type = TextBindingParameterTypes.DataBinding;
                parameters[i].Parameter = dataKeys[i];
            }
            return tb;
        }

        static UButton Button(string name, Transform parent, string label)
        {
            var go = Scene.Child(name, parent, true, 160, 80);
            var image = go.AddComponent<Image>();
            var button = go.AddComponent<UButton>();
            button.image = image;
            Text("Label", go.transform, label);
            return button;
        }

        /// <summary>A bubble-menu button: an option (BubbleButton2Type) inside a group (BubbleButtonType), shown when its
        /// group is open and the required option is selected; a click toggles the option, opens the window and fires
        /// ActionPressed.</summary>
        GroupedButton Grouped(string type, Transform parent, string group, bool select, bool deselect, bool stateFromGame,
            UWindow window = null, string required = "None", bool pointerDown = false)
        {
            var button = Button(type, parent, type);
            button.gameObject.AddComponent<Animator>();
            button.gameObject.AddComponent<BubbleAnimation>();
            var gb = button.gameObject.AddComponent<GroupedButton>();
            Scene.Set(gb, "BubbleButtonType", group);
            Scene.Set(gb, "BubbleButton2Type", type);
            Scene.Set(gb, "AllowsSelection", select);
            Scene.Set(gb, "AllowsDeselection", deselect);
            Scene.Set(gb, "IgnoreIsSelected", stateFromGame);
            Scene.Set(gb, "WindowToOpen", window);
            Scene.Set(gb, "RequiredBubbleButton2Type", required);
            Scene.Set(gb, "HandlePointerDownEvents", pointerDown);
            Wire(button.onClick, (UnityAction)gb.OnClick);
            return gb;
        }

        /// <summary>A window template: inactive, with an Animator, a title and a close button (wired to UIManager).</summary>
        T Window<T>(string name, bool fullScreen, string titleKey, bool closeButton = true) where T : UWindow
        {
            var go = Scene.Child(name, Canvas, true);
            var rect = (RectTransform)go.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            go.SetActive(false);
            go.AddComponent<Animator>();
            var window = go.AddComponent<T>();
            Scene.Set(window, "IsFullScreen", fullScreen);
            if (titleKey != null) Bound("Title", go.transform, TextBindingTypes.Localisation, titleKey);
            if (closeButton) Wire(Button("Close", go.transform, "X").onClick, (UnityAction)UIManager.CloseCurrentWindow);
            return window;
        }

        /// <summary>A customise window: a horizontal and a vertical carousel panel, the selection's text and the action buttons.</summary>
        T Customize<T>(string name, string format, string[] dataKeys, params string[] actions) where T : CustomizeWindowBase
        {
            var window = Window<T>(name, false, "ui.window." + name.ToLowerInvariant() + ".title");
            Scene.Set(window, "PanelHorizontal", Carousel<HorizontalCarousel, HorizontalLayoutGroup>("PanelHorizontal", window.transform, 1200, 400, 300));
            Scene.Set(window, "PanelVertical", Carousel<VerticalCarousel, VerticalLayoutGroup>("PanelVertical", window.transform, 400, 700, 300));
            Bound("Selection", window.transform, TextBindingTypes.Format, format, dataKeys);
            string selection = name + "Selection.";
            // Select, Plus and Minus act on the centred item: they hide while an ad is centred, which is no item of the game.
            var onItem = Scene.Child("ItemActions", window.transform, true);
            Enable<EnableBindingCanvasGroup>(onItem, selection + "ShouldBeIgnoredByLogic", true);
            foreach (var action in actions)
            {
                bool take = action.EndsWith("Select") || action.EndsWith("Plus");
                var button = Grouped(action, take || action.EndsWith("Minus") ? onItem.transform : window.transform, "None", false, false, false);
                if (!take) continue;
                // Select and Plus: this one for a free item in the free game, a second one for any item in the premium game.
                Enable<EnableBindingIfPremium>(button.gameObject, selection + "IsPremium", true, true);
                Enable<EnableBindingIfPremium>(Grouped(action, onItem.transform, "None", false, false, false).gameObject, "", true);
            }
            // In their place for a premium item in the free game: the button that tells the premium version is needed.
            var required = Button("PremiumRequired", onItem.transform, "Premium");
            Wire(required.onClick, (UnityAction)Manager.ShowPremiumVersionRequiredMessage);
            Enable<EnableBindingIfPremium>(required.gameObject, selection + "IsPremium", false, true);
            return window;
        }

        /// <summary>A carousel panel: the scroll rect (pivot at its start edge, free movement) with its dummy content, the
        /// item holder that its layout group and size fitter keep as long as its items, and the one template item
        /// (LayoutElement and CanvasGroup) that the carousel clones.</summary>
        static GameObject Carousel<TCarousel, TLayout>(string name, Transform parent, float width, float height, float itemSize)
            where TCarousel : Carousel where TLayout : HorizontalOrVerticalLayoutGroup
        {
            bool horizontal = typeof(TCarousel) == typeof(HorizontalCarousel);
            var start = horizontal ? new Vector2(0, 0.5f) : new Vector2(0.5f, 1);
            var panel = Scene.Child(name, parent, true, width, height);
            var scroll = Scene.Child("Carousel", panel.transform, true, width, height);
            ((RectTransform)scroll.transform).pivot = start;
            var carousel = scroll.AddComponent<TCarousel>();
            carousel.content = (RectTransform)Scene.Child("Content", scroll.transform, true, width, height).transform;
            carousel.horizontal = horizontal;
            carousel.vertical = !horizontal;
            carousel.movementType = ScrollRect.MovementType.Unrestricted;
            var holder = Scene.Child("Items", scroll.transform, true, horizontal ? 0 : itemSize, horizontal ? itemSize : 0);
            var rect = (RectTransform)holder.transform;
            rect.anchorMin = rect.anchorMax = rect.pivot = start;
            var layout = holder.AddComponent<TLayout>();
            layout.spacing = 20;
            layout.childForceExpandWidth = layout.childForceExpandHeight = false;
            var fitter = holder.AddComponent<ContentSizeFitter>();
            if (horizontal) fitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            else fitter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
            holder.AddComponent<CarouselItemHolder>();
            var item = Scene.Child("Item", holder.transform, true, itemSize, itemSize);
            var element = item.AddComponent<LayoutElement>();
            element.minWidth = element.minHeight = itemSize;
            item.AddComponent<CanvasGroup>();
            item.AddComponent<CarouselItem>();
            return panel;
        }

        /// <summary>Two panels (landscape, portrait), each a scroll rect over a vertical list of the settings.</summary>
        SettingsWindow Settings()
        {
            var window = Window<SettingsWindow>("SettingsWindow", true, "ui.window.settings.title");
            foreach (var panelName in new[] { "PanelHorizontal", "PanelVertical" })
            {
                var panel = Scene.Child(panelName, window.transform, true, 1200, 800);
                var scroll = panel.AddComponent<ScrollRect>();
                var content = Scene.Child("Content", panel.transform, true, 1200, 1200);
                content.AddComponent<VerticalLayoutGroup>();
                scroll.content = (RectTransform)content.transform;
                scroll.vertical = true;
                scroll.horizontal = false;
                foreach (var key in new[] { "SettingsFishShadows", "SettingsFrameRateShow", "SettingsFrameRateHigh", "SettingsAntialias" })
                {
                    var go = Scene.Child(key, content.transform, true, 1000, 80);
                    go.AddComponent<Image>();
                    go.AddComponent<Toggle>();
                    go.AddComponent<ToggleBinding>().DataBindingKey = key;
                    Bound("Label", go.transform, TextBindingTypes.Localisation, "ui.settings." + key.Substring(8).ToLowerInvariant());
                }
                foreach (var key in new[] { "SettingsSfxVolume", "SettingsBubbleVolume", "SettingsBubblePitch", "SettingsFishCount" })
                {
                    var go = Scene.Child(key, content.transform, true, 1000, 80);
                    go.AddComponent<Slider>();
                    go.AddComponent<SliderBinding>().DataBindingKey = key;
                    Bound("Label", go.transform, TextBindingTypes.Localisation, "ui.settings." + key.Substring(8).ToLowerInvariant());
                }
                Grouped("SettingsMoreGames", content.transform, "None", false, false, false);
                Scene.Set(window, panelName, panel);
            }
            return window;
        }

        HelpWindow Help()
        {
            var window = Window<HelpWindow>("HelpWindow", true, "ui.window.help.title");
            foreach (var panelName in new[] { "PanelHorizontal", "PanelVertical" })
            {
                var panel = Scene.Child(panelName, window.transform, true, 1200, 800);
                Bound("Text", panel.transform, TextBindingTypes.Localisation, "ui.help.text");
                Scene.Set(window, panelName, panel);
            }
            return window;
        }

        /// <summary>The purchase window: buy, buy discounted and restore (grouped buttons firing the IAP actions), the price
        /// and MyReef texts, and the navigation holders on close and restore.</summary>
        InAppPurchaseWindow Purchase()
        {
            var window = Window<InAppPurchaseWindow>("InAppPurchaseWindow", true, "ui.window.iap.title");
            Scene.Set(window, "ButtonPremium", Grouped("IAPBuyPremium", window.transform, "None", false, false, false));
            Scene.Set(window, "ButtonPremiumDiscount", Grouped("IAPBuyPremiumDiscounted", window.transform, "None", false, false, false));
            var restore = Grouped("IAPRestore", window.transform, "None", false, false, false);
            restore.gameObject.AddComponent<NavigationBasedOnCall>();
            Scene.Set(window, "ButtonRestore", restore);
            Scene.Set(window, "CloseButton", window.transform.Find("Close").gameObject.AddComponent<NavigationBasedOnCall>());
            Scene.Set(window, "TextToFillInPrice", Bound("Price", window.transform, TextBindingTypes.Localisation, "ui.iap.price"));
            Scene.Set(window, "TextToFillInMyReef", Bound("MyReef", window.transform, TextBindingTypes.Localisation, "ui.iap.myreef"));
            Scene.Set(window, "TextToAlterIfNoIAP", Bound("Info", window.transform, TextBindingTypes.Localisation, "ui.iap.info"));
            return window;
        }

        /// <summary>Title, description, image, call-to-action and the button a native ad fills in.</summary>
        T Ad<T>(string name, NativeAdType type) where T : NativeAd
        {
            var go = Scene.Child(name, Canvas, true, 1200, 200);
            go.SetActive(false);
            var ad = go.AddComponent<T>();
            Scene.Set(ad, "AdType", type);
            Scene.Set(ad, "Title", Text("Title", go.transform));
            Scene.Set(ad, "Description", Text("Description", go.transform));
            Scene.Set(ad, "CTA", Text("CTA", go.transform));
            Scene.Set(ad, "Image", Scene.Child("Image", go.transform, true, 200, 200).AddComponent<Image>());
            Scene.Set(ad, "Button", Button("Button", go.transform, ""));
            return ad;
        }

        NativeInterstitialWindow Interstitial()
        {
            var window = Window<NativeInterstitialWindow>("NativeInterstitialWindow", true, null);
            Scene.Set(window, "Title", Text("Title", window.transform));
            Scene.Set(window, "Description", Text("Description", window.transform));
            Scene.Set(window, "Image", Scene.Child("Image", window.transform, true, 800, 600).AddComponent<Image>());
            Scene.Set(window, "Button", Button("Button", window.transform, ""));
            // The window's Awake shrinks it to nothing; its open animation keys the helper's field up to 1 (full size). No
            // clip plays here, so the field holds the animation's end value.
            Scene.Set(window.gameObject.AddComponent<NativeInterstitialWindowAnimationHelper>(), "AnimatedField", 1f);
            return window;
        }

        /// <summary>The dialog template UIManager.OpenDialog fills: title, message, icon, three buttons and the close button
        /// (its caption set, so it shows).</summary>
        YesNoCancelDialog DialogTemplate()
        {
            var dialog = Window<YesNoCancelDialog>("YesNoCancelDialog", false, null, false);
            dialog.Title = Text("Title", dialog.transform);
            dialog.Message = Text("Message", dialog.transform);
            dialog.Icon = Scene.Child("Icon", dialog.transform, true, 128, 128).AddComponent<Image>();
            dialog.Background = dialog.gameObject.AddComponent<Image>();
            dialog.Button = Button("Button", dialog.transform, "");
            dialog.Button2 = Button("Button2", dialog.transform, "");
            dialog.Button3 = Button("Button3", dialog.transform, "");
            dialog.CloseButton = Button("CloseButton", dialog.transform, "");
            dialog.DialogDetails.Close.Title.BindingSpecification.Type = TextBindingTypes.Format;
            dialog.DialogDetails.Close.Title.BindingSpecification.Value = "X";
            return dialog;
        }
    }

    /// <summary>What the bubble buttons' animator controller does with its "Opened" parameter (the engine stand-in plays no
    /// clips): an open bubble shows at full size, a closed one shrinks to nothing, where no touch can land on it.</summary>
    internal class BubbleAnimation : MonoBehaviour
    {
        static readonly int Opened = Animator.StringToHash("Opened");
        Animator animator;

        void Awake() { animator = GetComponent<Animator>(); }

        void LateUpdate() { transform.localScale = animator.GetBool(Opened) ? Vector3.one : Vector3.zero; }
    }
}
