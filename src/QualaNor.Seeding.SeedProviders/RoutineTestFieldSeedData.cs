/*
 * Seeds a catalogue of routine-test field definitions, then a set of protocols that pick fields
 * from that catalogue by key. Fields holds each field once, with its key, display name,
 * description, value type, required flag, and an optional unit type name or option list.
 * ProtocolFields refers to those fields only through their string keys. This lets one field, such
 * as SERVICE-NOTES or INSPECTION-NOTES, be shared by several protocols. Nothing checks that a key
 * exists, so both lists must be edited together.
 */
using QualaNor.Core.Models;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Holds only static, get-only lists built from literals. Each list is built once, when the class
/// is first used. The class has no methods, so any check that keys match or are unique must be done
/// by whatever code reads these lists.
/// </summary>
internal static class RoutineTestFieldSeedData
{
    /// <summary>
    /// The key (first argument) is what ProtocolFields uses to refer to an entry, so renaming a key
    /// here without renaming it there breaks the link silently. Each key in this list is distinct.
    /// Every Numeric entry names a unit type as a plain string, such as "DoseRate" or "Percent"; a
    /// misspelling compiles and is only caught, if at all, by the code that resolves it. Only the
    /// Option entries pass Options: BATTERY-TEST-RESULT, CABLE-CONDITION and ENCLOSURE-SEAL. Named
    /// arguments are used so that either optional record parameter can be set without the other.
    /// Three fields pass false for IsRequired: REFERENCE-ENERGY, INSPECTION-NOTES and
    /// SERVICE-NOTES. The comment headings group entries only for reading; order has no effect in
    /// the shown code.
    /// </summary>
    internal static System.Collections.Generic.IReadOnlyList<RoutineTestFieldDefinitionSeed> Fields { get; } =
    [
        // Source-response calibration
        new("SOURCE-ID", "Check Source ID", "Identifier of the reference source used for the response check.", RoutineTestFieldType.Text, true),
        new("SOURCE-ACTIVITY", "Reference Source Activity", "Certified activity of the reference source at the test date.", RoutineTestFieldType.Numeric, true, UnitTypeName: "Activity"),
        new("SOURCE-DISTANCE", "Source-to-Detector Distance", "Distance between the source and the detector during the check.", RoutineTestFieldType.Numeric, true, UnitTypeName: "Length"),
        new("OBSERVED-DOSE-RATE", "Observed Dose Rate", "Dose-rate reading observed during the source response check.", RoutineTestFieldType.Numeric, true, UnitTypeName: "DoseRate"),
        new("RESPONSE-TOLERANCE", "Response Within Tolerance", "Whether the measured response is within the approved tolerance.", RoutineTestFieldType.Boolean, true),

        // Dose-rate verification
        new("TEST-POINT-DOSE-RATE", "Test Point Dose Rate", "Reference dose rate for the calibration test point.", RoutineTestFieldType.Numeric, true, UnitTypeName: "DoseRate"),
        new("REFERENCE-ENERGY", "Reference Energy", "Reference photon or beta energy used for the response verification.", RoutineTestFieldType.Numeric, false, UnitTypeName: "Energy"),
        new("INSTRUMENT-READING", "Instrument Reading", "Reading recorded from the instrument at the test point.", RoutineTestFieldType.Numeric, true, UnitTypeName: "DoseRate"),
        new("DEVIATION", "Response Deviation", "Difference between the instrument reading and the reference value.", RoutineTestFieldType.Numeric, true, UnitTypeName: "Percent"),
        new("CALIBRATION-PASSED", "Calibration Passed", "Whether the calibration verification passed the approved acceptance criteria.", RoutineTestFieldType.Boolean, true),

        // Background and zero stability
        new("BACKGROUND-COUNT-RATE", "Background Count Rate", "Count rate measured with no check source present.", RoutineTestFieldType.Numeric, true, UnitTypeName: "CountRate"),
        new("ZERO-STABILITY", "Zero Stability Verified", "Whether the instrument remained stable at zero during the background check.", RoutineTestFieldType.Boolean, true),
        new("BACKGROUND-DURATION", "Background Check Duration", "Duration of the background and zero stability observation.", RoutineTestFieldType.Numeric, true, UnitTypeName: "Time"),

        // Alarm threshold
        new("ALARM-SETPOINT", "Alarm Setpoint", "Configured dose-rate or count-rate alarm threshold.", RoutineTestFieldType.Numeric, true, UnitTypeName: "DoseRate"),
        new("ALARM-ACTIVATED", "Alarm Activated", "Whether the instrument alarm activated at the expected setpoint.", RoutineTestFieldType.Boolean, true),
        new("ACK-RESET", "Acknowledgement and Reset Verified", "Whether alarm acknowledgement and reset operated correctly.", RoutineTestFieldType.Boolean, true),

        // Count-rate linearity
        new("LOW-COUNT-RATE", "Low Range Count Rate", "Measured count rate at the lower end of the operating range.", RoutineTestFieldType.Numeric, true, UnitTypeName: "CountRate"),
        new("HIGH-COUNT-RATE", "High Range Count Rate", "Measured count rate at the upper end of the operating range.", RoutineTestFieldType.Numeric, true, UnitTypeName: "CountRate"),
        new("LINEARITY-PASSED", "Count Rate Linearity Passed", "Whether count-rate response remained within the approved linearity tolerance.", RoutineTestFieldType.Boolean, true),

        // Alarm functional test
        new("SOUNDER-AUDIBLE", "Sounder Audible", "Whether the audible alarm can be heard at the required distance.", RoutineTestFieldType.Boolean, true),
        new("VISUAL-ALARM", "Visual Alarm Indication", "Whether visual alarm indicators operate and are clearly visible.", RoutineTestFieldType.Boolean, true),

        // Battery
        new("BATTERY-HEALTH", "Battery State of Health", "Battery condition or state-of-health indication.", RoutineTestFieldType.Numeric, true, UnitTypeName: "Percent"),
        new("CHARGER-FUNCTIONAL", "Charger Functional", "Whether the charger and charge indication operate correctly.", RoutineTestFieldType.Boolean, true),
        new(
            "BATTERY-TEST-RESULT",
            "Battery Test Result",
            "Overall result of the battery capacity and operating-time check.",
            RoutineTestFieldType.Option,
            true,
            Options: ["Pass", "Fail", "Not Applicable"]),

        // Probe and detector-window integrity
        new("PROBE-SURFACE-CLEAN", "Probe Surface Clean", "Whether the detector window or probe face is clean and undamaged.", RoutineTestFieldType.Boolean, true),
        new("REMOVABLE-CONTAMINATION", "Removable Contamination Check", "Whether the removable contamination check was completed and acceptable.", RoutineTestFieldType.Boolean, true),
        new("INSPECTION-NOTES", "Inspection Notes", "Additional observations from the instrument inspection.", RoutineTestFieldType.Text, false),

        // Cable connector and enclosure seal
        new(
            "CABLE-CONDITION",
            "Cable and Connector Condition",
            "Condition of cables, connectors, and strain reliefs.",
            RoutineTestFieldType.Option,
            true,
            Options: ["Good", "Serviceable", "Replace"]),
        new(
            "ENCLOSURE-SEAL",
            "Enclosure and Seal Condition",
            "Condition of the enclosure, seals, and environmental protection.",
            RoutineTestFieldType.Option,
            true,
            Options: ["Good", "Serviceable", "Replace"]),

        // Self-test display and functional check
        new("SELF-TEST-PASSED", "Instrument Self-Test Passed", "Whether startup diagnostics and the instrument self-test passed.", RoutineTestFieldType.Boolean, true),
        new("DISPLAY-CONTROLS", "Display and Controls Functional", "Whether the display, controls, and indicators operate correctly.", RoutineTestFieldType.Boolean, true),

        // Preventive firmware
        new("FIRMWARE-VERSION", "Firmware Version", "Firmware version verified during service.", RoutineTestFieldType.Text, true),
        new("CONFIG-BACKUP", "Configuration Backup Completed", "Whether the approved instrument configuration was backed up successfully.", RoutineTestFieldType.Boolean, true),

        // Detector module
        new("MODULE-REPLACED", "Detector Module Replaced", "Whether the detector module was replaced during the service activity.", RoutineTestFieldType.Boolean, true),

        // Post-repair acceptance
        new("POST-REPAIR-PASSED", "Post-Repair Test Passed", "Whether the post-repair functional and measurement checks passed.", RoutineTestFieldType.Boolean, true),

        // Certificate review
        new("CERTIFICATE-ID", "Calibration Certificate ID", "Identifier of the calibration certificate reviewed for the instrument.", RoutineTestFieldType.Text, true),
        new("CALIBRATION-DATE", "Calibration Date", "Date of the most recent accepted calibration.", RoutineTestFieldType.DateOnly, true),
        new("SERVICE-NOTES", "Service Notes", "Service findings, parts replaced, and follow-up recommendations.", RoutineTestFieldType.Text, false)
    ];

    /// <summary>
    /// Each entry pairs a protocol code with the keys of the fields it shows, in order, and a
    /// subset of keys marked as failing. Every key used here has a matching entry in Fields. Only
    /// the CAL- protocols list a failing key, and each lists exactly one. That key is a Boolean
    /// field that also appears in the same protocol's FieldKeys, for example LINEARITY-PASSED in
    /// CAL-COUNT-LINEARITY. The MNT- and SRV- protocols pass an empty array rather than null,
    /// because FailingFieldKeys is not nullable. Fields repeat across protocols: ACK-RESET appears
    /// in both CAL-ALARM-THRESHOLD and MNT-ALARM, and INSTRUMENT-READING appears in both
    /// CAL-DOSE-RATE and SRV-REPAIR-ACCEPTANCE.
    /// </summary>
    internal static System.Collections.Generic.IReadOnlyList<RoutineTestProtocolFieldSeed> ProtocolFields { get; } =
    [
        new("CAL-SRC-RESP", ["SOURCE-ID", "SOURCE-ACTIVITY", "SOURCE-DISTANCE", "OBSERVED-DOSE-RATE", "RESPONSE-TOLERANCE"], ["RESPONSE-TOLERANCE"]),

        new("CAL-DOSE-RATE", ["TEST-POINT-DOSE-RATE", "REFERENCE-ENERGY", "INSTRUMENT-READING", "DEVIATION", "CALIBRATION-PASSED"], ["CALIBRATION-PASSED"]),

        new("CAL-BACKGROUND", ["BACKGROUND-COUNT-RATE", "ZERO-STABILITY", "BACKGROUND-DURATION"], ["ZERO-STABILITY"]),

        new("CAL-ALARM-THRESHOLD", ["ALARM-SETPOINT", "ALARM-ACTIVATED", "ACK-RESET"], ["ALARM-ACTIVATED"]),

        new("CAL-COUNT-LINEARITY", ["LOW-COUNT-RATE", "HIGH-COUNT-RATE", "LINEARITY-PASSED"], ["LINEARITY-PASSED"]),

        new("MNT-ALARM", ["SOUNDER-AUDIBLE", "VISUAL-ALARM", "ACK-RESET"], []),

        new("MNT-BATTERY", ["BATTERY-HEALTH", "CHARGER-FUNCTIONAL", "BATTERY-TEST-RESULT"], []),

        new("MNT-CONTAMINATION", ["PROBE-SURFACE-CLEAN", "REMOVABLE-CONTAMINATION", "INSPECTION-NOTES"], []),

        new("MNT-ENCLOSURE", ["CABLE-CONDITION", "ENCLOSURE-SEAL", "INSPECTION-NOTES"], []),

        new("MNT-SELF-TEST", ["SELF-TEST-PASSED", "DISPLAY-CONTROLS", "INSPECTION-NOTES"], []),

        new("SRV-PREVENTIVE", ["FIRMWARE-VERSION", "CONFIG-BACKUP", "CABLE-CONDITION", "ENCLOSURE-SEAL", "SERVICE-NOTES"], []),

        new("SRV-DETECTOR-MODULE", ["MODULE-REPLACED", "POST-REPAIR-PASSED", "SERVICE-NOTES"], []),

        new("SRV-CONFIG-BACKUP", ["FIRMWARE-VERSION", "CONFIG-BACKUP", "SERVICE-NOTES"], []),

        new("SRV-REPAIR-ACCEPTANCE", ["POST-REPAIR-PASSED", "SOUNDER-AUDIBLE", "VISUAL-ALARM", "INSTRUMENT-READING", "SERVICE-NOTES"], []),

        new("SRV-CERTIFICATE-REVIEW", ["CERTIFICATE-ID", "CALIBRATION-DATE", "SERVICE-NOTES"], [])
    ];
}
