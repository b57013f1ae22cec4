/*
 * Drives sign-in, registration, password recovery and logout, and holds the user's profile fields,
 * cart, orders and addresses. Both Facebook and email login end in LoginFacebookUser, which looks
 * the account up by the Facebook user id. If none exists, it routes to Registration with OpenId
 * kept; otherwise it loads the client, saves this object under the file name User and starts
 * MainViewModel. Form commands call Refresh and then Validate, and ValidateSelf picks its rules
 * from the navigation service's current page key. Services are resolved once in the constructor,
 * while MainViewModel is fetched from the locator each time it is needed.
 */
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using SyraLix.Logic.Models.Responses;
using SyraLix.Logic.Validation;
using CommonServiceLocator;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels
{
    public class UserViewModel : ValidationBase
    {
        #region Services

        /// <summary>
        /// Service references are assigned only in the constructor, through ServiceLocator, and
        /// never reassigned, so a locator registration changed later does not reach an existing
        /// instance.
        /// </summary>
        private INavigationService navigationService;
        private ISettingsService settingsService;
        private IDialogService dialogService;
        private IApiService apiService;
        private IJsonService jsonService;
        private IProgressDialogService progressDialogService;
        private IFileService fileService;
        private IAuthenticateService authenticateService;
        private INotificationService notificationService;
        private ICrossService crossService;

        #endregion

        #region Properties

        /// <summary>
        /// Profile fields are plain auto-properties, so setting one raises no change notification
        /// by itself.
        /// </summary>
        public string Id { get; set; }

        public string Name { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public string PhoneNumber { get; set; }

        public DateTime BirthDate { get; set; }

        /// <summary>
        /// Set only when a Facebook account has no matching client. Register sends it with the new
        /// client, and ValidateSelf skips the password rules while it is non-empty.
        /// </summary>
        public string OpenId { get; set; }

        public bool IsSessionStarted { get; set; }

        public TypeViewModel Gender { get; set; }

        public DateTime MaximumDate { get; set; }

        public DateTime MinimumDate { get; set; }

        public DeliveryViewModel ShoppingCart { get; set; }

        public ObservableCollection<DeliveryViewModel> MyOrders { get; set; }

        public ObservableCollection<AddressViewModel> Addresses { get; set; }

        #endregion

        #region Constructor

        public UserViewModel()
        {
            this.navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            this.apiService = ServiceLocator.Current.GetInstance<IApiService>();
            this.jsonService = ServiceLocator.Current.GetInstance<IJsonService>();
            this.progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            this.fileService = ServiceLocator.Current.GetInstance<IFileService>();
            this.authenticateService = ServiceLocator.Current.GetInstance<IAuthenticateService>();
            this.notificationService = ServiceLocator.Current.GetInstance<INotificationService>();
            this.crossService = ServiceLocator.Current.GetInstance<ICrossService>();

            // Latest birth date the picker allows, the same day 18 years back (28 February for a
            // 29 February that year lacks).
            this.MaximumDate = DateTime.Today.AddYears(-18);
            // The earliest allowed birth date is always 1 January, fifty years before the current
            // year, whatever today's month is: with current year Y the range starts at 1 January
            // of Y minus 50.
            this.MinimumDate = new DateTime(DateTime.Today.Year - 50, 1, 1);

            // Both collections start empty and non-null, and nothing in this class fills them.
            this.MyOrders = new ObservableCollection<DeliveryViewModel>();
            this.Addresses = new ObservableCollection<AddressViewModel>();
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every read of a command property builds a new RelayCommand around the private handler.
        /// It has no CanExecute check, so the command can always execute.
        /// </summary>
        public ICommand LoginFacebookCommand
        {
            get
            {
                return new RelayCommand(LoginFacebook);
            }
        }

        private void LoginFacebook()
        {
            // The Authenticator is built from settings by ViewModelHelper. Only the success
            // callback is passed, so the cancel action keeps its default of null.
            this.authenticateService.LoginFacebook(ViewModelHelper.GetAuthenticator(this.settingsService), this.LoginFacebookUser);
        }

        /// <summary>
        /// async void, so callers cannot await it, and an exception thrown after an await does not
        /// reach the caller.
        /// </summary>
        private async void LoginFacebookUser(string token)
        {
            this.progressDialogService.Show();
            // A null or empty token skips every lookup.
            if (!string.IsNullOrEmpty(token))
            {
                var facebookResponse = await this.apiService.GetFacebookUserInfo(token);
                if (facebookResponse.HttpResponse.IsSuccessStatusCode)
                {
                    // The Facebook user id serves as the OpenId that identifies an existing
                    // client.
                    var response = await this.apiService.GetUserByOpenId(facebookResponse.FacebookUser.Id);
                    if (response.HttpResponse.IsSuccessStatusCode)
                    {
                        // The declared type is ResponseBase, so this cast throws
                        // InvalidCastException if the successful result is any other type than
                        // ClientResponse.
                        var clientResponse = (ClientResponse)response;
                        // No client for that id means a first Facebook sign-in. The id is kept in
                        // OpenId so that Register links it and ValidateSelf waives the password.
                        if (clientResponse.Client == null)
                        {
                            this.OpenId = facebookResponse.FacebookUser.Id;
                            this.navigationService.NavigateTo("Registration");
                        }
                        else
                        {
                            // Known client: copy it into this view model, persist the view model
                            // as the User file, then start the main view with both flags false.
                            ViewModelHelper.SetUser(this, clientResponse.Client);
                            await this.fileService.SaveAsync<UserViewModel>("User", this);
                            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                            mainViewModel.Start(false, false);
                        }
                    }
                    else
                    {
                        await this.dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse), this.settingsService.GetSetting("ApplicationName"));
                    }
                }
                else
                {
                    await this.dialogService.ShowMessage(await MessageHelper.GetMessage(facebookResponse.HttpResponse), this.settingsService.GetSetting("ApplicationName"));
                }
                this.progressDialogService.Hide();
            }
        }

        public ICommand CustomLoginCommand
        {
            get
            {
                return new RelayCommand(CustomLogin);
            }
        }

        private async void CustomLogin()
        {
            // Refresh empties ValidationErrors before Validate, so entries from an earlier attempt
            // or another page do not linger; ValidateSelf only ever adds entries.
            this.Refresh();
            this.Validate();

            if (this.IsValid)
            {
                this.progressDialogService.Show();
                var response = await this.apiService.Login(this.Email, this.Password);

                if (!response.HttpResponse.IsSuccessStatusCode)
                {
                    await this.dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse), this.settingsService.GetSetting("ApplicationName"));
                    this.progressDialogService.Hide();
                    return;
                }

                // The access token from a successful login goes through the same lookup as a
                // Facebook token. Because LoginFacebookUser is async void, this call returns at
                // its first pending await, and the next line runs while the lookup is still in
                // progress.
                LoginFacebookUser(((TokenResponse)response).Token.AccessToken);
                this.progressDialogService.Hide();

            }
        }

        public ICommand RegisterCommand
        {
            get
            {
                return new RelayCommand(Register);
            }
        }

        private async void Register()
        {
            this.Refresh();
            this.Validate();
            if (this.IsValid)
            {
                this.progressDialogService.Show();
                // GenderId falls back to Constants.Male when no Gender was chosen, and SupplierId
                // comes from settings, not from user input.
                var response = await this.apiService.RegisterClient(new Client
                {
                    Name = this.Name,
                    Email = this.Email,
                    SupplierId = this.settingsService.GetSetting("SupplierId"),
                    Password = this.Password,
                    PhoneNumber = this.PhoneNumber,
                    BirthDate = this.BirthDate,
                    OpenId = this.OpenId,
                    GenderId = this.Gender != null ? this.Gender.Id : Constants.Male
                });

                if (!response.HttpResponse.IsSuccessStatusCode)
                {
                    await dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse), settingsService.GetSetting("ApplicationName"));
                    this.progressDialogService.Hide();
                    return;
                }

                var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                // Only identity and profile fields of the returned client are copied, so Password
                // and OpenId are not part of the object handed to SetUser.
                var client = new Client
                {
                    Id = response.Client.Id,
                    Name = response.Client.Name,
                    Email = response.Client.Email,
                    PhoneNumber = response.Client.PhoneNumber,
                    Gender = response.Client.Gender,
                    GenderId = response.Client.GenderId,
                    BirthDate = response.Client.BirthDate
                };
                ViewModelHelper.SetUser(this, client);
                await this.fileService.SaveAsync<UserViewModel>("User", this);
                // Unlike the login path, the second Start argument is true after a registration.
                mainViewModel.Start(false, true);
                this.progressDialogService.Hide();
            }
        }

        /// <summary>
        /// Rules depend on the page key the navigation service reports, and any key other than
        /// Registration, SignIn or RecoverPassword adds no errors. Each failed rule stores one
        /// settings-provided message under the property's name, and a later write to the same key
        /// replaces the earlier one.
        /// </summary>
        protected override void ValidateSelf()
        {
            switch (this.navigationService.CurrentPageKey)
            {
                case "Registration":
                    if (string.IsNullOrWhiteSpace(this.Name))
                    {
                        this.ValidationErrors["Name"] = this.settingsService.GetSetting("NameValidationText");
                    }
                    // Password rules apply only to email sign-ups; an account started from
                    // Facebook has OpenId set and needs no password.
                    if (string.IsNullOrEmpty(this.OpenId))
                    {
                        // The blank check runs first, so five spaces get PasswordValidationText
                        // rather than the length message. A five-character value such as abc12
                        // fails the six-character minimum, while six characters pass.
                        if (string.IsNullOrWhiteSpace(this.Password))
                        {
                            this.ValidationErrors["Password"] = this.settingsService.GetSetting("PasswordValidationText");
                        }
                        else if (this.Password.Length < 6)
                        {
                            this.ValidationErrors["Password"] = this.settingsService.GetSetting("PasswordCharactersValidationText");
                        }
                    }
                    
                    // Phone numbers need at least 7 characters, so 555123 fails and 5551234
                    // passes; the digits themselves are not checked.
                    if (string.IsNullOrWhiteSpace(this.PhoneNumber))
                    {
                        this.ValidationErrors["PhoneNumber"] = this.settingsService.GetSetting("PhoneNumberValidationText");
                    }
                    else if (this.PhoneNumber.Length < 7)
                    {
                        this.ValidationErrors["PhoneNumber"] = this.settingsService.GetSetting("PhoneNumberCharactersValidationText");
                    }
                    // IsNullOrEmpty lets a whitespace-only email reach the regex, which rejects it
                    // because the pattern must start with word characters.
                    if (string.IsNullOrEmpty(this.Email))
                    {
                        this.ValidationErrors["Email"] = this.settingsService.GetSetting("EmailValidationText");
                    }
                    else
                    {
                        // The whole text must be one address.
                        var isValidEmailAddress = Regex.IsMatch(this.Email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                        if (!isValidEmailAddress)
                        {
                            this.ValidationErrors["Email"] = this.settingsService.GetSetting("WrongEmailValidationText");
                        }
                    }
                    break;
                // Sign-in checks the email format and a non-blank password, with no minimum
                // length.
                case "SignIn":
                    if (string.IsNullOrEmpty(this.Email))
                    {
                        this.ValidationErrors["Email"] = this.settingsService.GetSetting("EmailValidationText");
                    }
                    else
                    {
                        var isValidEmailAddress = Regex.IsMatch(this.Email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                        if (!isValidEmailAddress)
                        {
                            this.ValidationErrors["Email"] = this.settingsService.GetSetting("WrongEmailValidationText");
                        }
                    }
                    if (string.IsNullOrWhiteSpace(this.Password))
                    {
                        this.ValidationErrors["Password"] = this.settingsService.GetSetting("PasswordValidationText");
                    }
                    break;
                // Recovery needs only a well-formed email.
                case "RecoverPassword":
                    if (string.IsNullOrEmpty(this.Email))
                    {
                        this.ValidationErrors["Email"] = this.settingsService.GetSetting("EmailValidationText");
                    }
                    else
                    {
                        var isValidEmailAddress = Regex.IsMatch(this.Email, @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
                        if (!isValidEmailAddress)
                        {
                            this.ValidationErrors["Email"] = this.settingsService.GetSetting("WrongEmailValidationText");
                        }
                    }
                    break;
            }
        }

        public ICommand RecoverPasswordCommand
        {
            get
            {
                return new RelayCommand(RecoverPassword);
            }
        }

        private async void RecoverPassword()
        {
            // Any exception from validation, the API call or the dialogs ends in the catch. It
            // hides the progress dialog and shows the exception with an AcceptMessage button.
            try
            {
                this.Refresh();
                this.Validate();

                if (this.IsValid)
                {
                    this.progressDialogService.Show();
                    var response = await this.apiService.RecoverPassword(this.Email);
                    if (!response.HttpResponse.IsSuccessStatusCode)
                    {
                        await this.dialogService.ShowMessage(await MessageHelper.GetMessage(response.HttpResponse), settingsService.GetSetting("ApplicationName"));
                        this.progressDialogService.Hide();
                        return;
                    }
                    // The success text comes from settings, and navigation to SignIn waits until
                    // that message task completes.
                    await this.dialogService.ShowMessage(this.settingsService.GetSetting("RecoverPasswordMessage"), settingsService.GetSetting("ApplicationName"));
                    this.navigationService.NavigateTo("SignIn");
                    this.progressDialogService.Hide();
                }
            }
            catch (Exception e)
            {
                this.progressDialogService.Hide();
                await this.dialogService.ShowError(e, this.settingsService.GetSetting("ApplicationName"), this.settingsService.GetSetting("AcceptMessage"), null);
            }
        }

        public ICommand LogoutCommand
        {
            get
            {
                return new RelayCommand(Logout);
            }
        }

        private async void Logout()
        {
            // The confirmation's bool result decides the outcome; a false answer leaves all state
            // untouched.
            var result = await this.dialogService.ShowMessage(this.settingsService.GetSetting("ExitConfirmMessage"), this.settingsService.GetSetting("ApplicationName"), this.settingsService.GetSetting("YesButton"), this.settingsService.GetSetting("NoButton"), null);
            if (result)
            {
                // With no argument, DeleteFiles receives null as its content folder.
                await this.fileService.DeleteFiles();
                var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
                // The tag is ClientId_ followed by Id, so an Id of 42 gives ClientId_42. It is
                // built here, before CleanUser runs on this view model.
                mainViewModel.RemoveNotificationTag(string.Format("ClientId_{0}", this.Id));
                ViewModelHelper.CleanUser(this);
                this.authenticateService.Logout();
                this.notificationService.UnregisterNotifications();
                // MainViewModel's Favorites are emptied, and navigation to the Exit page comes
                // last.
                mainViewModel.Favorites.Clear();
                this.navigationService.NavigateTo("Exit");
            }
        }

        /// <summary>
        /// Public, and called first by every validating command so that each run starts with an
        /// empty error set.
        /// </summary>
        public void Refresh()
        {
            this.ValidationErrors.Clear();
        }

        #endregion
    }
}
