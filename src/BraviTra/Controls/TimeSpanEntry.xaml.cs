namespace BraviTra.Controls
{
    using System.Collections.Generic;
    using System.Linq;

    using Sylenix.Linq;

    using Humanizer;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

#pragma warning disable CS0618 // Type or member is obsolete

    /// <summary>
    /// A selector that has a time span as its value.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimeSpanEntry : ContentView
    {
        /// <summary>
        /// The selected value property.
        /// </summary>
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(System.TimeSpan), typeof(TimeSpanEntry), default(System.TimeSpan), BindingMode.TwoWay, propertyChanged: OnSelectedValueChanged);

        /// <summary>
        /// The selected item property.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(KeyValuePair<string, System.TimeSpan>), typeof(TimeSpanEntry), default(KeyValuePair<string, System.TimeSpan>), BindingMode.TwoWay, propertyChanged: OnSelectedItemChanged);

        /// <summary>
        /// The options property.
        /// </summary>
        public static readonly BindableProperty OptionsProperty = BindableProperty.Create(nameof(Options), typeof(KeyValuePair<string, System.TimeSpan>[]), typeof(TimeSpanEntry), default(KeyValuePair<string, System.TimeSpan>[]), BindingMode.OneWay, propertyChanged: OnOptionsChanged);

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeSpanEntry"/> class.
        /// </summary>
        public TimeSpanEntry()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the selected value.
        /// </summary>
        public System.TimeSpan SelectedValue
        {
            get => (System.TimeSpan)this.GetValue(SelectedValueProperty);
            set => this.SetValue(SelectedValueProperty, value);
        }

        /// <summary>
        /// Gets or sets the selected item.
        /// </summary>
        public KeyValuePair<string, System.TimeSpan> SelectedItem
        {
            get => (KeyValuePair<string, System.TimeSpan>)this.GetValue(SelectedItemProperty);
            set => this.SetValue(SelectedItemProperty, value);
        }

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        public KeyValuePair<string, System.TimeSpan>[] Options
        {
            get => (KeyValuePair<string, System.TimeSpan>[])this.GetValue(OptionsProperty);
            set => this.SetValue(OptionsProperty, value);
        }

        /// <summary>
        /// Called when the options value changes.
        /// </summary>
        /// <param name="bindable"> The bindable. </param>
        /// <param name="oldValue"> The old value. </param>
        /// <param name="newValue"> The new value. </param>
        private static void OnOptionsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((TimeSpanEntry)bindable).UpdateOptions();
        }

        /// <summary>
        /// Called when the <see cref="SelectedValueProperty"/> value changes.
        /// </summary>
        /// <param name="bindable"> The bindable. </param>
        /// <param name="oldValue"> The old value. </param>
        /// <param name="newValue"> The new value. </param>
        private static void OnSelectedValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = (TimeSpanEntry)bindable;
            var selectedValue = (System.TimeSpan)newValue;
            // Runs first so that a value outside the presets is added to Options before it is
            // looked up.
            instance.UpdateOptions();

            if (instance.Options != null && instance.Options.Any(m => m.Value == selectedValue, out var match))
            {
                // Compares durations, not labels, so an option with the same duration is not
                // replaced. The check also keeps the two change handlers from setting each other
                // in an endless loop.
                if (instance.SelectedItem.Value != match.Value)
                {
                    instance.SetValue(SelectedItemProperty, match);
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="SelectedItemProperty"/> value changes.
        /// </summary>
        /// <param name="bindable"> The bindable. </param>
        /// <param name="oldValue"> The old value. </param>
        /// <param name="newValue"> The new value. </param>
        private static void OnSelectedItemChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var instance = (TimeSpanEntry)bindable;
            var selectedItem = (KeyValuePair<string, System.TimeSpan>)newValue;
            instance.UpdateOptions();

            // A default item has a zero duration, so clearing the selection sets SelectedValue to
            // zero, and a zero option is then added to the list.
            var timeSpan = selectedItem.Value;
            // Same guard against ping-pong between SelectedItem and SelectedValue.
            if (instance.SelectedValue != timeSpan)
            {
                instance.SetValue(SelectedValueProperty, timeSpan);
            }
        }

        /// <summary>
        /// Updates the options.
        /// </summary>
        private void UpdateOptions()
        {
            var selectedValue = this.SelectedValue;
            if (this.Options == null)
            {
                return;
            }

            if (!this.Options.Select(m => m.Value).Contains(selectedValue))
            {
                // Works on a copy and assigns a new array, so the caller's array is left
                // unchanged.
                var options = this.Options.ToList();
                // Label comes from Humanizer with at most two units, e.g. 90 minutes becomes "1
                // hour, 30 minutes".
                var newOption = new KeyValuePair<string, System.TimeSpan>(selectedValue.Humanize(precision: 2), selectedValue);
                options.Add(newOption);
                // Assigning Options re-enters UpdateOptions through OnOptionsChanged; the value is
                // now present, so that second pass adds nothing and the recursion stops. OrderBy
                // keeps presets in ascending duration with the added entry in its place.
                this.Options = options.OrderBy(m => m.Value).ToArray();
            }
        }
    }
}
