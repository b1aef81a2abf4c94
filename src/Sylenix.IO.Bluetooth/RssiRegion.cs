using Sylenix.CS.Attributes;
using Sylenix.IO.Bluetooth.Resources;

namespace Sylenix.IO.Bluetooth;

public enum RssiRegion
{
   [Display(nameof(LocalizedText.RssiRegion_Away), typeof(LocalizedText))]
   Away,
      
   [Display(nameof(LocalizedText.RssiRegion_Nearby), typeof(LocalizedText))]
   Nearby,

   [Display(nameof(LocalizedText.RssiRegion_ReallyClose), typeof(LocalizedText))]
   ReallyClose,

   /// <summary>
   /// Set explicitly to 3, its implicit position. Adding a member above it would give two members
   /// the value 3.
   /// </summary>
   [Display(nameof(LocalizedText.RssiRegion_LostContact), typeof(LocalizedText))]
   LostContact = 3,

   /// <summary>
   /// No region can be worked out, for example with no RSSI.
   /// </summary>
   Other = 4,

   /// <summary>
   /// At the reader: the region discovery starts a session in.
   /// </summary>
   Near = ReallyClose
}
