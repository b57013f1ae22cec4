using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using SyraLix.Cross.Converters;
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A list that shows a flat collection (Items) in groups made by ItemsToKeyedListConverter with
    /// GroupBy as its parameter ("ProductsByCategory", "Notifications", ...). The groups are made
    /// again after the collection changes, so a catalogue filled after the page opened shows.
    /// </summary>
    public class GroupedListView : ListView
    {
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IEnumerable), typeof(GroupedListView), default(IEnumerable),
                propertyChanged: OnItemsChanged);

        public static readonly BindableProperty GroupByProperty =
            BindableProperty.Create(nameof(GroupBy), typeof(string), typeof(GroupedListView), default(string),
                propertyChanged: (bindable, oldValue, newValue) => ((GroupedListView)bindable).Regroup());

        private static readonly ItemsToKeyedListConverter Converter = new ItemsToKeyedListConverter();

        private bool isRegroupPending;

        public GroupedListView()
        {
            this.IsGroupingEnabled = true;
            this.HasUnevenRows = true;
        }

        public IEnumerable Items
        {
            get { return (IEnumerable)this.GetValue(ItemsProperty); }
            set { this.SetValue(ItemsProperty, value); }
        }

        public string GroupBy
        {
            get { return (string)this.GetValue(GroupByProperty); }
            set { this.SetValue(GroupByProperty, value); }
        }

        private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var list = (GroupedListView)bindable;
            if (oldValue is INotifyCollectionChanged oldItems)
            {
                oldItems.CollectionChanged -= list.OnCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged newItems)
            {
                newItems.CollectionChanged += list.OnCollectionChanged;
            }

            list.Regroup();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A catalogue is cleared and filled item by item in one go: the groups are made once,
            // after the whole fill, not again for each item.
            if (this.isRegroupPending)
            {
                return;
            }

            this.isRegroupPending = true;
            Device.BeginInvokeOnMainThread(() =>
            {
                this.isRegroupPending = false;
                this.Regroup();
            });
        }

        private void Regroup()
        {
            if (this.Items == null || this.GroupBy == null)
            {
                this.ItemsSource = null;
                return;
            }

            this.ItemsSource = (IEnumerable)Converter.Convert(this.Items, typeof(IEnumerable), this.GroupBy, CultureInfo.CurrentCulture);
        }
    }
}
