/*
 * Provides a two-state switch on top of the XAML-defined ListBox, whose items are
 * CustomSwitchOption entries with a bool Value. Setting IsToggled selects the option whose Value
 * matches, and picking an option in the list writes its Value back to IsToggled. OnText and
 * OffText rename the true and false options, and every callback reads ListBox.ItemsSource, so the
 * list must hold both options before any callback runs.
 */
using System.Linq;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class CustomSwitch : ContentView
  {
    /// <summary>
    /// OneWay by default, so a tap updates IsToggled here but reaches a bound source only if the
    /// binding asks for TwoWay.
    /// </summary>
    public static readonly BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(CustomSwitch), false, propertyChanged: OnIsToggledChanged, defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty OnTextProperty = BindableProperty.Create(nameof(OnText), typeof(string), typeof(CustomSwitch), LocalizedText.CustomSwitch_On, propertyChanged: OnOnTextChanged, defaultBindingMode: BindingMode.OneWay);
    public static readonly BindableProperty OffTextProperty = BindableProperty.Create(nameof(OffText), typeof(string), typeof(CustomSwitch), LocalizedText.CustomSwitch_Off, propertyChanged: OnOffTextChanged, defaultBindingMode: BindingMode.OneWay);

    public CustomSwitch()
    {
      InitializeComponent();
      // Default values never raise propertyChanged, so the default texts are pushed by hand, after
      // InitializeComponent has created ListBox.
      OnOffTextChanged(this, null, OffText);
      OnOnTextChanged(this, null, OnText);
    }

    public bool IsToggled
    {
      set { SetValue(IsToggledProperty, value); }
      get { return (bool)GetValue(IsToggledProperty); }
    }

    public string OnText
    {
      set { SetValue(OnTextProperty, value); }
      get { return (string)GetValue(OnTextProperty); }
    }
    
    public string OffText
    {
      set { SetValue(OffTextProperty, value); }
      get { return (string)GetValue(OffTextProperty); }
    }

    private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var switchControl = (CustomSwitch)bindable;

      var options = switchControl.ListBox.ItemsSource.Cast<CustomSwitchOption>();

      // First throws if no option carries the requested Value. Setting SelectedItem re-enters
      // ListBox_OnSelectedItemChanged with an equal value, which ends the loop.
      switchControl.ListBox.SelectedItem = options.First(m => m.Value == (bool)newValue);
    }

    private static void OnOnTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
      // Uses the first option whose Value is true, so this handler and OnOffTextChanged each need
      // a matching option.
      var onOption = ((CustomSwitch)bindable).ListBox.ItemsSource.Cast<CustomSwitchOption>().First(a => a.Value);
      onOption.Text = (string)newValue;
    }

    private static void OnOffTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
      var offOption = ((CustomSwitch)bindable).ListBox.ItemsSource.Cast<CustomSwitchOption>().First(a => !a.Value);
      offOption.Text = (string)newValue;
    }

    private void ListBox_OnSelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
    {
      var item = (CustomSwitchOption)e.SelectedItem;

      // Feeds back through OnIsToggledChanged, which reselects this same item.
      IsToggled = item.Value;
    }
  }
}
