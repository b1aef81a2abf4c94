/*
 * Hosts a PDF viewer and hands it a document stream in a way that depends on the platform: on UWP,
 * LoadDocument passes the stream straight to the PdfViewer element, while on other platforms it
 * only assigns the bindable InputFileStream property.
 */
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomPdfViewer : ContentView
    {
        public CustomPdfViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to null and binds one-way unless a binding says otherwise.
        /// </summary>
        public static readonly BindableProperty InputFileStreamProperty =
                BindableProperty.Create("InputFileStream", typeof(Stream), typeof(CustomPdfViewer), default(Stream), BindingMode.OneWay);

        public Stream InputFileStream
        {
            get { return (Stream)GetValue(InputFileStreamProperty); }
            set { SetValue(InputFileStreamProperty, value); }
        }

        public void LoadDocument(Stream stream)
        {
            if (Device.RuntimePlatform == Device.UWP)
            {
                this.PdfViewer.LoadDocument(stream);
            }
            else
            {
                InputFileStream = stream;
            }
        }
    }
}
