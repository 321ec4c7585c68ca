using Xamarin.Forms;

namespace TouchTracking
{
    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    /// <summary>
    /// Reports every touch on the element it is attached to. The platform effect is exported as
    /// "TouchTracking.TouchEffect" (ResolutionGroupName "TouchTracking", ExportEffect "TouchEffect")
    /// and calls OnTouchAction for each touch.
    /// </summary>
    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public TouchEffect() : base("TouchTracking.TouchEffect")
        {
        }

        /// <summary>
        /// Keeps delivering a touch to this element after it leaves the element.
        /// </summary>
        public bool Capture { get; set; }

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            TouchAction?.Invoke(element, args);
        }
    }

    /// <summary>
    /// Stages of one touch from entering to leaving or cancellation.
    /// </summary>
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled
    }
}
