/*
 * Payload for Mk2Discovery messages in either direction, holding only a single length byte.
 */
using BinarySerialization;
using Sylenix.ElectronicDosemeter;
using Sylenix.EpdReader.CommandLayer;
using Sylenix.EpdReader.CommandLayer.Mk2;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    public class StartAcknowledgeMk2Data : SessionData
    {
        [FieldOrder(0)]
        public byte Length { get; set; }
    }
}
