/*
 * A Xamarin.Forms layout that shows at most one of two progress bars, Hp10 or Hp07, chosen from
 * bindable dose-limit percentages. Three bindable properties share one change callback, which
 * re-reads all current values on every change, so the order in which bindings set them does not
 * matter. TextColor has no change callback here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoseMarginBar : StackLayout
    {
        /// <summary>
        /// The null default keeps this input out of the choice until a value is bound.
        /// </summary>
        public static readonly BindableProperty Hp10DoseLimitPercentProperty = BindableProperty.Create(nameof(Hp10DoseLimitPercent),
            typeof(double?), typeof(DoseMarginBar), null, propertyChanged: OnDoseLimitPercentChanged);

        public static readonly BindableProperty Hp07DoseLimitPercentProperty = BindableProperty.Create(nameof(Hp07DoseLimitPercent),
            typeof(double?), typeof(DoseMarginBar), null, propertyChanged: OnDoseLimitPercentChanged);

        /// <summary>
        /// Sharing the callback means toggling this flag re-runs the bar choice; while true,
        /// Hp07DoseLimitPercent is ignored entirely.
        /// </summary>
        public static readonly BindableProperty IsNeutronEpdProperty = BindableProperty.Create(nameof(IsNeutronEpd),
            typeof(bool), typeof(DoseMarginBar), false, propertyChanged: OnDoseLimitPercentChanged);
        
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor),
            typeof(Color), typeof(DoseMarginBar), default(Color));

        public DoseMarginBar()
        {
            // The named progress bars that the change callback toggles are only available after
            // this call.
            InitializeComponent();
        }

        public double? Hp10DoseLimitPercent
        {
            get 
            {
                return (double?)GetValue(Hp10DoseLimitPercentProperty);
            }

            set
            {
                SetValue(Hp10DoseLimitPercentProperty, value);
            }
        }

        public double? Hp07DoseLimitPercent
        {
            get
            {
                return (double?)GetValue(Hp07DoseLimitPercentProperty);
            }

            set
            {
                SetValue(Hp07DoseLimitPercentProperty, value);
            }
        }

        public bool IsNeutronEpd
        {
            get
            {
                return (bool)GetValue(IsNeutronEpdProperty);
            }

            set
            {
                SetValue(IsNeutronEpdProperty, value);
            }
        }


        public Color TextColor
        {
            get
            {
                return (Color)GetValue(TextColorProperty);
            }

            set
            {
                SetValue(TextColorProperty, value);
            }
        }

        private static void OnDoseLimitPercentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The cast holds because this callback is only registered on DoseMarginBar properties.
            var stack = (DoseMarginBar)bindable;

            // if Hp10 limit percent is non-null then adjust that progress bar
            if (stack.Hp10DoseLimitPercent != null)
            {
                // If Hp0.7 limit percent is not null and we're not neutron EPD then adjust respective progress bars that limit is highest
                if (stack.Hp07DoseLimitPercent != null && !stack.IsNeutronEpd)
                {
                    // These two conditions are complementary, so exactly one bar shows, and a tie
                    // goes to Hp10. For example, 80 and 80 shows Hp10, while 40 and 75 shows Hp07.
                    stack.Hp10ProgressBar.IsVisible = stack.Hp10DoseLimitPercent.Value >= stack.Hp07DoseLimitPercent.Value;
                    stack.Hp07ProgressBar.IsVisible = stack.Hp10DoseLimitPercent.Value < stack.Hp07DoseLimitPercent.Value;
                }

                // else just display Hp10 limit bar
                else
                {
                    stack.Hp10ProgressBar.IsVisible = true;
                    stack.Hp07ProgressBar.IsVisible = false;
                }
            }

            // alternatively if Hp07 limit percent is non-null and we're not neutron EPD then adjust that progress bar
            else if (stack.Hp07DoseLimitPercent != null && !stack.IsNeutronEpd)
            {
                // This branch is reached only when Hp10 is null and Hp07 has a value.
                stack.Hp10ProgressBar.IsVisible = false;
                stack.Hp07ProgressBar.IsVisible = true;
            }

            // else both are null so hide both bars
            else
            {
                // This branch also covers a set Hp07 on a neutron EPD when Hp10 is null.
                stack.Hp10ProgressBar.IsVisible = false;
                stack.Hp07ProgressBar.IsVisible = false;
            }
        }
    }
}
