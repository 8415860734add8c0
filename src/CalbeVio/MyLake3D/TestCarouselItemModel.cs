/*
 * Carousel item model that shows its index as a text label. It records the game objects it creates
 * for each carousel item so they can be destroyed later. Because ApplyToUIItem first removes
 * earlier content, applying twice still leaves only one label.
 */
using CalbeVio.UI.Scrolling;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeVio.MyLake3D {
    public class TestCarouselItemModel : CarouselItemModel {
        public int Idx;
        public TestCarouselItemModel(int idx) { Idx = idx; }

        public override string ToString() {
            return string.Format("[ItemModel]: " + Idx);
        }

        public override void RemoveFromUIItem(CarouselItem carouselItem) {
            foreach (var go in GetGameObjects(carouselItem)) {
                Object.Destroy(go);
            }
            // The objects are forgotten once they are queued for destruction, so the next apply
            // starts with nothing tracked.
            ForgetGameObjects(carouselItem);
        }

        public override void ApplyToUIItem(CarouselItem carouselItem) {
            RemoveFromUIItem(carouselItem);

            GameObject go = new GameObject("text", typeof(RectTransform));

            UnityEngine.UI.Text text = go.AddComponent<UnityEngine.UI.Text>();
            text.font = Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font;
            // Passing false keeps the local values, so the label is not shifted to keep its world
            // position.
            text.transform.SetParent(carouselItem.RectTransform, false);
            text.fontSize = 40;
            text.text = "Item: " + Idx;
            // The item's name matches its label, for example "Item: 3".
            carouselItem.name = text.text;
            RememberGameObject(carouselItem, go);
        }
    }

}
