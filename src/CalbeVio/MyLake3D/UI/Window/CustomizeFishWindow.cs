/*
 * Provides the fish list, the initially selected fish and the store for the fish chosen on close
 * to the shared carousel code in CustomizeWindowBase. Either centre-change override writes the
 * centred model's ignored-by-logic flag to a binding, then raises the fish selection-changed
 * event.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Scrolling;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class CustomizeFishWindow : CustomizeWindowBase
    {
        protected override void ChildInCenterChangedInternal(CarouselItem item)
        {
            // Ordering matters: the binding holds this item's flag by the time the
            // selection-changed event reaches its listeners.
            UIInterface.GetBindingCustomizeFishSelectedFishShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeFishSelectionChanged(item);
        }

        protected override void ChildInCenterChangedVerticalInternal(CarouselItem item)
        {
            UIInterface.GetBindingCustomizeFishSelectedFishShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeFishSelectionChanged(item);
        }

        protected override List<CarouselItemModel> GetModel()
        {
            return UIInterface.GetFishesForCustomizeFish();
        }

        protected override CarouselItemModel GetInitialModel()
        {
            return UIInterface.GetInitialFishForCustomizeFish();
        }

        protected override void SetInitialModel(CarouselItemModel model)
        {
            UIInterface.SetInitialFishForCustomizeFish(model);
        }
    }
}
