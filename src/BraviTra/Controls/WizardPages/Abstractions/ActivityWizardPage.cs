using System.Threading.Tasks;
using BraviTra.Core;
using BraviTra.Core.ViewModels.Server;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages.Abstractions
{
    /// <summary>
    /// Base of the wizard pages that pick the activity (task) of an issue: the chosen activity goes
    /// on the issue and the wizard moves on to confirm it, or to update the alarms in alarm update
    /// mode.
    /// </summary>
    public abstract class ActivityWizardPage : IssueReturnWizardPage
    {
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create(nameof(ErrorMessage), typeof(string), typeof(ActivityWizardPage),
            propertyChanged: (bindable, oldValue, newValue) => ((ActivityWizardPage)bindable).OnErrorMessageChanged());

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        protected virtual void OnErrorMessageChanged()
        {
        }

        /// <summary>A null activity stands for a skipped activity entry.</summary>
        protected Task OnActivitySelected(Activity activity)
        {
            ViewModel.IssueViewModel.Activity = activity;

            if (Settings.Instance.TerminalMode == TerminalMode.AlarmUpdate)
            {
                Navigate(() => new AlarmUpdateInProgressPage());
            }
            else
            {
                Navigate(() => new IssueConfirmationPage());
            }

            return Task.CompletedTask;
        }
    }
}
