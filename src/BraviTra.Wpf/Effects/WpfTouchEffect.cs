/*
 * Forwards WPF mouse, touch and stylus-leave input from a Forms element's native view to the
 * TouchEffect attached to that element, as TouchActionEventArgs. OnAttached finds the native view
 * and the TouchEffect, stores the effect's OnTouchAction delegate and subscribes the handlers.
 * Each handler maps its WPF event to a TouchActionType. It then calls a per-device helper that
 * works out a position and a contact flag. That helper passes them to CommonHandler, which builds
 * the event arguments and invokes the stored delegate. OnDetached removes the mouse and touch
 * subscriptions, using the stored delegate as the sign that they were made.
 */
using System;
using System.Linq;
using Shapes = System.Windows.Shapes;
using Native = System.Windows;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using BraviTra.Effects;
using Xamarin.Forms.PlatformConfiguration;

[assembly: ExportEffect(typeof(BraviTra.Wpf.Effects.WpfTouchEffect), nameof(TouchEffect))]
namespace BraviTra.Wpf.Effects
{
    public class WpfTouchEffect : PlatformEffect
    {
        /// <summary>
        /// Set in OnAttached and kept so that OnDetached unsubscribes from the same object.
        /// </summary>
        private System.Windows.FrameworkElement frameworkElement;

		private TouchEffect effect;
		/// <summary>
		/// Stays null unless OnAttached finds both a TouchEffect and a native view. Handlers are
		/// subscribed only after it is set, which is why CommonHandler can call it without a null
		/// check.
		/// </summary>
		private Action<Element, TouchActionEventArgs> onTouchAction;
        protected override void OnAttached()
        {
            // Falls back to Container when the renderer has no Control.
            frameworkElement = Control == null ? Container : Control;
            // The Forms-side TouchEffect holds the callback and the Capture setting. If the
            // element carries none, nothing is subscribed and the effect does nothing.
            effect = (TouchEffect)Element.Effects.FirstOrDefault(e => e is TouchEffect);

            if (effect != null && frameworkElement != null)
            {
                frameworkElement.IsManipulationEnabled = true;

                onTouchAction = effect.OnTouchAction;

                frameworkElement.MouseEnter += OnPointerEntered;
                frameworkElement.MouseDown += OnPointerPressed;
                frameworkElement.MouseMove += OnPointerMoved;
                frameworkElement.MouseUp += OnPointerReleased;
                frameworkElement.MouseLeave += OnPointerExited;
				frameworkElement.TouchEnter += OnTouchEnter;
				frameworkElement.TouchDown += OnTouchDown;
				frameworkElement.TouchMove += OnTouchMove;
				frameworkElement.TouchUp += OnTouchUp;
				frameworkElement.TouchLeave += OnTouchLeave;
                frameworkElement.StylusLeave += FrameworkElement_StylusLeave;
            }
        }

        protected override void OnDetached()
        {
            if (onTouchAction != null)
            {
                frameworkElement.MouseEnter -= OnPointerEntered;
                frameworkElement.MouseDown -= OnPointerPressed;
                frameworkElement.MouseMove -= OnPointerMoved;
                frameworkElement.MouseUp -= OnPointerReleased;
                frameworkElement.MouseLeave -= OnPointerExited;
                frameworkElement.TouchEnter -= OnTouchEnter;
                frameworkElement.TouchDown -= OnTouchDown;
                frameworkElement.TouchMove -= OnTouchMove;
                frameworkElement.TouchUp -= OnTouchUp;
                frameworkElement.TouchLeave -= OnTouchLeave;
            }
        }

        void OnPointerEntered(object sender, System.Windows.Input.MouseEventArgs args)
        {
            CommonMouseHandler(sender, TouchActionType.Entered, args);
        }

        void OnPointerPressed(object sender, System.Windows.Input.MouseEventArgs args)
        {
            CommonMouseHandler(sender, TouchActionType.Pressed, args);

            // With Capture set, later moves and the release are delivered to this element even
            // after the pointer leaves it. The release handler ends the capture.
            if (effect.Capture)
            {
                (sender as Native.FrameworkElement).CaptureMouse();
            }
        }

        void OnPointerMoved(object sender, System.Windows.Input.MouseEventArgs args)
        {
            CommonMouseHandler(sender, TouchActionType.Moved, args);
        }

        void OnPointerReleased(object sender, System.Windows.Input.MouseEventArgs args)
        {
            // Release runs whether or not Capture was requested. In WPF it has no effect when this
            // element holds no capture.
            CommonMouseHandler(sender, TouchActionType.Released, args);
            (sender as Native.FrameworkElement).ReleaseMouseCapture();
        }

        void OnPointerExited(object sender, System.Windows.Input.MouseEventArgs args)
        {
            CommonMouseHandler(sender, TouchActionType.Exited, args);
        }

		void OnTouchLeave(object sender, System.Windows.Input.TouchEventArgs args)
		{
			CommonTouchHandler(sender, TouchActionType.Exited, args);
		}

		void OnTouchUp(object sender, System.Windows.Input.TouchEventArgs args)
		{
			CommonTouchHandler(sender, TouchActionType.Released, args);
		}

		void OnTouchMove(object sender, System.Windows.Input.TouchEventArgs args)
		{
			CommonTouchHandler(sender, TouchActionType.Moved, args);
		}

		void OnTouchDown(object sender, System.Windows.Input.TouchEventArgs args)
		{
			CommonTouchHandler(sender, TouchActionType.Pressed, args);
		}

		void OnTouchEnter(object sender, System.Windows.Input.TouchEventArgs args)
		{
			CommonTouchHandler(sender, TouchActionType.Entered, args);
		}

        private void FrameworkElement_StylusLeave(object sender, System.Windows.Input.StylusEventArgs e)
        {
            CommonStylusHandler(sender, TouchActionType.Exited, e);
        }

        void CommonMouseHandler(object sender, TouchActionType touchActionType, System.Windows.Input.MouseEventArgs args)
        {
            var position = args.GetPosition(sender as Native.UIElement);
            // Contact means the left button is down. A move with no button down gives false, and
            // so does a right-button press.
            bool isInContact = (args.MouseDevice.LeftButton == System.Windows.Input.MouseButtonState.Pressed);
            CommonHandler(touchActionType, position, isInContact, args);
        }

		void CommonTouchHandler(object sender, TouchActionType touchActionType, System.Windows.Input.TouchEventArgs args)
		{
			var position = args.GetTouchPoint(sender as Native.UIElement).Position;
			// Touch has no button state, so every touch event except Released counts as in
			// contact, including Entered and Exited.
			bool isInContact = (touchActionType != TouchActionType.Released);
			CommonHandler(touchActionType, position, isInContact, args);
		}

        void CommonStylusHandler(object sender, TouchActionType touchActionType, System.Windows.Input.StylusEventArgs args)
		{
            var position = args.GetPosition(sender as Native.UIElement);
            // Only StylusLeave reaches here, with Exited, so stylus input always reports contact
            // as true.
            bool isInContact = (touchActionType != TouchActionType.Released);
            CommonHandler(touchActionType, position, isInContact, args);
        }

		void CommonHandler(TouchActionType touchActionType, System.Windows.Point position, bool isInContact, System.Windows.RoutedEventArgs routedEventArgs)
		{
            // This is the Forms view behind the WPF element that first received the event, when
            // that source is a FormsPanel; otherwise it is null.
            var element = (routedEventArgs.OriginalSource as FormsPanel)?.Element;

            // The id is always -1, whether the input came from mouse, touch or stylus.
            TouchActionEventArgs args = new TouchActionEventArgs(-1, touchActionType, new Point(position.X, position.Y), isInContact, element);
			
			// The first argument is the element the effect is attached to, while args carries the
			// source element, which may differ.
			onTouchAction(Element, args);
		}
    }
}
