using System.Collections.Generic;
using BraviTra.Controls.WizardPages.Abstractions;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Abstract;
using Sylenix.CS.EventArguments;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages
{
    /// <summary>Lets the user pick one of several users that matched what was entered.</summary>
    public class SelectUserPage : UserSelectionPage
    {
        public SelectUserPage(EnterUserPageMode mode) : base(mode)
        {
            Content = list = SelectionList.Create(nameof(User.FullName), (sender, e) => OnUserSelected(e.Item as User));
        }

        private readonly ListBox list;

        public User[] Users
        {
            get => ((User[])list.ItemsSource);
            set => list.ItemsSource = value;
        }
    }

    /// <summary>Lets the user pick one of several assets that matched what was entered.</summary>
    public class SelectAssetPage : AssetSelectionPage
    {
        public SelectAssetPage(EnterAssetPageMode mode, bool isContinuing) : base(mode, isContinuing)
        {
            Content = list = SelectionList.Create(nameof(Asset.FullName), (sender, e) => OnAssetSelected(e.Item as Asset));
        }

        private readonly ListBox list;

        public Asset[] Assets
        {
            get => ((Asset[])list.ItemsSource);
            set => list.ItemsSource = value;
        }
    }

    /// <summary>Lets the user pick one of several zones that matched what was entered.</summary>
    public class SelectZonePage : ZoneWizardPage
    {
        public SelectZonePage()
        {
            Content = list = SelectionList.Create(nameof(Zone.Name), (sender, e) => OnZoneSelected(e.Item as Zone));
        }

        private readonly ListBox list;

        public Zone[] Zones
        {
            get => ((Zone[])list.ItemsSource);
            set => list.ItemsSource = value;
        }
    }

    internal static class SelectionList
    {
        /// <summary>A list showing the given member of each item.</summary>
        public static ListBox Create(string displayMemberPath, System.EventHandler<EventArgs<object>> itemTapped)
        {
            var list = new ListBox { DisplayMemberPath = displayMemberPath, HorizontalOptions = LayoutOptions.Center };
            list.ItemTapped += itemTapped;
            return list;
        }
    }
}
