using System;

namespace BraviTra.Core.Services
{
    /// <summary>
    /// Tells listeners that the user touched, clicked or typed. The host reports each activity
    /// through <see cref="OnUserActivity"/>.
    /// </summary>
    public class UserActivityService
    {
        public event EventHandler UserActivity;

        public void OnUserActivity() => UserActivity?.Invoke(this, EventArgs.Empty);
    }
}
