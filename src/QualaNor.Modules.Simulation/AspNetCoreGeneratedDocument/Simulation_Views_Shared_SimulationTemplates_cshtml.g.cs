#pragma warning disable 1591

namespace AspNetCoreGeneratedDocument
{
    #line default
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Threading.Tasks;
    using global::Microsoft.AspNetCore.Mvc;
    using global::Microsoft.AspNetCore.Mvc.Rendering;
    using global::Microsoft.AspNetCore.Mvc.ViewFeatures;
#nullable restore
#line (1, 30)-(2, 43) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using Microsoft.AspNetCore.Http;

#line default
#line hidden
#nullable disable
#nullable restore
#line (3, 30)-(5, 35) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using Microsoft.Extensions.Configuration;

#line default
#line hidden
#nullable disable
#nullable restore
#line (6, 30)-(17, 22) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using QualaNor.Authentication;

#line default
#line hidden
#nullable disable
#nullable restore
#line (18, 30)-(19, 20) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using QualaNor.Core;

#line default
#line hidden
#nullable disable
#nullable restore
#line (20, 30)-(21, 20) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (22, 30)-(23, 20) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"

#line default
#line hidden
#nullable disable
#nullable restore
#line (24, 30)-(25, 29) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using Microsoft.AspNetCore.Mvc.Localization;

#line default
#line hidden
#nullable disable
#nullable restore
#line (26, 30)-(27, 25) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using QualaNor.Core.Resources;

#line default
#line hidden
#nullable disable
#nullable restore
#line (28, 30)-(29, 20) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"
using QualaNor.Modules;

#line default
#line hidden
#nullable disable
#nullable restore
#line (30, 30)-(31, 20) "X:\Elrotor\Simulation\Views\Shared\_Imports.cshtml"

#line default
#line hidden
#nullable disable
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorSourceChecksumAttribute(@"Sha256", @"742e15558e7d33100f5968332dc6be4b1d1f8cd4699c0de72e2787aebaec3deb", @"/Simulation/Views/Shared/SimulationTemplates.cshtml")]
    [global::Microsoft.AspNetCore.Razor.Hosting.RazorCompiledItemMetadataAttribute("Identifier", "/Simulation/Views/Shared/SimulationTemplates.cshtml")]
    [global::System.Runtime.CompilerServices.CreateNewOnMetadataUpdateAttribute]
    #nullable restore
    internal sealed class Simulation_Views_Shared_SimulationTemplates : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    #nullable disable
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            WriteLiteral("<script type=\"text/html\" id=\"IsSimulatingBadge-template\">\r\n    <!--ko if: IsEnabled() === true-->\r\n        <span class=\"label label-success\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_SimulatingBadgeText);
            WriteLiteral("</span>\r\n    <!--/ko-->\r\n    <!--ko ifnot: IsEnabled() === true-->\r\n        <span class=\"label label-danger\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_NotSimulatingBadgeText);
            WriteLiteral("</span>\r\n    <!--/ko-->\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"NumericValue-template\">\r\n    <!--ko if: $data.Value !== null-->\r\n        <!--ko if: $data.UnitType !== undefined-->\r\n            <div data-bind=\"text: qualanor.units.unitconverter.display(Value, $data.UnitType.UnitsTypeName)() + ' (' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + ')'\"></div>\r\n        <!--/ko-->\r\n        <!--ko if: $data.UnitType === undefined-->\r\n            <div data-bind=\"text: Value\"></div>\r\n        <!--/ko-->\r\n    <!--/ko-->\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"DuplicateSimulationSetDialog-template\">\r\n    <p>");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.DuplicateSimulationSet_Dialog_HelperText);
            WriteLiteral("</p>\r\n    <div class=\"row\">\r\n            <form class=\"form-horizontal\">\r\n                    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Name\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSet_Name);
            WriteLiteral("\'} }\"></div>\r\n            </form>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"ModeHelperText-template\">\r\n    <div class=\"col-sm-offset-3 col-sm-9\">\r\n        <p class=\"help-block\">\r\n            <!--ko if: Mode() === 0-->\r\n            <span>");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Mode_Hold_HelperText);
            WriteLiteral("</span>\r\n            <!--/ko-->\r\n            <!--ko if: Mode() === 1-->\r\n            <span>");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Mode_Random_HelperText);
            WriteLiteral("</span>\r\n            <!--/ko-->\r\n            <!--ko if: Mode() === 2-->\r\n            <!--ko if: $type === \'QualaNor.Core.DbModels.Simulation.GpsSimulationMeasurementConfig, QualaNor.Core\'-->\r\n            <span>");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_Mode_Step_HelperText);
            WriteLiteral("</span>\r\n            <!--/ko-->\r\n            <!--ko ifnot: $type === \'QualaNor.Core.DbModels.Simulation.GpsSimulationMeasurementConfig, QualaNor.Core\'-->\r\n            <span>");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Mode_Step_HelperText);
            WriteLiteral("</span>\r\n            <!--/ko-->\r\n            <!--/ko-->\r\n        </p>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"EditNumericMeasurement-template\">\r\n    <!--ko if: $data.UnitType !== undefined-->\r\n        <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display(Value, $data.UnitType.UnitsTypeName), displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Value);
            WriteLiteral("\'+ \' (\' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + \')\' } }\"></div>\r\n    <!--/ko-->\r\n    <!--ko if: $data.UnitType === undefined-->\r\n        <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: \'Value\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Value);
            WriteLiteral("\'} }\"></div>\r\n    <!--/ko-->\r\n\r\n    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'Mode\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_Mode);
            WriteLiteral("\',  options: [{ value: 0, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Hold);
            WriteLiteral("\' }, { value: 1, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Randomize);
            WriteLiteral("\' }, { value: 2, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Step);
            WriteLiteral("\' }] } }\"></div>\r\n    <div data-bind=\"template: \'ModeHelperText-template\'\"></div>\r\n    <!--ko if: Mode() > 0-->\r\n        <!--ko if: $data.UnitType !== undefined-->\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display(MinimumValue, $data.UnitType.UnitsTypeName), displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MinimumValue);
            WriteLiteral("\' + \' (\' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + \')\'} }\"></div>\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display(MaximumValue, $data.UnitType.UnitsTypeName), displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MaximumValue);
            WriteLiteral("\' + \' (\' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + \')\'} }\"></div>\r\n        <!--/ko-->\r\n        <!--ko if: $data.UnitType === undefined-->\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: \'MinimumValue\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MinimumValue);
            WriteLiteral("\' } }\"></div>\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: \'MaximumValue\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MaximumValue);
            WriteLiteral("\' } }\"></div>\r\n        <!--/ko-->\r\n    <!--/ko-->\r\n    <!-- ko if: Mode() > 1-->\r\n        <!--ko if: $data.UnitType !== undefined-->\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display(MinimumStep, $data.UnitType.UnitsTypeName), displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MinimumStep);
            WriteLiteral("\' + \' (\' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + \')\'} }\"></div>\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: qualanor.units.unitconverter.display(MaximumStep, $data.UnitType.UnitsTypeName), displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MaximumStep);
            WriteLiteral("\' + \' (\' + qualanor.global.unitsconfiguration[$data.UnitType.UnitsTypeName]().DisplayName + \')\'} }\"></div>\r\n        <!--/ko-->\r\n        <!--ko if: $data.UnitType === undefined-->\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: \'MinimumStep\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MinimumStep);
            WriteLiteral("\'} }\"></div>\r\n            <div data-bind=\"template: { name: \'formNumberInput-template\', data: { value: \'MaximumStep\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_MaximumStep);
            WriteLiteral("\'} }\"></div>\r\n        <!--/ko-->\r\n    <!--/ko-->\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"SimulationSet_ActiveBadge-template\">\r\n    <!--ko if: $parent.SimulationRuns().length > 0-->\r\n    <span class=\"label label-success\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSet_IsActive_BadgeText);
            WriteLiteral("</span>\r\n        <!--ko if: $parent.SimulationRuns().firstOrDefault().PauseStartTime()-->\r\n            <span class=\"label label-default\" style=\"margin-left:5px;\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSet_IsPaused_BadgeText);
            WriteLiteral("</span>\r\n        <!--/ko-->\r\n    <!--/ko-->\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"SimulationSet_Details-template\">\r\n    <table class=\"table table-bordered table-striped table-sm\" style=\"margin-bottom:10px;\">\r\n            <tbody>\r\n                    <tr>\r\n                            <th class=\"table-compactrow\" style=\"width:50%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSet_Name);
            WriteLiteral("</th>\r\n                            <td class=\"table-compactrow\" style=\"width:50%\" data-bind=\"text: Name\"></td>\r\n                    </tr>\r\n                    <tr>\r\n                            <th class=\"table-compactrow\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSet_Duration);
            WriteLiteral("</th>\r\n                            <td class=\"table-compactrow\" data-bind=\"text: Duration\"></td>\r\n                    </tr>\r\n                    <!-- ko foreach: SimulationRuns -->\r\n                    <tr>\r\n                            <th class=\"table-compactrow\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationRun_StartTime);
            WriteLiteral("</th>\r\n                            <td class=\"table-compactrow\"  data-bind=\"calendartime: StartTime\"></td>\r\n                    </tr>\r\n\r\n                    <tr>\r\n                            <th class=\"table-compactrow\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationRun_EndTime);
            WriteLiteral("</th>\r\n                            <!--ko if: PauseStartTime()-->\r\n                            <td class=\"table-compactrow\">-</td>\r\n                            <!--/ko-->\r\n                            <!--ko ifnot: PauseStartTime()-->\r\n                            <td class=\"table-compactrow\" data-bind=\"calendartime: GetEndTime\"></td>\r\n                            <!--/ko-->\r\n                    </tr>\r\n                    <tr>\r\n                            <th class=\"table-compactrow\"><span data-bind=\"template: \'SimulationSet_ActiveBadge-template\'\"></span></th>\r\n\r\n                            <!--ko if: PauseStartTime()-->\r\n                            <td class=\"table-compactrow\">-</td>\r\n                            <!--/ko-->\r\n                            <!--ko ifnot: PauseStartTime()-->\r\n                            <td class=\"table-compactrow\"><span data-bind=\"countdown: GetEndTime\"></span></td>\r\n                            <!--/ko-->\r\n                    </tr>\r\n                    <!-- /ko -->\r\n            </tbody>\r\n    </table>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"EditFlagMeasurement-template\">\r\n    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'Value\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Value);
            WriteLiteral("\',  options: [{ value: true, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Active_Text);
            WriteLiteral("\' }, { value: false, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Inactive_Text);
            WriteLiteral("\' }] } }\"></div>\r\n    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'Mode\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_Mode);
            WriteLiteral("\',  options: [{ value: 0, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Hold);
            WriteLiteral("\' }, { value: 1, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Randomize);
            WriteLiteral("\' }] } }\"></div>\r\n    <div data-bind=\"template: \'ModeHelperText-template\' \"></div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"EditGpsMeasurement-template\">\r\n    <div class=\"form-group\" data-bind=\"if: qualanor.global.displaysettings.IsMappingEnabled\">\r\n            <label class=\"col-sm-3 control-label\" for=\"inputLocation\"\r\n               data-bind=\"text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_Value);
            WriteLiteral("\'\"></label>\r\n            <div class=\"col-sm-8\">\r\n                    <div id=\"inputLocation\" class=\"form-control map\"\r\n                 style=\"cursor: pointer\" data-bind=\"map2: $parent.Map\" />\r\n                    <p class=\"pull-right\" data-bind=\"text: Value\"></p>\r\n                    <div class=\"clearfix\"></div>\r\n            </div>\r\n            <div class=\"col-sm-1\"></div>\r\n    </div>\r\n    <div data-bind=\"with: Value\">\r\n            <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Latitude\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_Value_Latitude);
            WriteLiteral("\' } }\"></div>\r\n            <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'Longitude\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_Value_Longitude);
            WriteLiteral("\' } }\"></div>\r\n    </div>\r\n    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'Mode\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.NumericSimulationMeasurementConfig_Mode);
            WriteLiteral("\',  options: [{ value: 0, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Hold);
            WriteLiteral("\' }, { value: 2, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMode_Step);
            WriteLiteral("\' }] } }\"></div>\r\n    <div data-bind=\"template: \'ModeHelperText-template\' \"></div>\r\n    <!--ko if: $data.Mode() === 2-->\r\n    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'MinStepSizeMeters\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_MinStepSizeMeters);
            WriteLiteral("\' } }\"></div>\r\n    <div data-bind=\"template: { name: \'formInput-template\', data: { value: \'MaxStepSizeMeters\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.GpsSimulationMeasurementConfig_MaxStepSizeMeters);
            WriteLiteral("\' } }\"></div>\r\n    <!--/ko-->\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"DataModifierPopup-MeasurementOverview-template\">\r\n    <div class=\" well\">\r\n            <form class=\"form-horizontal\" data-bind=\"with: configuration\">\r\n                    <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'SensorConfigurationType\', displayName: \'Type\',  options: [{ value: 0, text: \'Override\' }, { value: 1, text: \'Generate\' }] } }\"></div>\r\n                    <!--ko if: SensorConfigurationType() === 1-->\r\n                    <div data-bind=\"template: { name: \'formInput-template\', data: { value: Interval, displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationSensorConfiguration_Interval);
            WriteLiteral("\' } }\"></div>\r\n                    <!--/ko-->\r\n            </form>\r\n    </div>\r\n    <div class=\"d-flex page-header\" style=\"width:100%;  \">\r\n        <button data-bind=\"click: function() { tab(1); }, attr: { class: getTabClass(1) }, text: qualanor.simulation.localizedtext.get(\'simulation_popup_numericmeasurement_tab_title\')\"></button>\r\n        <button data-bind=\"click: function() { tab(2); }, attr: { class: getTabClass(2) }, text: qualanor.simulation.localizedtext.get(\'simulation_popup_flagmeasurement_tab_title\')\"></button>\r\n        <button data-bind=\"click: function() { tab(3); }, attr: { class: getTabClass(3) }, text: qualanor.simulation.localizedtext.get(\'simulation_popup_gpsmeasurement_tab_title\')\"></button>\r\n    </div>\r\n    <div style=\"height: 400px\">\r\n            <div style=\"max-height: 400px; overflow: auto;\">\r\n                    <!--ko if: tab() === 1-->\r\n                    <table class=\"table\">\r\n                            <thead>\r\n                                    <tr>\r\n                        ");
            WriteLiteral("                    <th style=\"width:50%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_PropertyName);
            WriteLiteral("</th>\r\n                                            <th style=\"width:25%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Value);
            WriteLiteral("</th>\r\n                                            <th style=\"width:15%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Simulate);
            WriteLiteral("</th>\r\n                                            <th style=\"width:10%\"></th>\r\n                                    </tr>\r\n                            </thead>\r\n                            <tbody>\r\n                                    <!--ko foreach: models().orderBy(function(model) { return model.DisplayName && model.DisplayName(); })-->\r\n                                    <tr>\r\n                                            <!--ko if: $data.DisplayName && $data.DisplayName()-->\r\n                                            <td data-bind=\"text: DisplayName\"></td>\r\n                                            <!--/ko-->\r\n                                            <td>\r\n                                                    <div data-bind=\"template: \'NumericValue-template\'\"></div>\r\n                                            </td>\r\n                                            <td>\r\n                                                   <div data-bind=\"template: \'IsSimulatingBadge-template\'\"></div>\r\n                       ");
            WriteLiteral("                     </td>\r\n                                            <td>\r\n                                                    <button class=\"btn btn-default btn-xs\" data-bind=\"click: $parent.measurementClicked\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationPopup_EditMeasurementButton_Text);
            WriteLiteral("</button>\r\n                                            </td>\r\n                                    </tr>\r\n                                    <!--/ko-->\r\n                            </tbody>\r\n                    </table>\r\n                    <!--/ko-->\r\n                    <!--ko if: tab() === 2-->\r\n                    <table class=\"table\">\r\n                            <thead>\r\n                                    <tr>\r\n                                            <th style=\"width:50%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_PropertyName);
            WriteLiteral("</th>\r\n                                            <th style=\"width:25%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Value);
            WriteLiteral("</th>\r\n                                            <th style=\"width:15%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Simulate);
            WriteLiteral("</th>\r\n                                            <th style=\"width:10%\"></th>\r\n                                    </tr>\r\n                            </thead>\r\n                            <tbody>\r\n                                    <!--ko foreach: models().orderBy(function(model) { return model.DisplayName && model.DisplayName(); })-->\r\n                                    <tr>\r\n                                            <!--ko if: $data.DisplayName && $data.DisplayName()-->\r\n                                            <td data-bind=\"text: DisplayName\"></td>\r\n                                            <!--/ko-->\r\n                                            <td>\r\n                                                    <!--ko if: Value() === true-->\r\n                                                        <span class=\"label label-success\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Active_Text);
            WriteLiteral("</span>\r\n                                                    <!--/ko-->\r\n                                                    <!--ko if: Value() !== true-->\r\n                                                        <span class=\"label label-danger\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Inactive_Text);
            WriteLiteral("</span>\r\n                                                    <!--/ko-->\r\n                                            </td>\r\n                                            <td>\r\n                                                   <div data-bind=\"template: \'IsSimulatingBadge-template\'\"></div>\r\n                                            </td>\r\n                                            <td>\r\n                                                    <button class=\"btn btn-default btn-xs\" data-bind=\"click: $parent.measurementClicked\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationPopup_EditMeasurementButton_Text);
            WriteLiteral("</button>\r\n                                            </td>\r\n                                    </tr>\r\n                                    <!--/ko-->\r\n                            </tbody>\r\n                    </table>\r\n                    <!--/ko-->\r\n                    <!--ko if: tab() === 3-->\r\n                    <table class=\"table\">\r\n                            <thead>\r\n                                    <tr>\r\n                                            <th style=\"width:50%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_PropertyName);
            WriteLiteral("</th>\r\n                                            <th style=\"width:25%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.BooleanSimulationMeasurementConfig_Value);
            WriteLiteral("</th>\r\n                                            <th style=\"width:15%\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Simulate);
            WriteLiteral("</th>\r\n                                            <th style=\"width:10%\"></th>\r\n                                    </tr>\r\n                            </thead>\r\n                            <tbody>\r\n                                   <!--ko foreach: models().orderBy(function(model) { return model.DisplayName && model.DisplayName(); })-->\r\n                                    <tr>\r\n                                            <!--ko if: $data.DisplayName && $data.DisplayName()-->\r\n                                            <td data-bind=\"text: DisplayName\"></td>\r\n                                            <!--/ko-->\r\n                                            <td>\r\n                                                     <span data-bind=\"text:Value\"></span>\r\n                                            </td>\r\n                                            <td>\r\n                                                   <div data-bind=\"template: \'IsSimulatingBadge-template\'\"></div>\r\n                                            ");
            WriteLiteral("</td>\r\n                                            <td>\r\n                                                    <button class=\"btn btn-default btn-xs\" data-bind=\"click: $parent.measurementClicked\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationPopup_EditMeasurementButton_Text);
            WriteLiteral("</button>\r\n                                            </td>\r\n                                    </tr>\r\n                                    <!--/ko-->\r\n                            </tbody>\r\n                    </table>\r\n                    <!--/ko-->\r\n            </div>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"DataModifierPopup-EditMeasurement-template\">\r\n    <div data-bind=\"with: currentModel\">\r\n            <div class=\"page-header\" style=\"position:absolute; width:100%; padding-left:1em; left:0; top:0\">\r\n                    <h3 style=\"padding-top:0; margin-top:0\" data-bind=\"text: DisplayName\"></h3>\r\n            </div>\r\n            <div style=\"margin-bottom:5em\"></div>\r\n            <div class=\"row\">\r\n                    <form class=\"form-horizontal\">\r\n                            <!-- ko if: $type === \'QualaNor.Core.DbModels.Simulation.NumericSimulationMeasurementConfig, QualaNor.Core\' -->\r\n                            <div data-bind=\"template: \'EditNumericMeasurement-template\'\"></div>\r\n        ");
            WriteLiteral("                    <!--/ko-->\r\n                            <!-- ko if: $type === \'QualaNor.Core.DbModels.Simulation.BooleanSimulationMeasurementConfig, QualaNor.Core\' -->\r\n                            <div data-bind=\"template: \'EditFlagMeasurement-template\'\"></div>\r\n                            <!--/ko-->\r\n                             <!-- ko if: $type === \'QualaNor.Core.DbModels.Simulation.GpsSimulationMeasurementConfig, QualaNor.Core\' -->\r\n                            <div data-bind=\"template: \'EditGpsMeasurement-template\'\"></div>\r\n                            <!--/ko-->\r\n                            <div data-bind=\"template: { name: \'formRadio-template\', data: { value: \'IsEnabled\', displayName: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Simulate);
            WriteLiteral("\',  options: [{ value: true, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Enabled_Text);
            WriteLiteral("\' }, { value: false, text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Disabled_Text);
            WriteLiteral("\' }] } }\"></div>\r\n                            <div class=\"col-sm-offset-3 col-sm-9\">\r\n                                    <p class=\"help-block\">\r\n                                            ");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.SimulationMeasurementConfig_Enabled_True_HelperText);
            WriteLiteral("\r\n                                    </p>\r\n                            </div>\r\n                    </form>\r\n            </div>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"DataModifierPopup-template\">\r\n    <div data-bind=\"if: page() === 1\">\r\n            <div data-bind=\"template: \'DataModifierPopup-MeasurementOverview-template\'\"></div>\r\n    </div>\r\n    <div data-bind=\"if: page() === 2\">\r\n           <div data-bind=\"template: \'DataModifierPopup-EditMeasurement-template\'\" style=\"margin:15px;\"></div>\r\n    </div>\r\n    <div class=\"page-header\" style=\"position:absolute; width:100%; left:0; bottom:4em\"></div>\r\n    <div style=\"margin-bottom:2em\"></div>\r\n    <div class=\"row\">\r\n            <div class=\"col-sm-12\">\r\n                    <div class=\"pull-right\">\r\n                            <!--ko foreach: buttons -->\r\n                            <button data-bind=\"text:label, attr:{ class: $data.className }, click: callback\"></button>\r\n                            <!--/ko-->\r\n                    </div>\r\n          ");
            WriteLiteral("  </div>\r\n    </div>\r\n</script>\r\n\r\n<script type=\"text/html\" id=\"ConfirmDeleteSimulationSetPopup-template\">\r\n    <p data-bind=\"text: \'");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.ConfirmDeleteSimulationSetPopup_Message);
            WriteLiteral("\'.format($data)\"></p>\r\n    <div class=\"alert alert-warning\">");
            Write(QualaNor.Modules.Simulation.Resources.LocalizedText.ConfirmDeleteSimulationSetPopup_Warning);
            WriteLiteral("</div>\r\n</script>\r\n");
        }
        #pragma warning restore 1998
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; } = default!;
        #nullable disable
        #nullable restore
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; } = default!;
        #nullable disable
    }
}
#pragma warning restore 1591
