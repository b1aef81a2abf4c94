/*
 * Wizard step that moves on to the contact calibration step as soon as a sensor item is selected.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Pages.DetailPages.RssiCalibrationPages
{
   [XamlCompilation(XamlCompilationOptions.Compile)]
   public partial class SelectSensorPage : RssiCalibrationWizardPage
   {
      public SelectSensorPage()
      {
         InitializeComponent();
      }

      void ListBox_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
      {
         // A null selection, such as a cleared one, does not advance the wizard.
         if (e.SelectedItem is not null)
            Navigate(new ContactCalibrationPage());
      }
   }
}
