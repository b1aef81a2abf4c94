/*
 * Exposes a bindable paginator and turns taps on its buttons into page navigation. A page button
 * carries its target index as its binding context, while the next and back buttons step one page
 * from CurrentIndex. Navigation happens only when the new index lies between 0 and PageCount minus
 * one.
 */
using System;
using BraviTra.Core.Paginators.Abstractions;
using BraviTra.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace BraviTra.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PagingButtons : ContentView
    {
        public static readonly BindableProperty PaginatorProperty = BindableProperty.Create(
            "Paginator",
            typeof(IPaginator),
            typeof(PagingButtons));

        public PagingButtons()
        {
            InitializeComponent();
        }

        public IPaginator Paginator
        {
            get { return (IPaginator)GetValue(PaginatorProperty); }
            set { SetValue(PaginatorProperty, value); }
        }

        private void PageButton_Tapped(object sender, EventArgs e)
        {
            var pageButton = sender as CustomButton;
            // The binding context must be a boxed int page index, since any other value makes this
            // cast throw.
            var index = (int)pageButton.BindingContext;
            Paginator.GoToIndexAsync(index);
        }

        private void NextPageButton_Tapped(object sender, EventArgs e)
        {
            var newIndex = Paginator.CurrentIndex + 1;

            // With PageCount 5 and CurrentIndex 4, newIndex is 5 and exceeds 4, so a tap on the
            // last page does nothing.
            if (newIndex <= Paginator.PageCount - 1)
            {
                Paginator.GoToIndexAsync(newIndex);
            }
        }

        private void BackPageButton_Tapped(object sender, EventArgs e)
        {
            var newIndex = Paginator.CurrentIndex - 1;

            // On the first page newIndex is -1, so the tap is ignored.
            if (newIndex >= 0)
            {
                Paginator.GoToIndexAsync(newIndex);
            }
        }
    }
}
