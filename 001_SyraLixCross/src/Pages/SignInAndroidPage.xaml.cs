/*
 * Sign-in page that, every time it appears, refreshes the main view model's User and then closes
 * the product detail.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.ViewModels;

namespace SyraLix.Cross.Pages
{
    public partial class SignInAndroidPage : ContentPage
    {
        public SignInAndroidPage()
        {
            this.InitializeComponent();     
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.Locator.Main.User.Refresh();
            App.Locator.Main.CloseProductDetail();
        }

    }
}
