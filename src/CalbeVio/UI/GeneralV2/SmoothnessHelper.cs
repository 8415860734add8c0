/*
 * Times a fade between 0 and 1 progress. SmoothnessHelper holds the running direction, the elapsed
 * time and the last finished direction. The extension maps a direction to its finish result and to
 * a progress value. UpdateDirection starts or reverses a run, and UpdateInternal, called once per
 * frame, advances it until the duration is exceeded.
 */
namespace CalbeVio.UI.GeneralV2
{
    using UnityEngine;

    public static class SmoothnessDirectionExtension
    {
        public static SmoothnessResult GetResult(this SmoothnessDirection direction)
        {
            switch (direction)
            {
                case SmoothnessDirection.Forward:
                    return SmoothnessResult.FinishedForward;
                case SmoothnessDirection.Backward:
                    return SmoothnessResult.FinisedBackward;
                case SmoothnessDirection.None:
                default:
                    return SmoothnessResult.None;
            }
        }

        public static float GetRelativeProgress(this SmoothnessDirection direction, float duration, float accumulatedDelta)
        {
            switch (direction)
            {
                case SmoothnessDirection.Forward:
                    // With a duration of 2 and 0.5 s elapsed, Forward gives 0.25 and Backward
                    // gives 0.75.
                    return Mathf.Clamp01(accumulatedDelta / duration);
                case SmoothnessDirection.Backward:
                    return Mathf.Clamp01(1 - (accumulatedDelta / duration));
                case SmoothnessDirection.None:
                default:
                    return 0;
            }
        }
    }

    public class SmoothnessHelper
    {
        public float DurationInSeconds { get; set; }
        private float AccumulatedDeltaTime;

        private SmoothnessDirection DoEnableNow;
        /// <summary>
        /// Direction of the last run that finished, used to ignore a request for a state already
        /// reached.
        /// </summary>
        private SmoothnessDirection DidEnableLast;

        public float GetRelativeProgress()
        {
            return DoEnableNow.GetRelativeProgress(DurationInSeconds, AccumulatedDeltaTime);
        }

        public SmoothnessResult UpdateInternal()
        {
            var result = DoEnableNow.GetResult();

            if (DoEnableNow != SmoothnessDirection.None)
            {
                AccumulatedDeltaTime += Time.deltaTime;

                // The run ends only when time is strictly over the duration. Time then resets, the
                // direction moves to DidEnableLast, and the finished result computed above is
                // returned once.
                if (AccumulatedDeltaTime > DurationInSeconds)
                {
                    AccumulatedDeltaTime = 0;

                    DidEnableLast = DoEnableNow;
                    DoEnableNow = SmoothnessDirection.None;
                }
                else
                {
                    result = SmoothnessResult.InProgress;
                }
            }

            return result;
        }

        public bool UpdateDirection(SmoothnessDirection newDirection)
        {
            if (DoEnableNow == newDirection)
            {
                return false;
            }

            if (DidEnableLast == newDirection)
            {
                return false;
            }

            if (DoEnableNow != SmoothnessDirection.None && DoEnableNow != newDirection)
            {
                // Reversing mid-run keeps the visual progress. With a duration of 1 and 0.3 s
                // forward (progress 0.3), time becomes 0.7, and Backward progress 1 - 0.7 is again
                // 0.3.
                AccumulatedDeltaTime = DurationInSeconds - AccumulatedDeltaTime;
            }

            DoEnableNow = newDirection;
            DidEnableLast = SmoothnessDirection.None;

            return true;
        }
    }
}
