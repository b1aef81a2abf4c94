/*
 * Carries the current password and the new one for a password change.
 */
namespace QualaNor.Mvc.Models;

public class ChangePasswordViewModel
{
    public string OldPassword { get; set; }

    public string NewPassword { get; set; }
}
