// Stands in for UnityEngine.Time: simulated frame time (deterministic); deltaTime is fixedDeltaTime during FixedUpdate.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_FixedTime, s_Unscaled, s_UnscaledTime;
        internal static int s_Frame, s_FixedSteps;
        internal static bool s_InFixed;

        public static float time { get { return s_InFixed ? s_FixedTime : s_Time; } }
        public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_Unscaled; } }
        /// <summary>
        /// The sum of the simulated frame lengths passed to BeginFrame, not the wall clock Unity
        /// reads, so it does not move within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_Frame; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame(float dt)
        {
            s_Frame++;
            s_Unscaled = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            s_Time += s_DeltaTime;
        }

        internal static void Clear()
        {
            s_Time = s_DeltaTime = s_FixedTime = s_Unscaled = s_UnscaledTime = 0f;
            s_Frame = s_FixedSteps = 0;
            s_InFixed = false;
            fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3f; timeScale = 1f;
        }
    }
}
