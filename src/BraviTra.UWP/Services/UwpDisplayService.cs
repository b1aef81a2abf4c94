/*
 * Keeps the screen awake or lets it sleep through one DisplayRequest kept for the service's
 * lifetime: PreventSleep activates that request and AllowSleep releases it.
 */
using Windows.Graphics.Display;
using Windows.System.Display;
using BraviTra.Services;

namespace BraviTra.UWP.Services
{
    public class UwpDisplayService : DisplayService
    {
        private readonly DisplayRequest displayRequest;

        public UwpDisplayService()
        {
            displayRequest = new DisplayRequest();
        }

        public override void AllowSleep()
        {
            displayRequest.RequestRelease();
        }

        public override void PreventSleep()
        {
            displayRequest.RequestActive();
        }
    }
}
