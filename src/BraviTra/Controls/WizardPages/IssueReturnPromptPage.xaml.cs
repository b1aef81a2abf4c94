using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using BraviTra.Core.Resources;
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.RoutineTesting;
using BraviTra.Helpers;
using Serilog;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class IssueReturnPromptPage : IssueReturnWizardPage
{
    public static readonly BindableProperty PromptProperty = BindableProperty.Create(nameof(Prompt), typeof(IssueReturnPrompt), typeof(IssueReturnPromptPage));

    public static readonly BindableProperty ServiceResultProperty = BindableProperty.Create(nameof(ServiceResult), typeof(ServiceResult), typeof(IssueReturnPromptPage));

    private IssueViewModel issueViewModel;
    public IssueReturnPromptPage()
    {
        InitializeComponent();

        FieldsControl.ItemTemplate = new DataTemplate(LoadDataTemplate);
    }

    public IssueReturnPrompt Prompt
    {
        get => (IssueReturnPrompt)GetValue(PromptProperty);
        set => SetValue(PromptProperty, value);
    }

    /// <summary>
    /// The routine test (service) the prompt asks for, with one value per field; null when the
    /// prompt has no routine test.
    /// </summary>
    public ServiceResult ServiceResult
    {
        get => (ServiceResult)GetValue(ServiceResultProperty);
        set => SetValue(ServiceResultProperty, value);
    }
    
    protected override void OnBindingContextChanged()
    {
        base.OnBindingContextChanged();
        
        // Null when the binding context is not the wizard's view model, which turns the view
        // action into a no-op.
        issueViewModel = ViewModel?.IssueViewModel;
    }
    
    private async void ViewButton_Click(object sender, EventArgs e)
    {
        try
        {
            var activity = issueViewModel?.Activity;
            
            // Downloads the file only once: once RwpFileContents is set, later taps reuse it.
            if (activity is { HasRwpFile: true } && activity.RwpFileContents == null)
            {
                activity.RwpFileContents = await ViewModel.GetActivityRdlFile(activity);
            }


            if (activity?.RwpFileContents != null)
            {

                var fileName = activity.RwpFileName;
                string cacheFile = Path.Combine(FileSystem.CacheDirectory, "Rwp", Path.GetFileName(fileName));

                // Get the current RWP stream
                Stream stream = new MemoryStream(activity.RwpFileContents);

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

                // Not awaited: the launch runs in the background, and a failure is logged and shown
                // with the extension-specific message, not by the catch below.
                _ = Task.Run(() => Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(cacheFile) })).ContinueWith(t =>
                {
                    Log.Error(t.Exception, message);
                    DeviceHelper.TryInvokeOnMainThread(() => Application.Current.MainPage.DisplayAlert(null, message, BraviTra.Resources.LocalizedText.OkButtonContent));
                }, TaskContinuationOptions.OnlyOnFaulted);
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
                                        Path.GetFileName(issueViewModel?.Activity?.RwpFileName));
                if (File.Exists(cacheFileName))
                    File.Delete(cacheFileName);
            }
            catch (Exception cleanupEx)
            {
                Log.Debug(cleanupEx, "Cleanup of RWP file after error failed");
            }
        }
    }
    
    /// <summary>
    /// Saves the routine test result when the prompt has one, then goes on to the next queued page.
    /// </summary>
    private async void NextButton_Click(object sender, EventArgs e)
    {
        try
        {
            if (ServiceResult != null)
            {
                SetIsBusy(true);
                var response = await ViewModel.SaveServiceResult(ServiceResult);
                if (!response.Successful)
                {
                    Navigate(() => ViewModel.Info.IsReadyToReturn ? new ReturnFailurePage(response.Message) : new IssueFailurePage(response.Message));
                    return;
                }
            }

            Frame.GoForward();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "The prompt's service result could not be saved");
            Navigate(() => ViewModel.Info.IsReadyToReturn ? new ReturnFailurePage(ex) : new IssueFailurePage(ex));
        }
        finally
        {
            SetIsBusy(false);
        }
    }
    
    /// <summary>
    /// A declined prompt stops the issue or return.
    /// </summary>
    private void DeclineButton_Click(object sender, EventArgs e)
    {
        var errorMessage = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText.IssueReturnWizard_ActivityIssueReturnPromptPage_DeclineError;
        Navigate(() => ViewModel.Info.IsReadyToReturn ? new ReturnFailurePage(errorMessage) : new IssueFailurePage(errorMessage));
    }
}
