/*
 * Provides a tappable themed container whose content sits in a ContentPresenter with a
 * HoverOverlay on top. Colors come from a CustomButtonTheme, picked by Class unless a theme is set
 * directly. The background is applied when the control gets a parent, and overlay colors are
 * derived from the background on each touch or enabled change. Touch events update a hover flag
 * that both the touch handler and the enabled handler read, so re-enabling restores the right
 * look. Taps are forwarded as Tapped only while enabled.
 */
using System;
using Sylenix;
using BraviTra.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomContentButton : ContentView
    {
        #region BindableProperties

        public static readonly BindableProperty CustomContentProperty =
            BindableProperty.Create(nameof(CustomContent), typeof(View), typeof(CustomContentButton), null
                , BindingMode.TwoWay, null, null, null, null, null);

        public static readonly BindableProperty ClassProperty =
            BindableProperty.Create(nameof(Class), typeof(ButtonClass), typeof(CustomContentButton), ButtonClass.Default
                , BindingMode.TwoWay, null, null, null, null, null);

        #endregion //BindableProperties

        #region Properties

        /// <summary>
        /// The Button Content.
        /// </summary>
        public View CustomContent
        {
            get { return (View)GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }

        /// <summary>
        /// The Button Theme Class.
        /// </summary>
        public ButtonClass Class
        {
            get => (ButtonClass)GetValue(ClassProperty);
            set => SetValue(ClassProperty, value);
        }

        #endregion //Properties

        /// <summary>
        /// Tracks whether the pointer is over the control even while disabled, so the overlay shows
        /// the right state once it is enabled again.
        /// </summary>
        private bool isMouseOver;
        private CustomButtonTheme theme;

        /// <summary>
        /// Shared by every instance; each holds only resource keys, so the colors follow whatever
        /// those resources hold when read.
        /// </summary>
        private static readonly CustomButtonTheme DEFAULT_THEME = new DynamicCustomButtonTheme("DefaultButtonColor", "DefaultButtonTextColor");
        private static readonly CustomButtonTheme DISCRETE_THEME = new DynamicCustomButtonTheme("DiscreteButtonColor", "DiscreteButtonTextColor");
        private static readonly CustomButtonTheme INFO_THEME = new DynamicCustomButtonTheme("InfoButtonColor", "InfoButtonTextColor");
        private static readonly CustomButtonTheme PRIMARY_THEME = new DynamicCustomButtonTheme("PrimaryButtonColor", "PrimaryButtonTextColor");
        private static readonly CustomButtonTheme WARNING_THEME = new DynamicCustomButtonTheme("WarningButtonColor", "WarningButtonTextColor");
        private static readonly CustomButtonTheme SUCCESS_THEME = new DynamicCustomButtonTheme("SuccessButtonColor", "SuccessButtonTextColor");

        public event EventHandler Tapped;

        /// <summary>
        /// Construct a new <see cref="CustomContentButton"/> instance.
        /// </summary>
        public CustomContentButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Drops taps while disabled, so subscribers never receive Tapped from a disabled button.
        /// </summary>
        private void Button_Tapped(object sender, EventArgs e)
        {
            if (IsEnabled)
                Tapped?.Invoke(this, e);
        }

        private void CustomButton_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only IsEnabled changes are handled; every other property notification is ignored.
            if (e.PropertyName == nameof(IsEnabled))
            {
                if (IsEnabled)
                {
                    ContentPresenter.Opacity = 1.0;
                    HoverOverlay.BackgroundColor = isMouseOver == true ? Theme.HoverColor : Color.Transparent;
                }
                else
                {
                    // Disabled: content is dimmed to 0.64 opacity and the overlay shows
                    // DisabledColor whatever the hover state.
                    ContentPresenter.Opacity = 0.64;
                    HoverOverlay.BackgroundColor = Theme.DisabledColor;
                }
            }
        }

        private void Button_OnTouch(object sender, TouchActionEventArgs e)
        {
            // The hover flag is updated before the enabled check so it stays correct while the
            // button is disabled.
            switch (e.Type)
            {
                case TouchActionType.Entered:
                    isMouseOver = true;
                    break;

                case TouchActionType.Exited:
                    isMouseOver = false;
                    break;
            }
            if (IsEnabled)
            {
                switch (e.Type)
                {
                    case TouchActionType.Entered:
                        HoverOverlay.BackgroundColor = Theme.HoverColor;
                        break;
                    case TouchActionType.Exited:
                        HoverOverlay.BackgroundColor = Color.Transparent;
                        break;
                    case TouchActionType.Pressed:
                        HoverOverlay.BackgroundColor = Theme.PressedColor;
                        break;
                    case TouchActionType.Released:
                        // On release the overlay returns to HoverColor only if the pointer is
                        // still over the control: Entered, Pressed, Released ends on HoverColor,
                        // while Pressed, Exited, Released ends transparent.
                        HoverOverlay.BackgroundColor = isMouseOver == true ? Theme.HoverColor : Color.Transparent;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies the background when the control is attached; a dynamic theme links
        /// BackgroundColor to its resource key so later resource changes restyle the button, while
        /// a plain theme's color is copied once.
        /// </summary>
        protected override void OnParentSet()
        {
            if (Theme is DynamicCustomButtonTheme dynTheme)
            {
                this.SetDynamicResource(BackgroundColorProperty, dynTheme.BackgroundColorKey);
            }
            else
            {
                BackgroundColor = Theme.BackgroundColor;
            }
            base.OnParentSet();
        }

        public CustomButtonTheme Theme
        {
            get
            {
                // An explicitly set theme wins over Class; with none set, each ButtonClass maps to
                // a shared static theme and any other value throws NotImplementedException.
                return theme ?? Class switch
                {
                    ButtonClass.Default => DEFAULT_THEME,
                    ButtonClass.Discrete => DISCRETE_THEME,
                    ButtonClass.Info => INFO_THEME,
                    ButtonClass.Primary => PRIMARY_THEME,
                    ButtonClass.Warning => WARNING_THEME,
                    ButtonClass.Success => SUCCESS_THEME,
                    _ => throw new NotImplementedException($"{nameof(CustomButtonTheme)} doesn't exist for {Class.ToDisplayString()}.")
                };
            }
            set
            {
                this.theme = value;
            }
        }

        /// <summary>
        /// Looks up its colors in Application.Current.Resources by key on every read; its setters
        /// throw NotSupportedException, so its colors change only through the resources.
        /// </summary>
        protected class DynamicCustomButtonTheme : CustomButtonTheme
        {
            public DynamicCustomButtonTheme(string rootColorKey, string textColorKey)
            {
                BackgroundColorKey = rootColorKey;
                TextColorKey = textColorKey;
            }

            public string BackgroundColorKey { get; }
            public string TextColorKey { get; }

            public override Color TextColor
            {
                get => (Color)Application.Current.Resources[TextColorKey];
                set => throw new NotSupportedException($"Setting {nameof(DynamicCustomButtonTheme)}.{nameof(TextColor)} explicitly is not supported.");
            }

            public override Color BackgroundColor
            {
                get => (Color)Application.Current.Resources[BackgroundColorKey];
                set => throw new NotSupportedException($"Setting {nameof(DynamicCustomButtonTheme)}.{nameof(BackgroundColor)} explicitly is not supported.");
            }
        }
    }

    public class CustomButtonTheme
    {
        public CustomButtonTheme()
        {
        }

        public virtual Color BackgroundColor { get; set; }
        public virtual Color TextColor { get; set; }

        /// <summary>
        /// Computed from BackgroundColor on every read, so for a dynamic theme these follow the
        /// current resource value; pressed uses a larger luminosity decrease than hover.
        /// </summary>
        public Color HoverColor => BackgroundColor.DecreaseLuminosity(0.25);
        public Color DisabledColor => BackgroundColor.IncreaseLuminosity(0.30);
        public Color PressedColor => BackgroundColor.DecreaseLuminosity(0.35);
    }
}
