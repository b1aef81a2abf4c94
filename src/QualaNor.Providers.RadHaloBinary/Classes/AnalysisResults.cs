/*
 * Holds one analysis result: when the analysis started and the nuclides it reported.
 */
using System;

namespace QualaNor.Providers.RadHaloBinary.Classes;
public class AnalysisResults
{
    public DateTime StartTime { get; set; }
    public NuclideAnalysisResult[] Nuclides { get; set; }
}
