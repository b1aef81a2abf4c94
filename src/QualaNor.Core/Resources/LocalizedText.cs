using System.Resources;

namespace QualaNor.Core.Resources
{
    public partial class LocalizedText
    {
        /// <summary>
        /// Looks up a localized string similar to Gauge Grid.
        /// </summary>
        public static string WidgetTypes_GaugeGrid {
            get {
                // Each getter passes its property name as the key, so renaming a property without
                // renaming the resource entry makes GetString return null instead of text.
                return ResourceManager.GetString("WidgetTypes_GaugeGrid", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Image.
        /// </summary>
        public static string WidgetTypes_Image {
            get {
                // Like every getter here, this reads the resource on each access, so the text
                // follows resourceCulture at the time of the call.
                return ResourceManager.GetString("WidgetTypes_Image", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Link.
        /// </summary>
        public static string WidgetTypes_Link {
            get {
                return ResourceManager.GetString("WidgetTypes_Link", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Tabulator.
        /// </summary>
        public static string WidgetTypes_Tabulator {
            // The key must match the resource file entry exactly; GetString does not fall back to
            // a near match.
            get {
                return ResourceManager.GetString("WidgetTypes_Tabulator", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Text.
        /// </summary>
        public static string WidgetTypes_Text {
            get {
                return ResourceManager.GetString("WidgetTypes_Text", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Video.
        /// </summary>
        public static string WidgetTypes_Video {
            get {
                return ResourceManager.GetString("WidgetTypes_Video", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Contractor.
        /// </summary>
        public static string WorkerType_Contractor {
            get {
                // The WorkerType_ keys are separate from the WidgetTypes_ keys; keep the singular
                // prefix when adding worker categories.
                return ResourceManager.GetString("WorkerType_Contractor", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Employee.
        /// </summary>
        public static string WorkerType_Employee {
            get {
                return ResourceManager.GetString("WorkerType_Employee", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Visitor.
        /// </summary>
        public static string WorkerType_Visitor {
            get {
                return ResourceManager.GetString("WorkerType_Visitor", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Zone.
        /// </summary>
        public static string Zone {
            get {
                // "Zone" and "Zones" are distinct keys for singular and plural labels; do not
                // merge them.
                return ResourceManager.GetString("Zone", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Activities.
        /// </summary>
        public static string Zone_Activities {
            get {
                return ResourceManager.GetString("Zone_Activities", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Children.
        /// </summary>
        public static string Zone_Children {
            get {
                return ResourceManager.GetString("Zone_Children", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Code.
        /// </summary>
        public static string Zone_Code {
            get {
                // Zone_ keys label zone fields, while Zone_Exception_ keys hold validation
                // messages for the same fields.
                return ResourceManager.GetString("Zone_Code", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to CAA Access Code.
        /// </summary>
        public static string Zone_ControlledAreaAccessCode {
            get {
                return ResourceManager.GetString("Zone_ControlledAreaAccessCode", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to CAA Access Code must be a numeric value between 1000 and 9999..
        /// </summary>
        public static string Zone_Exception_ControlledAreaAccessCodeRange {
            get {
                // The message states a range of 1000 to 9999; if the check that raises it changes
                // its bounds, edit the resource text to match.
                return ResourceManager.GetString("Zone_Exception_ControlledAreaAccessCodeRange", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Name is required.
        /// </summary>
        public static string Zone_Exception_NameRequired {
            get {
                // Returned text is used as a message, so a missing resource entry yields null
                // rather than an empty string.
                return ResourceManager.GetString("Zone_Exception_NameRequired", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Is Issue Supported.
        /// </summary>
        public static string Zone_IsIssueSupported {
            get {
                return ResourceManager.GetString("Zone_IsIssueSupported", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Is Offsite.
        /// </summary>
        public static string Zone_IsOffsite {
            get {
                return ResourceManager.GetString("Zone_IsOffsite", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Zone.
        /// </summary>
        public static string Zone_Location {
            get {
                // Zone_Location resolves to the same display text as Zone under its own key, so
                // the two labels can be translated separately.
                return ResourceManager.GetString("Zone_Location", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Zone Name.
        /// </summary>
        public static string Zone_Name {
            get {
                return ResourceManager.GetString("Zone_Name", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Parent.
        /// </summary>
        public static string Zone_Parent {
            get {
                return ResourceManager.GetString("Zone_Parent", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Trusted Sensors.
        /// </summary>
        public static string Zone_SensorReaders {
            get {
                // The key says SensorReaders while its text reads Trusted Sensors; look up by the
                // key, not the displayed wording.
                return ResourceManager.GetString("Zone_SensorReaders", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Zones.
        /// </summary>
        public static string Zones {
            get {
                return ResourceManager.GetString("Zones", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Cannot edit zone - has issue return records associated with it..
        /// </summary>
        public static string ZoneValidator_Exception_CannotEditZoneAssociatedIssueReturnRecords {
            get {
                // Issue-return records block editing the zone itself.
                return ResourceManager.GetString("ZoneValidator_Exception_CannotEditZoneAssociatedIssueReturnRecords", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Cannot change parent zone - has move records associated with it..
        /// </summary>
        public static string ZoneValidator_Exception_CannotEditZoneAssociatedMoveRecords {
            get {
                // Move records block only a change of parent zone, not other edits, so this key
                // and the one above are not interchangeable.
                return ResourceManager.GetString("ZoneValidator_Exception_CannotEditZoneAssociatedMoveRecords", resourceCulture);
            }
        }
        /// <summary>
        /// Looks up a localized string similar to Repair.
        /// </summary>
        public static string MoveType_Repair {
            get {
                return ResourceManager.GetString("MoveType_Repair", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Unirradiated.
        /// </summary>
        public static string MoveType_Unirradiated {
            get {
                return ResourceManager.GetString("MoveType_Unirradiated", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Internal.
        /// </summary>
        public static string MoveType_Internal {
            get {
                return ResourceManager.GetString("MoveType_Internal", resourceCulture);
            }
        }

        /// <summary>
        /// Looks up a localized string similar to Internally Missing.
        /// </summary>
        public static string MoveType_InternallyMissing {
            get {
                return ResourceManager.GetString("MoveType_InternallyMissing", resourceCulture);
            }
        }
    }
}
