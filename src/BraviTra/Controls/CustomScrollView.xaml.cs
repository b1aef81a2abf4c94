using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomScrollView : ScrollView
    {
        // Threshold for detecting scroll gesture
        private const double SCROLL_THRESHOLD = 5.0;
        
        private Point lastTouchPoint;
        private bool isScrolling = false;
        private long activeTouchId = -1; // Track which touch is active (-1 = none)

        public CustomScrollView ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Raised only on UWP and WPF, where the XAML attaches the touch effect.
        /// </summary>
        private void TouchEffect_TouchAction(object sender, BraviTra.Effects.TouchActionEventArgs args)
        {
            switch (args.Type)
            {
                case BraviTra.Effects.TouchActionType.Pressed:
                    // Only track the FIRST finger that touches down (ignore multi-touch)
                    if (activeTouchId == -1)
                    {
                        // Later presses are ignored until this touch is released or cancelled.
                        activeTouchId = args.Id;
                        lastTouchPoint = args.Location;
                        isScrolling = false;
                        SetContentTouchable(true);
                    }
                    break;

                case BraviTra.Effects.TouchActionType.Moved:
                    // Only process movement for the ACTIVE touch (ignore secondary touches)
                    if (args.Id != activeTouchId)
                        return;

                    // The deltas are the last point minus the current point, so content follows
                    // the finger. Example: from Y 100 to Y 130 gives deltaY -30, and ScrollY 200
                    // becomes 170.
                    double deltaX = lastTouchPoint.X - args.Location.X;
                    double deltaY = lastTouchPoint.Y - args.Location.Y;

                    // Detect if user is scrolling
                    if (!isScrolling && (Math.Abs(deltaX) > SCROLL_THRESHOLD || Math.Abs(deltaY) > SCROLL_THRESHOLD))
                    {
                        isScrolling = true;
                        // Disable content touch during scroll
                        SetContentTouchable(false);
                    }

                    // Only scroll if we've established scrolling intent
                    if (isScrolling)
                    {
                        // Not awaited, so each move starts a fresh jump without animation.
                        this.ScrollToAsync(this.ScrollX + deltaX, this.ScrollY + deltaY, animated: false);
                        lastTouchPoint = args.Location;
                    }
                    break;

                case BraviTra.Effects.TouchActionType.Released:
                case BraviTra.Effects.TouchActionType.Cancelled:
                    // Only reset if this is the ACTIVE touch ending
                    if (args.Id == activeTouchId)
                    {
                        // Reset touch tracking
                        activeTouchId = -1;
                        
                        // Re-enable content touch after scroll ends
                        if (isScrolling)
                        {
                            // Only scrolling made the content untouchable, so a plain tap needs no
                            // restore.
                            SetContentTouchable(true);
                        }
                        isScrolling = false;
                    }
                    break;
            }
        }

        private void SetContentTouchable(bool isTouchable)
        {
            // Set InputTransparent on content to allow/prevent touch events
            // This is a common pattern for gesture conflict resolution
            if (this.Content != null)
            {
                this.Content.InputTransparent = !isTouchable;
            }
        }
    }
    }
