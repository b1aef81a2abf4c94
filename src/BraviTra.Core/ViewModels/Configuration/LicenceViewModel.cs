/*
 * Sends a licence key through the SetupViewModel's client and reports progress in State:
 * SettingLicence during the call, then Completed or SetLicenceFailed. An exception also leaves
 * SetLicenceFailed before it is rethrown, so callers see either a false result or the exception.
 */
using Sylenix.CS;
using Sylenix.CS.Models;
using BraviTra.Core.ViewModels.Server;
using System;
using System.Threading.Tasks;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class LicenceViewModel :
        NotifyPropertyChanged
    {
        private readonly SetupViewModel setupViewModel;

        public LicenceViewModel(SetupViewModel setupViewModel)
        {
            this.setupViewModel = setupViewModel;
        }

        private string licencekey;

        public String LicenceKey
        {
            get => licencekey;
            set => SetProperty(ref licencekey, value);
        }

        private LicenceViewModelState state;

        public LicenceViewModelState State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        public async Task<bool> SetLicence()
        {
            try
            {
                State = LicenceViewModelState.SettingLicence;
                // ConfigureAwait(false) lets the continuation, and with it the State change and
                // its property notification, run off the caller's synchronization context.
                bool result = await setupViewModel.Client.SetSystemLicenceKey(LicenceKey).ConfigureAwait(false);
                State = result
                    ? LicenceViewModelState.Completed
                    : LicenceViewModelState.SetLicenceFailed;
                return result;
            }
            catch (Exception)
            {
                State = LicenceViewModelState.SetLicenceFailed;
                throw;
            }
        }
    }
}
