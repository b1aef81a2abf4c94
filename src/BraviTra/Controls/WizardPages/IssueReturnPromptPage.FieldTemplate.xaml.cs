/*
 * Builds in code the template for one custom field of a routine test: a title label and an input
 * control for each field kind (switch, masked date entry, text entry, option picker). All eight
 * views share the same two grid cells, and each is visible only when the bound
 * CustomFieldDefinition is of its type, through the "IsOfType" converter. Inputs write to
 * CustomFieldValue.Value, or SelectedOption for the picker. Style and converter resources are
 * looked up on the page first, then on the application.
 */
using System;
using BraviTra.Core.ViewModels.Server.CustomFields;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages;

public partial class IssueReturnPromptPage
{
    private Grid LoadDataTemplate()
    {
        var booleanLabel = CreateFieldTitle(typeof(BooleanFieldDefinition));

        var booleanSwitch = new CustomSwitch
        {
            OnText = "Yes",
            OffText = "No"
        };
        // Two-way, so flipping the switch writes the boolean back into the field value, not just
        // displays it.
        booleanSwitch.SetBinding(CustomSwitch.IsToggledProperty, new Binding("CustomFieldValue.Value", BindingMode.TwoWay));
        booleanSwitch.SetBinding(VisualElement.IsVisibleProperty, CreateFieldTypeBinding(typeof(BooleanFieldDefinition)));

        var dateLabel = CreateFieldTitle(typeof(DateOnlyFieldDefinition));

        // The mask limits typed input to the XXXX-XX-XX shape that matches the placeholder, such
        // as 2024-05-17.
        var dateEntry = new Entry
        {
            Style = (Style)GetTemplateResource("PageTextInput"),
            Keyboard = Keyboard.Numeric,
            Placeholder = "YYYY-MM-DD",

            Behaviors =
            {
                new Behaviours.MaskedBehavior { Mask = "XXXX-XX-XX" }
            }
        };
        dateEntry.SetBinding(VisualElement.IsVisibleProperty, CreateFieldTypeBinding(typeof(DateOnlyFieldDefinition)));
        dateEntry.SetBinding(Entry.TextProperty, "CustomFieldValue.Value");

        var textLabel = CreateFieldTitle(typeof(TextFieldDefinition));

        var textEntry = new Entry
        {
            Style = (Style)GetTemplateResource("PageTextInput")
        };
        textEntry.SetBinding(VisualElement.IsVisibleProperty, CreateFieldTypeBinding(typeof(TextFieldDefinition)));
        textEntry.SetBinding(Entry.TextProperty, "CustomFieldValue.Value");

        var optionLabel = CreateFieldTitle(typeof(OptionFieldDefinition));

        var optionPicker = new Picker();
        // The picker's choices come from the field definition, while the chosen entry is stored on
        // the value object.
        optionPicker.SetBinding(Picker.ItemsSourceProperty, "RoutineTestFieldDefinition.CustomFieldDefinition.Options");
        optionPicker.SetBinding(VisualElement.IsVisibleProperty, CreateFieldTypeBinding(typeof(OptionFieldDefinition)));
        optionPicker.SetBinding(Picker.SelectedItemProperty, "CustomFieldValue.SelectedOption");

        // The column widths split 2:3, so a 500-unit row gives the label 200 and the input 300.
        return new Grid
        {
            Margin = 8,
            MinimumHeightRequest = 1000,

            ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) }
            },

            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto }
            },

            Children =
            {
                { booleanLabel, 0, 0 },
                { booleanSwitch, 1, 0 },
                { dateLabel, 0, 0 },
                { dateEntry, 1, 0 },
                { textLabel, 0, 0 },
                { textEntry, 1, 0 },
                { optionLabel, 0, 0 },
                { optionPicker, 1, 0 }
            }
        };
    }

    private Label CreateFieldTitle(Type fieldType)
    {
        var label = new Label
        {
            Style = (Style)GetTemplateResource("WizardFieldTitleStyle")
        };
        label.SetBinding(Label.TextProperty, "RoutineTestFieldDefinition.CustomFieldDefinition.Name");
        label.SetBinding(VisualElement.IsVisibleProperty, CreateFieldTypeBinding(fieldType));
        return label;
    }

    /// <summary>
    /// The binding targets the definition object itself so the converter can test its runtime type
    /// against fieldType.
    /// </summary>
    private Binding CreateFieldTypeBinding(Type fieldType) =>
        new Binding(
            "RoutineTestFieldDefinition.CustomFieldDefinition",
            converter: (IValueConverter)GetTemplateResource("IsOfType"),
            converterParameter: fieldType);

    private object GetTemplateResource(string key)
    {
        // Page-level resources take precedence, and any key missing there falls back to the
        // application-wide dictionary.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current.Resources[key];
    }
}
