/*
 * Turns a hardware Escape or back press into one routed call per press. An open video swallows the
 * press first, then an open interstitial or more-games screen that handles the key itself. Next,
 * Pollfish gets a chance if it has been created, and only otherwise does the most recently pushed
 * application delegate run. Application handlers form a stack through PushDelegate and the
 * PopDelegate overloads, so a newly pushed handler overrides earlier ones until it is popped.
 * SimulateBackKeyPress runs the same routing without any key input.
 */
using System.Collections.Generic;
using CalbeVio.Ads.Interstitial;
using CalbeVio.Ads.Survey;
using CalbeVio.Ads.Survey.Pollfish;
using CalbeVio.Ads.Video;
using CalbeVio.Logging;
using CalbeVio.Singleton;
using UnityEngine;

namespace CalbeVio.Infrastructure
{
    public class BackKeyHandler : Singleton<BackKeyHandler>
    {
        IList<OnBackKeyPressedDelegate> OnBackKeyPressedHandlers = new List<OnBackKeyPressedDelegate>();
        /// <summary>
        /// Latch that makes the press edge-triggered: it is set on the first frame Escape is held
        /// and cleared only on a frame it is up, so holding the key for many frames fires once.
        /// </summary>
        private bool EscapePressed;

        private void Update()
        {
            if (UnityEngine.Input.GetKey(KeyCode.Escape) && !EscapePressed)
            {
                EscapePressed = true;
                SimulateBackKeyPress();
            }
            else if (!UnityEngine.Input.GetKey(KeyCode.Escape))
            {
                EscapePressed = false;
            }
        }

        private bool HasVideoOpen()
        {
            // Handled back key if we had a video open/active
            foreach (VideoTypes aType in System.Enum.GetValues(typeof(VideoTypes)))
            {
                // Enum values whose singleton was never created are skipped, so GetVideo is only
                // called on existing instances.
                if (!aType.IsInstantiated())
                {
                    continue;
                }
                
                IVideoSingleton aVideo = aType.GetVideo();
                if (aVideo.IsVideoOpen())
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasInterstitialOrMoreGamesOpenThatHandlesBackKey()
        {
            // Handled back key if we had a interstitial or morgames active that handles the back key
            foreach (InterstitialTypes aType in System.Enum.GetValues(typeof(InterstitialTypes)))
            {
                if (!aType.IsInstantiated())
                {
                    continue;
                }
                
                IFullscreenInterstitialSingleton aFullscreenInterstitial = aType.GetInterstitial();
                IMoreGamesSingleton aMoreGames = aType.GetInterstitial();

                // The fullscreen and more-games views of the same instance are tested separately;
                // either one that is open and handles the key itself ends the routing.
                if (aFullscreenInterstitial != null
                    && aFullscreenInterstitial.IsFullscreenOpen()
                    && aFullscreenInterstitial.HandlesBackKeyItSelf())
                {
                    return true;
                }

                if (aMoreGames != null
                    && aMoreGames.IsMoreGamesOpen()
                    && aMoreGames.HandlesBackKeyItSelf())
                {
                    return true;
                }
            }

            return false;
        }

        private void HandleSurveysWhenBackKeyPressed()
        {
            if (SurveyTypes.Pollfish.IsInstantiated())
            {
                PollfishSingleton aPollfishSurvey = (PollfishSingleton)SurveyTypes.Pollfish.GetSurvey();
                // Pollfish's BackKeyPressed result decides: true means it consumed the press and
                // the application handler is not run.
                if (!aPollfishSurvey.BackKeyPressed())
                {
                    InvokeApplicationBackKeyHandler();
                }
            }
            else
            {
                InvokeApplicationBackKeyHandler();
            }
        }

        public void SimulateBackKeyPress()
        {
            if (HasVideoOpen())
            {
                return;
            }
            
            if (HasInterstitialOrMoreGamesOpenThatHandlesBackKey())
            {
                return;
            }

            HandleSurveysWhenBackKeyPressed();
        }

        public void InvokeApplicationBackKeyHandler()
        {
            if (OnBackKeyPressedHandlers.Count > 0)
            {
                // Only the top of the stack runs; earlier handlers stay untouched until it is
                // popped.
                OnBackKeyPressedHandlers[OnBackKeyPressedHandlers.Count - 1]();
            }
        }

        public int GetDelegateCount()
        {
            return OnBackKeyPressedHandlers.Count;
        }
        public void PushDelegate(OnBackKeyPressedDelegate aDelegate)
        {
            OnBackKeyPressedHandlers.Add(aDelegate);
        }

        public OnBackKeyPressedDelegate PopDelegate()
        {
            // On an empty stack the index is -1 and the list indexer throws
            // ArgumentOutOfRangeException.
            int aLastElementIndex = OnBackKeyPressedHandlers.Count - 1;
            OnBackKeyPressedDelegate aDelegate = OnBackKeyPressedHandlers[aLastElementIndex];
            OnBackKeyPressedHandlers.RemoveAt(aLastElementIndex);
            return aDelegate;
        }
        public void PopDelegate(OnBackKeyPressedDelegate aDelegate)
        {
            // Removes the first matching entry wherever it sits in the stack; a delegate that is
            // not present leaves the list unchanged.
            OnBackKeyPressedHandlers.Remove(aDelegate);
        }
    }
}
