/*
 * Shows a modal message window whose title and text come from its data context, and the OK button
 * closes it.
 */
using System.Windows;

namespace BraviTra.Wpf.Windows
{
    /// <summary>
    /// Interaction logic for MessageDialog.xaml
    /// </summary>
    public partial class MessageDialog : Window
    {
        public MessageDialog()
        {
            InitializeComponent();
        }

        public static void Show(string title, string message)
        {
            var dialog = new MessageDialog();
            // The anonymous object exposes Title and Message for data binding.
            dialog.DataContext = new { Title = title, Message = message };
            dialog.ShowDialog();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
