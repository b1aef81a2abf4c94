/*
 * One identified nuclide: its number, its name, its confidence as a whole percentage, and its
 * category.
 */
using System;

namespace QualaNor.Providers.RadHaloBinary.Classes;
public class NuclideAnalysisResult
{
    public UInt16 IsotopeNumber { get; set; }
    public string Isotope { get; set; }
    public byte IsotopeConf { get; set; }
    public string Category { get; set; }
}
