using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

namespace QualaNor.Modules.Enterprise.Models;

/// <summary>Represents an import model for customized resources.</summary>
public class CustomResourceImportModel
{
    /// <summary>Gets or sets the key.</summary>
    [Display(nameof(LocalizedText.CustomResource_Key), typeof(LocalizedText))]
    public string Key { get; set; }

    /// <summary>Gets or sets the value.</summary>
    [Display(nameof(LocalizedText.CustomResource_Value), typeof(LocalizedText))]
    public string Value { get; set; }
}
