/*
 * Abstract base for the data shown in a carousel item. Subclasses apply themselves to and remove
 * themselves from a CarouselItem, and can record the GameObjects they create per item so that
 * removal can find them later. The record is a dictionary from item to list, created lazily on
 * first access.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CalbeVio.UI.Scrolling
{
    public abstract class CarouselItemModel
    {
        private Dictionary<CarouselItem, List<GameObject>> _GameObjectsToRemember;
        protected Dictionary<CarouselItem, List<GameObject>> GameObjectsToRemember
        {
            get
            {
                if (_GameObjectsToRemember == null) {
                    _GameObjectsToRemember = new Dictionary<CarouselItem, List<GameObject>>();
                }
                return _GameObjectsToRemember;
            }
        }

        public abstract void ApplyToUIItem(CarouselItem carouselItem);
        public abstract void RemoveFromUIItem(CarouselItem carouselItem);

        /// <summary>
        /// Appends to the item's list, creating the list on first use; the same object added twice
        /// appears twice.
        /// </summary>
        protected void RememberGameObject(CarouselItem item, GameObject gameObject) {
            List<GameObject> gameObjects = null;

            if (!GameObjectsToRemember.TryGetValue(item, out gameObjects)) {
                gameObjects = new List<GameObject>();
                GameObjectsToRemember.Add(item, gameObjects);
            }

            gameObjects.Add(gameObject);
        }

        private static List<GameObject> EMPTY_GAME_OBJECTS = new List<GameObject>(0);

        /// <summary>
        /// When nothing is recorded for the item, the shared static empty list is returned, so
        /// callers must not add to it.
        /// </summary>
        protected List<GameObject> GetGameObjects(CarouselItem item) {
            List<GameObject> gameObjects = null;

            if (!GameObjectsToRemember.TryGetValue(item, out gameObjects)) {
                return EMPTY_GAME_OBJECTS;
            }

            return gameObjects;
        }

        /// <summary>
        /// Drops only the record; the GameObjects themselves are left as they are.
        /// </summary>
        protected void ForgetGameObjects(CarouselItem item) {
            GameObjectsToRemember.Remove(item);
        }

        public virtual bool ShouldBeIgnoredByLogic()
        {
            return false;
        }

        public virtual void OnClick(CarouselItem carouselItem)
        {

        }
    }
}
