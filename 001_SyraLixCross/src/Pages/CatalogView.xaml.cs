using System;
using System.Collections.ObjectModel;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;

namespace SyraLix.Cross.Pages
{
    /// <summary>
    /// What the catalogue pages share: the search, the product detail while
    /// IsProductDetailVisible, and Products grouped by category with each product's cart and
    /// favourite buttons.
    /// </summary>
    public partial class CatalogView : ContentView
    {
        public static readonly BindableProperty ProductsProperty =
            BindableProperty.Create(nameof(Products), typeof(ObservableCollection<ProductViewModel>), typeof(CatalogView), default(ObservableCollection<ProductViewModel>),
                propertyChanged: (bindable, oldValue, newValue) => ((CatalogView)bindable).ProductList.Items = (ObservableCollection<ProductViewModel>)newValue);

        public CatalogView()
        {
            this.InitializeComponent();
        }

        public ObservableCollection<ProductViewModel> Products
        {
            get { return (ObservableCollection<ProductViewModel>)this.GetValue(ProductsProperty); }
            set { this.SetValue(ProductsProperty, value); }
        }

        private void OnCloseDetailClicked(object sender, EventArgs e)
        {
            App.Locator.Main.CloseProductDetail();
        }
    }
}
