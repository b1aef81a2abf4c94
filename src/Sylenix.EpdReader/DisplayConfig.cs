/*
 * Holds display settings as plain mutable properties: backlight period and on/off switch, off-mode
 * display choice and switch, and graphic selection.
 */
using Sylenix.EpdReader.Extensions;

namespace Sylenix.EpdReader
{
    public class DisplayConfig
    {
        public int BackLightPeriod { get; set; }
        public bool BackLightEnabled { get; set; }
        public OffModeDisplayId OffModeDisplayId { get; set; }
        public bool OffModeDisplayEnabled { get; set; }
        public GraphicId GraphicId { get; set; }
    }
}
