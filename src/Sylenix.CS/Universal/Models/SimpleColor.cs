/*
 * Holds a color as red, green, blue and alpha byte channels, each from 0 to 255.
 */
using Sylenix.CS.Attributes;

namespace Sylenix.CS.Universal.Models
{

    [JSViewModel]
    public class SimpleColor
    {

        public byte R { get; set; }

        public byte G { get; set; }

        public byte B { get; set; }

        public byte A { get; set; }

    }

}
