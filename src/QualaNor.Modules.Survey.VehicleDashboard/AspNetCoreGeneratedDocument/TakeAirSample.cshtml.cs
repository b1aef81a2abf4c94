/*
 * Writes the client-side pieces of the vehicle dialog's take-air-sample feature. First a script
 * builds `takeAirSampleTypeOptions` by walking every value of the `TakeAirSampleType` enum on the
 * server. Then it emits three Knockout `text/html` templates: the request form with a user picker,
 * a results table, and a no-users message. Server-localized labels are inserted into single-quoted
 * strings inside `data-bind` attributes, so each one is escaped before insertion.
 */
#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line hidden
    using System;
    using System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line (4,1)-(12,3) "Shared/TakeAirSample.cshtml"
 using Sylenix;
 using QualaNor.Modules.Survey.VehicleDashboard;
 using QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching;
 using QualaNor.Modules.Survey.Resources;

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"d129262cac2e9c2b3891eaa79a647da069d61dd77855685837a2ec61174af9b7", @"/Survey.VehicleDashboard/Views/Shared/TakeAirSample.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Survey.VehicleDashboard/Views/Shared/TakeAirSample.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    internal sealed class Survey_VehicleDashboard_Views_Shared_TakeAirSample : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    #line hidden
    {
        #pragma warning disable 1998
        /// <summary>
        /// Performs no awaits, so warning 1998 is suppressed around it.
        /// </summary>
        public override async Task ExecuteAsync()
        {
            // The array is declared before the loop's push calls so it starts empty on every
            // render of this partial.
            WriteLiteral("<script type=\"text/javascript\">\r\n    var takeAirSampleTypeOptions = [];\r\n");
#nullable restore
#line (6,1)-(8,2) "Shared/TakeAirSample.cshtml"
// `Enum.GetValues` yields boxed members in ascending order of their underlying values, so the
// option order follows the numeric order of the enum, not its source order.
foreach (var type in Enum.GetValues(typeof(TakeAirSampleType)))
{

#line default
#line hidden
#nullable disable
            WriteLiteral("takeAirSampleTypeOptions.push({ value: ");
#nullable restore
#line (9,48)-(9,57) "Shared/TakeAirSample.cshtml"
// Unboxes to `int`, which requires the enum's underlying type to be `int`; for example a member
// with value 2 emits `value: 2`.
Write((int)type);

#line default
#line hidden
#nullable disable
            WriteLiteral(", text: \'");
#nullable restore
#line (9,66)-(9,87) "Shared/TakeAirSample.cshtml"
// The display string is JavaScript-encoded so quotes and HTML-sensitive characters cannot end the
// `'…'` literal, and wrapped in `Html.Raw` so Razor does not HTML-encode the already-escaped text
// a second time.
Write(Html.Raw(global::System.Text.Encodings.Web.JavaScriptEncoder.Default.Encode(((Enum)type).ToDisplayString())));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' }); ");
#nullable restore
#line (9,96)-(9,99) "Shared/TakeAirSample.cshtml"
}

#line default
#line hidden
#nullable disable
            // Closes the option script and opens the form template; `ko with: AirSampleRequest`
            // makes the bindings below resolve against that request object.
            WriteLiteral("</script>\r\n<script type=\"text/html\" id=\"VehicleDialog-TakeAirSample-template\">\r\n    <form class=\"form-horizontal\">\r\n        <!-- ko with: AirSampleRequest -->\r\n        <div data-bind=\"template: { name: \'formRadioFlags-template\', data: { value: \'Types\', displayName: \'");
#nullable restore
#line (15,147)-(15,220) "Shared/TakeAirSample.cshtml"
// `SecurityElement.Escape` replaces `&`, `<`, `>`, `"` and `'` with XML entities, keeping the
// label from closing the single-quoted `displayName` string or the surrounding attribute.
Write(global::System.Security.SecurityElement.Escape(QualaNor.Modules.Survey.VehicleDashboard.Resources.LocalizedText.AirSampleRequest_Types));

#line default
#line hidden
#nullable disable
            // The `if` bindings test a bitwise AND of `Types()` with a flag, so several sampler
            // pickers can show at once when more than one type bit is set.
            WriteLiteral("\', options: takeAirSampleTypeOptions } }\"></div>        \r\n        \r\n        <!--ko if : Types() & QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching.TakeAirSampleType.I131_Particulate-->\r\n        <div class=\"form-group\">\r\n            <label class=\"col-sm-3 control-label\" data-bind=\"html: \'");
#nullable restore
#line (19,59)-(19,216) "Shared/TakeAirSample.cshtml"
Write(global::System.Security.SecurityElement.Escape(LocalizedText.Edit_AirSamplerMeasurement_Dialog_SelectI131ParticulateAirSampler));

#line default
#line hidden
#nullable disable
            // The picker loads its current choice from `/Sensors/GetOption` and searches
            // `/Sensors/GetOptions`, filtered by the parent's `AirSamplerFilter`, sorted by
            // `FullName`, and limited to one selection.
            WriteLiteral("\'\"></label>\r\n            <div class=\"col-sm-9\">\r\n                <input type=\"hidden\" class=\"select2\" id=\"inputSensor\" data-bind=\"value: I131SamplerId, select2Query: { initUrl: \'/Sensors/GetOption\', queryUrl: \'/Sensors/GetOptions\', filter: $parent.AirSamplerFilter, orderBy: \'FullName\', options: { multiple: false } }\" />\r\n            </div>\r\n        </div>\r\n        <!--/ko-->\r\n\r\n        <!--ko if : Types() & QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching.TakeAirSampleType.Tritium-->\r\n        <div class=\"form-group\">\r\n            <label class=\"col-sm-3 control-label\" data-bind=\"html: \'");
#nullable restore
#line (26,59)-(26,204) "Shared/TakeAirSample.cshtml"
Write(global::System.Security.SecurityElement.Escape(LocalizedText.Edit_AirSamplerMeasurement_Dialog_SelectTritiumAirSampler));

#line default
#line hidden
#nullable disable
            // Same picker as the I-131 block, bound to `TritiumSamplerId` and shown only when the
            // tritium bit is set.
            WriteLiteral("\'\"></label>\r\n            <div class=\"col-sm-9\">\r\n                <input type=\"hidden\" class=\"select2\" id=\"inputSensor\" data-bind=\"value: TritiumSamplerId, select2Query: { initUrl: \'/Sensors/GetOption\', queryUrl: \'/Sensors/GetOptions\', filter: $parent.AirSamplerFilter, orderBy: \'FullName\', options: { multiple: false } }\" />\r\n            </div>\r\n        </div>\r\n        <!--/ko-->\r\n\r\n        <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'IpAddress\', displayName: \'");
#nullable restore
#line (32,144)-(32,193) "Shared/TakeAirSample.cshtml"
Write(global::System.Security.SecurityElement.Escape(QualaNor.Modules.Survey.VehicleDashboard.Resources.LocalizedText.AirSampleRequest_IpAddress));

#line default
#line hidden
#nullable disable
            WriteLiteral("\' } }\"></div>\r\n        <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'DurationInSeconds\', displayName: \'");
#nullable restore
#line (33,150)-(33,209) "Shared/TakeAirSample.cshtml"
Write(global::System.Security.SecurityElement.Escape(QualaNor.Modules.Survey.VehicleDashboard.Resources.LocalizedText.AirSampleRequest_DurationInSeconds));

#line default
#line hidden
#nullable disable
            // The flow rate is displayed through the client unit converter, and the label gets the
            // configured unit's display name appended in parentheses.
            WriteLiteral("\' } }\"></div>        \r\n        <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display($data.FlowRate, \'FlowRate\'), displayName: \'");
#nullable restore
#line (34,155)-(34,210) "Shared/TakeAirSample.cshtml"
Write(global::System.Security.SecurityElement.Escape(QualaNor.Modules.Survey.VehicleDashboard.Resources.LocalizedText.AirSampleRequest_FlowRate));

#line default
#line hidden
#nullable disable
            // Clicking a current user writes that user's `ID()` into `gpsSamplePoint.UserId` on
            // the first parent context, and the entry whose ID equals it gets the `active` class,
            // so exactly one user shows as selected.
            WriteLiteral("\' + \' (\' + qualanor.global.unitsconfiguration[\'FlowRate\']().DisplayName + \')\' } }\"></div>        \r\n        <!-- /ko -->\r\n    </form>\r\n\r\n    <div class=\"list-group media\" data-bind=\"foreach: VehicleDashboardViewModel.CurrentUsers\">\r\n        <a href=\"javascript:void(0)\" class=\"list-group-item\" data-bind=\"click: function(){ $parents[0].gpsSamplePoint.UserId($data.ID()); }, css: { active: $parents[0].gpsSamplePoint.UserId() === $data.ID() }\">\r\n            <div class=\"media-left\">\r\n                <div class=\"hidden media-object\" data-bind=\"avatar: $data.EmailAddress() || $data\"></div>\r\n            </div>\r\n            <div class=\"media-body\">\r\n                <div class=\"list-group-item-text\" data-bind=\"text: $data\"></div>\r\n            </div>\r\n        </a>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"VehicleDialog-TakeAirSample-Results-template\">\r\n    <div data-bind=\"with: airSampleStatus\">\r\n        <table class=\"table\">\r\n            <thead>\r\n                <th>");
#nullable restore
#line (52,22)-(52,83) "Shared/TakeAirSample.cshtml"
// Plain `Write` HTML-encodes the string, which is enough here because the text goes into element
// content, not into a JavaScript literal.
Write(QualaNor.Core.Resources.LocalizedText.SamplePoint_SampleNumber);

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n                <th>");
#nullable restore
#line (53,22)-(53,83) "Shared/TakeAirSample.cshtml"
Write(QualaNor.Core.Resources.LocalizedText.SamplePoint_AirSampleType);

#line default
#line hidden
#nullable disable
            WriteLiteral("</th>\r\n            </thead>\r\n");
#nullable restore
#line (55,1)-(55,14) "Shared/TakeAirSample.cshtml"
 
            
#line default
#line hidden
#nullable disable
            // One row per entry in `AirSampleMeasurements()`; the type cell shows the type number
            // mapped through the client-side `airSampleTypeLocalizedText` table. The last template
            // only displays a `message` observable from its binding context.
            WriteLiteral("            <tbody style=\"font-size: 2em\">\r\n                <!--ko foreach: $data.AirSampleMeasurements()-->\r\n                    <tr>\r\n                        <td>\r\n                            <div class=\"fs-2\" data-bind=\"text: $data.SampleNumber\"></div>\r\n                        </td>\r\n\r\n                        <td>                          \r\n                            <div class=\"fs-2\" data-bind=\"text: airSampleTypeLocalizedText[$data.Type()]\"></div>\r\n                        </td>\r\n                    </tr>\r\n                <!-- /ko -->\r\n            </tbody>\r\n        </table>\r\n\r\n    </div>\r\n\r\n\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"VehicleDialog-TakeAirSample-NoUsers-template\">\r\n    <h4 data-bind=\"text: message\"></h4>\r\n</script>");
        }
        #pragma warning restore 1998
        /// <summary>
        /// Properties the view activator injects before rendering; only `Html` is used by this
        /// page.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.ViewFeatures.IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public global::Microsoft.AspNetCore.Mvc.Rendering.IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591
