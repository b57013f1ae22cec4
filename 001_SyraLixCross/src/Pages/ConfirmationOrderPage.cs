using System;
using System.Threading.Tasks;
using CommonServiceLocator;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SyraLix.Cross.Pages
{
    public partial class ConfirmationOrderPage : ContentPage
    {
        private INavigationService navigationService;
        private int showing;

        public ConfirmationOrderPage()
        {
            InitializeComponent();
            // Resolved from the shared container, so this is the same navigation service the rest
            // of the app uses.
            navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The confirmation stays visible for five seconds before returning to Start, each time
            // the page appears, unless the user has left it by then.
            var shown = ++showing;
            await Task.Delay(5000);
            if (shown == showing)
                navigationService.NavigateTo("Start");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            showing++;
        }
    }
}
