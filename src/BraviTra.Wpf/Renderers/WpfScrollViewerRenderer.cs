/*
 * ScrollView renderer that takes mouse capture on the WPF ScrollViewer when a wheel tick arrives
 * over scrollable content. It lets the capture go on a button press or on any pointer movement.
 * The wheel handler records where the tick happened in lastMousePosition, and the move handler
 * compares the pointer with that point. Dispose removes the three subscriptions.
 */
using Xamarin.Forms.Platform.WPF;
using PointerRoutedEventArgs = System.Windows.RoutedEventArgs;

namespace BraviTra.Wpf.Renderers
{
    public class WpfScrollViewerRenderer : ScrollViewRenderer
    {
        /// <summary>
        /// Pointer position, relative to Control, at the wheel tick that began the current capture.
        /// It is read only while capture is held.
        /// </summary>
        System.Windows.Point lastMousePosition;

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ScrollView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                Control.PreviewMouseWheel += Control_PreviewMouseWheel;                
                Control.PreviewMouseDown += Control_PreviewMouseDown;
                Control.MouseMove += Control_MouseMove;
            }
        }

        void Control_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            // Because capture is checked first, only the first tick of a burst records a position.
            // A second tick at another point does not move the reference.
            if (e.Delta != 0 && !Control.IsMouseCaptured)
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            {
                // Content that fits in both directions leaves capture alone, since there is
                // nothing for this viewer to scroll.
                if (Control.ScrollableHeight > 0 || Control.ScrollableWidth > 0)
                {
                    lastMousePosition = e.GetPosition(Control);
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.CaptureMouse()' is unsupported on: 'iOS', 'maccatalyst'
                    // While captured, WPF sends mouse input to Control whatever lies under the
                    // pointer. Further wheel ticks therefore stay with this viewer instead of
                    // going to a nested element.
                    Control.CaptureMouse();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.CaptureMouse()' is unsupported on: 'iOS', 'maccatalyst'
                }
            }
        }

        void Control_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            // This preview handler tunnels down to the pointed element and runs before its
            // descendants see the press, so capture is dropped before the click reaches the
            // element under the pointer.
            if (Control.IsMouseCaptured)
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.ReleaseMouseCapture()' is unsupported on: 'iOS', 'maccatalyst'
                Control.ReleaseMouseCapture();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.ReleaseMouseCapture()' is unsupported on: 'iOS', 'maccatalyst'
            }
        }

        void Control_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            // Without capture, movement is ignored, so lastMousePosition is compared only against
            // a point set by the current capture.
            if (Control.IsMouseCaptured)
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.IsMouseCaptured' is unsupported on: 'iOS', 'maccatalyst'
            {
                var previousPoint = lastMousePosition;
                var pos = e.GetPosition(Control);
                var diffX = previousPoint.X - pos.X;
                var diffY = previousPoint.Y - pos.Y;

                // Movement in any direction releases the capture. Example: wheel at (100, 50),
                // pointer then at (98, 60) gives diffX 2, so capture ends; at (104, 60) both
                // differences are nonzero and capture ends as well.
                if (diffX != 0 || diffY != 0)
                {
#pragma warning disable CA1416 // This call site is reachable on all platforms. 'UIElement.ReleaseMouseCapture()' is unsupported on: 'iOS', 'maccatalyst'
                    Control.ReleaseMouseCapture();
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'UIElement.ReleaseMouseCapture()' is unsupported on: 'iOS', 'maccatalyst'
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the handlers subscribed in OnElementChanged before the base class disposes.
            if (disposing)
            {
                if (Control != null)
                {
                    Control.PreviewMouseWheel -= Control_PreviewMouseWheel;
                    Control.PreviewMouseDown -= Control_PreviewMouseDown;
                    Control.MouseMove -= Control_MouseMove;
                }                
            }

            base.Dispose(disposing);
        }
    }
}
