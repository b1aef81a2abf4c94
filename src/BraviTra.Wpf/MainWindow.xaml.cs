using System;
using System.Windows;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using QualaNor.Client.Shared;
using QualaNor.Client.Shared.Interfaces;

namespace BraviTra.Wpf
{
    public partial class MainWindow : global::Xamarin.Forms.Platform.WPF.FormsApplicationPage
    {
        private readonly bool isKioskModeEnabled;
        private bool topBarsRemoved;

        public MainWindow()
        {
            InitializeComponent();

            // initialize the executing application
            this.isKioskModeEnabled = ((App)System.Windows.Application.Current).IsKioskModeEnabled;
            // The shared app object is built before LoadApplication so it can take the kiosk flag;
            // its startup page is loaded only after LoadApplication.
            BraviTra.App app = new BraviTra.App(this.isKioskModeEnabled);
            var packageInformationService = DependencyService.Get<IPackageInformationService>();

            // enable kiosk mode whenever it is needed
            if (this.isKioskModeEnabled)
            {
                // Maximized with no border or resize gives a full-screen window the user cannot
                // move or shrink.
                this.WindowState = WindowState.Maximized;
                this.WindowStyle = WindowStyle.None;
                this.ResizeMode = ResizeMode.NoResize;
            }
            else
            {
                // The title is set only outside kiosk mode, where the window has a title bar to
                // show it.
                this.Title = packageInformationService.DisplayName;
            }

            // run the application
            LoadApplication(app);
            app.LoadStartupPageAsync();

            // set the ticker for the platform-specific implementation
            // (referring to the Xamarin.Forms.Ticker)
            Ticker.SetDefault(new WPFTicker());
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            // most WPF versions will lose the visibility of these top bars
            // when they get a signal to repaint (e.g. when new one opens),
            // so removing them must be handled with each such signal
            if (this.isKioskModeEnabled && !this.topBarsRemoved)
            {
                this.RemoveTopBars();
            }
        }

        private void RemoveTopBars()
        {
            // Either part may be absent from the template; each removal is skipped when its part
            // or its Grid parent is not found.
            System.Windows.Controls.Grid commandsBar = this.Template.FindName("PART_CommandsBar", this) as System.Windows.Controls.Grid;

            if (commandsBar != null)
            {
                System.Windows.Controls.Grid commandsBarParent = commandsBar.Parent as System.Windows.Controls.Grid;

                if (commandsBarParent != null)
                {
                    commandsBarParent.Children.Remove(commandsBar);
                }
            }

            var topAppBar = this.Template.FindName("PART_TopAppBar", this) as Xamarin.Forms.Platform.WPF.Controls.FormsAppBar;

            if (topAppBar != null)
            {
                System.Windows.Controls.Grid topAppBarParent = topAppBar.Parent as System.Windows.Controls.Grid;

                if (topAppBarParent != null)
                {
                    topAppBarParent.Children.Remove(topAppBar);
                }
            }

            // This is set even when neither part was found, so a later activation never retries.
            this.topBarsRemoved = true;
        }
    }
}
