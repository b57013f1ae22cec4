/*
 * Lets the user place the selected address on a map: the pin, and with it the address's Latitude
 * and Longitude, follows either a map tap or the main view model's current location. OnAppearing
 * subscribes to the main view model's PropertyChanged and OnDisappearing unsubscribes, so location
 * updates reach SetCurrentLocation only while the page is shown. Each time the page appears, it
 * also sets the address's StreetType to an entry of the static street type list.
 */
using System.Collections.Generic;
using System.Linq;
using SyraLix.Cross.Controls;
using SyraLix.Logic.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace SyraLix.Cross.Pages
{
    public partial class NewAddressPage : ContentPage
    {

        private ExtendedMap map;

        // The street types an address can start with; the chosen one is the address's StreetType.
        private static readonly List<TypeViewModel> StreetTypes = new List<TypeViewModel>
        {
            new TypeViewModel { Id = "1", Display = "Calle", Value = "Calle" },
            new TypeViewModel { Id = "2", Display = "Carrera", Value = "Carrera" },
            new TypeViewModel { Id = "3", Display = "Avenida", Value = "Avenida" },
            new TypeViewModel { Id = "4", Display = "Transversal", Value = "Transversal" },
            new TypeViewModel { Id = "5", Display = "Diagonal", Value = "Diagonal" },
        };

        public NewAddressPage()
        {
            this.InitializeComponent();            

            // The map starts centred on a fixed position with a 2 km radius. It is built in code
            // and inserted at index 0 so it sits above the stack's other children.
            this.map = new ExtendedMap(
             MapSpan.FromCenterAndRadius(new Position(6.216671, -75.5847358), Distance.FromKilometers(2)))
            {
                HeightRequest = 150,
                HorizontalOptions = LayoutOptions.Fill,
                IsShowingUser = true,
                MapType = MapType.Street,
                ZoomDistance = 0.3
            };
            this.map.Tap += this.Map_Tap;
            this.stack.Children.Insert(0, this.map);
            this.StreetTypePicker.ItemsSource = StreetTypes;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // With no known location yet, the pin waits for a later CurrentLocation change, or for
            // a tap.
            if (App.Locator.Main.CurrentLocation != null)
            {
                this.SetCurrentLocation();
            }
            App.Locator.Main.CloseProductDetail();
            // A new address starts on the first street type; an address being edited keeps the
            // list's entry with its name.
            var address = App.Locator.Main.SelectedAddress;
            // For example, a StreetType displayed as Avenida becomes the list entry with Id 3,
            // while a null or unknown name falls back to Calle. This keeps the picker's
            // SelectedItem an object from its ItemsSource. SelectedAddress must be set before the
            // page appears.
            address.StreetType = StreetTypes.FirstOrDefault(t => t.Display == address.StreetType?.Display) ?? StreetTypes[0];
            this.StreetTypePicker.SelectedItem = address.StreetType;
            App.Locator.Main.PropertyChanged += this.Main_PropertyChanged;
        }
        private void SetCurrentLocation()
        {
            LocationViewModel currentLocation = App.Locator.Main.CurrentLocation;
            Position position = new Position(currentLocation.Latitude, currentLocation.Longitude);
            this.map.CurrentLocation = position;            
            this.SetAddressLocation(position);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            App.Locator.Main.PropertyChanged -= this.Main_PropertyChanged;
        }

        private void Main_PropertyChanged(
           object sender,
           System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLocation")
            {
                this.SetCurrentLocation();
            }
        }
        
        private void Map_Tap(object sender, TapEventArgs e)
        {
            this.SetAddressLocation(e.Position);
        }

        private void SetAddressLocation(Position position)
        {
            // Clearing first keeps a single pin, whose position always matches the address. Any
            // later tap or location change replaces both the pin and the address's coordinates.
            this.map.Pins.Clear();
            this.map.Pins.Add(new Pin
            {
                Label = "Ubicación",
                Position = position,
            });
            App.Locator.Main.SelectedAddress.Latitude = position.Latitude;
            App.Locator.Main.SelectedAddress.Longitude = position.Longitude;
        }
    }
}
