/*
 * A settings toggle view whose toggled state, prompt, on/off labels and on/off descriptions are
 * all bindable properties. Each property wrapper only reads or writes its BindableProperty, so
 * bindings, styles and code all share the same stored values. The layout comes from the compiled
 * XAML that the constructor loads.
 */
using BraviTra.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsToggleButton : ContentView
    {
        /// <summary>
        /// Binds OneWay by default, so a binding that names no mode carries source changes into the
        /// control but never writes a changed IsToggled back to the source. A caller that needs
        /// that must ask for TwoWay.
        /// </summary>
        public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(
            nameof(IsToggled),
            typeof(bool),
            typeof(SettingsToggleButton),
            defaultValue: false,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty PromptProperty = BindableProperty.Create(
            nameof(Prompt),
            typeof(string),
            typeof(SettingsToggleButton),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// The default is read from the resource once, when the type's static fields initialize,
        /// and every instance shares it.
        /// </summary>
        public static readonly BindableProperty OnTextProperty = BindableProperty.Create(
            nameof(OnText),
            typeof(string),
            typeof(SettingsToggleButton),
            defaultValue: LocalizedText.CustomSwitch_On,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty OffTextProperty = BindableProperty.Create(
            nameof(OffText),
            typeof(string),
            typeof(SettingsToggleButton),
            defaultValue: LocalizedText.CustomSwitch_Off,
            defaultBindingMode: BindingMode.OneWay);

        /// <summary>
        /// Both descriptions default to null, unlike the on/off texts, so they stay empty unless
        /// the control's user sets them.
        /// </summary>
        public static readonly BindableProperty OnDescriptionProperty = BindableProperty.Create(
            nameof(OnDescription),
            typeof(string),
            typeof(SettingsToggleButton),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public static readonly BindableProperty OffDescriptionProperty = BindableProperty.Create(
            nameof(OffDescription),
            typeof(string),
            typeof(SettingsToggleButton),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

        public SettingsToggleButton()
        {
            InitializeComponent();

            // Reads the resources again for each new instance and stores them as local values, so
            // a Style setter for these two properties will not take effect. Attributes set where
            // the control is used are applied after the constructor and still replace them.
            OnText = LocalizedText.CustomSwitch_On;
            OffText = LocalizedText.CustomSwitch_Off;
        }


        public Boolean IsToggled
        {
            get { return (Boolean)GetValue(IsToggledProperty); }
            set { SetValue(IsToggledProperty, value); }
        }

        public String Prompt
        {
            get { return (String)GetValue(PromptProperty); }
            set { SetValue(PromptProperty, value); }
        }

        public String OnText
        {
            get { return (String)GetValue(OnTextProperty); }
            set { SetValue(OnTextProperty, value); }
        }

        public String OffText
        {
            get { return (String)GetValue(OffTextProperty); }
            set { SetValue(OffTextProperty, value); }
        }

        public String OnDescription
        {
            get { return (String)GetValue(OnDescriptionProperty); }
            set { SetValue(OnDescriptionProperty, value); }
        }

        public String OffDescription
        {
            get { return (String)GetValue(OffDescriptionProperty); }
            set { SetValue(OffDescriptionProperty, value); }
        }


    }
}
