using FlatFile.Delimited.Attributes;

namespace QualaNor.Modules.MeltaVio.Controllers;

/// <summary>
/// One row of the results file a Harshaw TLD reader exports: the dosimeter serial number followed
/// by up to four element doses. Doses stay text here; the upload parses them and reports a bad one.
/// </summary>
[DelimitedFile(Delimiter = ",", HasHeader = true)]
public class HarshawReaderResult
{
    [DelimitedField(1)]
    public string SerialNo { get; set; }

    [DelimitedField(2)]
    public string Dose1 { get; set; }

    [DelimitedField(3)]
    public string Dose2 { get; set; }

    [DelimitedField(4)]
    public string Dose3 { get; set; }

    [DelimitedField(5)]
    public string Dose4 { get; set; }
}
