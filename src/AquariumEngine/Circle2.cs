/*
 * A serializable circle with a 2D center and a radius; both helpers pass the center through
 * BBHelper.RotateAroundY and keep the radius unchanged.
 */
using System;
using UnityEngine;
using CalbeVio;

namespace AquariumEngine {
    [System.Serializable]
    public struct Circle2 {
        public Vector2 position;
        public float radius;

        public static Circle2 RotateAroundOriginY(Circle2 input, float angle) {
            Circle2 ret;
            ret.position = BBHelper.RotateAroundY(input.position, angle);
            ret.radius = input.radius;
            return ret;
        }

        public static Circle2 RotateAroundOriginYAndTranslate(Circle2 input, float angle, Vector2 translation) {
            Circle2 ret;
            // The translation is added after the rotation, so it is not itself rotated.
            ret.position = BBHelper.RotateAroundY(input.position, angle) + translation;
            ret.radius = input.radius;
            return ret;
        }
    }
}
