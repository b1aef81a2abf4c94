/*
 * Reports which input hardware is present. Each property read builds new capability objects, so
 * the answer reflects the devices attached at that moment. Pointer support means either touch or
 * mouse.
 */
using System;
using Windows.Devices.Input;
using BraviTra.Services;

namespace BraviTra.Uwp.Services
{
    public class UwpInputService : IInputService
    {
        public bool IsPointerSupported
        {
            get
            {
                var touchCapabilities = new TouchCapabilities();
                var mouseCapabilities = new MouseCapabilities();

                // The capability values are counts rather than flags, so any value above zero
                // means at least one device is present.
                return touchCapabilities.TouchPresent > 0 ||  mouseCapabilities.MousePresent > 0;
            }
        }

        public bool IsKeyboardConnected
        {
            // https://msdn.microsoft.com/en-us/library/windows/apps/windows.devices.input.keyboardcapabilities.aspx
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
                // Touch-keyboard support depends only on whether a touch device is present.
                return touchCapabilities.TouchPresent > 0;
            }
        }

        public event EventHandler PreviewKeyDown;
    }
}
