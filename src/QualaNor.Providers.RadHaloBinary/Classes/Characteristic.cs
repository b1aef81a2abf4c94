/*
 * One named characteristic: its value as text, its units, its data class code and an optional
 * out-of-limits flag.
 */
namespace QualaNor.Providers.RadHaloBinary.Classes;
public class Characteristic
{
    public string Name { get; set; }
    public bool? IsOutOfLimits { get; set; }
    public string Value { get; set; }
    public string ValueUnits { get; set; }
    public string ValueDataClassCode { get; set; }
}
