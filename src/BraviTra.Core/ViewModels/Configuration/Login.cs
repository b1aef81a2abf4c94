/*
 * Holds credentials and logs in through the QualaNorClient passed to LogIn, so one form can be
 * used with whichever client the caller supplies. State goes from LoggingIn to LoggedIn or
 * LogInFailed. On an exception it is set to LogInFailed and the exception is rethrown.
 */
using Sylenix.CS;
using Sylenix.CS.Models;
using BraviTra.Core.Models;
using BraviTra.Core.Json.Attributes;
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Server;
using System;
using System.Threading.Tasks;

namespace BraviTra.Core.ViewModels.Configuration
{
    public class Login 
        : NotifyPropertyChanged
    {
        private string username;

        public String Username
        {
            get => username;
            set => SetProperty(ref username, value);
        }

        private string password;

        [SensitiveData]
        public String Password
        {
            get => password;
            set => SetProperty(ref password, value);
        }

        private LoginState state;

        public LoginState State
        {
            get => state;
            set => SetProperty(ref state, value);
        }

        public async Task<bool> LogIn(QualaNorClient client)
        {
            try
            {
                State = LoginState.LoggingIn;
                bool result = await client.LogIn(Username, Password);
                State = result
                    ? LoginState.LoggedIn
                    : LoginState.LogInFailed;
                // Returns the outcome read back from State, which the line above has just set from
                // the client's answer.
                return State == LoginState.LoggedIn;
            }
            catch (Exception)
            {
                State = LoginState.LogInFailed;
                throw;
            }
        }
    }
}
