/*
 * Lays out Items as term and description pairs in a two-column Grid, with one auto-height row per
 * item. Items are collected from XAML child elements through the content property. The grid is
 * rebuilt in OnParentSet, so items or styles changed after that appear only when the parent is set
 * again.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
  [ContentProperty(nameof(Items))]
  public class DescriptionList : Grid
  {
    public static readonly BindableProperty TermStyleProperty = BindableProperty.Create(nameof(TermStyle), typeof(Style), typeof(DescriptionList));
    public static readonly BindableProperty DescriptionStyleProperty = BindableProperty.Create(nameof(DescriptionStyle), typeof(Style), typeof(DescriptionList));

    public DescriptionList()
    {
      // Items is get-only, so XAML content is appended to this list.
      Items = new List<DescriptionListItem>();

      // Default ColumnDefinition width is one star, so the two columns share the width equally.
      ColumnDefinitions = new ColumnDefinitionCollection
      {
        new ColumnDefinition(),
        new ColumnDefinition(),
      };
    }

    public IList<DescriptionListItem> Items { get; }

    public Style TermStyle
    {
      get { return (Style)GetValue(TermStyleProperty); }
      set { SetValue(TermStyleProperty, value); }
    }

    public Style DescriptionStyle
    {
      get { return (Style)GetValue(DescriptionStyleProperty); }
      set { SetValue(DescriptionStyleProperty, value); }
    }

    protected override void OnParentSet()
    {
      var rowDefinitions = new RowDefinitionCollection();

      // Clearing first keeps a second parent change from stacking duplicate labels.
      Children.Clear();
      RowDefinitions = rowDefinitions;

      foreach (var item in Items)
      {
        // Row index taken before the add, so the third item gets row 2.
        var num = rowDefinitions.Count;

        rowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

        // Each item's BindingContext follows the list's, so bindings written on Term or
        // Description in XAML resolve against the surrounding context.
        item.SetBinding(BindingContextProperty, new Binding { Source = this, Path = nameof(BindingContext) });

        // TermStyle is read once here, and changing it later does not restyle existing labels.
        var term = new Label { Style = TermStyle, BindingContext = item };

        term.SetBinding(Label.TextProperty, new Binding { Source = item, Path = nameof(item.Term) });

        Grid.SetColumn(term, 0);
        Grid.SetRow(term, num);
        Children.Add(term);

        var description = new Label { Style = DescriptionStyle };

        description.SetBinding(Label.TextProperty, new Binding { Source = item, Path = nameof(item.Description) });

        Grid.SetColumn(description, 1);
        Grid.SetRow(description, num);
        Children.Add(description);
      }

      base.OnParentSet();
    }
  }
}
