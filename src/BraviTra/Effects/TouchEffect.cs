/*
 * Turns touch input into Forms events for a platform effect resolved as XFLifecycle.TouchEffect.
 * OnTouchAction receives each TouchActionEventArgs and raises the event named after its action
 * type, then the catch-all TouchAction. It then tracks presses, so that a release following a
 * press raises ClickedCallback and Clicked. The press flag is the only state, and it belongs to
 * this effect instance.
 */
using System;
using Xamarin.Forms;

namespace BraviTra.Effects
{
    /// <summary>
    /// The phases handed to OnTouchAction; each one maps to one event of the same name.
    /// </summary>
    public enum TouchActionType
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Exited,
        Cancelled,
    }

    /// <summary>
    /// Describes one touch; all values are set once in the constructor and cannot change
    /// afterwards.
    /// </summary>
    public class TouchActionEventArgs : EventArgs
    {
        public TouchActionEventArgs(long id, TouchActionType type, Point location, bool isInContact, Element originalSource)
        {
            Id = id;
            Type = type;
            Location = location;
            IsInContact = isInContact;
            OriginalSource = originalSource;
        }

        public long Id { get; }

        public TouchActionType Type { get; }

        public Point Location { get; }

        public bool IsInContact { get; }

        public Element OriginalSource { get; }
    }

    public delegate void TouchActionEventHandler(object sender, TouchActionEventArgs args);

    public class TouchEffect : RoutingEffect
    {
        public event TouchActionEventHandler TouchAction;

        public event TouchActionEventHandler Entered;

        public event TouchActionEventHandler Pressed;

        public event TouchActionEventHandler Moved;

        public event TouchActionEventHandler Released;

        public event TouchActionEventHandler Exited;

        public event TouchActionEventHandler Cancelled;

        public event EventHandler Clicked;

        /// <summary>
        /// The string given to RoutingEffect names the platform effect to resolve, in the form
        /// group.name.
        /// </summary>
        public TouchEffect() : base("XFLifecycle.TouchEffect")
        {
        }

        /// <summary>
        /// Supplies a click handler that runs just before the Clicked event on each completed
        /// click.
        /// </summary>
        public TouchEffect(Action<object, EventArgs> clickedCallback)
            : this()
        {
            this.ClickedCallback = clickedCallback;
        }

        public Action<object, EventArgs> ClickedCallback { get; }

        public bool Capture { set; get; }

        /// <summary>
        /// Pressed sets this flag, and Released or Exited clears it; a Released counts as a click
        /// only while it is set.
        /// </summary>
        private bool isPressing = false;

        public void OnTouchAction(Element element, TouchActionEventArgs args)
        {
            // A disabled VisualElement gets no events at all, and its press state is left
            // untouched.
            if (element is VisualElement visualElement
                && !visualElement.IsEnabled)
            {
                return;
            }
            
            switch (args.Type)
            {
                case TouchActionType.Entered:
                    this.Entered?.Invoke(element, args);
                    break;
                case TouchActionType.Pressed:
                    this.Pressed?.Invoke(element, args);
                    break;
                case TouchActionType.Moved:
                    this.Moved?.Invoke(element, args);
                    break;
                case TouchActionType.Released:
                    this.Released?.Invoke(element, args);
                    break;
                case TouchActionType.Exited:
                    this.Exited?.Invoke(element, args);
                    break;
                case TouchActionType.Cancelled:
                    this.Cancelled?.Invoke(element, args);
                    break;
            }
            
            // TouchAction fires for every action type, after the type-specific event.
            this.TouchAction?.Invoke(element, args);
            
            // Click tracking runs last, so Released handlers see the release before Clicked fires.
            // For example, Pressed then Released raises Clicked once, while Pressed, Exited,
            // Released raises nothing.
            switch (args.Type)
            {                
                case TouchActionType.Pressed:
                    this.isPressing = true;
                    break;
                case TouchActionType.Released:
                    if (this.isPressing)
                    {
                        this.isPressing = false;
                        this.ClickedCallback?.Invoke(element, args);
                        this.Clicked?.Invoke(element, args);
                    }
                    break;
                case TouchActionType.Exited:
                    this.isPressing = false;
                    break;
            }
        }
    }
}
