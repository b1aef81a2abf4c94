/*
 * Supplies the bindable properties, the teardown helper and the template selector for the manual
 * issue and return page. The two properties hold an idle countdown and an idle flag, with defaults
 * of zero and false. The teardown helper disposes the wizard frame that the page hosts, along with
 * the frame's view model, and then empties the content area. The selector picks a template from
 * the runtime type of the bound item.
 */
using BraviTra.Controls.WizardPages;
using BraviTra.Core.ViewModels;
using BraviTra.Pages.DetailPages.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages
{
    public partial class ManualIssueReturnPage : DetailPage
    {
        #region Private fields

        public static readonly BindableProperty IdleTimeRemainingProperty =
            BindableProperty.Create(nameof(IdleTimeRemaining), typeof(int), typeof(ManualIssueReturnPage), 0);

        public static readonly BindableProperty IsUserIdleProperty =
            BindableProperty.Create(nameof(IsUserIdle), typeof(bool), typeof(ManualIssueReturnPage), false);

        #endregion

        #region Construction

        /// <summary>
        /// The view model is read from the frame before the frame is disposed. The null-conditional
        /// call skips it when the binding context is some other type. Content is cleared in every
        /// case, so a second call finds no frame and disposes nothing.
        /// </summary>
        private void DisposeClickyButtons()
        {
            if (ContentView.Content is IssueReturnWizardFrame frame)
            {
                IssueReturnWizardViewModel viewmodel = frame.BindingContext as IssueReturnWizardViewModel;
                frame.Dispose();
                viewmodel?.Dispose();
            }

            ContentView.Content = null;
        }

        #endregion
    }

    public class ManualReturnViewModel
    {
    }

    public class ManualIssueViewModel
    {
        public string MyProperty { get; set; }
    }

    public class ManualIssueReturnDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate StartTemplate { get; set; }

        public DataTemplate IssueTemplate { get; set; }

        public DataTemplate ReturnTemplate { get; set; }

        /// <summary>
        /// Checks run in order: issue view model, then return view model. Any other item, null
        /// included, gets StartTemplate.
        /// </summary>
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is ManualIssueViewModel)
            {
                return IssueTemplate;
            }

            if (item is ManualReturnViewModel)
            {
                return ReturnTemplate;
            }

            return StartTemplate;
        }
    }
}
