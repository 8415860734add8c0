/*
 * Makes food instances from this prototype, cycling through its meshes and handing each new Food
 * to CreateCached with the given aquarium.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace AquariumEngine
{
    public class FoodPrototype : Prototype
    {
        public FoodType foodType;
        public Mesh[] meshes;
        public MeshFilter myMeshFilter;

        /// <summary>
        /// Shared by every FoodPrototype, so the mesh cycle advances across all of them; meshes
        /// must not be empty or the modulo throws.
        /// </summary>
        private static int meshIdx;

        public Food GetCachedFood(Aquarium aquarium)
        {
            GameObject foodGameObject = Object.Instantiate<GameObject>(gameObject);
            Food component = foodGameObject.GetComponent<Food>();
            component.foodType = foodType;
            meshIdx++;
            myMeshFilter.sharedMesh = meshes[meshIdx % meshes.Length];
            switch (foodType)
            {
                case FoodType.Default:
                    // Other food types keep the Food component's own saturation value.
                    component.foodSaturationValue = 0.1f;
                    break;
            }

            component.CreateCached(aquarium);
            return component;
        }
    }
}
