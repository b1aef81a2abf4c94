/*
 * Holds the selections behind an issue screen (an asset and a set of assets, a user, activity and
 * zone, warnings, prompts and image bytes), and each setter raises change notifications through
 * SetProperty. Sensor has no field of its own: it reads and writes Asset, so SendPropertyChanged
 * raises a second notification for Sensor whenever Asset changes. GetScope builds a scope from
 * these selections, resolving each of its three ids on its own, so the asset can supply one id
 * while the user supplies another.
 */
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Reader;
using Sylenix.CS.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace BraviTra.Core.ViewModels
{
    public class IssueViewModel : NotifyPropertyChanged
    {
        private Asset asset;
        private GuiObservableCollection<Asset> assets;
        private Server.User user;
        private Server.Activity activity;
        private Server.Zone zone;
        private byte[] assetImageSource;
        private IReadOnlyCollection<EpdIssueReturnWarning> warnings;
        private GuiObservableCollection<Server.IssueReturnPrompt> prompts;

        /// <summary>
        /// The collections start empty so bound views see empty lists rather than null until a
        /// caller replaces them.
        /// </summary>
        public IssueViewModel()
        {
            warnings = new List<EpdIssueReturnWarning>();
            prompts = new GuiObservableCollection<Server.IssueReturnPrompt>();
            assets = new GuiObservableCollection<Asset>();
        }
        
        public Asset Asset
        {
            get { return asset; }
            set { SetProperty(ref asset, value); }
        }

        public GuiObservableCollection<Asset> Assets
        {
            get { return assets; }
            set { SetProperty(ref assets, value); }
        }

        /// <summary>
        /// Returns Asset only when it is a Server.Sensor, and null for any other asset type or no
        /// asset.
        /// </summary>
        public Server.Sensor Sensor 
        {
            get 
            {
                if (Asset is Server.Sensor sensor)
                    return sensor;

                return null;
            }

            // Writing Sensor replaces Asset, so assigning null also clears a non-sensor asset.
            set { Asset = value; }
        }

        public Server.User User
        {
            get { return user; }
            set { SetProperty(ref user, value); }
        }

        public Server.Activity Activity
        {
            get { return activity; }
            set { SetProperty(ref activity, value); }
        }

        public Server.Zone Zone
        {
            get { return zone; }
            set { SetProperty(ref zone, value); }
        }

        public IReadOnlyCollection<EpdIssueReturnWarning> Warnings
        {
            get { return warnings; }
            set { SetProperty(ref warnings, value); }
        }

        public GuiObservableCollection<Server.IssueReturnPrompt> Prompts 
        { 
            get => prompts; 
            set => SetProperty(ref prompts, value); 
        }

        public byte[] AssetImageSource 
        {
            get => assetImageSource;
            set => SetProperty(ref assetImageSource, value);
        }

        /// <summary>
        /// Derives the current scoping context from the selected asset and user, falling back to the
        /// selected activity.
        /// </summary>
        public Models.Scope GetScope()
            => new Models.Scope
            {
                FacilityId = Asset?.FacilityId ?? User?.FacilityId ?? Activity?.FacilityId,
                CustomerId = Asset?.CustomerId ?? User?.CustomerId ?? Activity?.CustomerId,
                DomainId = Asset?.DomainId ?? User?.DomainId ?? Activity?.DomainId,
            };

        /// <summary>
        /// Bindings to Sensor would go stale without this, because a change to Asset only raises a
        /// notification for Asset itself.
        /// </summary>
        protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);

            if (propertyName == nameof(Asset))
                SendPropertyChanged(nameof(Sensor));
        }
    }
}
