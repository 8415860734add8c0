/*
 * Supplies the background list, the starting background and the background saved on close to the
 * carousel logic in CustomizeWindowBase. Both centre-change overrides do the same two steps: write
 * whether the centred model is ignored by logic into a writable UIInterface binding, then raise
 * the background selection-changed event with the item.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Scrolling;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class CustomizeBackgroundWindow : CustomizeWindowBase
    {
        protected override void ChildInCenterChangedInternal(CarouselItem item)
        {
            // The binding is written before the event is raised, so a listener that reads it
            // during the event already sees the new item's flag.
            UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeBackgroundSelectionChanged(item);
        }

        protected override void ChildInCenterChangedVerticalInternal(CarouselItem item)
        {
            UIInterface.GetBindingCustomizeBackgroundSelectedBackgroundShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeBackgroundSelectionChanged(item);
        }

        protected override List<CarouselItemModel> GetModel()
        {
            return UIInterface.GetBackgroundsForCustomizeBackground();
        }

        protected override CarouselItemModel GetInitialModel()
        {
            return UIInterface.GetInitialBackgroundForCustomizeBackground();
        }

        protected override void SetInitialModel(CarouselItemModel model)
        {
            UIInterface.SetInitialBackgroundForCustomizeBackground(model);
        }
    }
}
