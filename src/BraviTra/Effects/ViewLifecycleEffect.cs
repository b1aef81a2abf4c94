/*
 * Routing effect resolved as XFLifecycle.ViewLifecycleEffect that exposes Loaded and Unloaded
 * events. The element passed to RaiseLoaded or RaiseUnloaded becomes the event sender.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using System;
using Xamarin.Forms;

namespace BraviTra.Effects
{
    public class ViewLifecycleEffect : RoutingEffect
    {
        /// <summary>
        /// Also serves as the prefix of the resolve name built in the constructor.
        /// </summary>
        public const string EffectGroupName = "XFLifecycle";

        public event EventHandler<EventArgs> Loaded;
        public event EventHandler<EventArgs> Unloaded;

        public ViewLifecycleEffect() : base($"{EffectGroupName}." + nameof(ViewLifecycleEffect))
        {
        }

        public void RaiseLoaded(Element element)
        {
            Loaded?.Invoke(element, EventArgs.Empty);
        }

        public void RaiseUnloaded(Element element)
        {
            Unloaded?.Invoke(element, EventArgs.Empty);
        }
    }
}
