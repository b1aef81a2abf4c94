using Xamarin.Forms;

namespace BraviTra.Controls
{
    public partial class TeamRow : ContentView
    {       
        
    }
}
