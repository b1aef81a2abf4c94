/*
 * Redeclares the HpG and HpN dose and dose-rate properties of EpdMeasurement with their own
 * display text and unit attributes, and stores them in the inherited Hp10 and Hp07 properties.
 * Because these are declared with new, code that holds an EpdMeasurement reference reaches the
 * base members, not these aliases.
 */
using Sylenix.CS.Attributes;
using BraviTra.Core.Resources;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Units;

namespace BraviTra.Core.Models.Measurements;

public class NeutronEpdMeasurement : EpdMeasurement
{
    [Display(nameof(LocalizedText.NeutronEpdMeasurement_HpGDoseRate), typeof(LocalizedText))]
    [UnitType(typeof(DoseRate))]
    public new double HpGDoseRate
    {
        // HpG maps to Hp10 and HpN maps to Hp07, so setting HpGDose also changes Hp10Dose.
        get => Hp10DoseRate;
        set => Hp10DoseRate = value;
    }


    [Display(nameof(LocalizedText.NeutronEpdMeasurement_HpGDose), typeof(LocalizedText))]
    [UnitType(typeof(Dose))]
    public new double HpGDose
    {
        get => Hp10Dose;
        set => Hp10Dose = value;
    }


    [Display(nameof(LocalizedText.NeutronEpdMeasurement_HpNDoseRate), typeof(LocalizedText))]
    [UnitType(typeof(DoseRate))]
    public new double HpNDoseRate
    {
        get => Hp07DoseRate;
        set => Hp07DoseRate = value;
    }


    [Display(nameof(LocalizedText.NeutronEpdMeasurement_HpNDose), typeof(LocalizedText))]
    [UnitType(typeof(Dose))]
    public new double HpNDose
    {
        get => Hp07Dose;
        set => Hp07Dose = value;
    }
}
