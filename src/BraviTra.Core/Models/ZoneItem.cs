/*
 * A plain data holder for a zone's optional ID, name and controlled area access code.
 */
namespace BraviTra.Core.Models;

public class ZoneItem
{
    public Guid? ID { get; set; }

    public string? Name { get; set; }

    public byte? ControlledAreaAccessCode { get; set; }

}
