using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using SyraLix.Logic.Resources;
using SyraLix.Logic.Validation;
using Microsoft.Practices.ServiceLocation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels
{
    /// <summary>
    /// Backs the add, edit and delete address screens. The Id property decides whether a save
    /// creates a new address or updates an existing one.
    /// </summary>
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

        public string Id { get; set; }
        public string MainAddress { get; set; }
        public string LandMark { get; set; }
        public string Notes { get; set; }
        public string PhoneNumber { get; set; }
        public string Type { get; set; }
        public string ContactName { get; set; }
        public string ClientId { get; set; }
        public string ZoneId { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public TypeViewModel StreetType { get; set; }
        public string StreetNumber { get; set; }
        public string CrossedStreetNumber { get; set; }
        public string DistanceFromCorner { get; set; }

        #region Commands

        public ICommand AddAddressCommand
        {
            get
            {
                return new RelayCommand(AddAddress);
            }
        }

        /// <summary>
        /// The server is only called after the coverage check passes; a failed check has already
        /// told the user why.
        /// </summary>
        async void AddAddress()
        {
            var response = await ValidateCoverage();
            if (response == false)
            {
                return;
            }

            MainViewModel main = MainViewModel.GetInstance();

            // MainAddress is built in a fixed word order; ValidateCoverage splits the address text
            // on spaces and reads words by position, so both must change together.
            var address = new Address
            {
                Id = Id,
                MainAddress = $"Calle {StreetNumber} con Calle {CrossedStreetNumber} a {DistanceFromCorner} metros",
                LandMark = LandMark,
                PhoneNumber = PhoneNumber,
                Type = StreetType.Name,
                ContactName = ContactName,
                Notes = Notes,
                ClientId = authenticateService.CurrentUser.Id,
                ZoneId = ZoneId,
                Latitude = Latitude,
                Longitude = Longitude
            };

            // Reads the saved login data, whose client id goes in the request and whose token
            // fields are written back after saving.
            LoginResponse loggedCustomer = fileService.GetData<LoginResponse>();

            // An empty Id means the address is new, so it is added; otherwise the existing address
            // is updated.
            if (string.IsNullOrWhiteSpace(Id))
            {
                var addAddressRequest = new AddAddressRequest()
                {
                    Address = address,
                    CustomerId = loggedCustomer.Client.Id
                };

                progressDialogService.StartProgress("Espere...");

                AddressResponse addAdddressResponse = null;

                try
                {
                    addAdddressResponse = await apiService.AddAddress(main.TokenInfo, addAddressRequest);
                }
                catch (Exception ex)
                {
                    // A thrown call is forwarded through the messenger; the response stays null,
                    // so the method returns without a second message.
                    Messenger.Default.Send(ex);
                }
                finally
                {
                    // Always runs, so the progress dialog closes even when the call throws.
                    progressDialogService.StopProgress();
                }

                if (addAdddressResponse == null)
                {
                    return;
                }

                if (addAdddressResponse.IsSuccess)
                {
                    // The customer is rebuilt from the stored copy, with the address list the
                    // server returned replacing the old one.
                    var client = new Customer()
                    {
                        Id = loggedCustomer.Client.Id,
                        Login = loggedCustomer.Client.Login,
                        Name = loggedCustomer.Client.Name,
                        TelephoneNumber1 = loggedCustomer.Client.TelephoneNumber1,
                        TelephoneNumber2 = loggedCustomer.Client.TelephoneNumber2,
                        TelephoneNumber3 = loggedCustomer.Client.TelephoneNumber3,
                        IdentityDocNumber = loggedCustomer.Client.IdentityDocNumber,
                        ClientLevelId = loggedCustomer.Client.ClientLevelId,
                        State = loggedCustomer.Client.State,
                        AccountingGroupId = loggedCustomer.Client.AccountingGroupId,
                        EnrolledBy = loggedCustomer.Client.EnrolledBy,
                        EnrollDate = loggedCustomer.Client.EnrollDate,
                        ClientType = loggedCustomer.Client.ClientType,
                        ContactMethodId = loggedCustomer.Client.ContactMethodId,
                        ContactEmailAddress = loggedCustomer.Client.ContactEmailAddress,
                        ContactTelephoneNumber = loggedCustomer.Client.ContactTelephoneNumber,
                        IdentityDocument1Inf = loggedCustomer.Client.IdentityDocument1Inf,
                        Addresses = addAdddressResponse.Addresses
                    };

                    // The updated customer is saved to the local file and set on the current user,
                    // so both copies show the same addresses.
                    fileService.SaveData(new LoginResponse()
                    {
                        Id = loggedCustomer.Id,
                        Client = client,
                        PriceType = loggedCustomer.PriceType,
                        Token = loggedCustomer.Token,
                        TokenType = loggedCustomer.TokenType,
                        ExpiresIn = loggedCustomer.ExpiresIn,
                        UserName = loggedCustomer.UserName,
                        IssuedDate = loggedCustomer.IssuedDate,
                        ExpiresDate = loggedCustomer.ExpiresDate
                    });

                    var user = authenticateService.CurrentUser;
                    user.Client = client;
                    authenticateService.CurrentUser = user;

                    await navigationService.NavigateBack();
                }
                else
                {
                    await dialogService.ShowMessage("Error al ingresar la dirección.", addAdddressResponse.Message);
                }
            }
            else
            {
                var updateAddressRequest = new UpdateAddressRequest()
                {
                    Address = address,
                    CustomerId = loggedCustomer.Client.Id
                };

                progressDialogService.StartProgress("Espere...");

                ResponseBase updateAdddressResponse = null;

                try
                {
                    updateAdddressResponse = await apiService.UpdateAddress(main.TokenInfo, updateAddressRequest);
                }
                catch (Exception ex)
                {
                    Messenger.Default.Send(ex);
                }
                finally
                {
                    progressDialogService.StopProgress();
                }

                if (updateAdddressResponse == null)
                {
                    return;
                }

                if (updateAdddressResponse.IsSuccess)
                {
                    var client = authenticateService.GetLoggedUserADO.Client;

                    // Replaces the matching address in place; an id not in the list leaves the
                    // array unchanged but it is still saved.
                    for (int i = 0; i < client.Addresses.Length; i++)
                    {
                        if (client.Addresses[i].Id == address.Id)
                        {
                            client.Addresses[i] = address;

                            break;
                        }
                    }

                    fileService.SaveData(new LoginResponse()
                    {
                        Id = loggedCustomer.Id,
                        Client = client,
                        PriceType = loggedCustomer.PriceType,
                        Token = loggedCustomer.Token,
                        TokenType = loggedCustomer.TokenType,
                        ExpiresIn = loggedCustomer.ExpiresIn,
                        UserName = loggedCustomer.UserName,
                        IssuedDate = loggedCustomer.IssuedDate,
                        ExpiresDate = loggedCustomer.ExpiresDate
                    });

                    var user = authenticateService.CurrentUser;
                    user.Client = client;
                    authenticateService.CurrentUser = user;

                    await navigationService.NavigateBack();
                }
                else
                {
                    await dialogService.ShowMessage("Error al actualizar la dirección.", updateAdddressResponse.Message);
                }

            }
        }

        /// <summary>
        /// Asks the server for the branch and checks whether the address falls inside its delivery
        /// area. It returns false, after showing a message, for any failure.
        /// </summary>
        async Task<bool> ValidateCoverage()
        {
            MainViewModel main = MainViewModel.GetInstance();

            SupplierResponse suplierResponse = null;

            try
            {
                // The branch id is read from the app resources, not from stored settings.
                suplierResponse = await apiService.GetSupplier(main.TokenInfo, settingsService.GetSetting("SupplierId"));
            }
            catch (Exception ex)
            {
                Messenger.Default.Send(ex);
            }

            if (suplierResponse != null)
            {
                bool ret = false;

                // Words are read by position. For example, "Calle 10 con Calle 20 a 30 metros"
                // gives words 1 and 3 as "10" and "20", word 5 as "30", and word 7 as "metros".
                string[] address = MainAddress.Split(' ');

                if (address.Length > 0)
                {
                    try
                    {
                        // Any parse error or missing word throws, is swallowed here, and leaves
                        // ret false, so the address is treated as out of coverage.
                        ret = suplierResponse.Supplier.Location.Intersects(address[3], address[5], int.Parse(address[1]), int.Parse(address[7]));
                    }
                    catch { }
                }

                if (ret == true)
                {
                    return true;
                }
                else
                {
                    await dialogService.ShowMessage("Direcciónes fuera de cobertura.", "La dirección no se encuentra en cobertura. Por favor ingresa otra nueva dirección.");

                    return false;
                }
            }
            else
            {
                await dialogService.ShowMessage("Error al obtener la sucursal.", "Ha ocurrido un error. No se ha encontrado la sucursal en el sistema, por favor inténtelo de nuevo.");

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
        /// Deletes on the server first; the local copy only changes when the server reports
        /// success.
        /// </summary>
        async void Delete()
        {
            MainViewModel main = MainViewModel.GetInstance();

            LoginResponse loggedCustomer = fileService.GetData<LoginResponse>();

            var deleteAddressRequest = new DeleteAddressRequest()
            {
                CustomerId = loggedCustomer.Client.Id,
                AddressId = Id
            };

            progressDialogService.StartProgress("Espere...");

            ResponseBase deleteAddressResponse = null;

            try
            {
                deleteAddressResponse = await apiService.DeleteAddress(main.TokenInfo, deleteAddressRequest);
            }
            catch (Exception ex)
            {
                Messenger.Default.Send(ex);
            }
            finally
            {
                progressDialogService.StopProgress();
            }

            if (deleteAddressResponse == null)
            {
                return;
            }

            if (deleteAddressResponse.IsSuccess)
            {
                var client = authenticateService.GetLoggedUserADO.Client;

                var addresses = new List<Address>(client.Addresses);

                // Removes every address with this id from the stored customer and the current
                // user.
                addresses.RemoveAll(a => a.Id == Id);

                client.Addresses = addresses.ToArray();

                fileService.SaveData(new LoginResponse()
                {
                    Id = loggedCustomer.Id,
                    Client = client,
                    PriceType = loggedCustomer.PriceType,
                    Token = loggedCustomer.Token,
                    TokenType = loggedCustomer.TokenType,
                    ExpiresIn = loggedCustomer.ExpiresIn,
                    UserName = loggedCustomer.UserName,
                    IssuedDate = loggedCustomer.IssuedDate,
                    ExpiresDate = loggedCustomer.ExpiresDate
                });

                var user = authenticateService.CurrentUser;
                user.Client = client;
                authenticateService.CurrentUser = user;

                await navigationService.NavigateBack();
            }
            else
            {
                await dialogService.ShowMessage("Error al eliminar la dirección.", deleteAddressResponse.Message);
            }
        }

        #endregion

        /// <summary>
        /// Only the FirstAddress and NewAddress pages are checked, so on any other page Validate
        /// reports valid.
        /// </summary>
        protected override void ValidateSelf()
        {
            switch (navigationService.CurrentPageKey)
            {
                case "FirstAddress":
                case "NewAddress":

                    // The three street parts share one error under the MainAddress key.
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
            // Returns the address type, so lists show the type rather than the class name.
            return Type;
        }
    }
}
