/*
 * Shows and hides a progress dialog by forwarding each call to the matching method on App.Context;
 * the service keeps no state of its own.
 */
namespace SyraLix.Cross.Services
{
    using Logic.Contracts;
    using Logic.ViewModels;
    using CommonServiceLocator;

    public class ProgressDialogService : IProgressDialogService
    {
        public ProgressDialogService()
        {
        }

        public void Show()
        {
            App.Context.ShowProgressDialog();            
        }

        public void Hide()
        {
            App.Context.HideProgressDialog();
        }
    }
}
