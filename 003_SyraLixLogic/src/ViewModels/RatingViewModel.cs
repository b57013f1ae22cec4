/*
 * Holds one rating: its RatingType, an integer value and the delivery id it refers to. None of
 * these properties raises change notifications.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Contracts;
using SyraLix.Logic.Enumerations;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using System;

namespace SyraLix.Logic.ViewModels {
    public class RatingViewModel : ViewModelBase
    {


        private INavigationService navigationService;

        private IDialogService dialogService;

        private IProgressDialogService progressDialogService;

        private ISettingsService settingsService;

        private IApiService apiService;

        /// <summary>
        /// Resolves five services from the service locator, so the locator must be configured
        /// before a rating is constructed.
        /// </summary>
        public RatingViewModel()
        {
            this.navigationService = ServiceLocator.Current.GetInstance<INavigationService>();
            this.dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
            this.progressDialogService = ServiceLocator.Current.GetInstance<IProgressDialogService>();
            this.settingsService = ServiceLocator.Current.GetInstance<ISettingsService>();
            this.apiService = ServiceLocator.Current.GetInstance<IApiService>();
        }

        #region Properties
        public RatingType Type { get; set; }

        public int Value { get; set; }

        public string DeliveryId { get; set; }
        #endregion
    }
}
