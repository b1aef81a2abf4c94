/*
 * Three serial settings numbered by order: Mode9600 0, Mode115200 1 and Mode96007E2 2. Appending a
 * member keeps the existing numbers, while inserting one shifts them.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels.Endpoints;

public enum SerialMode
{
    [Display(nameof(SerialMode_Mode9600), typeof(LocalizedText))]
    Mode9600,
    [Display(nameof(SerialMode_Mode115200), typeof(LocalizedText))]
    Mode115200,
    [Display(nameof(SerialMode_Mode96007E2), typeof(LocalizedText))]
    Mode96007E2
}
