/*
 * States for setting a licence; None is 0 and so the default.
 */
namespace BraviTra.Core.ViewModels.Configuration
{
    public enum LicenceViewModelState
    {
        None,
        SettingLicence,
        SetLicenceFailed,
        Completed,
    }
}
