using System;

namespace BraviTra.Services
{
    /// <summary>
    /// What the platform knows of the user's input devices, and the keys pressed before any view
    /// handles them; the host registers it with the DependencyService.
    /// </summary>
    public interface IInputService
    {
        bool IsPointerSupported { get; }

        bool IsKeyboardConnected { get; }

        bool IsTouchKeyboardSupported { get; }

        event EventHandler PreviewKeyDown;
    }
}
