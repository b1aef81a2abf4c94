/*
 * Base for content views shown inside a master page: while visible, it listens to a global
 * key-preview event, can keep the screen awake, and sets idle dimming. OnAppearing and
 * OnDisappearing are meant to run in pairs, with the second undoing the subscription and wake
 * request made by the first.
 */
using System;

using Microsoft.Extensions.DependencyInjection;

using Xamarin.Forms;

using BraviTra.Core;
using BraviTra.Core.Services;
using BraviTra.Services;


namespace BraviTra.Pages.DetailPages.Abstractions
{
    public abstract class DetailPage : ContentView
    {
        protected DetailPage()
        {
            // Uses the runtime type, so each subclass reports its own class name.
            Name = GetType().Name;
        }

        public string Name { get; }

        public virtual bool IsPinProtected
        {
            get { return false; }
        }

        protected virtual bool IsScreenKeepAliveEnabled { get; }

        protected virtual bool IsScreenDimOnIdleEnabled
        {
            get { return true; }
        }

        protected MasterPage Master { get; private set; }

        public virtual bool IsStartupPage
        {
            get { return false; }
        }

        public virtual void OnAppearing(MasterPage master)
        {
            Master = master;


            // Read again in OnDisappearing, so PreventSleep and AllowSleep pair up only if this
            // value stays the same while shown.
            if (IsScreenKeepAliveEnabled)
            {
                var displayService = ServiceLocator.ServiceProvider.GetService<DisplayService>();
                displayService.PreventSleep();
            }

            var inputService = DependencyService.Get<IInputService>(DependencyFetchTarget.GlobalInstance);
            // OnAppearing twice without OnDisappearing in between subscribes the handler twice.
            inputService.PreviewKeyDown += InputService_PreviewKeyDown;


            // Idle dimming is left untouched on devices without brightness control.
            if (AppState.Instance.IsBrightnessControlSupported)
            {
                DisplayBrightnessService displayBrightnessService = ServiceLocator.ServiceProvider.GetService<DisplayBrightnessService>();
                if (IsScreenDimOnIdleEnabled)
                {
                    displayBrightnessService.StartMonitoringUserIdle();
                }
                else
                {
                    displayBrightnessService.StopMonitoringUserIdle();
                }

            }
        }

        public virtual void OnDisappearing(MasterPage master)
        {
            var inputService = DependencyService.Get<IInputService>(DependencyFetchTarget.GlobalInstance);
            inputService.PreviewKeyDown -= InputService_PreviewKeyDown;


            if (IsScreenKeepAliveEnabled)
            {
                var displayService = ServiceLocator.ServiceProvider.GetService<DisplayService>();
                displayService.AllowSleep();
            }

            // Master holds a value only between appearing and disappearing.
            Master = null;
        }


        /// <summary>
        /// Does nothing by default; subclasses override it to handle keys while the page is shown.
        /// </summary>
        protected virtual void InputService_PreviewKeyDown(object sender, EventArgs e)
        {
        }
    }
}
