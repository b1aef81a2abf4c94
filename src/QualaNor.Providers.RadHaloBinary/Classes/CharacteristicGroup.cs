/*
 * A named set of characteristics with a single out-of-limits flag for the whole group.
 */
namespace QualaNor.Providers.RadHaloBinary.Classes;
public class CharacteristicGroup
{
    public string Name { get; set; }
    public bool IsOutOfLimits { get; set; }
    public Characteristic[] Characteristics { get; set; }
}
