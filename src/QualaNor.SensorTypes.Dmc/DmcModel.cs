/*
 * Lists the DMC and SOR models a result can name, stored as a byte, with the Display text shown
 * for each. The DMC 3000 family part numbers follow the named models, and the last four members
 * reuse earlier values under another spelling.
 */
using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes.Dmc;

public enum DmcModel : byte
{
   /// <summary>
   /// Zero, so this is what a new DmcResult.Model holds until a reader sets it.
   /// </summary>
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
   // The DMC 3000 family by part number, as its serial number gives it.
   [Display("DMC 5200-2")]
   DMC_5200_2 = 13,
   [Display("DMC 5202")]
   DMC_5202 = 14,
   [Display("DMC 5205-1")]
   DMC_5205_1 = 15,
   [Display("DMC 5205-2")]
   DMC_5205_2 = 16,
   [Display("DMC 6430-1")]
   DMC_6430_1 = 17,
   [Display("DMC 6430-2")]
   DMC_6430_2 = 18,
   [Display("DMC 6431-1-3")]
   DMC_6431_1_3 = 19,
   [Display("DMC 6431-2")]
   DMC_6431_2 = 20,
   [Display("DMC 6553")]
   DMC_6553 = 21,
   [Display("DMC 6555-2")]
   DMC_6555_2 = 22,
   [Display("DMC 6637-1")]
   DMC_6637_1 = 23,
   [Display("DMC 6637-2")]
   DMC_6637_2 = 24,
   /// <summary>
   /// DMC1000 and DMC2000GC take 25 and 26, after the part-number entries.
   /// </summary>
   [Display("DMC 1000")]
   DMC1000 = 25,
   [Display("DMC 2000GC")]
   DMC2000GC = 26,
   // Other spellings the DMC readers use.
   [Display("DMC 3000")]
   DMC3000 = Dmc3000,
   /// <summary>
   /// Aliases carry their target's number and Display text, so a stored 3 cannot tell DMC2000XB
   /// from Dmc2000Xb.
   /// </summary>
   [Display("DMC 2000XB")]
   DMC2000XB = Dmc2000Xb,
   [Display("DMC 2000S")]
   DMC2000S = Dmc2000S,
   [Display("DMC 2000X")]
   DMC2000X = Dmc2000X,
}
