/*
 * Lists the dose profile intervals a DMC can be set to, stored as a ushort, each labelled from the
 * resources.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Dmc.Resources;

namespace QualaNor.SensorTypes.Dmc;

public enum DoseProfileInterval : ushort
{
   /// <summary>
   /// Values step by two from 0 to 8, so odd numbers name no interval; TenSeconds, at 0, is the
   /// enum's default value.
   /// </summary>
   [Display(nameof(LocalizedText.DoseProfileInterval_TenSeconds), typeof(LocalizedText))]
   TenSeconds = 0,

   [Display(nameof(LocalizedText.DoseProfileInterval_OneMinute), typeof(LocalizedText))]
   OneMinute = 2,

   [Display(nameof(LocalizedText.DoseProfileInterval_TenMinutes), typeof(LocalizedText))]
   TenMinutes = 4,

   [Display(nameof(LocalizedText.DoseProfileInterval_OneHour), typeof(LocalizedText))]
   OneHour = 6,

   [Display(nameof(LocalizedText.DoseProfileInterval_TwentyFourHours), typeof(LocalizedText))]
   TwentyFourHours = 8
}
