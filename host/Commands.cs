// The typed commands that drive the running game: frames, clicks, touches, keys, pause, a text view of the screen, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AquariumEngine;
using UnityEngine;
using UnityEngine.UI;
using UWindow = CalbeVio.UI.Window.Window;

namespace Host
{
    /// <summary>
    /// Reads one command a line. Input commands run the frames they need (a tap is a frame touched and a frame
    /// released); `frames N` runs N more. Errors are printed and the session goes on, as the game goes on after a script
    /// error.
    /// </summary>
    public class Commands
    {
        public const string Help =
            "frames N | click NAME | hold NAME N | slide NAME VALUE | tap X Y | pan X Y DX DY | pinch X Y FACTOR | drag NAME DX DY | screensize W H | key NAME | pause | resume | screen | quit";

        readonly TextWriter Out;
        public bool Quitted { get; private set; }

        public Commands(TextWriter output) { Out = output; }

        /// <summary>Runs commands until `quit` or the end of input; at the end of input the game quits as well.</summary>
        public void Run(TextReader input)
        {
            string line;
            while (!Quitted && (line = input.ReadLine()) != null) Execute(line);
            if (!Quitted) Execute("quit");
        }

        /// <summary>Runs one command line; false once the game has quit.</summary>
        public bool Execute(string line)
        {
            var a = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#")) return !Quitted;
            try
            {
                switch (a[0].ToLowerInvariant())
                {
                    case "frames": EngineDriver.Frames(a.Length > 1 ? int.Parse(a[1]) : 1); break;
                    case "click": Click(string.Join(" ", a.Skip(1))); break;
                    case "hold": Hold(a[1], int.Parse(a[2])); break;
                    case "slide": Slide(a[1], F(a[2])); break;
                    case "tap": Tap(F(a[1]), F(a[2])); break;
                    case "pan": Pan(F(a[1]), F(a[2]), F(a[3]), F(a[4])); break;
                    case "pinch": Pinch(F(a[1]), F(a[2]), F(a[3])); break;
                    case "drag": Drag(string.Join(" ", a.Skip(1).Take(a.Length - 3)), F(a[a.Length - 2]), F(a[a.Length - 1])); break;
                    case "screensize": EngineDriver.SetScreenSize(int.Parse(a[1]), int.Parse(a[2])); EngineDriver.Frames(2); break;
                    case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true)); break;
                    case "pause": EngineDriver.Pause(true); break;
                    case "resume": EngineDriver.Pause(false); break;
                    case "screen": Out.Write(Screen()); break;
                    case "quit": EngineDriver.Quit(); Quitted = true; Out.WriteLine("quit"); break;
                    default: Out.WriteLine("unknown command: " + a[0] + " (" + Help + ")"); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is OverflowException)
            {
                Out.WriteLine("bad command: " + line + " (" + Help + ")");
            }
            catch (Exception e)
            {
                Out.WriteLine("error: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
            // Application.Quit (the exit dialog's yes) ends the game as Unity's player does.
            if (!Quitted && EngineDriver.QuitRequested) Execute("quit");
            Out.Flush();
            return !Quitted;
        }

        /// <summary>A key press; the arrow keys also move the UI selection (a slider's value), as Unity's input module
        /// reads them as its axes.</summary>
        static void Key(KeyCode key)
        {
            EngineDriver.PressKey(key);
            int arrow = Array.IndexOf(new[] { KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.RightArrow, KeyCode.DownArrow }, key);
            if (arrow >= 0) EngineDriver.Move((UnityEngine.EventSystems.MoveDirection)arrow);
            EngineDriver.Frames(2);
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>The active object of that name, the UI's first, one a finger can press before one it can't (the latest
        /// opened window's wins), then any.</summary>
        public static GameObject FindActive(string name)
        {
            GameObject found = null;
            foreach (var go in EngineDriver.AllObjects)
                if (go.name == name && go.activeInHierarchy && (found == null || Rank(go) >= Rank(found)))
                    found = go;
            return found;
        }

        static int Rank(GameObject go) { return (go.transform is RectTransform ? 2 : 0) + (WhyNotPressable(go) == null ? 1 : 0); }

        /// <summary>
        /// Why a finger can't press the object now, or null: it is shrunk to nothing (a closed group's bubble), a canvas
        /// group above it lets touches through, it is not interactable, or the modal overlay of an open window or dialog
        /// lies over it (the overlay sits above everything but the top window, as UIManager orders them).
        /// </summary>
        static string WhyNotPressable(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (t.localScale.x == 0 || t.localScale.y == 0) return "it is folded away";
                var group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.blocksRaycasts) return "it is hidden";
            }
            var selectable = go.GetComponent<Selectable>();
            if (selectable != null && !selectable.IsInteractable()) return "it is not interactable";
            var overlay = Scene.UIManager != null ? Scene.UIManager.ModalBackgroundGameObject : null;
            if (overlay == null || !overlay.activeInHierarchy) return null;
            var top = go.transform;
            while (top.parent != null && top.parent != overlay.transform.parent) top = top.parent;
            return top.parent != null && top.GetSiblingIndex() < overlay.transform.GetSiblingIndex() ? "an open window or dialog covers it" : null;
        }

        void Click(string name)
        {
            var go = FindActive(name);
            if (go == null) { Out.WriteLine("no active object named " + name); return; }
            var why = WhyNotPressable(go);
            if (why != null) { Out.WriteLine("can't press " + name + " now: " + why); return; }
            EngineDriver.Click(go);
            EngineDriver.Frame();
        }

        /// <summary>Presses the UI object, holds it down for n frames, releases it (no click: the press was held).</summary>
        void Hold(string name, int frames)
        {
            var go = FindActive(name);
            if (go == null) { Out.WriteLine("no active object named " + name); return; }
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { button = UnityEngine.EventSystems.PointerEventData.InputButton.Left };
            UnityEngine.EventSystems.ExecuteEvents.Execute(go, data, UnityEngine.EventSystems.ExecuteEvents.pointerEnterHandler);
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(go, data, UnityEngine.EventSystems.ExecuteEvents.pointerDownHandler);
            EngineDriver.Frames(frames);
            UnityEngine.EventSystems.ExecuteEvents.ExecuteHierarchy(go, data, UnityEngine.EventSystems.ExecuteEvents.pointerUpHandler);
            UnityEngine.EventSystems.ExecuteEvents.Execute(go, data, UnityEngine.EventSystems.ExecuteEvents.pointerExitHandler);
            EngineDriver.Frame();
        }

        /// <summary>Drags the slider's handle to the value, as a finger does (onValueChanged fires).</summary>
        void Slide(string name, float value)
        {
            var go = FindActive(name);
            var slider = go != null ? go.GetComponent<Slider>() : null;
            if (slider == null) { Out.WriteLine("no active slider named " + name); return; }
            slider.value = value;
            EngineDriver.Frame();
        }

        static Touch T(int finger, Vector2 position, Vector2 delta, TouchPhase phase)
        {
            return new Touch { fingerId = finger, position = position, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = EngineDriver.FrameDelta };
        }

        /// <summary>
        /// A touch on the free screen reaches the UI too, as Unity's input module hands it on: there it lands on the
        /// click catcher behind the menu, which a tap clicks and which clears the selection. Touches on the UI's
        /// buttons are `click NAME`.
        /// </summary>
        static void FreeScreen(bool click)
        {
            var catcher = FindActive("ClickCatcher");
            if (catcher == null) return;
            if (click) EngineDriver.Click(catcher);
            else if (UnityEngine.EventSystems.EventSystem.current != null) UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        }

        /// <summary>Finger down for a frame, up the next.</summary>
        static void Tap(float x, float y)
        {
            var p = new Vector2(x, y);
            FreeScreen(true);
            EngineDriver.SetTouches(T(0, p, Vector2.zero, TouchPhase.Began));
            EngineDriver.Frame();
            EngineDriver.SetTouches(T(0, p, Vector2.zero, TouchPhase.Ended));
            EngineDriver.Frame();
            EngineDriver.Frame();
        }

        const int Steps = 10;

        /// <summary>Finger down at (x, y), moved by (dx, dy) over ten frames, lifted.</summary>
        static void Pan(float x, float y, float dx, float dy)
        {
            var p = new Vector2(x, y);
            var step = new Vector2(dx, dy) / Steps;
            FreeScreen(false);
            EngineDriver.SetTouches(T(0, p, Vector2.zero, TouchPhase.Began));
            EngineDriver.Frame();
            for (int i = 0; i < Steps; i++)
            {
                p += step;
                EngineDriver.SetTouches(T(0, p, step, TouchPhase.Moved));
                EngineDriver.Frame();
            }
            EngineDriver.SetTouches(T(0, p, Vector2.zero, TouchPhase.Ended));
            EngineDriver.Frame();
            EngineDriver.Frame();
        }

        /// <summary>Two fingers 200 px apart around (x, y), spread to factor times that distance over ten frames, lifted.</summary>
        static void Pinch(float x, float y, float factor)
        {
            var c = new Vector2(x, y);
            float d = 100f, step = d * (factor - 1) / Steps;
            FreeScreen(false);
            EngineDriver.SetTouches(T(0, c - new Vector2(d, 0), Vector2.zero, TouchPhase.Began), T(1, c + new Vector2(d, 0), Vector2.zero, TouchPhase.Began));
            EngineDriver.Frame();
            for (int i = 0; i < Steps; i++)
            {
                d += step;
                EngineDriver.SetTouches(T(0, c - new Vector2(d, 0), new Vector2(-step, 0), TouchPhase.Moved), T(1, c + new Vector2(d, 0), new Vector2(step, 0), TouchPhase.Moved));
                EngineDriver.Frame();
            }
            EngineDriver.SetTouches(T(0, c - new Vector2(d, 0), Vector2.zero, TouchPhase.Ended), T(1, c + new Vector2(d, 0), Vector2.zero, TouchPhase.Ended));
            EngineDriver.Frame();
            EngineDriver.Frame();
        }

        /// <summary>A finger drag on a UI object (a carousel, a scroll list) by DX DY over ten frames, then lifted: the drag
        /// events Unity's input module sends to the object's drag handler.</summary>
        void Drag(string name, float dx, float dy)
        {
            var go = FindActive(name);
            if (go == null) { Out.WriteLine("no active object named " + name); return; }
            var target = UnityEngine.EventSystems.ExecuteEvents.GetEventHandler<UnityEngine.EventSystems.IDragHandler>(go);
            var rt = (RectTransform)go.transform;
            var p = (Vector2)rt.TransformPoint(rt.rect.center);
            var data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current) { position = p, pressPosition = p };
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.initializePotentialDrag);
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.beginDragHandler);
            for (int i = 0; i < Steps; i++)
            {
                data.delta = new Vector2(dx, dy) / Steps;
                data.position += data.delta;
                UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.dragHandler);
                EngineDriver.Frame();
            }
            UnityEngine.EventSystems.ExecuteEvents.Execute(target, data, UnityEngine.EventSystems.ExecuteEvents.endDragHandler);
            EngineDriver.Frame();
        }

        /// <summary>A text stand-in for the renderer: the open windows, the visible UI with its texts and states, the tank.</summary>
        public static string Screen()
        {
            var s = new StringBuilder();
            s.AppendLine("== screen at " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s, frame " + Time.frameCount);
            var windows = UnityEngine.Object.FindObjectsOfType<UWindow>();
            s.AppendLine("windows: " + (windows.Length == 0 ? "none" : string.Join(", ", windows.Select(w => w.name))));
            var banners = UnityEngine.Object.FindObjectsOfType<CalbeVio.Ads.Banner.BannerBase>().Where(b => b.IsBannerOpen()).Select(b => b.GetType().Name).ToList();
            var joystick = Scene.UIManager != null ? Scene.UIManager.JoystickSettings : null;
            s.AppendLine("banner: " + (banners.Count == 0 ? "none" : string.Join(", ", banners)) + ", screen " + UnityEngine.Screen.width + "x" + UnityEngine.Screen.height
                + (joystick == null ? "" : ", joystick " + joystick.JoystickMode + (joystick.GetJoystick().HasJoysticks ? " connected" : " none")));
            s.AppendLine("ui:");
            if (Scene.Canvas) UI(Scene.Canvas.transform, 1, s);
            Aquarium(s);
            return s.ToString();
        }

        static void UI(Transform t, int depth, StringBuilder s, bool hidden = false)
        {
            foreach (Transform child in t)
            {
                var go = child.gameObject;
                // UI only: the 3D previews inside carousel items are the renderer's, not text.
                if (!go.activeInHierarchy || !(child is RectTransform)) continue;
                var line = new StringBuilder();
                var text = go.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text) && go.name != "Label") line.Append(" \"" + text.text.Replace("\n", "\\n") + "\"");
                var label = child.Find("Label");
                if (label != null && label.GetComponent<Text>() != null) line.Append(" [" + label.GetComponent<Text>().text + "]");
                var toggle = go.GetComponent<Toggle>();
                if (toggle != null) line.Append(toggle.isOn ? " on" : " off");
                var slider = go.GetComponent<Slider>();
                if (slider != null) line.Append(" = " + slider.value.ToString("0.##", CultureInfo.InvariantCulture));
                var group = go.GetComponent<CanvasGroup>();
                bool groupHidden = hidden || group != null && group.alpha == 0;
                if (groupHidden) line.Append(" (hidden)");
                var animator = go.GetComponent<Animator>();
                if (animator != null && go.GetComponent<UWindow>() == null)
                    foreach (var state in new[] { "Shown", "Opened", "Selected" })
                        if (animator.GetBool(state)) line.Append(" (" + state.ToLowerInvariant() + ")");
                if (go.name == "Label") continue;
                s.Append(new string(' ', 2 * depth)).Append(go.name).Append(line).AppendLine();
                UI(child, depth + 1, s, groupHidden);
            }
        }

        static void Aquarium(StringBuilder s)
        {
            var aq = AquariumEngine.Aquarium.currentAquarium;
            var gm = Scene.GameManager;
            if (aq == null || gm == null) { s.AppendLine("aquarium: none"); return; }
            var creatures = UnityEngine.Object.FindObjectsOfType<Creature>();
            var decorations = UnityEngine.Object.FindObjectsOfType<Decoration>();
            s.AppendLine("aquarium: tank " + (gm.aquariumIndex + 1) + (gm.isPremiumVersion ? ", premium" : ", free"));
            s.AppendLine("  fish " + creatures.Length + Kinds(creatures.Select(c => c.prototype == null ? "?" : c.prototype.name)));
            s.AppendLine("  decorations " + decorations.Length + Kinds(decorations.Select(d => d.prototype == null ? "?" : d.prototype.name)));
            s.AppendLine("  gravel " + (aq.gravel != null && aq.gravel.prototype != null ? aq.gravel.prototype.name : "none")
                + ", background " + (aq.background != null && aq.background.prototype != null ? aq.background.prototype.name : "none"));
            string camera = aq.fishCamMode ? "fish" : aq.followCamMode ? "fish eye" : aq.autoCamMode ? "auto" : "free";
            s.AppendLine("  night " + OnOff(aq.nightMode) + ", camera " + camera + ", feed " + OnOff(aq.feedMode) + ", knock " + OnOff(aq.knockMode)
                + ", edit decorations " + OnOff(aq.editDecoMode) + ", food " + UnityEngine.Object.FindObjectsOfType<Food>().Length);
            // The tank in detail: what the renderer would show of each creature, food piece and decoration, the camera,
            // the settings that reach the game, and the scenery's life.
            var view = aq.aquariumCamera != null ? aq.aquariumCamera.myCamera : null;
            foreach (var c in creatures)
            {
                s.Append("  - " + (c.prototype == null ? "?" : c.prototype.name) + " at " + V(c.transform.position) + OnScreen(view, c.transform.position));
                var fish = c as Fish;
                var bones = c.GetComponent<FishBones>();
                if (fish != null && bones != null)
                    s.Append(", target " + (fish.target == null ? "none" : fish.target.type.ToString()) + ", hunger " + N((float)Hidden(fish, "hunger"))
                        + ", bend " + N(bones.spineRootBone.spineBones[bones.spineRootBone.spineBones.Length - 1].transform.localEulerAngles.y)
                        + ", gill " + N(bones.leftGillBone.transform.localEulerAngles.y)
                        + ((bool)Hidden(fish, "isEscaping") ? ", fleeing" : "") + (aq.selectedCreature == c ? ", selected" : ""));
                s.AppendLine();
            }
            foreach (var f in UnityEngine.Object.FindObjectsOfType<Food>()) s.AppendLine("  - food at " + V(f.transform.position));
            foreach (var d in decorations)
                s.AppendLine("  - " + (d.prototype == null ? "?" : d.prototype.name) + " at " + V(d.transform.position) + OnScreen(view, d.GetComponentInChildren<Renderer>().bounds.center) + ", turn " + N(d.transform.eulerAngles.y)
                    + (aq.selectedDecoration == d ? ", selected" : "") + Life(d));
            var cam = aq.aquariumCamera;
            if (cam != null && cam.myCamera != null)
                s.AppendLine("  view from " + V(cam.transform.position) + " looking " + V(cam.transform.forward) + ", field " + N(cam.myCamera.fieldOfView)
                    + ", camera " + OnOff(cam.myCamera.enabled));
            s.AppendLine("  settings: shadows " + OnOff(gm.shadowEnabled) + ", frame rate " + Application.targetFrameRate + ", volume " + N(GameManager.globalVolume)
                + ", bubbles " + N(GameManager.bubbleVolume) + ", pitch " + N(GameManager.bubblePitch) + ", max fish " + AquariumEngine.Aquarium.maximumCreatureCount
                + ", rendering " + (gm.rendererPaused ? "paused" : "on"));
            if (aq.gravel != null)
                s.AppendLine("  ground seed " + aq.gravel.seed + ", height at the centre " + N(aq.gravel.GetHeightAtPosition(AquariumEngine.Aquarium.center)));
            if (aq.background != null && aq.background.myMaterial != null)
                s.AppendLine("  caustic " + V((Vector3)aq.background.myMaterial.GetTextureOffset("_Caustic")) + ", light " + V((Vector4)aq.lightColor));
        }

        /// <summary>A plant's tentacle tip (the last vertex of the mesh its script keeps), a tubeworm crown's hiding.</summary>
        static string Life(Decoration d)
        {
            var plant = d.GetComponentInChildren<DynamicDecoComponent>();
            var mesh = plant != null && plant.GetComponent<MeshFilter>() != null ? plant.GetComponent<MeshFilter>().sharedMesh : null;
            var worm = d.GetComponentInChildren<Tubeworm>();
            return (mesh != null ? ", tip " + V(plant.transform.TransformPoint(mesh.vertices[mesh.vertices.Length - 1])) : "")
                + (worm != null ? ", crown hidden " + N((float)Hidden(worm, "hideFactor")) : "");
        }

        /// <summary>Where the point shows on the screen, in pixels (what `tap` takes).</summary>
        static string OnScreen(Camera view, Vector3 p)
        {
            if (view == null) return "";
            var q = view.WorldToScreenPoint(p);
            return " on screen " + q.x.ToString("0", CultureInfo.InvariantCulture) + " " + q.y.ToString("0", CultureInfo.InvariantCulture);
        }

        static string N(float f) { return f.ToString("0.00", CultureInfo.InvariantCulture); }
        static string V(Vector3 v) { return "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")"; }
        static string V(Vector4 v) { return "(" + N(v.x) + ", " + N(v.y) + ", " + N(v.z) + ")"; }

        /// <summary>A private member's value (a field or property), as a debugger shows it.</summary>
        static object Hidden(object o, string name)
        {
            const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            var p = o.GetType().GetProperty(name, all);
            return p != null ? p.GetValue(o) : o.GetType().GetField(name, all).GetValue(o);
        }

        static string OnOff(bool on) { return on ? "on" : "off"; }

        static string Kinds(IEnumerable<string> names)
        {
            var groups = names.GroupBy(n => n).Select(g => g.Key + " x" + g.Count()).ToList();
            return groups.Count == 0 ? "" : ": " + string.Join(", ", groups);
        }
    }
}
