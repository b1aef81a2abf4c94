/*
 * Lets the user type an asset number when issuing or returning, and resolves it to one asset. The
 * query is scoped by the current issue or return, narrowed by PageMode and by isContinuing, and
 * drops assets already in the scanned list. One result whose UniqueCode or SerialNo equals the
 * input is selected; other non-empty results open SelectAssetPage sorted by FullName. With no
 * result, a return whose EPD serial number was typed goes to ReturnCheckInProgressPage; otherwise
 * the filter is loosened step by step to pick the error shown. Failures navigate to a return or
 * issue failure page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Sylenix;
using Sylenix.Linq;
using BraviTra.Core.Models;
using BraviTra.Core.Net.Filters;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Extensions;
using BraviTra.Resources;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.SensorTypes;
using BraviTra.Helpers;
using BraviTra.Core.Net.Filters.Abstractions;
using Microsoft.Extensions.Logging;
using Sylenix.Logging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class EnterAssetPage : AssetSelectionPage
{
    private static ILogger log => LogHelper.GetLogger<EnterAssetPage>();

    /// <summary>
    /// Bound text shown under the entry; cleared on every edit.
    /// </summary>
    public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(EnterAssetPage));

    public string ErrorMessage
    {
        get => (string)GetValue(ErrorMessageProperty);
        set => SetValue(ErrorMessageProperty, value);
    }

    /// <summary>
    /// mode and isContinuing go to the base page and are read back as PageMode and isContinuing
    /// during validation.
    /// </summary>
    public EnterAssetPage(EnterAssetPageMode mode, bool isContinuing = false) : base(mode, isContinuing)
    {
        InitializeComponent();
    }

    private void WizardPage_OnLoaded(object sender, EventArgs e)
    {
        FocusEntry();
    }

    private void AssetNumberEntry_TextChanged(object sender, TextChangedEventArgs e)
    {
        ErrorMessage = null;
    }

    private async void AssetNumberEntry_Completed(object sender, EventArgs e)
    {
        // Held in a local so the failure page factory in the catch reads the same view model.
        IssueReturnWizardViewModel viewModel = ViewModel;
        
        try
        {
            string value = AssetNumberTextBox.Text;
            await ValidateAssetNumber(value).ConfigureAwait(true);
        }
        catch (Exception ex)
        {
            log.Error(m => m("An error occurred when trying to find asset."), ex);

            string errorMessage = ex.GetInnerExceptionTree().Select(m => m.Message).StringJoin(Environment.NewLine);

            // The failure page follows the flow: a return gets ReturnFailurePage, anything else
            // IssueFailurePage.
            IssueReturnWizardPage Action() => viewModel.Info.IsReadyToReturn ? new ReturnFailurePage(errorMessage) : new IssueFailurePage(errorMessage);
            Navigate(Action);
        }
    }

    private async Task ValidateAssetNumber(string assetNo)
    {
        if (!string.IsNullOrEmpty(assetNo))
        {
            // Scope comes from the issue when ready to issue, else from the return; a user is
            // filtered on only when returning.
            Scope scope = ViewModel.Info.IsReadyToIssue ? ViewModel.IssueViewModel.GetScope() : ViewModel.ReturnViewModel.GetScope();
            User user = ViewModel.Info.IsReadyToReturn ? ViewModel.ReturnViewModel.User : null;

            AssetIndexFilter filter = new()
            {
                ScopeFilterMode = ScopeFilterMode.Access,
                IsEnabled = true,
                DomainId = scope.DomainId,
                CustomerId = scope.CustomerId,
                FacilityId = scope.FacilityId,
                SearchTerm = assetNo,
                CurrentUserId = user?.ID
            };

            // Confirming on return looks only at issued assets; issuing looks only at assets
            // available for use.
            if (PageMode == EnterAssetPageMode.ConfirmAssetOnReturn)
            {
                filter.IsIssued = true;
            }
            else if (PageMode == EnterAssetPageMode.IssueAsset)
            {
                filter.IsAvailableForUse = true;
            }

            if (isContinuing)
            {
                filter.IsGroupedIssueAsset = true;
            }

            IReadOnlyCollection<Asset> assets;
            try
            {
                SetIsBusy(true);

                assets = await ViewModel.GetAssets(filter).ConfigureAwait(true);

                // Assets already scanned in this issue or return are removed by ID, so the same
                // asset cannot be added twice.
                IList<Asset> scannedAssets = ViewModel.Info.IsReadyToReturn ? ViewModel?.ReturnViewModel?.Assets : ViewModel?.IssueViewModel?.Assets;
                assets = assets.Except(scannedAssets, m => m.ID).ToArray();
                IReadOnlyCollection<AssetType> assetTypes = await ViewModel.GetAssetTypes(new AssetTypeIndexFilter()).ConfigureAwait(true);
                // ToArray takes a snapshot before assigning; First throws if no type has a
                // matching ID, and the caller turns that into a failure page.
                foreach (Asset asset in assets.Where(m => m.AssetType == null).ToArray())
                {
                    asset.AssetType = assetTypes.First(m => m.ID == asset.AssetTypeId);
                }
            }
            finally
            {
                SetIsBusy(false);
            }

            switch (assets.Count)
            {
                case 0:
                    if (PageMode.Equals(EnterAssetPageMode.ConfirmAssetOnReturn) && ViewModel.Info.IsReadyToReturn)
                    {
                        // The typed number may be the returned EPD's own serial number rather than
                        // an asset, in which case the return goes on to check-in.
                        if (ViewModel.Info.SensorResult is BaseEpdResult epdResult && assetNo == epdResult.SerialNo)
                        {
                            ReturnCheckInProgressPage checkInProgressPage = new();
                            Navigate(checkInProgressPage);
                            return;
                        }
                    }
                    try
                    {
                        SetIsBusy(true);
                        // Loosening in order tells the user why nothing matched. Example: a
                        // disabled asset is missed by this query while IsEnabled is true, then
                        // found once IsEnabled is null, giving AssetDisabled.
                        filter.IsAvailableForUse = null;
                        assets = await ViewModel.GetAssets(filter).ConfigureAwait(true);

                        if (assets.Any())
                        {
                            ErrorMessage = LocalizedText.IssueReturnWizard_EnterAssetPage_IsAvaliableForUse;
                            // This break leaves the switch, so FocusEntry below runs only after
                            // the not-found message; the finally still clears busy.
                            break;
                        }

                        filter.IsEnabled = null;
                        assets = await ViewModel.GetAssets(filter).ConfigureAwait(true);

                        if (assets.Any())
                        {
                            ErrorMessage = LocalizedText.IssueReturnWizard_EnterAssetPage_AssetDisabled;
                            break;
                        }

                        ErrorMessage = LocalizedText.IssueReturnWizard_EnterAssetPage_AssetNotFound;
                    }
                    finally
                    {
                        SetIsBusy(false);
                    }
                    FocusEntry();
                    break;
                // A single result is chosen only on an exact code or serial match. Example: typing
                // "12" that finds only "A-12" opens SelectAssetPage with one entry.
                case 1 when assetNo.Equals(assets.ElementAt(0).UniqueCode)
                            || assetNo.Equals(assets.ElementAt(0).SerialNo):
                    OnAssetSelected(assets.ElementAt(0));
                    break;
                default:
                    Asset[] assetFijn = assets.OrderBy(m => m.FullName).ToArray();
                    SelectAssetPage Action() => new SelectAssetPage(PageMode, isContinuing) { Assets = assetFijn };
                    Navigate(Action);
                    break;
            }
        }
        else if (Keypad.AllowsSkip)
        {
            // An empty entry with skipping allowed moves on with no asset.
            OnAssetSelected(null);
        }
    }

    private void FocusEntry()
    {
        AssetNumberTextBox.CursorPosition = 0;
        // Selects all current text, or nothing when Text is null, so a new scan or typed number
        // replaces it.
        AssetNumberTextBox.SelectionLength = AssetNumberTextBox.Text?.Length ?? 0;
    }

    protected override void InputService_PreviewKeyDown(object sender, EventArgs e)
    {
        // Focus moves to the entry before the base handler runs, so the key press lands in the
        // asset number box.
        AssetNumberTextBox.Focus();
        base.InputService_PreviewKeyDown(sender, e);
    }
}
