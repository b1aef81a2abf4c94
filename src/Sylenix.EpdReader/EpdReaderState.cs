/*
 * Reader state flags. Inactive is another name for None, and both are zero.
 */
using System;

namespace Sylenix.EpdReader
{
    [Flags]
    public enum EpdReaderState
    {
        None,
        Discovery = 0x1,
        Session = 0x2,
        Inactive = None
    }
}
