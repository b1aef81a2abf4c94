using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes.Dmc;

/// <summary>
/// Backed by a byte, so values must stay between 0 and 255; 0 is Unknown and has no display name.
/// </summary>
public enum DmcModel : byte
{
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
