/*
 * Feeds the decoration list, the starting decoration and the decoration saved on close into the
 * carousel logic of CustomizeWindowBase. Each centre-change override copies the centred model's
 * ignored-by-logic flag into a UIInterface binding and then raises the deco selection-changed
 * event.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Scrolling;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class CustomizeDecoWindow : CustomizeWindowBase
    {
        protected override void ChildInCenterChangedInternal(CarouselItem item)
        {
            // The flag is stored before the event fires, so handlers of the event read the value
            // for this item rather than the previous one.
            UIInterface.GetBindingCustomizeDecoSelectedDecoShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeDecoSelectionChanged(item);
        }

        protected override void ChildInCenterChangedVerticalInternal(CarouselItem item)
        {
            UIInterface.GetBindingCustomizeDecoSelectedDecoShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeDecoSelectionChanged(item);
        }

        protected override List<CarouselItemModel> GetModel()
        {
            return UIInterface.GetDecosForCustomizeDeco();
        }

        protected override CarouselItemModel GetInitialModel()
        {
            return UIInterface.GetInitialDecoForCustomizeDeco();
        }

        protected override void SetInitialModel(CarouselItemModel model)
        {
            UIInterface.SetInitialDecoForCustomizeDeco(model);
        }
    }
}
