/*
 * Shows frames per second in a child Text, refreshed every updateInterval seconds. Each frame adds
 * the instant rate 1/deltaTime; when the interval runs out, the mean of those rates is shown and
 * the counters reset. Example: 25 frames of 0.02 s each sum to 1250, which over 25 frames is shown
 * as FPS: 50.0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.UI.Text
{
    public class FrameRateCounter : MonoBehaviour
    {
        protected UnityEngine.UI.Text Label;

        public float updateInterval = 0.5F;

       private float accum;
        private int frames;
        private float timeleft;

        protected virtual void Awake()
        {
            Label = GetComponentInChildren<UnityEngine.UI.Text>();
        }

        protected virtual void Start()
        {
            timeleft = updateInterval;
        }

        protected virtual void Update()
        {
            timeleft -= Time.deltaTime;
            accum += 1f / Time.deltaTime;
            ++frames;
            if (timeleft <= 0d)
            {
                var fps = accum / frames;
                var format = System.String.Format("FPS: {0:F1}", fps);
                Label.text = format;

                // The timer restarts from the full interval, not from the overshoot, so each
                // window is counted fresh.
                timeleft = updateInterval;
                accum = 0.0F;
                frames = 0;
            }
        }
    }
}
