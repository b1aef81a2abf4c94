/*
 * Draws a spinning arc on a SkiaSharp canvas in place of a native activity indicator. Once loaded,
 * the view reads the display density and commits an Animation that sweeps currentAngle from 0 to
 * 360 and redraws the canvas on every step. The paint handler turns currentAngle and
 * displayDensity into a thick, round-capped arc. The sweep repeats while the view stays loaded and
 * visible. Hiding or unloading the view cancels the animation and resets the angle, and Start
 * calls Stop before it commits a new animation.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using Microsoft.Extensions.Logging;
using BraviTra.Effects;
using Sylenix.Logging;
using SkiaSharp.Views.Forms;
using Xamarin.Essentials;
using Color = Xamarin.Forms.Color;
using Device = Xamarin.Forms.Device;

namespace BraviTra.Controls
{
    /// <summary>
    /// A standard Xamarin.Forms.ActivityIndicator replacement which does not use native indicators. 
    /// This is prefered to use on lower end devices where the native indicator may not be available, supported, or smooth.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Spinner : ContentView
    {
        private static ILogger log => LogHelper.GetLogger<Spinner>();

        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(Spinner), Color.Black, BindingMode.TwoWay);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Spinner), Color.Black, BindingMode.TwoWay);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(Spinner), default(string), BindingMode.TwoWay);

        /// <summary>
        /// Length of one full revolution, which Start turns into 1500 ms for the animation.
        /// </summary>
        private const float cycleTimeSeconds = 1.5f;
        private float currentAngle;
        /// <summary>
        /// Scales the stroke width in the paint handler. It is set to 1 on WPF and otherwise
        /// follows the main display.
        /// </summary>
        private double displayDensity;
        private bool isLoaded;
        private readonly Stopwatch stopwatch = new Stopwatch();
        
        public Spinner()
        {
            InitializeComponent();
            
            Circle.InvalidateSurface();
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
        
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);

            if ("IsVisible".Equals(propertyName))
            {
                if (IsVisible)
                    Start();
                else
                    Stop();
            }
        }

        private void Spinner_OnLoaded(object sender, System.EventArgs e)
        {
            isLoaded = true;

            // WPF gets a fixed density of 1 and never subscribes to display changes.
            if (Device.RuntimePlatform == "WPF")
                displayDensity = 1;
            else
            {
                displayDensity = DeviceDisplay.MainDisplayInfo.Density;
                DeviceDisplay.MainDisplayInfoChanged += DeviceDisplay_MainDisplayInfoChanged;
            }

            Start();
        }

        private void DeviceDisplay_MainDisplayInfoChanged(object sender, DisplayInfoChangedEventArgs e)
        {
            displayDensity = DeviceDisplay.MainDisplayInfo.Density;
        }

        private void Spinner_OnUnloaded(object sender, System.EventArgs e)
        {
            // A NotImplementedException from the unsubscribe is ignored, so the flag is still
            // cleared and Stop still runs.
            try
            {
                DeviceDisplay.MainDisplayInfoChanged -= DeviceDisplay_MainDisplayInfoChanged;
            }
            catch (System.NotImplementedException)
            {
            }
            isLoaded = false;
            Stop();
        }

        private void Start()
        {
            try
            {
                // Cancels any running sweep and puts the angle back to 0 before a new one is
                // committed.
                Stop();

                var cycleTime = TimeSpan.FromSeconds(cycleTimeSeconds);
                var animation = new Animation((m) =>
                {
                    currentAngle = (float)m;
                    Circle.InvalidateSurface();
                }, 0, 360, Easing.Linear);

                // Steps arrive about every 16 ms. The repeat callback restarts the 0 to 360 sweep
                // while the view is loaded and visible, and ends it once either becomes false.
                animation.Commit(Circle, nameof(Spinner), 16, (uint)cycleTime.TotalMilliseconds, null, null, () => isLoaded && IsVisible);
            }
            catch (System.Exception e)
            {
                log.Error(m => m("An error occurred when rotating the spinner.", Array.Empty<object>()), e);
            }
        }
        
        private void Stop()
        {
            Circle.CancelAnimations();
            // Resetting here makes the next drawn frame start from the top position.
            currentAngle = 0;
        }

        private void OnCanvasViewPaintSurface(object sender, SKPaintSurfaceEventArgs args)
        {
            var info = args.Info;
            var surface = args.Surface;
            var canvas = surface.Canvas;

            // At density 2 the stroke is 15 pixels wide.
            var strokeWidth = (float)(displayDensity * 7.5);
            var center = new SKPoint(info.Width / 2, info.Height / 2);
            // The stroke width is subtracted so the wide stroke stays inside the canvas. For
            // example, a 100 by 80 canvas at density 2 gives center (50, 40) and radius 40 - 15 =
            // 25.
            var radius = (Math.Min(info.Width, info.Height) / 2) - strokeWidth;
            var arcBounds = new SKRect(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);

            canvas.Clear();

            using (var paint = new SKPaint
            {
                StrokeWidth = strokeWidth,
                StrokeCap = SKStrokeCap.Round,
                Style = SKPaintStyle.Stroke,
                Color = Color.ToSKColor()
            })
            using (var path = new SKPath())
            {
                // The -90 moves angle 0 from the right side to the top. The start is pushed
                // forward by strokeWidth and the sweep is cut by twice that, which leaves a gap
                // between the round caps. With stroke 15 the arc sweeps 330 degrees.
                var start = currentAngle - 90 + strokeWidth;
                var end = 360 - (strokeWidth * 2);

                path.AddArc(arcBounds, start, end);
                canvas.DrawPath(path, paint);
            }
        }
    }
}
