/*
 * Holds compile-time constant paths to the Survey.VehicleDashboard views, grouped in nested
 * classes that mirror the view folders. Every path is built from Root, so all of them change
 * together if the module's view root changes.
 */
namespace QualaNor.Modules.Survey.VehicleDashboard
{
    /// <summary>
    /// Paths of this module's views, as its view permissions name them.
    /// </summary>
    public static class Views
    {
        /// <summary>
        /// Root ends with a slash, so the folder segments are appended directly. For example, Root
        /// + "Home/Index.cshtml" gives "/Survey.VehicleDashboard/Views/Home/Index.cshtml".
        /// </summary>
        private const string Root = "/Survey.VehicleDashboard/Views/";

        public static class Home
        {
            /// <summary>
            /// The double underscore in each constant's name stands for the dot before the file
            /// extension.
            /// </summary>
            public const string Index__cshtml = Root + "Home/Index.cshtml";
        }

        public static class Shared
        {
            public const string SelectSamplePointRequest__cshtml = Root + "Shared/SelectSamplePointRequest.cshtml";
            public const string SelectVehicle__cshtml = Root + "Shared/SelectVehicle.cshtml";
            public const string ProtectiveActionGuidance__cshtml = Root + "Shared/ProtectiveActionGuidance.cshtml";
            public const string SelectRadEye__cshtml = Root + "Shared/SelectRadEye.cshtml";
            public const string ReturnPersonalSensor__cshtml = Root + "Shared/ReturnPersonalSensor.cshtml";
            public const string AcknowledgePag__cshtml = Root + "Shared/AcknowledgePag.cshtml";
            public const string TakeAirSample__cshtml = Root + "Shared/TakeAirSample.cshtml";
            public const string SurveyVehicleDashboardHeader__cshtml = Root + "Shared/SurveyVehicleDashboardHeader.cshtml";

            /// <summary>
            /// This nested class mirrors the DisplayTemplates subfolder of Shared.
            /// </summary>
            public static class DisplayTemplates
            {
                public const string VehicleWidgetTemplates__cshtml = Root + "Shared/DisplayTemplates/VehicleWidgetTemplates.cshtml";
            }
        }
    }
}
