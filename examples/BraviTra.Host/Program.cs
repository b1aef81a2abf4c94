using BraviTra.Host;
using BraviTra.Pages;
using Xamarin.Forms;

// The BraviTra client on a headless platform, pointed at the back end whose address is given (the first argument).
// It runs until its input closes (Ctrl-D) and tells which page it shows.
var address = args.FirstOrDefault() ?? "http://127.0.0.1:5000";
var dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BraviTra.Host");
var mountRoot = Path.Combine("/media", Environment.UserName);

var app = ClientHost.Start(dataFolder, mountRoot);
while (app.MainPage is not NavigationPage)
    await Task.Delay(100);
app.PageAppearing += (_, page) => Console.WriteLine($"Page: {page.GetType().Name}");
var first = ((NavigationPage)app.MainPage).CurrentPage;
Console.WriteLine($"Page: {first.GetType().Name}");
if (first is GettingStartedPage start)
    start.ViewModel.ServerUrl = address;
Console.WriteLine($"The client is running against {address}; close its input (Ctrl-D) to stop it.");

while (Console.ReadLine() != null)
{
}
BraviTra.App.OnApplicationExit();
