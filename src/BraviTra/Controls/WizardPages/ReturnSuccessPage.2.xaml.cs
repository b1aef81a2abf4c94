/*
 * Registers two two-way bindable properties that let this wizard page carry a return view model
 * and issue return information.
 */
using BraviTra.Core.ViewModels;
using BraviTra.Core.ViewModels.Server.Responses;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls.WizardPages {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReturnSuccessPage : HoldablePage {
		/// <summary>
		/// Defaults to null, and two-way mode pushes page-side changes back to the bound source.
		/// </summary>
		public static readonly BindableProperty SafeReturnViewModelProperty = BindableProperty.Create("SafeReturnViewModel", typeof(ReturnViewModel), typeof(HoldablePage), null, BindingMode.TwoWay);
		/// <summary>
		/// Also defaults to null and binds two-way.
		/// </summary>
		public static readonly BindableProperty SafeInfoProperty = BindableProperty.Create("SafeInfo", typeof(IssueReturnInfo), typeof(HoldablePage), null, BindingMode.TwoWay);
	}
}
