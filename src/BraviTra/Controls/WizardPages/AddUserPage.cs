/*
 * First step of an add-user wizard: it rejects a mode it cannot serve, seeds a form view model
 * with a blank enabled user, and exposes that model and an error message as bindable properties
 * for the XAML. On navigation it focuses the first-name box; Previous goes back, and Next hands
 * the same view model and mode to AddUserPage2.
 */
using System;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Requests;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddUserPage : UserSelectionPage
    {
        private static ILogger log => LogHelper.GetLogger<AddUserPage>();

        /// <summary>
        /// Both bindable properties default to null and to two-way binding, so edits made in bound
        /// controls flow back into these properties.
        /// </summary>
        public static readonly BindableProperty FormViewModelProperty = BindableProperty.Create(
            nameof(FormViewModel), typeof(AddUserViewModel), typeof(AddUserPage), null, BindingMode.TwoWay);

        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(
            nameof(ErrorMessage), typeof(string), typeof(AddUserPage), null, BindingMode.TwoWay);

        public AddUserPage(EnterUserPageMode mode) : base(mode)
        {
            // This check runs before InitializeComponent, so an unsupported mode fails before any
            // controls are built.
            if (mode == EnterUserPageMode.ConfirmUserOnReturn)
            {
                throw new NotSupportedException($"Adding a user when in {nameof(EnterUserPageMode)}.{PageMode} is not supported.");
            }

            InitializeComponent();

            // The new user starts with an empty ID, is enabled, and has the no-access role until
            // the form changes it.
            var user = new User
            {
                ID = Guid.Empty,
                IsEnabled = true,
                RoleId = User.NO_ACCESS_ROLE_ID
            };
            FormViewModel = new AddUserViewModel { User = user };
        }

        public AddUserViewModel FormViewModel
        {
            get => (AddUserViewModel)GetValue(FormViewModelProperty);
            set => SetValue(FormViewModelProperty, value);
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            FirstNameTextBox.Focus();
        }

        private void PreviousButton_Click(object sender, EventArgs e)
        {
            Frame.GoBack();
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            // The same FormViewModel instance goes to the next page, so values entered here carry
            // forward.
            Navigate(() => new AddUserPage2(FormViewModel, PageMode));
        }
    }
}
