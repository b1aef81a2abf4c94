/*
 * Draws a three-part bar whose segment widths show where a warning threshold and an alarm
 * threshold fall between a minimum and a maximum. Every bindable property change calls the same
 * Redraw method, and so does a change of the log-scale flag on the Settings singleton. Redraw
 * passes the four numbers through ValueBar.ApplyScale and turns the scaled gaps into star widths
 * on the three grid columns built by InitializeComponent. For that reason the columns must exist
 * before the first redraw runs.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Sylenix.CS.Models.NotifyPropertyChanged;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using BraviTra.Core;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThresholdBar : ContentView
    {
        /// <summary>
        /// The logger is fetched from LogHelper on each access, not cached in a field.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<ThresholdBar>();

        /// <summary>
        /// The handler is kept in a field so that the same delegate instance can later be removed
        /// from the Settings event and added again.
        /// </summary>
        private readonly System.ComponentModel.PropertyChangedEventHandler settingsHandler;

        /// <summary>
        /// A proportional drawing needs Minimum &lt;= WarningThreshold &lt;= AlarmThreshold &lt;=
        /// Maximum on the raw values. Any other order makes Redraw fall back to a fixed layout.
        /// </summary>
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(
            propertyName: nameof(Minimum),
            returnType: typeof(double),
            declaringType: typeof(ThresholdBar),
            defaultValue: 0d,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public static readonly BindableProperty WarningThresholdProperty = BindableProperty.Create(
            propertyName: nameof(WarningThreshold),
            returnType: typeof(double),
            declaringType: typeof(ThresholdBar),
            defaultValue: 1d,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public static readonly BindableProperty AlarmThresholdProperty = BindableProperty.Create(
            propertyName: nameof(AlarmThreshold),
            returnType: typeof(double),
            declaringType: typeof(ThresholdBar),
            defaultValue: 1d,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(
            propertyName: nameof(Maximum),
            returnType: typeof(double),
            declaringType: typeof(ThresholdBar),
            defaultValue: 1d,
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        /// <summary>
        /// The colour properties also route through Redraw, so a colour change recomputes the
        /// column widths as well.
        /// </summary>
        public static readonly BindableProperty NonAlarmColorProperty = BindableProperty.Create(
            propertyName: nameof(NonAlarmColor),
            returnType: typeof(Color),
            declaringType: typeof(ThresholdBar),
            defaultValue: Color.FromHex("#808080"),
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public static readonly BindableProperty WarningColorProperty = BindableProperty.Create(
            propertyName: nameof(WarningColor),
            returnType: typeof(Color),
            declaringType: typeof(ThresholdBar),
            defaultValue: Color.FromHex("#B4B4B4"),
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public static readonly BindableProperty AlarmColorProperty = BindableProperty.Create(
            propertyName: nameof(AlarmColor),
            returnType: typeof(Color),
            declaringType: typeof(ThresholdBar),
            defaultValue: Color.FromHex("#D8D8D8"),
            defaultBindingMode: BindingMode.OneWay,
            validateValue: null,
            propertyChanged: Redraw);

        public ThresholdBar()
        {
            InitializeComponent();
            // The lambda is static and receives the control as its first parameter, so the lambda
            // itself captures nothing.
            settingsHandler = WeakSettingsHandler.Create(this, static (bar, sender, e) => bar.Settings_PropertyChanged(sender, e));
            Settings.Instance.PropertyChanged += settingsHandler;
            // Xamarin.Forms does not raise propertyChanged for default values, so this call
            // produces the first layout from the defaults.
            Redraw();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // A null binding context is taken as the point where the control is dropped, and a new
            // one as the point where it is used again. The Settings singleton holds this control
            // only weakly, so this just stops or restarts the redraws.
            Settings.Instance.PropertyChanged -= settingsHandler;
            // Removing before adding keeps at most one subscription, even when the context changes
            // from one non-null value to another or the constructor has already subscribed.
            if (BindingContext != null)
                Settings.Instance.PropertyChanged += settingsHandler;
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double WarningThreshold
        {
            get => (double)GetValue(WarningThresholdProperty);
            set => SetValue(WarningThresholdProperty, value);
        }

        public double AlarmThreshold
        {
            get => (double)GetValue(AlarmThresholdProperty);
            set => SetValue(AlarmThresholdProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public Color NonAlarmColor
        {
            get => (Color)GetValue(NonAlarmColorProperty);
            set => SetValue(NonAlarmColorProperty, value);
        }

        public Color WarningColor
        {
            get => (Color)GetValue(WarningColorProperty);
            set => SetValue(WarningColorProperty, value);
        }

        public Color AlarmColor
        {
            get => (Color)GetValue(AlarmColorProperty);
            set => SetValue(AlarmColorProperty, value);
        }

        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Changes to any other setting are ignored.
            if (e.PropertyName == nameof(Settings.IsLogScaleEnabled))
                Redraw();
        }

        /// <summary>
        /// All seven bindable properties share this callback, and it ignores the old and new values
        /// because Redraw reads the current ones.
        /// </summary>
        private static void Redraw(BindableObject bindable, object oldValue, object newValue)
        {
            ((ThresholdBar)bindable).Redraw();
        }

        private void Redraw()
        {
            try
            {
                // This is the smallest star weight any column gets, which keeps every weight above
                // zero and below one.
                double minWidthColumn = 1E-07;
                // The order check runs on the unscaled values. Scaling can still yield NaN, which
                // the next check catches.
                if (Minimum <= WarningThreshold &&
                    WarningThreshold <= AlarmThreshold &&
                    AlarmThreshold <= Maximum)
                {
                    double max = ValueBar.ApplyScale(Maximum);
                    double min = ValueBar.ApplyScale(Minimum);
                    double alarmThreshold = ValueBar.ApplyScale(AlarmThreshold);
                    double warningThreshold = ValueBar.ApplyScale(WarningThreshold);
                    double range = max - min;
                    double alarmRange = alarmThreshold - warningThreshold;
                    double warningRange = warningThreshold - min;
                    // The range is zero when Minimum equals Maximum after scaling. Either of those
                    // cases leads to the fallback layout.
                    if (range != 0 && !double.IsNaN(alarmRange) && !double.IsNaN(warningRange))
                    {
                        // Suppose ApplyScale left values unchanged, with min 0, warning 25, alarm
                        // 75 and max 100. The range is then 100, so this column gets 25/100 = 0.25
                        // and the next gets 50/100 = 0.5.
                        double warningWidthColumn = Math.Min(Math.Max(minWidthColumn, warningRange / range), 1 - minWidthColumn);
                        double alarmWidthColumn = Math.Min(Math.Max(minWidthColumn, alarmRange / range), 1 - minWidthColumn);
                        // The last column takes what the first two leave over. In the example that
                        // is 1 - 0.75 = 0.25, and it is clamped in the same way, so its weight
                        // stays positive even when the first two sum to more than one.
                        double nonAlarmWidthColumn = Math.Min(Math.Max(minWidthColumn, 1 - (warningWidthColumn + alarmWidthColumn)), 1 - minWidthColumn);

                        // Star widths are relative weights, so the three columns split the
                        // available width in proportion to these numbers.
                        Column0.Width = new GridLength(warningWidthColumn, GridUnitType.Star);
                        Column1.Width = new GridLength(alarmWidthColumn, GridUnitType.Star);
                        Column2.Width = new GridLength(nonAlarmWidthColumn, GridUnitType.Star);
                    }
                    else
                    {
                        // In the fallback, nearly all the weight goes to the first column and the
                        // other two shrink to a sliver.
                        Column0.Width = new GridLength(1 - 2 * minWidthColumn, GridUnitType.Star);
                        Column1.Width = new GridLength(minWidthColumn, GridUnitType.Star);
                        Column2.Width = new GridLength(minWidthColumn, GridUnitType.Star);
                    }
                }
                else
                {
                    // The same fallback applies when the values are out of order, for example a
                    // WarningThreshold above AlarmThreshold.
                    Column0.Width = new GridLength(1 - 2 * minWidthColumn, GridUnitType.Star);
                    Column1.Width = new GridLength(minWidthColumn, GridUnitType.Star);
                    Column2.Width = new GridLength(minWidthColumn, GridUnitType.Star);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged with the four values and not rethrown, so a setter or
                // the constructor never fails here. The columns keep whatever widths were last
                // assigned.
                log.Error(m => m("An error occurred when drawing the threshold bar. (minimum: {0}, warning: {1}, alarm: {2}, maximum: {3})", new object[] { Minimum, WarningThreshold, AlarmThreshold, Maximum }), ex);
            }
        }
    }
}
