/*
 * Hands the gravel list, the starting gravel and the gravel kept on close to the carousel handling
 * in CustomizeWindowBase. On a centre change, both overrides write the centred model's
 * ignored-by-logic flag into a UIInterface binding and then raise the gravel selection-changed
 * event.
 */
using System.Collections.Generic;
using CalbeVio.Singleton;
using CalbeVio.UI;
using CalbeVio.UI.Scrolling;

namespace CalbeVio.MyLake3D.UI.Window
{
    public class CustomizeGravelWindow : CustomizeWindowBase
    {
        protected override void ChildInCenterChangedInternal(CarouselItem item)
        {
            // Setting the binding first means listeners of the following event read the flag of
            // the newly centred item.
            UIInterface.GetBindingCustomizeGravelSelectedGravelShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeGravelSelectionChanged(item);
        }

        protected override void ChildInCenterChangedVerticalInternal(CarouselItem item)
        {
            UIInterface.GetBindingCustomizeGravelSelectedGravelShouldBeIgnoredByLogic().AsWritable().DataValue = item.Model.ShouldBeIgnoredByLogic();
            UIInterface.InvokeCustomizeGravelSelectionChanged(item);
        }

        protected override List<CarouselItemModel> GetModel()
        {
            return UIInterface.GetGravelsForCustomizeGravel();
        }

        protected override CarouselItemModel GetInitialModel()
        {
            return UIInterface.GetInitialGravelForCustomizeGravel();
        }

        protected override void SetInitialModel(CarouselItemModel model)
        {
            UIInterface.SetInitialGravelForCustomizeGravel(model);
        }
    }
}
