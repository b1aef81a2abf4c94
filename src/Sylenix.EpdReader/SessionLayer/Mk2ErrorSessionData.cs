/*
 * Payload read for Error control messages: a length byte that defaults to 1, then the error code,
 * which AsDosemeterExceptionMessage can translate.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;
using Sylenix.EpdReader.SessionLayer.Models;

namespace Sylenix.EpdReader.SessionLayer
{
    public class Mk2ErrorSessionData : SessionData
    {
        [FieldOrder(1)]
        public byte Length { get; set; } = 1;

        [FieldOrder(2)]
        public Mk2EpdErrorCode ErrorCode { get; set; }
    }
}
