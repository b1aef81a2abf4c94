/*
 * Base for record payloads carrying a record ID, an event ID and a field team.
 */
using System;

namespace QualaNor.Core.Classes.Models.RadResponder.Abstractions
{
    public abstract class RadResponderDataSet
    {
        public Guid? RecordId { get; set; }
        public int? EventId { get; set; }
        public string? FieldTeam { get; set; }
    }
}
