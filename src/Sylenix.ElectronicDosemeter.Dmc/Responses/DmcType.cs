/*
 * Enumerates the dosemeter and reader models as byte codes, each member carrying a Display label.
 */
using Sylenix.CS.Attributes;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses;

/// <summary>
/// Casting a byte outside 0–12 yields an unnamed value rather than Unknown.
/// </summary>
public enum DmcType : byte
{
    /// <summary>
    /// Zero makes Unknown the default for an uninitialised or zeroed field.
    /// </summary>
    [Display("Unknown")]
    Unknown = 0,
    [Display("DMC 3000")]
    Dmc3000 = 1,
    [Display("DMC 2000GN")]
    Dmc2000Gn = 2,
    [Display("DMC 2000XB")]
    Dmc2000Xb = 3,
    [Display("DMC 2000S")]
    Dmc2000S = 4,
    [Display("DMC 2000X")]
    Dmc2000X = 5,
    [Display("DMC 2000")]
    Dmc2000 = 6,
    [Display("SOR/313")]
    Sor313 = 7,
    [Display("SOR/480")]
    Sor480 = 8,
    [Display("SOR/RF")]
    SorRf = 9,
    [Display("SOR/R")]
    SorR = 10,
    [Display("SOR/T")]
    SorT = 11,
    [Display("SOR")]
    Sor = 12,
}
