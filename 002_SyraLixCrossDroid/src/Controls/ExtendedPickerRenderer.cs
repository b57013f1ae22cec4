/*
 * Renders an ExtendedPicker as a native Spinner created when an element is attached. LoadItems
 * builds an ArrayAdapter from ItemsSource, and SetItem moves the selection to SelectedItem; each
 * reruns when its property changes. Selections flow back through spinner_ItemSelected, which
 * writes the chosen adapter item to SelectedItem and colors the shown text with TextColor.
 */
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using SyraLix.Cross.Controls;

[assembly: ExportRenderer(typeof(ExtendedPicker), typeof(SyraLix.Cross.Droid.Controls.ExtendedPickerRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class ExtendedPickerRenderer : ViewRenderer<View, Android.Widget.Spinner>
    {
        public ExtendedPickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);

            if (Element != null)
            {
                var spinner = new Android.Widget.Spinner(this.Context);

                spinner.ItemSelected += spinner_ItemSelected;

                SetNativeControl(spinner);

                // Items are loaded first because SetItem looks up the selected item in the
                // adapter.
                LoadItems();
                SetItem();
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (e.PropertyName == ExtendedPicker.ItemsSourceProperty.PropertyName)
            {
                LoadItems();
            }
            else if (e.PropertyName == ExtendedPicker.SelectedItemProperty.PropertyName)
            {
                SetItem();
            }
        }

        private void SetItem()
        {
            var extendedPicker = (ExtendedPicker)Element;

            if (extendedPicker.SelectedItem != null)
            {
                // The adapter stays null until ItemsSource has been non-null at least once.
                var adapter = (Android.Widget.ArrayAdapter<object>)this.Control.Adapter;

                if (adapter == null)
                    return;

                if (adapter.Count > 0)
                {
                    // GetPosition finds the item by equality and returns -1 when the item is not
                    // in the list.
                    int index = adapter.GetPosition(extendedPicker.SelectedItem);
                    this.Control.SetSelection(index);
                }
            }
        }

        private void LoadItems()
        {
            var extendedPicker = (ExtendedPicker)Element;

            if (extendedPicker.ItemsSource != null)
            {
                // The items are copied into a list, so the spinner shows ItemsSource as it was at
                // this call. Only a change of the ItemsSource property reloads it.
                List<object> source = extendedPicker.ItemsSource.ToList();

                Android.Widget.ArrayAdapter<object> adapter = new Android.Widget.ArrayAdapter<object>(Forms.Context, Android.Resource.Layout.SimpleSpinnerItem, source);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                Control.Adapter = adapter;
            }
        }

        private void spinner_ItemSelected(object sender, Android.Widget.AdapterView.ItemSelectedEventArgs e)
        {
            var extendedPicker = (ExtendedPicker)Element;
            var spinner = (Android.Widget.Spinner)sender;

            // set fontcolor
            var textview = (Android.Widget.TextView)((Android.Views.ViewGroup)e.Parent).GetChildAt(0);
            if (textview != null)
            {
                textview.SetTextColor(extendedPicker.TextColor.ToAndroid());
            }

            var arrayAdapter = (Android.Widget.ArrayAdapter<object>)spinner.Adapter;

            object item = arrayAdapter.GetItem(e.Position);
            // Setting SelectedItem raises its property change, which runs SetItem and selects the
            // same position again.
            extendedPicker.SelectedItem = item;
        }
    }
}
