/*
 * Collects a username and a password typed twice, works out whether the form may be submitted, and
 * sends the creation request through the client owned by the SetupViewModel it is given. State is
 * Creating while the call runs and then holds a success or failure value. Because IsValid checks
 * State, the form cannot validate again while a request is in flight. The SendPropertyChanged
 * override keeps the derived flags in step with the inputs they depend on.
 */
using Sylenix.CS;
using Sylenix.CS.Models;
using BraviTra.Core.Json.Attributes;
using System;
using System.Threading.Tasks;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class CreateAdminUser
        : NotifyPropertyChanged
    {
        private readonly SetupViewModel setupViewModel;

        public CreateAdminUser(SetupViewModel setupViewModel)
        {
            this.setupViewModel = setupViewModel;
        }

        private string username;

        public string Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        private string password;

        [SensitiveData]
        public string Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        private string passwordConfirm;

        [SensitiveData]
        public string PasswordConfirm
        {
            get => passwordConfirm;
            set => SetProperty(ref passwordConfirm, value);
        }

        private CreateAdminUserState state;

        public CreateAdminUserState State
        {
            get => state;
            set => SetProperty(ref state, value);
        }


        /// <summary>
        /// Object.Equals treats two nulls as equal, so an untouched form reports matching
        /// passwords; IsValid rejects null or empty values separately.
        /// </summary>
        public bool PasswordsAreEqual => Object.Equals(Password, PasswordConfirm);

        public bool IsValid =>
            !string.IsNullOrEmpty(Username) &&
            !string.IsNullOrEmpty(Password) &&
            !string.IsNullOrEmpty(PasswordConfirm) &&
            PasswordsAreEqual &&
            State != CreateAdminUserState.Creating;

        public async Task<bool> CreateAdmin()
        {
            try
            {
                State = CreateAdminUserState.Creating;
                // There is no ConfigureAwait here, so the State update after the await resumes on
                // the captured context.
                bool result = await setupViewModel.Client.CreateAdminUser(Username, Password);
                State = result
                    ? CreateAdminUserState.CreatedAndLoggedIn
                    : CreateAdminUserState.CreateAdminUserFailed;
                return result;
            }
            catch (Exception)
            {
                // The failure state is set before the rethrow, so callers must handle both a false
                // result and an exception.
                State = CreateAdminUserState.CreateAdminUserFailed;
                throw;
            }
        }

        protected override void SendPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // Derived notifications are raised before the changed property's own. For example,
            // setting Password raises PasswordsAreEqual, whose recursive call raises IsValid.
            // Password's own check then raises IsValid a second time, and only after that is
            // Password announced.
            if(nameof(Password).Equals(propertyName) || nameof(PasswordConfirm).Equals(propertyName))
            {
                SendPropertyChanged(nameof(PasswordsAreEqual));
            }
            if (nameof(Username).Equals(propertyName) || 
                nameof(Password).Equals(propertyName) ||
                nameof(PasswordConfirm).Equals(propertyName) ||
                nameof(PasswordsAreEqual).Equals(propertyName) ||
                nameof(State).Equals(propertyName))
            {
                SendPropertyChanged(nameof(IsValid));
            }
            base.SendPropertyChanged(propertyName);
        }
    }
}
