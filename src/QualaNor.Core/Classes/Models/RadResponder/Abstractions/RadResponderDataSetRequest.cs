/*
 * Base for request payloads carrying a record ID and an equipment serial number.
 */
using System;

namespace QualaNor.Core.Classes.Models.RadResponder.Abstractions
{
    public abstract class RadResponderDataSetRequest
    {
        public Guid? RecordId { get; set; }
        public string? EquipmentSerialNumber { get; set; }
    }
}
