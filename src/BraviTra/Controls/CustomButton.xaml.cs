/*
 * Extends the content button with a text label whose text, color, font family and size are
 * bindable properties. When the control gets a parent, the text color is taken from the button's
 * theme. It is either linked to an application resource so it follows resource changes, or copied
 * once from a plain theme. The base class then applies the background the same way.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomButton : CustomContentButton
    {
        #region BindableProperties

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(CustomButton), null
                , BindingMode.TwoWay, null, null, null, null, null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(CustomButton), Color.White
                , BindingMode.TwoWay, null, null, null, null, null);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(CustomButton), null
                , BindingMode.TwoWay, null, null, null, null, null);

        /// <summary>
        /// The default font size is read from the application resources once, when the type's
        /// static fields are first initialized, so Application.Current must already hold a
        /// "FontSizeS" entry by then.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(CustomButton), Application.Current.Resources["FontSizeS"]
                , BindingMode.TwoWay, null, null, null, null, null);

        #endregion //BindableProperties

        #region Properties

        /// <summary>
        /// The Button Content Text.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The Button Content Text Color.
        /// </summary>
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
            set { SetValue(TextColorProperty, value); }
        }

        /// <summary>
        /// The Button Content Font.
        /// </summary>
        public string FontFamily
        {
            get { return (string)GetValue(FontFamilyProperty); }
            set { SetValue(FontFamilyProperty, value); }
        }

        /// <summary>
        /// The Button Content Font Size.
        /// </summary>
        public double FontSize
        {
            get { return (double)GetValue(FontSizeProperty); }
            set { SetValue(FontSizeProperty, value); }
        }

        #endregion //Properties

        /// <summary>
        /// Construct a new <see cref="CustomButton"/> instance.
        /// </summary>
        public CustomButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before base.OnParentSet so text and background both come from the same Theme; an
        /// unknown Class makes the Theme getter throw here.
        /// </summary>
        protected override void OnParentSet()
        {
            if (Theme is DynamicCustomButtonTheme dynTheme)
            {
                this.SetDynamicResource(CustomButton.TextColorProperty, dynTheme.TextColorKey);
            }
            else
            {
                // A plain theme's color is copied, so later changes to that theme object are not
                // picked up by this control.
                TextColor = Theme.TextColor;
            }
            base.OnParentSet();
        }
    }
}
