/*
 * Holds the state for adding a user: a busy flag, a flag for whether a skip option is shown, and
 * the User being built, each raising change notifications through SetProperty.
 */
using Sylenix.CS.Models;

using BraviTra.Core.ViewModels.Server;

namespace BraviTra.Core.ViewModels.Server.Requests
{
    public class AddUserViewModel : NotifyPropertyChanged
    {
        public AddUserViewModel()
        {
        }



        private bool isAdding;
        public bool IsAdding
        {
            get => isAdding;
            set => SetProperty(ref isAdding, value);
        }

        private bool isSkipVisible;
        public bool IsSkipVisible
        {
            get => isSkipVisible;
            set => SetProperty(ref isSkipVisible, value);
        }

        private User user;
        public User User
        {
            get => user;
            set => SetProperty(ref user, value);
        }
    }
}
