/*
 * Empty base type for the payload that Ams4Message.Data holds.
 */
using BinarySerialization;
using QualaNor.Providers.Ams4.Framing;

namespace QualaNor.Providers.Ams4.Internal
{
    abstract class Ams4Data
    {
    }
}
