/*
 * Abstract wizard page that keeps an error message in a bindable property and ends the view
 * model's session once navigated to.
 */
using System;
using Microsoft.Extensions.Logging;
using Xamarin.Forms;

namespace BraviTra.Controls.WizardPages
{

    public abstract class FailurePage : HoldablePage
    {
        private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<FailurePage>();
        #region Constructor

        public FailurePage() : base(null)
        {
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the base gets null before the message is
        /// stored.
        /// </summary>
        public FailurePage(String errorMessage) : this()
        {
            this.ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Reading Message requires a non-null error.
        /// </summary>
        public FailurePage(Exception error) : base(error)
        {
            this.ErrorMessage = error.Message;
        }

        #endregion

         
        #region Properties
        public String ErrorMessage
        {
            get
            {
                return (string)this.GetValue(ErrorMessageProperty);
            }
            set
            {
                this.SetValue(ErrorMessageProperty, value);
            }
        }
        #endregion
         

        #region Methods
        public override void OnNavigatedTo()
        {
            base.OnNavigatedTo();
            // Skipped when ViewModel is null.
            ViewModel?.EndSession(true);
        }
        #endregion

        #region Data members
        /// <summary>
        /// No default value is given, so ErrorMessage reads null until set.
        /// </summary>
        public static readonly BindableProperty ErrorMessageProperty = BindableProperty.Create("ErrorMessage", typeof(String), typeof(FailurePage));
        #endregion
    }

}
