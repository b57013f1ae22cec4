/*
 * Holds one catalog category's display data: Id, Name, Image, a parent Category and its Products.
 * Its ViewDetailCommand asks the shared MainViewModel to load the next level of the catalog for
 * this category. The class does not derive from ViewModelBase, so none of its property changes
 * raise change notifications.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SyraLix.Logic.Helpers;
using SyraLix.Logic.Models;
using CommonServiceLocator;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyraLix.Logic.ViewModels {
    public class CategoryViewModel 
    {

        public CategoryViewModel()
        {
        }

        #region Properties
        public string Id { get; set; }

        public string Name { get; set; }

        public string Image { get; set; }

        public bool IsParent { get; set; }

        public CategoryViewModel Category { get; set; }

        public ObservableCollection<ProductViewModel> Products { get; set; }
        #endregion


        #region Commands

        public ICommand ViewDetailCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand bound to ViewDetail.
                return new RelayCommand(this.ViewDetail);
            }
        }

        /// <summary>
        /// Because this is async void, an exception from either MainViewModel load goes to the
        /// synchronization context, not back to the command.
        /// </summary>
        private async void ViewDetail()
        {
            var mainViewModel = ServiceLocator.Current.GetInstance<MainViewModel>();
            // IsParent decides which loader gets this category: LoadSubcategoriesCatalog when
            // true, LoadSubcategoryCatalog otherwise.
            if (this.IsParent)
            {
                await mainViewModel.LoadSubcategoriesCatalog(this);
            }
            else
            {
                await mainViewModel.LoadSubcategoryCatalog(this);
            }
             
        }
        #endregion

        #region View Method
        public override string ToString()
        {
            // Text rendering of a category shows its Name, or null when Name is unset.
            return this.Name;
        }
        #endregion
    }
}
