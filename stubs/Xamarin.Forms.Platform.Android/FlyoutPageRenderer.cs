// Stand-in for Xamarin.Forms.Platform.Android's flyout (master-detail) page renderer: it gives
// Forms the bounds of the drawer and of the detail, as the drawer layout measures them, and
// shows the drawer (the flyout page's view) only while it is open.
using System;
using System.ComponentModel;
using AContext = Android.Content.Context;

namespace Xamarin.Forms.Platform.Android
{
    public class FlyoutPageRenderer : VisualElementRenderer<FlyoutPage>
    {
        public FlyoutPageRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<FlyoutPage> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                UpdateBounds();
                UpdateDrawer();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == VisualElement.WidthProperty.PropertyName || e.PropertyName == VisualElement.HeightProperty.PropertyName)
            {
                UpdateBounds();
            }
            else if (e.PropertyName == FlyoutPage.IsPresentedProperty.PropertyName || e.PropertyName == "Flyout" || e.PropertyName == "Master")
            {
                UpdateDrawer();
            }
        }

        void UpdateDrawer()
        {
            IVisualElementRenderer drawer = Element.Flyout == null ? null : Platform.GetRenderer(Element.Flyout);
            if (drawer != null)
            {
                drawer.View.Visibility = Element.IsPresented ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            }
        }

        /// <summary>The detail fills the page; the drawer is as high, and 56 dp narrower (at most 320 dp).</summary>
        void UpdateBounds()
        {
            double width = Element.Width > 0 ? Element.Width : StandIn.Phone.ScreenWidth / StandIn.Phone.Density;
            double height = Element.Height > 0 ? Element.Height : StandIn.Phone.ScreenHeight / StandIn.Phone.Density;
            var controller = (IFlyoutPageController)Element;
            var flyout = new Rectangle(0, 0, Math.Min(width - 56, 320), height);
            var detail = new Rectangle(0, 0, width, height);
            if (controller.FlyoutBounds != flyout || controller.DetailBounds != detail)
            {
                controller.FlyoutBounds = flyout;
                controller.DetailBounds = detail;
                if (Element.Width > 0)
                {
                    Element.ForceLayout();
                }
            }
        }
    }
}
