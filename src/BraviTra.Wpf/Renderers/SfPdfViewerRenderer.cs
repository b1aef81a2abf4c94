/*
 * Hosts a PdfDocumentView as the native WPF control for a CustomPdfViewer element and keeps the
 * shown document in step with the element's InputFileStream. OnElementChanged creates the view
 * when an element arrives and unloads it when the element goes away. Both OnElementChanged and the
 * InputFileStream change handler then call UpdateNativeControlProperties, which loads or clears
 * the document on the control's dispatcher thread.
 */
using Syncfusion.Windows.PdfViewer;
using System.Windows.Threading;
using System.ComponentModel;
using Xamarin.Forms.Platform.WPF;
using BraviTra.Controls;

namespace BraviTra.Wpf.Renderers
{
    public class SfPdfViewerRenderer : ViewRenderer<CustomPdfViewer, PdfDocumentView>
    {
        private PdfDocumentView nativeControl;

        protected override void OnElementChanged(ElementChangedEventArgs<CustomPdfViewer> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement is not null)
            {
                nativeControl = new PdfDocumentView();
                SetNativeControl(nativeControl);
            }
            else if (nativeControl is not null)
            {
                Control.Dispatcher.Invoke(() =>
                {
                    nativeControl.Unload();
                    nativeControl = null;
                });
            }

            UpdateNativeControlProperties();
        }

        private void UpdateNativeControlProperties()
        {
            // Runs synchronously on the control's UI thread. A missing element or a null stream
            // clears the view rather than leaving the previous document up, and Unload is only
            // called while IsLoaded is true.
            Control.Dispatcher.Invoke(() =>
            {
                if(Element is not null && Element.InputFileStream is not null)
                {
                    Control.RenderingEngine = PdfRenderingEngine.SfPdf;

                    Control.Load(Element.InputFileStream);
                }
                else if (Control.IsLoaded)
                {
                    Control.Unload();
                }
            });
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == nameof(CustomPdfViewer.InputFileStream))
            {
                UpdateNativeControlProperties();
            }
        }
    }
}
