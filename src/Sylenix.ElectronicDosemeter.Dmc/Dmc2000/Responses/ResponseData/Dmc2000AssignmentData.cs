/*
 * Maps an assignment record to and from the text stream. Deserialize reads two hex bytes, two
 * packed 5-bit text fields, a date and a date-time in a fixed order, and Serialize writes the same
 * fields in the same order, so the two methods must change together.
 */
using Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Extensions;
using Sylenix.ElectronicDosemeter.Dmc.Interfaces;

namespace Sylenix.ElectronicDosemeter.Dmc.Dmc2000.Responses.ResponseData;

class Dmc2000AssignmentData : IDmc2000ResponseData, IDmc2000RequestData
{
    public byte HistoryControl { get; set; }
    public byte Flags { get; set; }
    public string TaskId { get; set; } = string.Empty;
    public string Identity { get; set; } = string.Empty;
    public DateOnly AssignmentDate { get; set; }
    public DateTimeOffset IssueDateTime { get; set; }

    public void Deserialize(StringReader data)
    {
        HistoryControl = data.ReadHexByte();
        Flags = data.ReadHexByte();
        TaskId = data.ReadDmcPacked5BitText(4);
        Identity = data.ReadDmcPacked5BitText(10);
        AssignmentDate = data.ReadDmc2000Date();
        IssueDateTime = data.ReadDmc2000DateTime();
    }

    public void Serialize(StringWriter data)
    {
        data.WriteHexByte(HistoryControl);
        data.WriteHexByte(Flags);
        // TaskId goes through TruncateToLast6 before it is packed into 4 units, and the ?? keeps a
        // null result from reaching the writer.
        data.WriteDmcPacked5BitText(StringWriterExtensions.TruncateToLast6(TaskId) ?? string.Empty, 4);
        data.WriteDmcPacked5BitText(Identity ?? string.Empty, 10);
        data.WriteDmc2000Date(AssignmentDate);
        data.WriteDmc2000DateTime(IssueDateTime);
    }
}
