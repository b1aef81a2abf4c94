/*
 * A Xamarin.Forms view for one status icon, configured through five bindable properties: a main
 * icon string, a bottom-right icon string, a rotation value and two flags. Each CLR property only
 * forwards to GetValue or SetValue, so XAML bindings and code share one stored value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusBarIcon : ContentView
    {
        public StatusBarIcon()
        {
            // Loads the compiled XAML layout, which must happen before any element it declares is
            // used.
            InitializeComponent();
        }

        /// <summary>
        /// Both icon strings default to null, rotation to 0 and both flags to false; all bind
        /// one-way, so the view never writes back to its source.
        /// </summary>
        public static readonly BindableProperty IconProperty = BindableProperty.Create("Icon", typeof(string), typeof(MenuItem), null, BindingMode.OneWay);
        public static readonly BindableProperty BottomRightIconProperty = BindableProperty.Create("BottomRightIcon", typeof(string), typeof(MenuItem), null, BindingMode.OneWay);
        public static readonly BindableProperty IconRotateProperty = BindableProperty.Create("IconRotate", typeof(double), typeof(MenuItem), (double)0, BindingMode.OneWay);
        public static readonly BindableProperty IsGoodProperty = BindableProperty.Create("IsGood", typeof(bool), typeof(MenuItem), false, BindingMode.OneWay);
        public static readonly BindableProperty IsBadProperty = BindableProperty.Create("IsBad", typeof(bool), typeof(MenuItem), false, BindingMode.OneWay);

        public string Icon
        {
            get { return (string)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public string BottomRightIcon
        {
            get { return (string)GetValue(BottomRightIconProperty); }
            set { SetValue(BottomRightIconProperty, value); }
        }

        public double IconRotate
        {
            // This unboxing works because the default was boxed as a double; an int default such
            // as a plain 0 would make the cast throw.
            get { return (double)GetValue(IconRotateProperty); }
            set { SetValue(IconRotateProperty, value); }
        }

        public bool IsGood
        {
            get { return (bool)GetValue(IsGoodProperty); }
            set { SetValue(IsGoodProperty, value); }
        }

        public bool IsBad
        {
            get { return (bool)GetValue(IsBadProperty); }
            set { SetValue(IsBadProperty, value); }
        }
    }
}
