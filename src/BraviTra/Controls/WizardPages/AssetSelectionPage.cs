/*
 * Handles the user's choice of an asset in the issue/return wizard. It records the asset on the
 * shared wizard view model, updates the issue or return sub-model according to the page mode, then
 * builds the pages that follow and navigates to them. OnAssetSelected writes SensorId, SensorType
 * and IsValid on ViewModel.Info, and NavigateToPrompts later reads SensorType to choose between
 * grouped and standard prompt pages. The isContinuing flag decides whether earlier asset lists are
 * kept, so several assets can be gathered across passes.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Resources;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd.Abstractions;

namespace BraviTra.Controls.WizardPages
{
    /// <summary>
    /// Derived pages report a choice through the protected OnAssetSelected; the mode passed at
    /// construction fixes which branch of it runs.
    /// </summary>
    public abstract class AssetSelectionPage : IssueReturnWizardPage
    {
        private static Microsoft.Extensions.Logging.ILogger log => Sylenix.Logging.LogHelper.GetLogger<AssetSelectionPage>();

        /// <summary>
        /// When true, the Assets lists are appended to rather than cleared, and a null asset can
        /// still lead on to the issue prompts.
        /// </summary>
        protected bool isContinuing;

        public AssetSelectionPage(EnterAssetPageMode mode, bool isContinuing)
        {
            this.PageMode = mode;
            this.isContinuing = isContinuing;
        }

        public EnterAssetPageMode PageMode { get; }

        public bool IsContinuing
        {
            get { return isContinuing; }
        }

        protected async void OnAssetSelected(Asset asset)
        {
            // A null asset leaves Info untouched, so SensorType keeps whatever value an earlier
            // selection stored.
            if (asset != null)
            {
                ViewModel.Info.SensorId = asset.ID;
                ViewModel.Info.SensorType = asset.AssetType;
                ViewModel.Info.IsValid = true;
            }

            switch (PageMode)
            {
                case EnterAssetPageMode.AssignAssetOnIssue:
                case EnterAssetPageMode.IssueAsset:
                {
                    // A fresh selection drops assets from earlier passes; while continuing, two
                    // selections leave a list of two.
                    if (!isContinuing)
                    {
                        ViewModel.IssueViewModel.Assets.Clear();
                    }

                    if (asset != null)
                    {
                        ViewModel.IssueViewModel.Asset = asset;
                        ViewModel.IssueViewModel.Assets.Add(asset);

                        // Without a PhotoId no photo is loaded and AssetImageSource keeps its
                        // previous value.
                        if (asset.PhotoId.HasValue)
                        {
                            ViewModel.IssueViewModel.AssetImageSource = await ViewModel.LoadAssetPhoto(asset);
                        }
                    }

                    break;
                }

                case EnterAssetPageMode.AssignAssetOnReturn:
                {
                    ViewModel.ReturnViewModel.Asset = asset;
                    break;
                }

                case EnterAssetPageMode.ConfirmAssetOnReturn:
                {
                    // Null is accepted here only while continuing.
                    if (asset == null && !isContinuing)
                    {
                        throw new ArgumentNullException(nameof(asset),
                            $"The {nameof(asset)} parameter cannot be null when selecting a user using {nameof(EnterAssetPageMode)}.{PageMode}.");
                    }

                    if (!isContinuing)
                    {
                        ViewModel.ReturnViewModel.Assets.Clear();
                    }

                    Sensor issuedAsset = ViewModel.ReturnViewModel.Sensor;
                    // With no sensor on the return record, the chosen asset is taken as the
                    // returned one and added to the list.
                    if (ViewModel.ReturnViewModel.Sensor == null)
                    {
                        ViewModel.ReturnViewModel.Asset = asset;
                        if (asset != null)
                        {
                            ViewModel.ReturnViewModel.Assets.Add(asset);
                        }
                    }
                    else if (ViewModel.ReturnViewModel.Sensor != null)
                    {

                        // With a sensor on record, the selection must carry the same ID; a
                        // matching asset is neither stored as Asset nor added to Assets, and a
                        // null one passes when continuing.
                        if (asset != null && asset.ID != issuedAsset.ID)
                        {
                            log.Warn(m => m(
                                "The selected asset ({0}) does not match issued asset ({1}). (asset.ID: {2}, issuedAsset.ID: {3})",
                                asset, issuedAsset, asset.ID, issuedAsset.ID));
                            throw new InvalidOperationException(
                                LocalizedText.IssueReturnWizard_AssetSelectionPage_AssetNotFound);
                        }

                        // Leaves the switch straight away, going on to navigation.
                        break;
                    }
                    else
                    {
                        SensorResult data = ViewModel.Info.SensorResult;
                        if (data is BaseEpdResult epdResult)
                        {
                            if (asset.UniqueCode != epdResult.WearerId)
                            {
                                log.Warn(m => m(
                                    "The selected asset ({0}) does not match the wearer ID read from the EPD. (asset.UniqueCode: {1}, epdResult.WearerId: {2})",
                                    asset, asset.UniqueCode, epdResult.WearerId));
                                throw new InvalidOperationException(
                                    LocalizedText.IssueReturnWizard_AssetSelectionPage_AssetNotFound);
                            }
                        } else
                        {
                            throw new NotSupportedException("Confirming the user of a non-EPD without an issue/return record is not supported.");
                        }
                    }
                    
                    break;
                }

                default:
                    throw new NotSupportedException(
                        $"Selecting a user when in {nameof(EnterAssetPageMode)}.{PageMode} is not supported.");
            }
            

            // Return takes precedence; the issue path needs an IssueViewModel.Asset, possibly from
            // an earlier pass, or continuing mode, and otherwise the method throws.
            if (ViewModel.Info.IsReadyToReturn)
            {
                await NavigateToPrompts(IssueReturnPromptConfiguration.Return, asset);
            }
            else if (ViewModel.IssueViewModel.Asset != null || isContinuing)
            {
                await NavigateToPrompts(IssueReturnPromptConfiguration.Issue, asset);
            }
            else
            {
                throw new ArgumentNullException("Asset", "The Asset cannot be null");
            }
        }

        /// <summary>
        /// Collects this selection's pages first, then places them on the frame in one step.
        /// </summary>
        private async System.Threading.Tasks.Task NavigateToPrompts(
            IssueReturnPromptConfiguration issueReturnPromptConfiguration,
            Asset asset)
        {
            var pageStack = new System.Collections.Generic.List<IssueReturnWizardPage>();
            // Asset-type prompts are looked up only for a real asset; with null, the list holds
            // just the final page.
            if (asset != null)
            {
                var assetTypePromptPages = await GetAssetTypePromptPages(asset, issueReturnPromptConfiguration);
                pageStack.AddRange(assetTypePromptPages);
            }

            if (issueReturnPromptConfiguration == IssueReturnPromptConfiguration.Issue)
            {
                // SensorType comes from Info, which is only refreshed for a non-null asset, so the
                // null check keeps a stale type from choosing grouped issue.
                if (asset != null && ViewModel.Info.SensorType is CustomAssetType customAssetType &&
                    customAssetType.SupportsGroupedIssue)
                {
                    pageStack.Add(new GroupedIssuePromptPage());
                }
                else
                {
                    pageStack.Add(new EnterActivityPage());
                }
            }
            else
            {
                // Same test as the issue branch, choosing the grouped return page instead of the
                // standard check-in page.
                if (asset != null && ViewModel.Info.SensorType is CustomAssetType detectedCustomAssetType &&
                    detectedCustomAssetType.SupportsGroupedIssue)
                {
                    pageStack.Add(new GroupedReturnPromptPage());
                }
                else
                {
                    pageStack.Add(new ReturnCheckInProgressPage());
                }
            }


            var frame = Frame;
            // Without a frame the built pages are discarded and no navigation happens.
            if (frame != null)
            {
                // Pages left from an earlier pass are removed before the new ones are appended, so
                // GoForward continues into this selection's pages.
                frame.ClearForwardStack();
                frame.NavigationStack.AddRange(pageStack);
                frame.GoForward();
            }
        }
    }
}
