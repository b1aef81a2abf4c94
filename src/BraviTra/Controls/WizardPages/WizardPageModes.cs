namespace BraviTra.Controls.WizardPages
{
    /// <summary>Why a user is being entered in the issue/return wizard.</summary>
    public enum EnterUserPageMode
    {
        AssignUserOnIssue,
        AssignUserOnReturn,
        ConfirmUserOnReturn,
    }

    /// <summary>Why an asset is being entered in the issue/return wizard.</summary>
    public enum EnterAssetPageMode
    {
        AssignAssetOnIssue,
        AssignAssetOnReturn,
        ConfirmAssetOnReturn,
        IssueAsset,
    }
}
