using System.Linq;
using BraviTra.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;

[assembly: ExportEffect(typeof(BraviTra.Wpf.Effects.WpfViewLifecycleEffect), nameof(ViewLifecycleEffect))]
namespace BraviTra.Wpf.Effects
{
	/// <summary>
	/// Relays the native Loaded and Unloaded events to the shared ViewLifecycleEffect.
	/// </summary>
	public class WpfViewLifecycleEffect : PlatformEffect
	{
		System.Windows.FrameworkElement _nativeView;
		ViewLifecycleEffect _viewLifecycleEffect;

		protected override void OnAttached()
		{
			_viewLifecycleEffect = Element.Effects.OfType<ViewLifecycleEffect>().FirstOrDefault();

			// WPF uses Control for most things but for things like ContentPages it needs 
			// to use Container since there isn't a WPF equivalent control right now
			_nativeView = Control ?? Container;
			_nativeView.Loaded += NativeViewOnLoaded;
			_nativeView.Unloaded += NativeViewOnUnloaded;
		}

		protected override void OnDetached()
		{
			// Unloaded is raised on detach before unhooking, so shared code is told even when WPF
			// does not fire it.
			_viewLifecycleEffect?.RaiseUnloaded(Element);
			_nativeView.Loaded -= NativeViewOnLoaded;
			_nativeView.Unloaded -= NativeViewOnUnloaded;
		}

		void NativeViewOnLoaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			_viewLifecycleEffect?.RaiseLoaded(Element);
		}

		void NativeViewOnUnloaded(object sender, System.Windows.RoutedEventArgs routedEventArgs)
		{
			_viewLifecycleEffect?.RaiseUnloaded(Element);
		}
	}
}
