/*
 * Named set of optional Hp10 and Hp07 dose limits with a default flag, all raising change
 * notification via SetProperty.
 */
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.ViewModels.Server;

public class DoseLimit : Entity
{
    private string name;
    /// <summary>
    /// A null limit means no value has been set for that quantity.
    /// </summary>
    private double? hp10DoseLimit;
    private double? hp07DoseLimit;
    private bool isDefault;

    public string Name { get => name; set => SetProperty(ref name, value); }
    public double? Hp10DoseLimit { get => hp10DoseLimit; set => SetProperty(ref hp10DoseLimit, value); }
    public double? Hp07DoseLimit { get => hp07DoseLimit; set => SetProperty(ref hp07DoseLimit, value); }
    public bool IsDefault { get => isDefault; set => SetProperty(ref isDefault, value); }

    public override string ToString() => Name;
}
