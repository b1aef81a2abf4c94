/*
 * A XAML-backed list control that exposes its configuration as bindable properties, which the
 * markup presumably binds to. It builds a default item panel per instance, re-raises selection and
 * tap events with itself as sender, binds item labels to configurable member paths when they load,
 * and tints an item while a touch is over it. The selected colors start as links to application
 * resources and can be overridden by callers.
 */
using System;
using System.Collections;
using Sylenix.CS.EventArguments;
using BraviTra.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListBox : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListBox));

        /// <summary>
        /// The default value creator runs per ListBox, so each instance gets its own StackLayout
        /// rather than one panel shared across all lists; the panel's Orientation is bound to this
        /// ListBox, so changing Orientation later re-stacks the default panel.
        /// </summary>
        public static readonly BindableProperty ItemsPanelProperty = BindableProperty.Create(
            nameof(ItemsPanel), typeof(Layout<View>), typeof(ListBox), null, BindingMode.OneWay,
            null, null, null, null,
            bindable =>
            {
                var stackLayout = new StackLayout();
                var binding = new Binding
                {
                    Source = (ListBox) bindable,
                    Path = nameof(Orientation)
                };
                stackLayout.SetBinding(StackLayout.OrientationProperty, binding);
                return stackLayout;
            });

        /// <summary>
        /// Defaults to TwoWay, so a selection made inside the control is written back to whatever
        /// SelectedItem is bound to.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem),
            typeof(object), typeof(ListBox), null, BindingMode.TwoWay);

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(ListBox));

        public static readonly BindableProperty SubtextPathProperty =
            BindableProperty.Create(nameof(SubtextPath), typeof(string), typeof(ListBox));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(ControlTemplate), typeof(ListBox));

        /// <summary>
        /// Vertical is the default, which is also what the default panel's orientation binding
        /// picks up until Orientation is set.
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation),
            typeof(StackOrientation), typeof(ListBox), StackOrientation.Vertical);

        public static readonly BindableProperty SelectedItemBackgroundColorProperty = BindableProperty.Create(
            nameof(SelectedItemBackgroundColor),
            typeof(Color), typeof(ListBox));

        public static readonly BindableProperty ItemBackgroundColorProperty = BindableProperty.Create(
            nameof(ItemBackgroundColor),
            typeof(Color), typeof(ListBox), Color.FromHex("08080808"));

        public static readonly BindableProperty SelectedItemTextColorProperty = BindableProperty.Create(
            nameof(SelectedItemTextColor),
            typeof(Color), typeof(ListBox));

        public static readonly BindableProperty ItemTextColorProperty = BindableProperty.Create(nameof(ItemTextColor),
            typeof(Color), typeof(ListBox), Color.Black);

        /// <summary>
        /// Raised from the handlers below with the same event args received, but with this ListBox
        /// as sender.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
        public event EventHandler<EventArgs<object>> ItemTapped;

        public ListBox()
        {
            // These colors track the named resources and update if the resources change; a later
            // SetValue, in markup or code, replaces the resource link with a fixed value.
            SetDynamicResource(SelectedItemBackgroundColorProperty, "InfoButtonColor");
            SetDynamicResource(SelectedItemTextColorProperty, "InfoButtonTextColor");
            InitializeComponent();
        }

        public IEnumerable ItemsSource
        {
            get => (IEnumerable) GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public Layout<View> ItemsPanel
        {
            get => (Layout<View>) GetValue(ItemsPanelProperty);
            set => SetValue(ItemsPanelProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string DisplayMemberPath
        {
            get => GetValue(DisplayMemberPathProperty) as string;
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public string SubtextPath
        {
            get => GetValue(SubtextPathProperty) as string;
            set => SetValue(SubtextPathProperty, value);
        }

        public ControlTemplate ItemTemplate
        {
            get => GetValue(ItemTemplateProperty) as ControlTemplate;
            set => SetValue(ItemTemplateProperty, value);
        }

        public StackOrientation Orientation
        {
            get => (StackOrientation) GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public Color SelectedItemBackgroundColor
        {
            get => (Color) GetValue(SelectedItemBackgroundColorProperty);
            set => SetValue(SelectedItemBackgroundColorProperty, value);
        }

        public Color ItemBackgroundColor
        {
            get => (Color) GetValue(ItemBackgroundColorProperty);
            set => SetValue(ItemBackgroundColorProperty, value);
        }

        public Color SelectedItemTextColor
        {
            get => (Color) GetValue(SelectedItemTextColorProperty);
            set => SetValue(SelectedItemTextColorProperty, value);
        }

        public Color ItemTextColor
        {
            get => (Color) GetValue(ItemTextColorProperty);
            set => SetValue(ItemTextColorProperty, value);
        }

        /// <summary>
        /// Forwarding with this as sender lets subscribers use the ListBox itself rather than
        /// whatever raised the original event.
        /// </summary>
        private void ItemsControl_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            SelectedItemChanged?.Invoke(this, e);
        }

        private void ItemsControl_ItemTapped(object sender, EventArgs<object> e)
        {
            ItemTapped?.Invoke(this, e);
        }

        /// <summary>
        /// Runs when a display label loads; the binding has no Source, so it resolves
        /// DisplayMemberPath against the label's BindingContext, and the path is read only once, so
        /// changing DisplayMemberPath afterwards does not rebind labels that are already loaded.
        /// </summary>
        private void DisplayLabel_OnLoaded(object sender, EventArgs e)
        {
            var label = (Label) sender;
            var binding = new Binding
            {
                Path = DisplayMemberPath,
                Converter = (IValueConverter) Application.Current.Resources["StringFormat"]
            };
            label.SetBinding(Label.TextProperty, binding);
        }

        private void SubtextLabel_OnLoaded(object sender, EventArgs e)
        {
            // With no SubtextPath the label gets no binding and keeps whatever Text it already
            // had.
            if (SubtextPath != null)
            {
                var label = (Label) sender;
                var binding = new Binding()
                {
                    Path = SubtextPath,
                    Converter = (IValueConverter) Application.Current.Resources["StringFormat"]
                };
                label.SetBinding(Label.TextProperty, binding);
            }
        }

        /// <summary>
        /// The highlight is applied to the touched element itself; Entered sets the highlight color
        /// and Exited sets Transparent, and any other touch type leaves the color unchanged.
        /// </summary>
        private void Item_OnTouch(object sender, TouchActionEventArgs e)
        {
            var item = (VisualElement) sender;
            switch (e.Type)
            {
                case TouchActionType.Entered:
                    item.BackgroundColor = Color.FromHex("10080808");
                    break;
                case TouchActionType.Exited:
                    item.BackgroundColor = Color.Transparent;
                    break;
            }
        }
    }
}
