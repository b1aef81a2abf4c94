using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BraviTra.Core.Resources;
using BraviTra.Core.ViewModels;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class IssueReturnPromptPage : IssueReturnWizardPage
{
    private IssueViewModel issueViewModel;
    public IssueReturnPromptPage()
    {
        InitializeComponent();
    }
    
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        
        // Null when the binding context is not an IssueViewModel, which turns the view action into
        // a no-op.
        issueViewModel = BindingContext as IssueViewModel;
    }
    
    private async void ViewButton_Click(object sender, EventArgs e)
    {
        try
        {
            var resp = issueViewModel?.Activity?.RwpFile;
            
            // Decodes the base64 payload into a stream only once: once DataStream is set, later
            // taps skip this and reuse the stored stream.
            if (resp?.File is { HasValue: true } && !string.IsNullOrWhiteSpace(resp.File.Value.Data) && resp.File.Value.DataStream == null)
            {
                var bytes = Convert.FromBase64String(resp.File.Value.Data);
                Stream stream = new MemoryStream(bytes);
                // StreamData is rebuilt rather than mutated because File is read through .Value,
                // so the decoded stream must be stored back on the response.
                resp.File = new StreamData(resp.File.Value.FilePath, resp.File.Value.ContentType, resp.File.Value.Data, resp.File.Value.DataStream, stream);
            }


            if (resp?.File.Value?.DataStream != null)
            {

                var fileName = resp.File.Value.FilePath;
                string cacheFile = Path.Combine(FileSystem.CacheDirectory, "Rwp", Path.GetFileName(fileName));

                // Get the current RWP stream
                Stream stream = resp.File.Value.DataStream;

                // Save the RWP stream to a file in the cache directory
                if (stream.Length > 0)
                {

                    Directory.CreateDirectory(Path.Combine(FileSystem.CacheDirectory, "Rwp"));

                    // File.Create overwrites any earlier copy, so the cached file always matches
                    // the current stream.
                    using (Stream writeStream = File.Create(cacheFile))
                    {
                        // The stored stream is reused across taps, so it is rewound first;
                        // otherwise a second copy would write an empty file.
                        stream.Seek(0, SeekOrigin.Begin);
                        await stream.CopyToAsync(writeStream);
                        writeStream.Close();
                    }
                }

                // message is to throw error if user has no app installed to open file on thier phone
                var message = Path.GetExtension(fileName).ToLower() switch
                {
                    ".xml" => LocalizedText.IssueEpdRwpPage_OpenFileMessageXML,
                    ".dbr" => LocalizedText.IssueEpdRwpPage_OpenFileMessageDBR,
                    _ => LocalizedText.IssueEpdRwpPage_DefaultOpenFileMessage
                };

                // Not awaited: the launch runs in the background and its failures are reported
                // through LogException with the extension-specific message, not by the catch
                // below.
                Task.Run(() => Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(cacheFile) })).LogException(message, true);
            }
        }
        catch (Exception ex)
        {
            Log.Error(ex, "The downloaded RWP file could not be opened");

            // Try to delete file that could not be opened
            try
            {
                // Rebuilds the cache path from the view model because cacheFile is out of scope
                // here; a null FilePath is handled by the cleanup catch.
                var cacheFileName = Path.Combine(
                                        FileSystem.CacheDirectory,
                                        "Rwp",
                                        Path.GetFileName(issueViewModel?.Activity?.RwpFile?.File?.Value?.FilePath));
                if (File.Exists(cacheFileName))
                    File.Delete(cacheFileName);
            }
            catch (Exception cleanupEx)
            {
                Log.Debug(cleanupEx, "Cleanup of RWP file after error failed");
            }
        }
    }
    
    private async void NextButton_Click(object sender, EventArgs e)
    {
        await ((IssueReturnWizardPageViewModel)BindingContext).ProceedAsync();
    }
    
    private void DeclineButton_Click(object sender, EventArgs e)
    {
        ((IssueReturnWizardPageViewModel)BindingContext).CancelWizard();
    }
}
