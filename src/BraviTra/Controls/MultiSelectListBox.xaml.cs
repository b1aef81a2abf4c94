/*
 * A Xamarin.Forms view that lists the items of ItemsSource and exposes the chosen ones as a
 * two-way bindable SelectedItems collection. Bindable properties also set the item text paths, the
 * colors, the item template and the layout direction. The private handlers forward events from an
 * inner control, with this view as sender. They also bind each item's labels to the member paths
 * set on this view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sylenix.CS.EventArguments;
using BraviTra.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ContentView = Xamarin.Forms.ContentView;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultiSelectListBox : ContentView
    {
        #region Public Events

        /// <summary>
        /// Re-raised with the inner control's event arguments unchanged; only the sender is
        /// replaced by this view.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> SelectedItemChanged;
        public event EventHandler<EventArgs<object>> ItemTapped;

        #endregion

        #region Public Properties

        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(MultiSelectListBox));

        /// <summary>
        /// A default value creator runs once per control, so each instance gets its own StackLayout
        /// rather than one shared panel. That panel's Orientation is bound to this control's
        /// Orientation, so changing Orientation re-lays it out. A panel assigned by the caller gets
        /// no such binding.
        /// </summary>
        public static readonly BindableProperty ItemsPanelProperty =
            BindableProperty.Create(nameof(ItemsPanel), typeof(Layout<View>), typeof(MultiSelectListBox),
                default(Layout<View>), defaultValueCreator: bindable =>
                {
                    var sl = (MultiSelectListBox) bindable;
                    var layout = new StackLayout();
                    var b = new Binding {Source = sl, Path = nameof(Orientation)};
                    layout.SetBinding(StackLayout.OrientationProperty, b);
                    return layout;
                });

        /// <summary>
        /// The default list is created once, when the property is registered, so every control
        /// without an assigned value reads that same list object. TwoWay sends changes made on this
        /// side back to a bound source.
        /// </summary>
        public static readonly BindableProperty SelectedItemsProperty =
            BindableProperty.Create(nameof(SelectedItems), typeof(IEnumerable), typeof(MultiSelectListBox),
                new List<object>(), BindingMode.TwoWay);

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(MultiSelectListBox));

        public static readonly BindableProperty SubtextPathProperty =
            BindableProperty.Create(nameof(SubtextPath), typeof(string), typeof(MultiSelectListBox));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(ControlTemplate), typeof(MultiSelectListBox));

        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(MultiSelectListBox),
                StackOrientation.Vertical);

        public static readonly BindableProperty SelectedItemBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedItemBackgroundColor), typeof(Color), typeof(MultiSelectListBox),
                default(Color));

        public static readonly BindableProperty ItemBackgroundColorProperty =
            BindableProperty.Create(nameof(ItemBackgroundColor), typeof(Color), typeof(MultiSelectListBox),
                Color.FromHex("08080808"));

        public static readonly BindableProperty SelectedItemTextColorProperty =
            BindableProperty.Create(nameof(SelectedItemTextColor), typeof(Color), typeof(MultiSelectListBox),
                default(Color));

        public static readonly BindableProperty ItemTextColorProperty =
            BindableProperty.Create(nameof(ItemTextColor), typeof(Color), typeof(MultiSelectListBox), Color.Black);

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

        public IEnumerable SelectedItems
        {
            get => (IEnumerable) GetValue(SelectedItemsProperty);
            set
            {
                // SetValue runs only when Sequences.AreEqual says the current and new sequences
                // differ, so assigning an equal sequence through this setter raises no change
                // notification. Bindings write through SetValue directly and skip this check.
                if (!Sequences.AreEqual(SelectedItems, value))
                {
                    SetValue(SelectedItemsProperty, value);
                }
            }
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

        #endregion

        #region Constructor

        public MultiSelectListBox()
        {
            // These dynamic resources make the two selected-item colors follow the application
            // resources under these keys, including later changes to them. They replace the
            // registered defaults of default(Color).
            SetDynamicResource(SelectedItemBackgroundColorProperty, "InfoButtonColor");
            SetDynamicResource(SelectedItemTextColorProperty, "InfoButtonTextColor");

            // Runs after the resource links are set, so the markup builds against colors that are
            // already wired.
            InitializeComponent();
        }

        #endregion

        #region Methods

        private void ItemsControl_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            SelectedItemChanged?.Invoke(this, e);
        }

        private void ItemsControl_ItemTapped(object sender, EventArgs<object> e)
        {
            ItemTapped?.Invoke(this, e);
        }

        /// <summary>
        /// The binding has no Source, so DisplayMemberPath is resolved against the label's own
        /// BindingContext. The value is passed through the application's "StringFormat" converter.
        /// The path is read when the label loads, so changing DisplayMemberPath later does not
        /// rebind labels that have already loaded.
        /// </summary>
        private void DisplayLabel_OnLoaded(object sender, System.EventArgs e)
        {
            // The cast throws if the handler is attached to anything other than a Label.
            var label = (Label) sender;
            var binding = new Binding()
            {
                Path = DisplayMemberPath,
                Converter = (IValueConverter) Application.Current.Resources["StringFormat"]
            };
            label.SetBinding(Label.TextProperty, binding);
        }

        private void SubtextLabel_OnLoaded(object sender, System.EventArgs e)
        {
            // With no SubtextPath the label gets no binding and keeps whatever Text it already
            // has.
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
        /// Gives hover-style feedback: Entered sets a tint and Exited sets the background to
        /// Transparent. Any other touch action type leaves the color as it is.
        /// </summary>
        private void Item_OnTouch(object sender, BraviTra.Effects.TouchActionEventArgs e)
        {
            // The cast requires the sender to be a VisualElement, since BackgroundColor is set on
            // it.
            var item = (VisualElement) sender;
            switch (e.Type)
            {
                case BraviTra.Effects.TouchActionType.Entered:
                    item.BackgroundColor = Color.FromHex("10080808");
                    break;
                case BraviTra.Effects.TouchActionType.Exited:
                    item.BackgroundColor = Color.Transparent;
                    break;
            }
        }

        #endregion
    }
}
