/*
 * Reports which input devices are present and forwards key-down activity as a parameterless
 * PreviewKeyDown event. The constructor hooks InputManager.PreProcessInput and Dispose unhooks it.
 * The capability properties run fresh Windows.Devices.Input queries on each read, and ToString
 * joins them into a readable list.
 */
using BraviTra.Services;
using System;
using System.Collections.Generic;
using System.Windows;
using Windows.Devices.Input;

namespace BraviTra.Wpf.Services
{
    internal class WpfInputService : IInputService, IDisposable
    {
        private readonly System.Windows.Input.InputManager inputManager;

        public event EventHandler PreviewKeyDown;

        public WpfInputService()
        {
            this.inputManager = System.Windows.Input.InputManager.Current;

            if (this.inputManager != null)
            {
                this.inputManager.PreProcessInput += this.InputManager_PreProcessInput;
            }
        }

        public void Dispose()
        {
            if (this.inputManager != null)
            {
                this.inputManager.PreProcessInput -= this.InputManager_PreProcessInput;
            }
        }

        public bool IsPointerSupported
        {
            get  
            {
                // The device counts as pointer-capable when either a touch digitizer or a mouse is
                // reported.
                var touchCapabilities = new TouchCapabilities();
                var mouseCapabilities = new MouseCapabilities();
                return touchCapabilities.TouchPresent > 0 || mouseCapabilities.MousePresent > 0;
            }
        }

        public bool IsKeyboardConnected
        {
            get
            {
                var keyboardCapabilities = new KeyboardCapabilities();
                return keyboardCapabilities.KeyboardPresent > 0;
            }
        }

        public bool IsTouchKeyboardSupported
        {
            get
            {
                var touchCapabilities = new TouchCapabilities();
                // Touch alone is not enough: more than one contact point is needed, so a
                // single-touch screen reports false.
                return touchCapabilities.TouchPresent > 0 && touchCapabilities.Contacts > 1;
            }
        }

        public override string ToString()
        {
            var collection = new List<string>();

            if (this.IsPointerSupported) collection.Add("Pointer");
            if (this.IsKeyboardConnected) collection.Add("Keyboard");
            if (this.IsTouchKeyboardSupported) collection.Add("Touch Keyboard");

            // With only pointer and keyboard present this gives "Pointer, Keyboard", and with
            // nothing detected it gives an empty string.
            return string.Join(", ", collection);
        }

        private void InputManager_PreProcessInput(object sender, System.Windows.Input.PreProcessInputEventArgs e)
        {
            // Only the preview key-down stage is forwarded. Other key stages also carry
            // KeyEventArgs but have a different RoutedEvent, and non-key input makes the cast
            // null, so the comparison fails.
            if ((e.StagingItem.Input as System.Windows.Input.KeyEventArgs)?.RoutedEvent == System.Windows.Input.Keyboard.PreviewKeyDownEvent)
            {
                this.PreviewKeyDown?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
