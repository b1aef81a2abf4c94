/*
 * Ends the session when the page is shown, then copies the return result and its info into two
 * bindable properties for the page's bindings. If the return has warnings, it puts the page on
 * hold, and a tap on the page releases it.
 */
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server.Responses;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnSuccessPage : HoldablePage
    {
        /// <summary>
        /// Set only in OnNavigatedTo, so the tap handler releases only a hold placed for warnings.
        /// </summary>
        private bool isReturnedWithWarnings = false;

        public ReturnSuccessPage() : base(null)
        {
            InitializeComponent();
        }

        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();

            // Runs on every arrival, even when no return view model exists; does nothing when
            // ViewModel is null.
            ViewModel?.EndSession(false);

            if (ViewModel?.ReturnViewModel is not null)
            {
                // If ReturnViewModel is null, these properties keep whatever values they held
                // before.
                SafeReturnViewModel = ViewModel.ReturnViewModel;
                SafeInfo = ViewModel.Info;

                // A null warnings list counts the same as an empty one. A return with warnings holds
                // the page until a tap releases it, so the warnings are not lost when the EPD is
                // taken out.
                this.isReturnedWithWarnings = SafeReturnViewModel.Warnings?.Any() == true;
                if (this.isReturnedWithWarnings)
                {
                    IsOnHold = true;
                }
            }
        }

        /// <summary>
        /// Created with no default value, so it reads null until OnNavigatedTo sets it.
        /// </summary>
        public static readonly BindableProperty SafeReturnViewModelProperty = BindableProperty.Create(
            "SafeReturnViewModel", typeof(ReturnViewModel), typeof(ReturnSuccessPage));

        public ReturnViewModel SafeReturnViewModel
        {
            get
            {
                return (ReturnViewModel)GetValue(SafeReturnViewModelProperty);
            }
            set
            {
                SetValue(SafeReturnViewModelProperty, value);
            }
        }

        public static readonly BindableProperty SafeInfoProperty = BindableProperty.Create(
            "SafeInfo", typeof(IssueReturnInfo), typeof(ReturnSuccessPage));

        public IssueReturnInfo SafeInfo
        {
            get
            {
                return (IssueReturnInfo)GetValue(SafeInfoProperty);
            }
            set
            {
                SetValue(SafeInfoProperty, value);
            }
        }

        private void OnPageTapped(object sender, EventArgs e)
        {
            // A tap on a return without warnings leaves any hold set by other code in place.
            if (isReturnedWithWarnings && IsOnHold)
            {
                IsOnHold = false;
            }
        }
    }
}
