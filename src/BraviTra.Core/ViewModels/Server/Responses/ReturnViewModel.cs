using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BraviTra.Core.ViewModels.Server.Abstract;
using BraviTra.Reader;
using Sylenix.CS.Models;

namespace BraviTra.Core.ViewModels.Server.Responses
{
    /// <summary>
    /// What a return is about: the asset handed back (or several of them), its wearer, the
    /// server's response, the warnings raised on the way and how far the dose profile has been
    /// read.
    /// </summary>
    public class ReturnViewModel : NotifyPropertyChanged
    {
        private Asset asset;
        private GuiObservableCollection<Asset> assets = new GuiObservableCollection<Asset>();
        private User user;
        private ReturnResponse response;
        private EpdIssueReturnWarning[] warnings = Array.Empty<EpdIssueReturnWarning>();
        private double profileReadProgress;

        public Asset Asset
        {
            get => asset;
            set => SetProperty(ref asset, value);
        }

        public GuiObservableCollection<Asset> Assets
        {
            get => assets;
            set => SetProperty(ref assets, value);
        }

        /// <summary>The asset when it is a sensor; setting it replaces the asset.</summary>
        public Sensor Sensor
        {
            get => Asset as Sensor;
            set => Asset = value;
        }

        public User User
        {
            get => user;
            set => SetProperty(ref user, value);
        }

        public ReturnResponse Response
        {
            get => response;
            set => SetProperty(ref response, value);
        }

        public EpdIssueReturnWarning[] Warnings
        {
            get => warnings;
            set => SetProperty(ref warnings, value);
        }

        /// <summary>From 0 to 1.</summary>
        public double ProfileReadProgress
        {
            get => profileReadProgress;
            set => SetProperty(ref profileReadProgress, value);
        }

        public Models.Scope GetScope()
            => new Models.Scope
            {
                FacilityId = Asset?.FacilityId ?? User?.FacilityId,
                CustomerId = Asset?.CustomerId ?? User?.CustomerId,
                DomainId = Asset?.DomainId ?? User?.DomainId,
            };

        protected override void SendPropertyChanged([CallerMemberName] string propertyName = "")
        {
            base.SendPropertyChanged(propertyName);

            if (propertyName == nameof(Asset))
                SendPropertyChanged(nameof(Sensor));
        }
    }
}
