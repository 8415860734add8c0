// The host's handle on the engine stand-in (no Unity counterpart): runs frames, injects input, names the data folder.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class EngineDriver
    {
        /// <summary>Simulated seconds per frame (not wall clock, so runs are deterministic).</summary>
        public static float FrameDelta = 1f / 60f;
        /// <summary>Debug.Log* also print to stdout/stderr.</summary>
        public static bool EchoLog = true;
        /// <summary>Builds a scene that SceneManager.LoadScene asked for, by name.</summary>
        public static Action<string> SceneLoader;

        /// <summary>Application.persistentDataPath, where PlayerPrefs keeps its file.</summary>
        public static void SetDataPath(string path)
        {
            Application.s_DataPath = path;
            PlayerPrefs.Unload();
        }

        public static void Frame() { PlayerLoop.Frame(FrameDelta); }
        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        /// <summary>OnApplicationPause(paused) to every script; PlayerPrefs are written on pausing.</summary>
        public static void Pause(bool paused)
        {
            Messages.Broadcast("OnApplicationPause", paused, true);
            if (paused) PlayerPrefs.Save();
        }

        /// <summary>Unity's quit: OnApplicationQuit to every script, PlayerPrefs written, then every object destroyed.</summary>
        public static void Quit()
        {
            Messages.Broadcast("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
            PlayerLoop.Clear();
        }

        /// <summary>Application.Quit was called.</summary>
        public static bool QuitRequested { get { return Application.s_QuitRequested; } }

        /// <summary>Input.touches during the next frame (only).</summary>
        public static void SetTouches(params Touch[] touches) { Input.SetTouches(touches); }
        /// <summary>The key is down during the next frame and up the frame after.</summary>
        public static void PressKey(KeyCode key) { Input.PressKey(key); }
        /// <summary>A pointer click on that UI object, through the EventSystem.</summary>
        public static void Click(GameObject go) { EventSystem.InjectClick(go); }
        public static void Move(MoveDirection direction) { EventSystem.InjectMove(direction); }
        public static void SetScreenSize(int width, int height) { Screen.SetResolution(width, height, true); }

        /// <summary>The live GameObjects, in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get { foreach (var go in PlayerLoop.s_Objects.ToArray()) if (go) yield return go; }
        }

        /// <summary>Scene wiring that Instantiate copies, as the editor's persistent calls: the delegate's target is a UnityEngine.Object.</summary>
        public static void AddPersistentListener(UnityEngine.Events.UnityEventBase e, Delegate call, object argument = null)
        {
            e.AddPersistentListener(call, argument != null, argument);
        }


        /// <summary>Destroys every object (OnDisable/OnDestroy) and clears the engine's static state, for a fresh start.</summary>
        public static void Reset()
        {
            PlayerLoop.Clear();
            Resources.s_Assets.Clear();
            Input.Clear();
            Time.Clear();
            PlayerPrefs.Unload();
            Application.s_QuitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Screen.SetResolution(1280, 720, true);
        }
    }
}
