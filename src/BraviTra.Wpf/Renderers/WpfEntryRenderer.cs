/*
 * Extends the WPF Entry renderer so a change to the Forms SelectionLength is copied onto the
 * native text box, clamped to the text after the cursor and applied only while the box has focus.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.WPF;
using Xamarin.Forms.Platform.WPF.Extensions;
using Xamarin.Forms.Internals;
using FormsElement = Xamarin.Forms.Entry;

namespace BraviTra.Wpf.Renderers
{
    public class WpfEntryRenderer : EntryRenderer
    {
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == FormsElement.SelectionLengthProperty.PropertyName)
            {
                UpdateSelectionLength();
            }
        }

        private void UpdateSelectionLength()
        {
            if (Control == null || Element == null)
            {
                return;
            }

            if (Control.IsFocused)
            {
                try
                {
                    int length = 0; // Default to zero length selection
                    var selectionLength = Element.SelectionLength;

                    // Only an explicitly set SelectionLength is applied; otherwise the selection
                    // collapses to zero. Example: text length 10, cursor 7, requested 5 gives
                    // Min(3, 5) = 3, while a cursor past the end of the text gives a negative
                    // value that is clamped to 0.
                    if (Element.IsSet(FormsElement.SelectionLengthProperty))
                    {
                        length = Math.Max(0, Math.Min(Control.Text.Length - Element.CursorPosition, selectionLength));
                    }
                    
                    Control.SelectionLength = length;
                }
                catch (Exception ex)
                {
                    Log.Warning(nameof(Entry), $"Failed to set Control.SelectionLength from SelectionLength: {ex}");
                }
            }
        }
    }
}
