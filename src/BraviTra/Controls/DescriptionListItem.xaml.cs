/*
 * Holds one term and its description as bindable strings, so each can be bound in XAML.
 * DescriptionList binds its label texts to these properties and links this item's BindingContext
 * to its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
  public class DescriptionListItem : BindableObject
  {
    /// <summary>
    /// No default is given, so the value is null until set.
    /// </summary>
    public static readonly BindableProperty TermProperty = BindableProperty.Create(nameof(Term), typeof(string), typeof(DescriptionListItem));
    public static readonly BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(DescriptionListItem));

    public string Term
    {
      get { return (string)GetValue(TermProperty); }
      set { SetValue(TermProperty, value); }
    }

    public string Description
    {
      get { return (string)GetValue(DescriptionProperty); }
      set { SetValue(DescriptionProperty, value); }
    }
  }
}
