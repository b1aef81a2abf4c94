using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages
{
    /// <summary>
    /// A result page that stays on screen for a while once the EPD is gone. A page built from an
    /// error is put on hold: it stays until the hold is released (a tap).
    /// </summary>
    public abstract class HoldablePage : IssueReturnWizardPage
    {
        /// <summary>How long the page stays up before it times out.</summary>
        public static readonly TimeSpan DISPLAY_TIME = TimeSpan.FromSeconds(5);

        private TaskCompletionSource<bool> released = new(TaskCreationOptions.RunContinuationsAsynchronously);
        private bool isOnHold;

        protected HoldablePage(Exception error)
        {
            IsOnHold = error is not null;
        }

        public override bool IsEndPage => true;

        public bool IsOnHold
        {
            get => isOnHold;
            set
            {
                isOnHold = value;
                if (value)
                {
                    if (released.Task.IsCompleted)
                    {
                        released = new(TaskCreationOptions.RunContinuationsAsynchronously);
                    }
                }
                else
                {
                    released.TrySetResult(true);
                }
            }
        }

        /// <summary>
        /// Completes once the page has been up for <see cref="DISPLAY_TIME"/> and is not on hold.
        /// </summary>
        public async Task WaitUntilTimedOut(CancellationToken cancellationToken)
        {
            var remaining = DISPLAY_TIME - (DateTime.UtcNow - DateNavigatedTo);
            if (remaining > TimeSpan.Zero)
            {
                await Task.Delay(remaining, cancellationToken).ConfigureAwait(true);
            }

            while (IsOnHold)
            {
                await released.Task.WaitAsync(cancellationToken).ConfigureAwait(true);
            }
        }
    }

    /// <summary>The failure page of an issue: the error message, in the wizard's style.</summary>
    public class IssueFailurePage : FailurePage
    {
        public IssueFailurePage(string errorMessage) : base(errorMessage)
        {
            Content = CreateContent(this);
        }

        public IssueFailurePage(Exception error) : base(error)
        {
            Content = CreateContent(this);
        }

        internal static View CreateContent(FailurePage page)
        {
            var label = new Label { HorizontalTextAlignment = TextAlignment.Center };
            label.SetDynamicResource(StyleProperty, "WizardPageHeader-Danger");
            label.SetBinding(Label.TextProperty, new Binding(nameof(ErrorMessage), source: page));
            var frame = new Frame { Content = label };
            frame.SetDynamicResource(StyleProperty, "Jumbotron");
            return frame;
        }
    }

    /// <summary>The failure page of a return: the error message, in the wizard's style.</summary>
    public class ReturnFailurePage : FailurePage
    {
        public ReturnFailurePage(string errorMessage) : base(errorMessage)
        {
            Content = IssueFailurePage.CreateContent(this);
        }

        public ReturnFailurePage(Exception error) : base(error)
        {
            Content = IssueFailurePage.CreateContent(this);
        }
    }
}
