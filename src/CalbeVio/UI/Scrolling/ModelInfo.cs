/*
 * Keeps carousel models in a circular order: Init turns a list into next and previous lookups that
 * wrap at both ends, and ReInit picks the model the carousel starts from. GetNext and GetPrev are
 * plain dictionary reads, so they throw for any model not passed to Init.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace CalbeVio.UI.Scrolling
{
    public class ModelInfo
    {
        protected Dictionary<CarouselItemModel, CarouselItemModel> ModelsNext;
        protected Dictionary<CarouselItemModel, CarouselItemModel> ModelsPrevious;
        public ModelInfo()
        {
            ModelsNext = new Dictionary<CarouselItemModel, CarouselItemModel>();
            ModelsPrevious = new Dictionary<CarouselItemModel, CarouselItemModel>();
        }

        public CarouselItemModel InitialModel { get; protected set; }

        // This is temporary item.
        public CarouselItem TemporaryInitalItem { get; set; }

        public CarouselItemModel GetNext(CarouselItemModel model) {
            return ModelsNext[model];
        }

        public CarouselItemModel GetPrev(CarouselItemModel model) {
            return ModelsPrevious[model];
        }

        /// <summary>
        /// True only after an Init with a non-empty list has left a starting model.
        /// </summary>
        public bool IsInited() {
            return ModelsNext.Count > 0 && ModelsPrevious.Count > 0 && InitialModel != null;
        }

        /// <summary>
        /// A non-null argument always wins. With null, the current start is kept if it is still
        /// among the models; otherwise the first key the dictionary enumerates is taken, or null
        /// when there are no models. TemporaryInitalItem is cleared in every case.
        /// </summary>
        public void ReInit(CarouselItemModel initialModel) {
            if (initialModel != null) {
                InitialModel = initialModel;
            }
            else
            {
                if (InitialModel == null || !ModelsNext.ContainsKey(InitialModel)) {
                    if (ModelsNext.Count > 0) {
                        var keyEnumerator = ModelsNext.Keys.GetEnumerator();
                        keyEnumerator.MoveNext();
                        InitialModel = keyEnumerator.Current;
                    }
                    else {
                        InitialModel = null;
                    }
                }
            }

            TemporaryInitalItem = null;
        }

        /// <summary>
        /// Example: [A, B, C] gives next A→B, B→C, C→A and previous B→A, C→B, A→C; a single model
        /// is its own next and previous. The list must not be empty, because models[0] then throws;
        /// a model listed twice has its links overwritten by its later occurrence.
        /// </summary>
        public void Init(List<CarouselItemModel> models, CarouselItemModel initialModel) {
            // Create dictionaries from the list.
            ModelsNext.Clear();
            ModelsPrevious.Clear();

            int i;
            for ( i = 0; i < models.Count - 1; i++)
            {
                var downModel = models[i];
                var upModel = models[i + 1];
                ModelsNext[downModel] = upModel;
                ModelsPrevious[upModel] = downModel;
            }

            // Closing the ring after the loop makes both walks wrap around.
            var firstModel = models[0];
            var lastModel = models[models.Count - 1];
            ModelsNext[lastModel] = firstModel;
            ModelsPrevious[firstModel] = lastModel;

            ReInit(initialModel);
        }
    }
}
