/*
 * Holds one delivery time slot and its cost. Its checkout command stores this slot and cost on the
 * shared cart and then navigates to the "Checkout" page.
 */
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Validation;
using CommonServiceLocator;
using System;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels
{
    public class DeliveryTimeViewModel
    {
        public DeliveryTimeViewModel()
        {
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public DateTime StartingDateTime { get; set; }
        public DateTime EndingDateTime { get; set; }
        public Models.DeliveryCost Cost { get; set; }

        #region Commands

        public ICommand CheckoutCommand
        {
            get
            {
                return new RelayCommand(Checkout);
            }
        }

        void Checkout()
        {
            // The main view model is taken from the service locator, so this object needs no
            // reference to it.
            MainViewModel main = ServiceLocator.Current.GetInstance<MainViewModel>();

            // The slot is stored before navigating, so it is already on the cart when the Checkout
            // page opens.
            main.ShoppingCart.SetDeliveryTime(this, Cost);

            main.Navigate("Checkout");
        }

        #endregion
    }
}
