/*
 * Builds a two-column grid form from a list of items, one auto-height row per item, with a label
 * bound to the item's term on the left and an entry bound through the item's value binding on the
 * right. The layout is rebuilt whenever the parent is set. An optional validator is cleared first
 * and then given each new entry. It records whether each entry's text parses as a number in the
 * current UI culture and reports their combined validity through property-change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace BraviTra.Controls
{
    /// <summary>
    /// Child elements written inside the form in XAML fill Items rather than the grid's own
    /// children.
    /// </summary>
    [ContentProperty("Items")]
	public class Form : Grid
	{
        public static readonly BindableProperty TermStyleProperty = BindableProperty.Create(
            propertyName: nameof(TermStyle),
            returnType: typeof(Style),
            declaringType: typeof(Form));

        public static readonly BindableProperty ValidatorProperty = BindableProperty.Create(
            propertyName: nameof(Validator),
            returnType: typeof(FormValidator),
            declaringType: typeof(Form));

        public static readonly BindableProperty ValueStyleProperty = BindableProperty.Create(
            propertyName: nameof(ValueStyle), 
            returnType: typeof(Style), 
            declaringType: typeof(Form));

        public Form()
        {
            // Items is only read in OnParentSet, so later changes to the list show only after the
            // parent is set again.
            Items = new List<FormItem>();

            // Two columns of default star width: terms on the left, values on the right.
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition(),
                new ColumnDefinition()
            };
        }

        public IList<FormItem> Items { get; }
        public Style TermStyle { get => (Style)GetValue(TermStyleProperty); set => SetValue(TermStyleProperty, value); }
        public FormValidator Validator { get => (FormValidator)GetValue(ValidatorProperty); set => SetValue(ValidatorProperty, value); }
        public Style ValueStyle { get => (Style)GetValue(ValueStyleProperty); set => SetValue(ValueStyleProperty, value); }

        protected override void OnParentSet()
        {
            // Rows and children are rebuilt from scratch so repeated parent changes never
            // duplicate rows.
            RowDefinitionCollection rowDefinitions = new RowDefinitionCollection();

            // Clearing the validator before building new entries detaches its handlers from the
            // old ones, so discarded entries stop counting toward validity.
            Validator?.ClearEntries();

            Children.Clear();
            RowDefinitions = rowDefinitions;

            foreach (var item in Items)
            {
                // The row index is the count before adding; the third item gets row 2.
                int row = rowDefinitions.Count;
                rowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // Lets bindings declared on the item resolve against the form's binding context,
                // which a plain list item would not otherwise inherit.
                item.SetBinding(BindingContextProperty, new Binding { Source = this, Path = nameof(BindingContext) });

                Label term = new Label { Style = TermStyle, BindingContext = item }; 
                term.SetBinding(Label.TextProperty, new Binding { Source = item, Path = nameof(item.Term) });
                Grid.SetColumn(term, 0);
                Grid.SetRow(term, row);
                Children.Add(term);

                Entry value = new Entry { Style = ValueStyle };
                // The entry is a grid child, so the value binding resolves against the binding
                // context it inherits from the form.
                value.SetBinding(Entry.TextProperty, item.ValueBinding);
                Grid.SetColumn(value, 1);
                Grid.SetRow(value, row);
                Children.Add(value);

                if (Validator != null)
                {
                    // The entry's text is checked here, after the binding is set, so the bound
                    // starting value decides its initial validity.
                    Validator.AddEntry(value);
                }
            }

            base.OnParentSet();
        }
    }

    public class FormItem : BindableObject
    {
        public static readonly BindableProperty TermProperty = BindableProperty.Create(
            propertyName: nameof(Term),
            returnType: typeof(string),
            declaringType: typeof(FormItem));

        public string Term { get => (string)GetValue(TermProperty); set => SetValue(TermProperty, value); }

        private BindingBase valueBinding;
        public BindingBase ValueBinding
        {
            get => valueBinding;
            set
            {
                if (valueBinding != value)
                {
                    OnPropertyChanging(nameof(ValueBinding));
                    valueBinding = value;
                    OnPropertyChanged(nameof(ValueBinding));
                }
            }
        }
    }

    public class FormValidator : Sylenix.CS.Models.NotifyPropertyChanged
    {
        private Dictionary<Entry, bool> entryValidity = new Dictionary<Entry, bool>();

        /// <summary>
        /// True when no entries are tracked, since All holds on an empty set.
        /// </summary>
        public bool IsValid => entryValidity.All(m => m.Value);

        /// <summary>Tracks the entry, which counts as valid while its text parses as a number.</summary>
        public void AddEntry(Entry entry)
        {
            // Null or empty text fails to parse, so an empty entry starts out invalid.
            entryValidity[entry] = double.TryParse(entry.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentUICulture, out _);
            entry.TextChanged += Entry_TextChanged;
            SendPropertyChanged(nameof(IsValid));
        }

        public void ClearEntries()
        {
            foreach (var v in entryValidity.Keys)
            {
                v.TextChanged -= Entry_TextChanged;
            }

            entryValidity.Clear();
            SendPropertyChanged(nameof(IsValid));
        }

        private void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            Entry updated = (Entry)sender;
            // The sender is always in the dictionary, because the handler is attached only in
            // AddEntry and removed before the dictionary is cleared.
            bool currentValue = entryValidity[updated];
            bool newValue = double.TryParse(updated.Text, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentUICulture, out double val);

            // Notifies only when validity flips: "1" to "12" raises nothing, while "12" to "12a"
            // does.
            if (currentValue != newValue)
            {
                entryValidity[updated] = newValue;
                SendPropertyChanged(nameof(IsValid));
            }
        }
    }
}
