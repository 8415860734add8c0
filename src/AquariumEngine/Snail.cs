/*
 * Drives a crawling snail. Awake records the rest pose and bone spacing and places the snail at
 * the middle of the x and y range at full z depth. Each Update turns the snail toward a heading
 * that changes at random and is steered away from the edges, then moves it along its up axis.
 * Animate then waves the body, neck, head, pelvis and tail bones and moves the eyes.
 */
using System;
using UnityEngine;

namespace AquariumEngine {
    public class Snail : MonoBehaviour {
        private const float moveSpeed = 0.25f;

        public Transform tBody, tNeck, tHead, tPelvis, tTail, eye1, eye2;
        private float movePhase, moveStrengthPhase, eye1Phase, eye2Phase;
        private float offsetNeck, offsetHead, offsetPelvis, offsetTail;
        private Vector3 neckPos, tailPos, eye1Pos, eye2Pos;

        private Transform _myTransform;
        private bool _myTransformSet;
        public Transform myTransform { get { if (!_myTransformSet) { _myTransform = transform; _myTransformSet = true; } return _myTransform; } }

        private void Awake() {
            // These z distances between bones serve as phase offsets, in radians, for each bone's
            // wave in Animate.
            offsetNeck = Mathf.Abs(tBody.localPosition.z - tNeck.localPosition.z);
            offsetHead = Mathf.Abs(tNeck.localPosition.z - tHead.localPosition.z);
            offsetPelvis = Mathf.Abs(tBody.localPosition.z - tPelvis.localPosition.z);
            offsetTail = Mathf.Abs(tPelvis.localPosition.z - tTail.localPosition.z);

            neckPos = tNeck.localPosition;
            tailPos = tTail.localPosition;
            eye1Pos = eye1.localPosition;
            eye2Pos = eye2.localPosition;
            moveStrengthPhase = UnityEngine.Random.Range(0f, 5f);
            myTransform.position = new Vector3(Aquarium.dimension.x * 0.5f, Aquarium.dimension.y * 0.5f, Aquarium.dimension.z);
        }

        /// <summary>
        /// The setter divides by moveSpeed, so a value of 20 to 50 stores 80 to 200 seconds; Update
        /// counts the backing field down directly.
        /// </summary>
        private float moveStrength = 10, moveAngle, targetAngle, _nextAutoTargetChange;
        private float nextAutoTargetChange {
            get { return _nextAutoTargetChange; } set { _nextAutoTargetChange = value / moveSpeed; }
        }

        private void Update() {
            if (GameManager.Instance.rendererPaused) return;
            // The heading is read before this frame's rotation, so the motion follows last frame's
            // angle.
            var dir = myTransform.up;
            _nextAutoTargetChange -= Time.deltaTime;
            if (nextAutoTargetChange <= 0) {
                targetAngle = UnityEngine.Random.Range(0f, 360f);
                nextAutoTargetChange = UnityEngine.Random.Range(20f, 50f);
            }

            // With z rotation as the angle, up points to +y at 0, -x at 90, -y at 180 and +x at
            // 270. Near each edge, if the target points within 90 degrees of that wall, a new
            // target is picked from the half that faces away. For example, above 80 percent of the
            // height the new target is 95 to 265, pointing downward.
            if (myTransform.position.y > Aquarium.dimension.y * 0.8f) {
                if (Mathf.Abs(Mathf.DeltaAngle(targetAngle, 0)) < 90) {
                    targetAngle = UnityEngine.Random.Range(95f, 265f);
                    nextAutoTargetChange = UnityEngine.Random.Range(20f, 50f);
                }
            } else if (myTransform.position.y < Aquarium.dimension.y * 0.2f) {
                if (Mathf.Abs(Mathf.DeltaAngle(targetAngle, 180)) < 90) {
                    targetAngle = UnityEngine.Random.Range(-85f, 85f);
                    nextAutoTargetChange = UnityEngine.Random.Range(20f, 50f);
                }
            }
            if (myTransform.position.x > Aquarium.dimension.x * 0.9f) {
                if (Mathf.Abs(Mathf.DeltaAngle(targetAngle, 270)) < 90) {
                    targetAngle = UnityEngine.Random.Range(5f, 175f);
                    nextAutoTargetChange = UnityEngine.Random.Range(20f, 50f);
                }
            } else if (myTransform.position.x < Aquarium.dimension.x * 0.1f) {
                if (Mathf.Abs(Mathf.DeltaAngle(targetAngle, 90)) < 90) {
                    targetAngle = UnityEngine.Random.Range(185f, 355f);
                    nextAutoTargetChange = UnityEngine.Random.Range(20f, 50f);
                }
            }

            // The heading turns at 7.5 degrees per second, which is 30 times moveSpeed.
            moveAngle = Mathf.MoveTowardsAngle(moveAngle, targetAngle, Time.deltaTime * 30 * moveSpeed);
            myTransform.eulerAngles = new Vector3(0, 0, moveAngle);

            var pos = myTransform.position + dir * moveSpeed * Time.deltaTime;

            myTransform.position = pos;
            Animate(dir);
        }

        private void Animate(Vector3 moveDir) {
            movePhase += Time.deltaTime * moveSpeed * 6;
            if (movePhase > Mathf.PI * 2) movePhase -= Mathf.PI * 2;
            // The strength phase advances at up to 0.75 radians per second, scaled by the absolute
            // value of the larger of the heading's x and y.
            moveStrengthPhase += Time.deltaTime * moveSpeed * 3 * Mathf.Abs(Mathf.Max(moveDir.x, moveDir.y));
            if (moveStrengthPhase > Mathf.PI * 2) moveStrengthPhase -= Mathf.PI * 2;
            eye1Phase += Time.deltaTime * moveDir.x;
            eye2Phase += Time.deltaTime * moveDir.y;

            // Ranges from -5 to 15 degrees, so the wave briefly flips sign.
            moveStrength = 5 + Mathf.Sin(moveStrengthPhase) * 10;

            // Ranges from 0.5 to 1 as movePhase advances at 1.5 radians per second. At 1 the neck
            // sits at its rest position and the tail at half its rest offset; at 0.5 both sit at
            // 0.75.
            var moveOffset = .75f + Mathf.Cos(movePhase) * moveSpeed;

            tNeck.localPosition = neckPos * (0.5f + moveOffset * 0.5f);
            tNeck.localScale = new Vector3(1.3f - moveOffset * 0.3f, 1, 1);
            // The head's x scale is the reciprocal of the neck's, so their product stays 1, for
            // example 1.15 and about 0.87.
            tHead.localScale = new Vector3(1 / tNeck.localScale.x, 1, 1);
            tTail.localPosition = tailPos * (1 - moveOffset * .5f);
            // Sin plus 1 clamped to 1 leaves the eye at rest while the sine is positive and pulls
            // it toward its parent's origin while the sine is negative.
            eye1.localPosition = eye1Pos * Mathf.Min(Mathf.Sin(eye1Phase) + 1, 1);
            eye2.localPosition = eye2Pos * Mathf.Min(Mathf.Sin(eye2Phase) + 1, 1);

            tBody.localEulerAngles = new Vector3(0, Mathf.Sin(movePhase) * moveStrength, 0);
            tNeck.localEulerAngles = new Vector3(0, Mathf.Sin(movePhase + offsetNeck) * moveStrength, 0);
            tHead.localEulerAngles = new Vector3(0, Mathf.Sin(movePhase + offsetHead) * moveStrength, 0);
            tPelvis.localEulerAngles = new Vector3(0, Mathf.Cos(movePhase + offsetPelvis) * moveStrength, 0);
            tTail.localEulerAngles = new Vector3(0, Mathf.Cos(movePhase + offsetTail) * moveStrength, 0);

        }
    }
}
