/*
 * Backs the address form by holding its fields, checking them, confirming that the map point is
 * covered, and sending the address to the server. Its services are resolved once from the service
 * locator when it is built. Saving runs Validate, then the coverage check, which also fills
 * ZoneId, then the server call, and finally reloads the user's addresses through MainViewModel.
 * Deleting asks for confirmation, calls the server, and then removes the address from the shared
 * user and writes the user to the file service. The field rules apply only on the two address
 * pages, and any other page passes validation.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using SyraLix.Logic.Resources;
using SyraLix.Logic.Validation;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels
{
    public class AddressViewModel : ValidationBase
    {
        private INavigationService navigationService;
        private ISettingsService settingsService;
        private IDialogService dialogService;
        private IApiService apiService;
        private IJsonService jsonService;
        private IProgressDialogService progressDialogService;
        private IFileService fileService;

        private IAuthenticateService authenticateService;

        /// <summary>
        /// GetInstance throws if a service is not registered, so the locator must be set up before
        /// this view model is created.
        /// </summary>
        public AddressViewModel()
        {
            navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            apiService = ServiceLocator.Current.GetInstance<IApiService>();
            jsonService = ServiceLocator.Current.GetInstance<IJsonService>();
            progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            fileService = ServiceLocator.Current.GetInstance<IFileService>();

            authenticateService = ServiceLocator.Current.GetInstance<IAuthenticateService>();
        }

        /// <summary>
        /// Empty for a new address and set when an existing one is edited; Delete sends this id.
        /// </summary>
        public string Id { get; set; }
        public string MainAddress { get; set; }
        public string LandMark { get; set; }
        public string Notes { get; set; }
        public string PhoneNumber { get; set; }
        public string Type { get; set; }
        public string ContactName { get; set; }
        /// <summary>
        /// Overwritten from the current user just before saving, so a value set from outside is not
        /// sent.
        /// </summary>
        public string ClientId { get; set; }
        /// <summary>
        /// Filled by the coverage check from the supplier the server finds, not by the user.
        /// </summary>
        public string ZoneId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// These four street parts, rather than MainAddress, are what validation checks; their
        /// error is still stored under the "MainAddress" key.
        /// </summary>
        public TypeViewModel StreetType { get; set; }
        public string StreetNumber { get; set; }
        public string CrossedStreetNumber { get; set; }
        public string DistanceFromCorner { get; set; }

        #region Commands

        public ICommand AddAddressCommand
        {
            get
            {
                // Each read builds a new command with no can-execute check, so the command is
                // always enabled.
                return new RelayCommand(AddAddress);
            }
        }

        /// <summary>
        /// Each field is checked first, then the map point's coverage; the server is only called
        /// after both pass, and a failed check has already told the user why.
        /// </summary>
        async void AddAddress()
        {
            // Validate clears the old errors before applying the rules, so a corrected field stops
            // counting and no request goes out while any error remains.
            Validate();
            if (!IsValid)
            {
                return;
            }

            var isCovered = await ValidateCoverage();
            if (!isCovered)
            {
                return;
            }

            MainViewModel main = MainViewModel.GetInstance();
            ClientId = main.User.Id;

            // The street parts are joined as type|number|crossed|distance, the form that the
            // address list and the order detail split again.
            var address = ViewModelHelper.GetAddress(this);

            // An empty Id means the address is new; otherwise the existing address is saved over.
            if (!string.IsNullOrWhiteSpace(Id))
            {
                address.Id = Id;
            }

            // The progress dialog covers only the server call; it is hidden in finally, so it
            // closes even when the call throws.
            progressDialogService.Show();

            AddressResponse addAddressResponse = null;

            try
            {
                addAddressResponse = await apiService.AddAddress(address);
            }
            catch (Exception ex)
            {
                // The exception is published on the default Messenger instead of being thrown; the
                // response stays null, so the method returns below without a message of its own.
                Messenger.Default.Send(ex);
            }
            finally
            {
                progressDialogService.Hide();
            }

            if (addAddressResponse == null)
            {
                return;
            }

            if (addAddressResponse.HttpResponse.IsSuccessStatusCode)
            {
                // The user's addresses are read again and saved with the user, so both copies
                // show the same addresses.
                await main.LoadAddresses();
                await dialogService.ShowMessage(settingsService.GetSetting("NewAddressMessage"), settingsService.GetSetting("ApplicationName"));

                // The first address becomes the current one and opens the shop.
                if (string.IsNullOrEmpty(main.CurrentAddress.Id))
                {
                    main.Start(false, false);
                    return;
                }

                // When an address was already current, the form closes back to the previous page.
                navigationService.GoBack();
            }
            else
            {
                // The error text is built from the server response, under a fixed title.
                await dialogService.ShowMessage(await MessageHelper.GetMessage(addAddressResponse.HttpResponse), "Error al ingresar la dirección.");
            }
        }

        /// <summary>
        /// Asks the server for the supplier that covers the map point; its zone becomes the
        /// address's zone. It returns false, after showing a message, for any failure.
        /// </summary>
        async Task<bool> ValidateCoverage()
        {
            SupplierResponse supplierResponse = null;

            try
            {
                // A thrown call leaves supplierResponse null, which falls through to the generic
                // error message in the last branch.
                supplierResponse = await apiService.ValidateCoverage(Latitude, Longitude);
            }
            catch (Exception ex)
            {
                Messenger.Default.Send(ex);
            }

            if (supplierResponse != null && supplierResponse.HttpResponse.IsSuccessStatusCode)
            {
                ZoneId = supplierResponse.Supplier.ZoneId;
                return true;
            }
            else if (supplierResponse != null && supplierResponse.HttpResponse.StatusCode == System.Net.HttpStatusCode.NotFound)
            {
                await dialogService.ShowMessage(settingsService.GetSetting("NoCoverageMessage"), "Direcciónes fuera de cobertura.");

                return false;
            }
            else
            {
                await dialogService.ShowMessage("Ha ocurrido un error. No se ha encontrado la sucursal en el sistema, por favor inténtelo de nuevo.", "Error al obtener la sucursal.");

                return false;
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(Delete);
            }
        }

        /// <summary>
        /// Asks first, then deletes on the server; the local copy only changes when the server
        /// reports success.
        /// </summary>
        async void Delete()
        {
            MainViewModel main = MainViewModel.GetInstance();

            var confirmResult = await dialogService.ShowMessage(settingsService.GetSetting("DeleteAdddressConfirmMessage"),
                                     settingsService.GetSetting("ApplicationName"),
                                     settingsService.GetSetting("YesButton"),
                                     settingsService.GetSetting("NoButton"), null);
            // Declining ends the method before the progress dialog appears or anything is sent.
            if (!confirmResult)
            {
                return;
            }

            progressDialogService.Show();

            ResponseBase deleteAddressResponse = null;

            try
            {
                deleteAddressResponse = await apiService.DeleteAddress(Id);
            }
            catch (Exception ex)
            {
                Messenger.Default.Send(ex);
            }
            finally
            {
                progressDialogService.Hide();
            }

            if (deleteAddressResponse == null)
            {
                return;
            }

            if (deleteAddressResponse.HttpResponse.IsSuccessStatusCode)
            {
                // Removes every address with this id from the current user, and saves the user.
                foreach (var address in main.User.Addresses.Where(a => a.Id == Id).ToList())
                {
                    // ToList in the loop header copies the matches first, because removing items
                    // from the list while enumerating the Where query over it would throw.
                    main.User.Addresses.Remove(address);
                }

                // The whole user is written under the "User" key after the removal, so the stored
                // copy matches the one in memory.
                await fileService.SaveAsync("User", main.User);
                await dialogService.ShowMessage(settingsService.GetSetting("DeleteAddressMessage"), settingsService.GetSetting("ApplicationName"));
            }
            else
            {
                await dialogService.ShowMessage(await MessageHelper.GetMessage(deleteAddressResponse.HttpResponse), "Error al eliminar la dirección.");
            }
        }

        #endregion

        protected override void ValidateSelf()
        {
            // Only the "FirstAddress" and "NewAddress" pages have rules; on any other page no
            // error is added and IsValid becomes true.
            switch (navigationService.CurrentPageKey)
            {
                case "FirstAddress":
                case "NewAddress":

                    // Any one of the three blank parts gives a single error; for example, number
                    // "12", crossed "34" and a blank distance fail, while StreetType is not
                    // checked.
                    if (string.IsNullOrWhiteSpace(StreetNumber) || string.IsNullOrWhiteSpace(CrossedStreetNumber)
                        || string.IsNullOrWhiteSpace(DistanceFromCorner))
                    {
                        ValidationErrors["MainAddress"] = settingsService.GetSetting("AddressValidationText");
                    }

                    if (string.IsNullOrWhiteSpace(LandMark))
                    {
                        ValidationErrors["LandMark"] = settingsService.GetSetting("ReferenceValidationText");
                    }

                    if (string.IsNullOrWhiteSpace(Notes))
                    {
                        ValidationErrors["Notes"] = settingsService.GetSetting("DescriptionValidationText");
                    }

                    if (string.IsNullOrWhiteSpace(Type))
                    {
                        ValidationErrors["Type"] = settingsService.GetSetting("TypeAddressValidationText");
                    }

                    // A blank phone gets one message, and a short one gets another: "555123" has
                    // six characters and fails, while "5551234" passes; the characters themselves
                    // are not checked.
                    if (string.IsNullOrWhiteSpace(PhoneNumber))
                    {
                        ValidationErrors["PhoneNumber"] = settingsService.GetSetting("PhoneNumberValidationText");
                    }
                    else if (PhoneNumber.Length < 7)
                    {
                        ValidationErrors["PhoneNumber"] = settingsService.GetSetting("PhoneNumberCharactersValidationText");
                    }

                    break;
            }
        }

        public override string ToString()
        {
            // The text form is just Type, which is null until Type is set.
            return Type;
        }
    }
}
