/*
 * Sign-in code-behind: each appearance calls User.Refresh and then CloseProductDetail on the main
 * view model, the same as SignInAndroidPage.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.ViewModels;

namespace SyraLix.Cross.Pages
{
    public partial class SignInPage : ContentPage
    {
        public SignInPage()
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
