/*
 * Declares a marker attribute with no members or data of its own.
 */
using System;

namespace Sylenix.Serialization.Binary
{
    public class IgnoreAttribute : Attribute
    {
    }
}
