/*
 * Defines a XAML-compiled content view that exposes a list of issue-return warnings and a text
 * color as bindable properties, so a containing page can set both by data binding.
 */
namespace BraviTra.Controls;

using BraviTra.Reader;

using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class IssueReturnWarningsListView : ContentView
{
    /// <summary>
    /// Defaults to null, so the view has no warnings until a source is bound; OneWay means values
    /// flow only from the binding source into the view.
    /// </summary>
    public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<EpdIssueReturnWarning>),
                                typeof(IssueReturnWarningsListView), null, BindingMode.OneWay);
    public static readonly BindableProperty TextColorProperty =
        BindableProperty.Create(nameof(TextColor), typeof(Xamarin.Forms.Color),
                                typeof(IssueReturnWarningsListView), default(Xamarin.Forms.Color),
                                BindingMode.OneWay);

    /// <summary>
    /// InitializeComponent builds the children declared in the XAML, so it must run in the
    /// constructor.
    /// </summary>
    public IssueReturnWarningsListView() => InitializeComponent();

    public IEnumerable<EpdIssueReturnWarning> ItemsSource
    {
        // An unset property returns null here, so callers must handle a null sequence.
        get => (IEnumerable<EpdIssueReturnWarning>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    public Xamarin.Forms.Color TextColor
    {
        get => (Xamarin.Forms.Color)GetValue(TextColorProperty);
        set => SetValue(TextColorProperty, value);
    }
}
