using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A toolbar item that can be hidden: setting IsVisible to false takes it out of its page's
    /// ToolbarItems, and true puts it back.
    /// </summary>
    public class HideableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty =
            BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(HideableToolbarItem), true,
                propertyChanged: OnIsVisibleChanged);

        private Page page;

        public bool IsVisible
        {
            get { return (bool)this.GetValue(IsVisibleProperty); }
            set { this.SetValue(IsVisibleProperty, value); }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // The page is kept after the item leaves it, so it can be added back.
            if (this.Parent is Page parentPage)
            {
                this.page = parentPage;
            }
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (HideableToolbarItem)bindable;
            if (item.page == null)
            {
                return;
            }

            var items = item.page.ToolbarItems;
            if ((bool)newValue && !items.Contains(item))
            {
                items.Add(item);
            }
            else if (!(bool)newValue && items.Contains(item))
            {
                items.Remove(item);
            }
        }
    }
}
