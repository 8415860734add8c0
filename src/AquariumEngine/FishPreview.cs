/*
 * Animates a fish preview model each frame while its renderer is visible: a breathing cycle for
 * gills and mouth, looping fin motion, a slow spin about the vertical axis and a slow spine swim.
 * All drawing goes through the FishVisual in visual, which must be set before the first Update, as
 * FishPrototype.GetUIModel does.
 */
using System;
using UnityEngine;

namespace AquariumEngine
{
    public class FishPreview : MonoBehaviour
    {
        /// <summary>
        /// Breathing period in phase units; it equals 3π.
        /// </summary>
        private const float baseBreathIV = 9.424778f;

        private Transform _myTransform;

        private FishBones _fishBones;

        public Transform myTransform
        {
            get
            {
                if (_myTransform == null)
                {
                    _myTransform = transform;
                }
                return _myTransform;
            }
        }

        private FishBones fishBones
        {
            get
            {
                if (_fishBones == null)
                {
                    _fishBones = GetComponent<FishBones>();
                }
                return _fishBones;
            }
        }

        public FishVisual visual { get; set; }

        private void Update()
        {
            if (visual.myRenderer.isVisible)
            {
                Breathe();
                MoveFin();
                // Spins 45 degrees per second.
                myTransform.Rotate(0f, Time.deltaTime * 45f, 0f);
                fishBones.spineRootBone.swimTime += Time.deltaTime * 0.2f;
                fishBones.spineRootBone.Calculate(0.5f, 0f);
            }
        }

        private float finPhase = 0f;
        private float breathPhase = 0f;

        private void MoveFin()
        {
            finPhase += Time.deltaTime;
            // Maps the sine from -1..1 into 0..1 for the downward fin moves; the pectorals get the
            // raw phase at six times the rate.
            float t = (Mathf.Sin(finPhase) + 1f) * 0.5f;
            visual.MoveBackFinDown(t, finPhase);
            visual.MoveAnalFinDown(t, finPhase);
            visual.MoveTailFin(finPhase);
            visual.MovePelvicFinDown(t);
            visual.MoveLeftPectoral(finPhase * 6f, 1f);
            visual.MoveRightPectoral(finPhase * 6f, 1f);
        }

        private void Breathe()
        {
            // The phase grows by π per second, so the clamped sine opens and closes over the first
            // second. It then stays at 0 until the phase reaches 3π after three seconds, when the
            // cycle restarts; e.g. at 0.5 s the amount is 1.
            breathPhase += Time.deltaTime * (float)Math.PI;
            float amt = Mathf.Sin(Mathf.Min(breathPhase, (float)Math.PI));
            visual.SetGillOpen(amt);
            visual.SetMouthOpen(amt);
            if (breathPhase >= baseBreathIV)
            {
                breathPhase = 0f;
            }
        }
    }
}
