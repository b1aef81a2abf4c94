/*
 * Builds, on each call, a fresh visual tree for one row: a centred Grid with five Auto-width
 * columns holding a styled Label, four PropertyValueView cells and a thin divider ContentView.
 * Each value cell binds PropertyValue to the row's binding context through one shared converter
 * resource, told apart only by a ConverterParameter string, and binds TextColor to the TextColor
 * of the element named AlarmTriggeredLabel. The divider's background follows the OutlineColor of
 * the element named ResultFrame. Resource and name lookups search this row's own objects first and
 * then the objects in parentValues, which must be set before LoadDataTemplate runs.
 */
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Diagnostics;
using Xamarin.Forms.Xaml.Internals;

namespace BraviTra.Controls.WizardPages;

public partial class ReturnSuccessPage : HoldablePage
{
    private sealed partial class DoseRowTemplate
    {
        /// <summary>
        /// Ancestor chain supplied from outside before LoadDataTemplate is called. Every lookup
        /// copies it behind the row's own objects, so StaticResource keys and x:Reference names
        /// that are not defined inside the row must be reachable through these objects. Each lookup
        /// reads its Length with no null check, so a null array makes LoadDataTemplate throw
        /// NullReferenceException at the first resource lookup, which is the Label style. That
        /// happens after the Grid and its columns have been built and before anything is returned.
        /// </summary>
        internal object[] parentValues;

        /// <summary>
        /// Returns the root Grid of a new row. Nothing is cached, so two calls give two separate
        /// trees with their own bindings. The work runs in a fixed order. First every object is
        /// created and registered for diagnostics. Then the Grid is configured and its columns
        /// added. Then, child by child, the child's markup values are resolved, its bindings are
        /// applied and the child is added to Grid.Children. That last step fixes the children's
        /// order: Label, the two left values, the divider, then the two right values.
        /// </summary>
        internal object LoadDataTemplate()
        {
            // Each RegisterSourceInfo call creates an object and records, for XAML visual
            // diagnostics, the position in ReturnSuccessPage.xaml where that object is declared.
            // The assignment inside the argument list both stores the new instance in the local
            // variable and passes it on. So these statements only construct objects and attach
            // source information. No property is set until the Grid is configured further down.
            ColumnDefinition __gtTmp_column;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_column = new global::Xamarin.Forms.ColumnDefinition(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 51, 8);
            // Second of the five column definitions. All five get the same Auto width further
            // down, so this one differs only by its place in the collection, which becomes column
            // index 1.
            ColumnDefinition __gtTmp_column_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_column_1 = new global::Xamarin.Forms.ColumnDefinition(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 52, 8);
            ColumnDefinition __gtTmp_column_2;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_column_2 = new global::Xamarin.Forms.ColumnDefinition(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 53, 8);
            ColumnDefinition __gtTmp_column_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_column_3 = new global::Xamarin.Forms.ColumnDefinition(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 54, 8);
            ColumnDefinition __gtTmp_column_4;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_column_4 = new global::Xamarin.Forms.ColumnDefinition(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 55, 8);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __gtTmp_StaticResourceExtension;
            // Markup extension that later resolves the Label's Style by resource key. It is
            // registered with the same source position family as the Label it serves, so
            // diagnostics for the style lookup point at that element's attribute.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_StaticResourceExtension = new global::Xamarin.Forms.Xaml.StaticResourceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 58, 13);
            global::Xamarin.Forms.Label __gtTmp_Label;
            // Plain Label with no text or column set anywhere in this method. Its look comes
            // entirely from the resolved style, and because Grid.Column is left at its default of
            // 0 it shares column 0 with the first value cell.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_Label = new global::Xamarin.Forms.Label(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 58, 7);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __gtTmp_StaticResourceExtension_1;
            // Pair of objects for the first value cell's PropertyValue binding. The
            // StaticResourceExtension supplies the converter, and the BindingExtension it serves
            // becomes the binding. Both carry the same source position because they come from one
            // attribute.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_StaticResourceExtension_1 = new global::Xamarin.Forms.Xaml.StaticResourceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 60, 50);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 60, 50);
            global::Xamarin.Forms.Xaml.ReferenceExtension __gtTmp_ReferenceExtension;
            // Pair for the first value cell's TextColor binding. The ReferenceExtension finds a
            // named element and becomes the binding's Source, so the colour follows another
            // element rather than the row's data.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ReferenceExtension = new global::Xamarin.Forms.Xaml.ReferenceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 60, 170);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_1 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 60, 170);
            PropertyValueView __gtTmp_PropertyValueView;
            // First of four value cells; it ends up in column 0. Each cell gets two bindings and
            // no fixed text: a converted value and a colour copied from the element named
            // AlarmTriggeredLabel.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_PropertyValueView = new global::BraviTra.Controls.PropertyValueView(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 60, 7);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __gtTmp_StaticResourceExtension_2;
            // Extensions for the second value cell, which goes into column 1. They differ from the
            // first cell's set only in the ConverterParameter and in the source positions
            // recorded.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_StaticResourceExtension_2 = new global::Xamarin.Forms.Xaml.StaticResourceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 61, 50);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_2;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_2 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 61, 50);
            global::Xamarin.Forms.Xaml.ReferenceExtension __gtTmp_ReferenceExtension_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ReferenceExtension_1 = new global::Xamarin.Forms.Xaml.ReferenceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 61, 174);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_3 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 61, 174);
            PropertyValueView __gtTmp_PropertyValueView_1;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_PropertyValueView_1 = new global::BraviTra.Controls.PropertyValueView(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 61, 7);
            global::Xamarin.Forms.Xaml.ReferenceExtension __gtTmp_ReferenceExtension_2;
            // ReferenceExtension and BindingExtension for the divider. Unlike the value cells, the
            // divider's only binding targets BackgroundColor and comes from the element named
            // ResultFrame, not from AlarmTriggeredLabel.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ReferenceExtension_2 = new global::Xamarin.Forms.Xaml.ReferenceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 63, 65);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_4;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_4 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 63, 65);
            ContentView __gtTmp_ContentView;
            // Divider between the two pairs of value cells. It has no content; only its width
            // request, margin and bound background colour make it visible.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ContentView = new global::Xamarin.Forms.ContentView(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 63, 7);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __gtTmp_StaticResourceExtension_3;
            // Extensions for the third value cell, placed in column 3 to the right of the divider,
            // with the same converter key as the others.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_StaticResourceExtension_3 = new global::Xamarin.Forms.Xaml.StaticResourceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 65, 50);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_5;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_5 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 65, 50);
            global::Xamarin.Forms.Xaml.ReferenceExtension __gtTmp_ReferenceExtension_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ReferenceExtension_3 = new global::Xamarin.Forms.Xaml.ReferenceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 65, 170);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_6;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_6 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 65, 170);
            PropertyValueView __gtTmp_PropertyValueView_2;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_PropertyValueView_2 = new global::BraviTra.Controls.PropertyValueView(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 65, 7);
            global::Xamarin.Forms.Xaml.StaticResourceExtension __gtTmp_StaticResourceExtension_4;
            // Extensions for the fourth and last value cell, placed in column 4.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_StaticResourceExtension_4 = new global::Xamarin.Forms.Xaml.StaticResourceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 66, 50);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_7;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_7 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 66, 50);
            global::Xamarin.Forms.Xaml.ReferenceExtension __gtTmp_ReferenceExtension_4;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_ReferenceExtension_4 = new global::Xamarin.Forms.Xaml.ReferenceExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 66, 174);
            global::Xamarin.Forms.Xaml.BindingExtension __gtTmp_BindingExtension_8;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_BindingExtension_8 = new global::Xamarin.Forms.Xaml.BindingExtension(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 66, 174);
            PropertyValueView __gtTmp_PropertyValueView_3;
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_PropertyValueView_3 = new global::BraviTra.Controls.PropertyValueView(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 66, 7);
            Grid __gtTmp_Grid;
            // Root of the row and the object the method returns. It is created after its children
            // here, but nothing reads the children's parent until they are added to Grid.Children
            // below, so the creation order has no effect.
            global::Xamarin.Forms.Xaml.Diagnostics.VisualDiagnostics.RegisterSourceInfo(__gtTmp_Grid = new global::Xamarin.Forms.Grid(), new global::System.Uri("Controls\\WizardPages\\ReturnSuccessPage.xaml" + ";assembly=" + "BraviTra", global::System.UriKind.RelativeOrAbsolute), 49, 6);
            // New, empty name scope attached to the root. No code in this method registers a name
            // in it, so the AlarmTriggeredLabel and ResultFrame references can only be resolved
            // through the objects copied in from parentValues. Each row gets its own scope instead
            // of sharing the page's scope.
            var parentObjects = new global::Xamarin.Forms.Internals.NameScope();
            global::Xamarin.Forms.Internals.NameScope.SetNameScope(__gtTmp_Grid, parentObjects);
            // Eight units of horizontal space between adjacent columns. With five columns there
            // are four gaps, so 32 units of the row's width are spacing before any content is
            // measured.
            __gtTmp_Grid.SetValue(global::Xamarin.Forms.Grid.ColumnSpacingProperty, 8d);
            // Centres the row within whatever width its container gives it, instead of stretching
            // the Grid to fill that width.
            __gtTmp_Grid.SetValue(global::Xamarin.Forms.View.HorizontalOptionsProperty, global::Xamarin.Forms.LayoutOptions.Center);
            // Four units of padding on every side. Together with the spacing, a row whose columns
            // are all empty is still 8 units wide from padding plus 32 from spacing.
            __gtTmp_Grid.SetValue(global::Xamarin.Forms.Layout.PaddingProperty, new global::Xamarin.Forms.Thickness(4.0d));
            // Each column converts the string "Auto" through GridLengthTypeConverter into an Auto
            // GridLength, so the column is as wide as its widest child. The definition is then
            // appended to the Grid's ColumnDefinitions, and its position in that collection is its
            // column index.
            __gtTmp_column.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)__gtTmp_Grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__gtTmp_column);
            __gtTmp_column_1.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)__gtTmp_Grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__gtTmp_column_1);
            __gtTmp_column_2.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)__gtTmp_Grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__gtTmp_column_2);
            __gtTmp_column_3.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)__gtTmp_Grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__gtTmp_column_3);
            // Fifth and last column, index 4. Columns 0 to 4 are the only indices the children
            // below use, so adding a child with a higher Grid.Column would need another definition
            // here.
            __gtTmp_column_4.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
            ((global::Xamarin.Forms.DefinitionCollection<global::Xamarin.Forms.ColumnDefinition>)__gtTmp_Grid.GetValue(global::Xamarin.Forms.Grid.ColumnDefinitionsProperty)).Add(__gtTmp_column_4);
            // Resource key for the Label's style. The key is resolved at load time, and a missing
            // key makes the StaticResource lookup fail rather than leaving the Label unstyled.
            __gtTmp_StaticResourceExtension.Key = "VerticalSpacerStyle";
            // Service provider for this single lookup. Each of the ten markup-extension lookups in
            // this method builds its own provider with the same three services: the value target
            // with its parent chain, a type resolver and a source position. Only the parent
            // chain's head, the target property and the position differ between them.
            var __gtTmp_XamlServiceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider = __gtTmp_XamlServiceProvider;
            var ______gtTmp_Type = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            // Snapshot of the field for this lookup. The field is read once per lookup, so the ten
            // lookups each copy the whole ancestor array into a separate merged array.
            var ___gtparentValues = parentValues;
            int _____gtparentValues_Length;
            // Merged parent chain: two slots for the row's own objects, then the caller's
            // ancestors copied from index 2. For example, with a parentValues of three objects the
            // array has length 5: [Label, Grid, p0, p1, p2]. An empty parentValues gives just
            // [Label, Grid].
            var _____gtmergedparentValues = new object[(_____gtparentValues_Length = ___gtparentValues.Length) + 2];
            global::System.Array.Copy(___gtparentValues, 0, _____gtmergedparentValues, 2, _____gtparentValues_Length);
            // The nearest object comes first and the root Grid second. Lookups walk the chain from
            // the front, so resources or names found on the Label or the Grid win over the same
            // keys on the ancestors.
            _____gtmergedparentValues[0] = __gtTmp_Label;
            _____gtmergedparentValues[1] = __gtTmp_Grid;
            // Describes the lookup target: the first element of the merged chain and the property
            // being set, here VisualElement.StyleProperty on the Label. The row's name scope is
            // passed alongside the chain so name lookups can use it.
            var ____gtTmp_SimpleValueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues, global::Xamarin.Forms.VisualElement.StyleProperty, parentObjects);
            var ______gtvalueTargetProvider = ____gtTmp_SimpleValueTargetProvider;
            ______gtTmp_XamlServiceProvider.Add(______gtTmp_Type, ____gtTmp_SimpleValueTargetProvider);
            // The same object answers both IProvideValueTarget and IReferenceProvider queries, so
            // the target and the name lookup see one parent chain.
            ______gtTmp_XamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider);
            var ___gtTmp_XamlServiceProvider = __gtTmp_XamlServiceProvider;
            var ___gtTmp_Type = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            // Prefix table used to turn a prefixed XAML type name into a CLR namespace and
            // assembly. The same fifteen prefixes, including the empty default prefix, are
            // re-registered for each of the ten lookups in this method.
            var ___gtTmp_XmlNamespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver.Add("controls", "clr-namespace:BraviTra.Controls");
            // Type resolver built from the prefix table. Entries written as clr-namespace without
            // an assembly part are resolved in the assembly that contains DoseRowTemplate.
            ___gtTmp_XamlServiceProvider.Add(___gtTmp_Type, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            // Source position handed to the extension, so an exception from this lookup can point
            // at the style attribute in the XAML file.
            __gtTmp_XamlServiceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(58, 13)));
            // Looks up "VerticalSpacerStyle" through the resource dictionaries reachable from the
            // parent chain, nearest first, and then the application's resources. The result is
            // returned as object and is cast by the caller.
            var __gt__ = __gtTmp_StaticResourceExtension.ProvideValue(__gtTmp_XamlServiceProvider);
            // The cast requires the resource to be a Xamarin.Forms Style. A resource of any other
            // type under that key throws InvalidCastException here, before the Label is added to
            // the Grid.
            __gtTmp_Label.Style = (global::Xamarin.Forms.Style)__gt__;
            // The Label becomes the Grid's first child. No row or column is set on it, so it sits
            // in row 0, column 0, under the first value cell, which is added later and is drawn on
            // top.
            __gtTmp_Grid.Children.Add(__gtTmp_Label);
            // First value cell in column 0. Setting the attached Grid.Column before the cell is
            // added means it is placed in the right column from the first layout pass.
            __gtTmp_PropertyValueView.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 0);
            // Key of the shared converter. All four value cells resolve this same key, so one
            // converter instance from the resources serves the whole row, and the cells differ
            // only by their ConverterParameter.
            __gtTmp_StaticResourceExtension_1.Key = "PropertyValueConverter";
            var __gtTmp_XamlServiceProvider_1 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_1 = __gtTmp_XamlServiceProvider_1;
            var ______gtTmp_Type_1 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_1 = parentValues;
            int _____gtparentValues_Length_1;
            // Chain for the converter lookup has three row-owned slots, because the binding
            // extension sits between the value and its owning view. For example, with parentValues
            // of length 2 the array is [BindingExtension, PropertyValueView, Grid, p0, p1], length
            // 5.
            var _____gtmergedparentValues_1 = new object[(_____gtparentValues_Length_1 = ___gtparentValues_1.Length) + 3];
            global::System.Array.Copy(___gtparentValues_1, 0, _____gtmergedparentValues_1, 3, _____gtparentValues_Length_1);
            _____gtmergedparentValues_1[0] = __gtTmp_BindingExtension;
            _____gtmergedparentValues_1[1] = __gtTmp_PropertyValueView;
            _____gtmergedparentValues_1[2] = __gtTmp_Grid;
            // Target property here is BindingExtension.Converter, found by reflection, rather than
            // a bindable property. The target object is the extension itself, so code that
            // inspects the target sees the binding being built, not the view.
            var ____gtTmp_SimpleValueTargetProvider_1 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_1, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Converter"), parentObjects);
            var ______gtvalueTargetProvider_1 = ____gtTmp_SimpleValueTargetProvider_1;
            ______gtTmp_XamlServiceProvider_1.Add(______gtTmp_Type_1, ____gtTmp_SimpleValueTargetProvider_1);
            ______gtTmp_XamlServiceProvider_1.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_1);
            var ___gtTmp_XamlServiceProvider_1 = __gtTmp_XamlServiceProvider_1;
            var ___gtTmp_Type_1 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_1 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_1.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_1.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_1.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_1.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_1.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_1.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_1.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_1.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_1.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_1.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_1.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_1.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_1.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_1.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_1.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_1.Add(___gtTmp_Type_1, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_1, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_1.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(60, 50)));
            // Resolves "PropertyValueConverter" by the same nearest-first search as the style. The
            // cast on the next line requires the found object to implement IValueConverter.
            var __gt___ = __gtTmp_StaticResourceExtension_1.ProvideValue(__gtTmp_XamlServiceProvider_1);
            __gtTmp_BindingExtension.Converter = (global::Xamarin.Forms.IValueConverter)__gt___;
            // Selects which quantity the shared converter produces for this cell. No Path is set
            // on this binding, so the source is the row's binding context itself, and this string
            // is the only thing that tells the four value cells apart.
            __gtTmp_BindingExtension.ConverterParameter = "Hp10Dose";
            // Values flow from the binding context to the view only. Changes made inside
            // PropertyValueView to PropertyValue are not written back to the data.
            __gtTmp_BindingExtension.Mode = global::Xamarin.Forms.BindingMode.OneWay;
            // Builds the Binding from the extension's current Converter, ConverterParameter, Mode
            // and Path. These must be set before this call, which is why they are assigned just
            // above; the call is given no service provider.
            var __gt____ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension).ProvideValue(null);
            // Attaches the converted value to the view's PropertyValue bindable property. The
            // value is filled in once the Grid receives a binding context, typically when the row
            // is placed in its container.
            __gtTmp_PropertyValueView.SetBinding(global::BraviTra.Controls.PropertyValueView.PropertyValueProperty, __gt____);
            // Name looked up for the colour binding. All four value cells reference this same
            // name, so they share one text colour that follows that element.
            __gtTmp_ReferenceExtension.Name = "AlarmTriggeredLabel";
            var __gtTmp_XamlServiceProvider_2 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_2 = __gtTmp_XamlServiceProvider_2;
            var ______gtTmp_Type_2 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_2 = parentValues;
            int _____gtparentValues_Length_2;
            var _____gtmergedparentValues_2 = new object[(_____gtparentValues_Length_2 = ___gtparentValues_2.Length) + 3];
            global::System.Array.Copy(___gtparentValues_2, 0, _____gtmergedparentValues_2, 3, _____gtparentValues_Length_2);
            _____gtmergedparentValues_2[0] = __gtTmp_BindingExtension_1;
            _____gtmergedparentValues_2[1] = __gtTmp_PropertyValueView;
            _____gtmergedparentValues_2[2] = __gtTmp_Grid;
            // Target property is BindingExtension.Source. The chain again starts with the
            // extension, then the view, then the Grid, then the caller's ancestors.
            var ____gtTmp_SimpleValueTargetProvider_2 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_2, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Source"), parentObjects);
            var ______gtvalueTargetProvider_2 = ____gtTmp_SimpleValueTargetProvider_2;
            ______gtTmp_XamlServiceProvider_2.Add(______gtTmp_Type_2, ____gtTmp_SimpleValueTargetProvider_2);
            ______gtTmp_XamlServiceProvider_2.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_2);
            var ___gtTmp_XamlServiceProvider_2 = __gtTmp_XamlServiceProvider_2;
            var ___gtTmp_Type_2 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_2 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_2.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_2.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_2.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_2.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_2.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_2.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_2.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_2.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_2.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_2.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_2.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_2.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_2.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_2.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_2.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_2.Add(___gtTmp_Type_2, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_2, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_2.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(60, 170)));
            // Resolves AlarmTriggeredLabel by searching name scopes along the chain. The row's own
            // scope is empty, so the element must be named in a scope reachable through
            // parentValues; otherwise the reference cannot be resolved and this step throws.
            var __gt____1 = __gtTmp_ReferenceExtension.ProvideValue(__gtTmp_XamlServiceProvider_2);
            __gtTmp_BindingExtension_1.Source = __gt____1;
            // Reads TextColor from the referenced element. Because Source is fixed to that
            // element, this binding ignores the row's binding context entirely.
            __gtTmp_BindingExtension_1.Path = "TextColor";
            var __gt_____ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_1).ProvideValue(null);
            // When the referenced element's TextColor changes, this cell's TextColor follows it
            // through the binding.
            __gtTmp_PropertyValueView.SetBinding(global::BraviTra.Controls.PropertyValueView.TextColorProperty, __gt_____);
            // Second child of the Grid. From here on each child is added only after all of its
            // bindings are set.
            __gtTmp_Grid.Children.Add(__gtTmp_PropertyValueView);
            // Second value cell in column 1, directly left of the divider.
            __gtTmp_PropertyValueView_1.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
            __gtTmp_StaticResourceExtension_2.Key = "PropertyValueConverter";
            var __gtTmp_XamlServiceProvider_3 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_3 = __gtTmp_XamlServiceProvider_3;
            var ______gtTmp_Type_3 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_3 = parentValues;
            int _____gtparentValues_Length_3;
            var _____gtmergedparentValues_3 = new object[(_____gtparentValues_Length_3 = ___gtparentValues_3.Length) + 3];
            global::System.Array.Copy(___gtparentValues_3, 0, _____gtmergedparentValues_3, 3, _____gtparentValues_Length_3);
            _____gtmergedparentValues_3[0] = __gtTmp_BindingExtension_2;
            _____gtmergedparentValues_3[1] = __gtTmp_PropertyValueView_1;
            _____gtmergedparentValues_3[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_3 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_3, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Converter"), parentObjects);
            var ______gtvalueTargetProvider_3 = ____gtTmp_SimpleValueTargetProvider_3;
            ______gtTmp_XamlServiceProvider_3.Add(______gtTmp_Type_3, ____gtTmp_SimpleValueTargetProvider_3);
            ______gtTmp_XamlServiceProvider_3.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_3);
            var ___gtTmp_XamlServiceProvider_3 = __gtTmp_XamlServiceProvider_3;
            var ___gtTmp_Type_3 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_3 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_3.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_3.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_3.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_3.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_3.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_3.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_3.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_3.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_3.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_3.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_3.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_3.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_3.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_3.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_3.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_3.Add(___gtTmp_Type_3, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_3, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_3.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(61, 50)));
            var __gt______ = __gtTmp_StaticResourceExtension_2.ProvideValue(__gtTmp_XamlServiceProvider_3);
            __gtTmp_BindingExtension_2.Converter = (global::Xamarin.Forms.IValueConverter)__gt______;
            // Parameter for the column 1 cell. Apart from this string and the recorded positions,
            // this cell's setup matches the column 0 cell's step for step.
            __gtTmp_BindingExtension_2.ConverterParameter = "Hp10PeakRate";
            __gtTmp_BindingExtension_2.Mode = global::Xamarin.Forms.BindingMode.OneWay;
            var __gt_______ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_2).ProvideValue(null);
            __gtTmp_PropertyValueView_1.SetBinding(global::BraviTra.Controls.PropertyValueView.PropertyValueProperty, __gt_______);
            __gtTmp_ReferenceExtension_1.Name = "AlarmTriggeredLabel";
            var __gtTmp_XamlServiceProvider_4 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_4 = __gtTmp_XamlServiceProvider_4;
            var ______gtTmp_Type_4 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_4 = parentValues;
            int _____gtparentValues_Length_4;
            var _____gtmergedparentValues_4 = new object[(_____gtparentValues_Length_4 = ___gtparentValues_4.Length) + 3];
            global::System.Array.Copy(___gtparentValues_4, 0, _____gtmergedparentValues_4, 3, _____gtparentValues_Length_4);
            _____gtmergedparentValues_4[0] = __gtTmp_BindingExtension_3;
            _____gtmergedparentValues_4[1] = __gtTmp_PropertyValueView_1;
            _____gtmergedparentValues_4[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_4 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_4, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Source"), parentObjects);
            var ______gtvalueTargetProvider_4 = ____gtTmp_SimpleValueTargetProvider_4;
            ______gtTmp_XamlServiceProvider_4.Add(______gtTmp_Type_4, ____gtTmp_SimpleValueTargetProvider_4);
            ______gtTmp_XamlServiceProvider_4.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_4);
            var ___gtTmp_XamlServiceProvider_4 = __gtTmp_XamlServiceProvider_4;
            var ___gtTmp_Type_4 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_4 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_4.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_4.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_4.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_4.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_4.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_4.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_4.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_4.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_4.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_4.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_4.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_4.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_4.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_4.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_4.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_4.Add(___gtTmp_Type_4, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_4, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_4.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(61, 174)));
            var __gt________ = __gtTmp_ReferenceExtension_1.ProvideValue(__gtTmp_XamlServiceProvider_4);
            __gtTmp_BindingExtension_3.Source = __gt________;
            __gtTmp_BindingExtension_3.Path = "TextColor";
            var __gt_________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_3).ProvideValue(null);
            __gtTmp_PropertyValueView_1.SetBinding(global::BraviTra.Controls.PropertyValueView.TextColorProperty, __gt_________);
            // Fourth child added. Column 0 and column 1 now hold the left pair of values, with the
            // Label under the first of them.
            __gtTmp_Grid.Children.Add(__gtTmp_PropertyValueView_1);
            // The divider takes column 2, so the two left value cells and the two right value
            // cells sit on opposite sides of it.
            __gtTmp_ContentView.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
            // Requests a width of 2 units. Because the column is Auto, the column width comes from
            // this request plus the margin set next.
            __gtTmp_ContentView.SetValue(global::Xamarin.Forms.VisualElement.WidthRequestProperty, 2d);
            // Eight units of margin on the left and right and none on top or bottom. For example,
            // the divider column is 2 + 8 + 8 = 18 units wide, and the Grid's column spacing adds
            // another 8 on each side.
            __gtTmp_ContentView.SetValue(global::Xamarin.Forms.View.MarginProperty, new global::Xamarin.Forms.Thickness(8d, 0d));
            // Name of the element whose outline colour the divider copies. It is resolved like
            // AlarmTriggeredLabel, so it too must be reachable through parentValues.
            __gtTmp_ReferenceExtension_2.Name = "ResultFrame";
            var __gtTmp_XamlServiceProvider_5 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_5 = __gtTmp_XamlServiceProvider_5;
            var ______gtTmp_Type_5 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_5 = parentValues;
            int _____gtparentValues_Length_5;
            var _____gtmergedparentValues_5 = new object[(_____gtparentValues_Length_5 = ___gtparentValues_5.Length) + 3];
            global::System.Array.Copy(___gtparentValues_5, 0, _____gtmergedparentValues_5, 3, _____gtparentValues_Length_5);
            _____gtmergedparentValues_5[0] = __gtTmp_BindingExtension_4;
            _____gtmergedparentValues_5[1] = __gtTmp_ContentView;
            _____gtmergedparentValues_5[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_5 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_5, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Source"), parentObjects);
            var ______gtvalueTargetProvider_5 = ____gtTmp_SimpleValueTargetProvider_5;
            ______gtTmp_XamlServiceProvider_5.Add(______gtTmp_Type_5, ____gtTmp_SimpleValueTargetProvider_5);
            ______gtTmp_XamlServiceProvider_5.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_5);
            var ___gtTmp_XamlServiceProvider_5 = __gtTmp_XamlServiceProvider_5;
            var ___gtTmp_Type_5 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_5 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_5.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_5.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_5.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_5.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_5.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_5.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_5.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_5.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_5.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_5.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_5.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_5.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_5.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_5.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_5.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_5.Add(___gtTmp_Type_5, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_5, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_5.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(63, 65)));
            var __gt__________ = __gtTmp_ReferenceExtension_2.ProvideValue(__gtTmp_XamlServiceProvider_5);
            __gtTmp_BindingExtension_4.Source = __gt__________;
            // Path read on the ResultFrame element. The divider's background follows that
            // element's OutlineColor value.
            __gtTmp_BindingExtension_4.Path = "OutlineColor";
            var __gt___________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_4).ProvideValue(null);
            // The divider has no content of its own, so its bound BackgroundColor is what makes
            // the 2-unit strip visible.
            __gtTmp_ContentView.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, __gt___________);
            // Divider added as the fourth child, after the first two value cells, so in Children
            // it sits between the left and right pairs as it does on screen.
            __gtTmp_Grid.Children.Add(__gtTmp_ContentView);
            // Third value cell in column 3, the first to the right of the divider.
            __gtTmp_PropertyValueView_2.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 3);
            __gtTmp_StaticResourceExtension_3.Key = "PropertyValueConverter";
            var __gtTmp_XamlServiceProvider_6 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_6 = __gtTmp_XamlServiceProvider_6;
            var ______gtTmp_Type_6 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_6 = parentValues;
            int _____gtparentValues_Length_6;
            var _____gtmergedparentValues_6 = new object[(_____gtparentValues_Length_6 = ___gtparentValues_6.Length) + 3];
            global::System.Array.Copy(___gtparentValues_6, 0, _____gtmergedparentValues_6, 3, _____gtparentValues_Length_6);
            _____gtmergedparentValues_6[0] = __gtTmp_BindingExtension_5;
            _____gtmergedparentValues_6[1] = __gtTmp_PropertyValueView_2;
            _____gtmergedparentValues_6[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_6 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_6, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Converter"), parentObjects);
            var ______gtvalueTargetProvider_6 = ____gtTmp_SimpleValueTargetProvider_6;
            ______gtTmp_XamlServiceProvider_6.Add(______gtTmp_Type_6, ____gtTmp_SimpleValueTargetProvider_6);
            ______gtTmp_XamlServiceProvider_6.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_6);
            var ___gtTmp_XamlServiceProvider_6 = __gtTmp_XamlServiceProvider_6;
            var ___gtTmp_Type_6 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_6 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_6.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_6.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_6.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_6.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_6.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_6.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_6.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_6.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_6.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_6.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_6.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_6.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_6.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_6.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_6.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_6.Add(___gtTmp_Type_6, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_6, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_6.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(65, 50)));
            var __gt____________ = __gtTmp_StaticResourceExtension_3.ProvideValue(__gtTmp_XamlServiceProvider_6);
            __gtTmp_BindingExtension_5.Converter = (global::Xamarin.Forms.IValueConverter)__gt____________;
            // Parameter for the column 3 cell. The left pair uses the Hp10 parameters and the
            // right pair uses the Hp07 parameters; each pair asks for the Dose value first and the
            // PeakRate value second.
            __gtTmp_BindingExtension_5.ConverterParameter = "Hp07Dose";
            __gtTmp_BindingExtension_5.Mode = global::Xamarin.Forms.BindingMode.OneWay;
            var __gt_____________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_5).ProvideValue(null);
            __gtTmp_PropertyValueView_2.SetBinding(global::BraviTra.Controls.PropertyValueView.PropertyValueProperty, __gt_____________);
            __gtTmp_ReferenceExtension_3.Name = "AlarmTriggeredLabel";
            var __gtTmp_XamlServiceProvider_7 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_7 = __gtTmp_XamlServiceProvider_7;
            var ______gtTmp_Type_7 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_7 = parentValues;
            int _____gtparentValues_Length_7;
            var _____gtmergedparentValues_7 = new object[(_____gtparentValues_Length_7 = ___gtparentValues_7.Length) + 3];
            global::System.Array.Copy(___gtparentValues_7, 0, _____gtmergedparentValues_7, 3, _____gtparentValues_Length_7);
            _____gtmergedparentValues_7[0] = __gtTmp_BindingExtension_6;
            _____gtmergedparentValues_7[1] = __gtTmp_PropertyValueView_2;
            _____gtmergedparentValues_7[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_7 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_7, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Source"), parentObjects);
            var ______gtvalueTargetProvider_7 = ____gtTmp_SimpleValueTargetProvider_7;
            ______gtTmp_XamlServiceProvider_7.Add(______gtTmp_Type_7, ____gtTmp_SimpleValueTargetProvider_7);
            ______gtTmp_XamlServiceProvider_7.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_7);
            var ___gtTmp_XamlServiceProvider_7 = __gtTmp_XamlServiceProvider_7;
            var ___gtTmp_Type_7 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_7 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_7.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_7.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_7.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_7.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_7.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_7.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_7.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_7.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_7.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_7.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_7.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_7.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_7.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_7.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_7.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_7.Add(___gtTmp_Type_7, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_7, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_7.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(65, 170)));
            var __gt_____________1 = __gtTmp_ReferenceExtension_3.ProvideValue(__gtTmp_XamlServiceProvider_7);
            __gtTmp_BindingExtension_6.Source = __gt_____________1;
            __gtTmp_BindingExtension_6.Path = "TextColor";
            var __gt______________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_6).ProvideValue(null);
            __gtTmp_PropertyValueView_2.SetBinding(global::BraviTra.Controls.PropertyValueView.TextColorProperty, __gt______________);
            __gtTmp_Grid.Children.Add(__gtTmp_PropertyValueView_2);
            // Fourth value cell in column 4, the last column defined on the Grid.
            __gtTmp_PropertyValueView_3.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 4);
            __gtTmp_StaticResourceExtension_4.Key = "PropertyValueConverter";
            var __gtTmp_XamlServiceProvider_8 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_8 = __gtTmp_XamlServiceProvider_8;
            var ______gtTmp_Type_8 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_8 = parentValues;
            int _____gtparentValues_Length_8;
            var _____gtmergedparentValues_8 = new object[(_____gtparentValues_Length_8 = ___gtparentValues_8.Length) + 3];
            global::System.Array.Copy(___gtparentValues_8, 0, _____gtmergedparentValues_8, 3, _____gtparentValues_Length_8);
            _____gtmergedparentValues_8[0] = __gtTmp_BindingExtension_7;
            _____gtmergedparentValues_8[1] = __gtTmp_PropertyValueView_3;
            _____gtmergedparentValues_8[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_8 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_8, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Converter"), parentObjects);
            var ______gtvalueTargetProvider_8 = ____gtTmp_SimpleValueTargetProvider_8;
            ______gtTmp_XamlServiceProvider_8.Add(______gtTmp_Type_8, ____gtTmp_SimpleValueTargetProvider_8);
            ______gtTmp_XamlServiceProvider_8.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_8);
            var ___gtTmp_XamlServiceProvider_8 = __gtTmp_XamlServiceProvider_8;
            var ___gtTmp_Type_8 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_8 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_8.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_8.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_8.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_8.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_8.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_8.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_8.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_8.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_8.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_8.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_8.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_8.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_8.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_8.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_8.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_8.Add(___gtTmp_Type_8, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_8, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_8.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(66, 50)));
            var __gt_______________ = __gtTmp_StaticResourceExtension_4.ProvideValue(__gtTmp_XamlServiceProvider_8);
            __gtTmp_BindingExtension_7.Converter = (global::Xamarin.Forms.IValueConverter)__gt_______________;
            // Parameter for the column 4 cell, the last of the four converter parameters passed in
            // this row.
            __gtTmp_BindingExtension_7.ConverterParameter = "Hp07PeakRate";
            __gtTmp_BindingExtension_7.Mode = global::Xamarin.Forms.BindingMode.OneWay;
            var __gt________________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_7).ProvideValue(null);
            __gtTmp_PropertyValueView_3.SetBinding(global::BraviTra.Controls.PropertyValueView.PropertyValueProperty, __gt________________);
            __gtTmp_ReferenceExtension_4.Name = "AlarmTriggeredLabel";
            var __gtTmp_XamlServiceProvider_9 = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
            var ______gtTmp_XamlServiceProvider_9 = __gtTmp_XamlServiceProvider_9;
            var ______gtTmp_Type_9 = typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget);
            var ___gtparentValues_9 = parentValues;
            int _____gtparentValues_Length_9;
            var _____gtmergedparentValues_9 = new object[(_____gtparentValues_Length_9 = ___gtparentValues_9.Length) + 3];
            global::System.Array.Copy(___gtparentValues_9, 0, _____gtmergedparentValues_9, 3, _____gtparentValues_Length_9);
            _____gtmergedparentValues_9[0] = __gtTmp_BindingExtension_8;
            _____gtmergedparentValues_9[1] = __gtTmp_PropertyValueView_3;
            _____gtmergedparentValues_9[2] = __gtTmp_Grid;
            var ____gtTmp_SimpleValueTargetProvider_9 = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(_____gtmergedparentValues_9, typeof(global::Xamarin.Forms.Xaml.BindingExtension).GetRuntimeProperty("Source"), parentObjects);
            var ______gtvalueTargetProvider_9 = ____gtTmp_SimpleValueTargetProvider_9;
            ______gtTmp_XamlServiceProvider_9.Add(______gtTmp_Type_9, ____gtTmp_SimpleValueTargetProvider_9);
            ______gtTmp_XamlServiceProvider_9.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), ______gtvalueTargetProvider_9);
            var ___gtTmp_XamlServiceProvider_9 = __gtTmp_XamlServiceProvider_9;
            var ___gtTmp_Type_9 = typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver);
            var ___gtTmp_XmlNamespaceResolver_9 = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
            ___gtTmp_XmlNamespaceResolver_9.Add("", "http://xamarin.com/schemas/2014/forms");
            ___gtTmp_XmlNamespaceResolver_9.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
            ___gtTmp_XmlNamespaceResolver_9.Add("app", "clr-namespace:BraviTra");
            ___gtTmp_XmlNamespaceResolver_9.Add("core", "clr-namespace:BraviTra.Core;assembly=BraviTra.Core");
            ___gtTmp_XmlNamespaceResolver_9.Add("local", "clr-namespace:BraviTra.Controls.WizardPages");
            ___gtTmp_XmlNamespaceResolver_9.Add("markup", "clr-namespace:BraviTra.MarkupExtensions");
            ___gtTmp_XmlNamespaceResolver_9.Add("epd", "clr-namespace:QualaNor.SensorTypes.Epd;assembly=QualaNor.SensorTypes.Epd");
            ___gtTmp_XmlNamespaceResolver_9.Add("radFlash", "clr-namespace:QualaNor.SensorTypes.RadFlash;assembly=QualaNor.SensorTypes.RadFlash");
            ___gtTmp_XmlNamespaceResolver_9.Add("radEye", "clr-namespace:QualaNor.SensorTypes.RadEye;assembly=QualaNor.SensorTypes.RadEye");
            ___gtTmp_XmlNamespaceResolver_9.Add("dmc", "clr-namespace:QualaNor.SensorTypes.Dmc;assembly=QualaNor.SensorTypes.Dmc");
            ___gtTmp_XmlNamespaceResolver_9.Add("helpers", "clr-namespace:QualaNor.Client.Shared.Helpers;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_9.Add("customConverters", "clr-namespace:BraviTra.Converters.Custom");
            ___gtTmp_XmlNamespaceResolver_9.Add("resources", "clr-namespace:BraviTra.Resources");
            ___gtTmp_XmlNamespaceResolver_9.Add("sharedbravitraresources", "clr-namespace:QualaNor.Client.Shared.Resources.BraviTra;assembly=QualaNor.Client.Shared");
            ___gtTmp_XmlNamespaceResolver_9.Add("controls", "clr-namespace:BraviTra.Controls");
            ___gtTmp_XamlServiceProvider_9.Add(___gtTmp_Type_9, new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(___gtTmp_XmlNamespaceResolver_9, typeof(ReturnSuccessPage.DoseRowTemplate).GetTypeInfo().Assembly));
            __gtTmp_XamlServiceProvider_9.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(66, 174)));
            // Last of the five name lookups. Like the others, it runs on the service provider
            // built just above, with this cell's extension at the head of the chain.
            var __gt_________________ = __gtTmp_ReferenceExtension_4.ProvideValue(__gtTmp_XamlServiceProvider_9);
            __gtTmp_BindingExtension_8.Source = __gt_________________;
            __gtTmp_BindingExtension_8.Path = "TextColor";
            var __gt__________________ = ((global::Xamarin.Forms.Xaml.IMarkupExtension<BindingBase>)__gtTmp_BindingExtension_8).ProvideValue(null);
            __gtTmp_PropertyValueView_3.SetBinding(global::BraviTra.Controls.PropertyValueView.TextColorProperty, __gt__________________);
            // Sixth and last child. The Grid now holds, in order, the Label, the two left value
            // cells, the divider and the two right value cells.
            __gtTmp_Grid.Children.Add(__gtTmp_PropertyValueView_3);
            // Returned as object. The Grid has no binding context of its own yet, so the value
            // bindings take effect only once the caller or its container supplies one.
            return __gtTmp_Grid;
        }
    }
}
