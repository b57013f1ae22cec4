/*
 * Extends the tabbed page with three colour settings, for the tab bar, the selected tab and the
 * unselected tabs. They are stored as bindable properties so XAML, styles and bindings can set
 * them, and the page code itself only stores and returns these values.
 */
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    public class ExtendedTabbedPage : TabbedPage
    {

        /// <summary>
        /// Each property defaults to default(Color) and has no change callback, so setting one runs
        /// no code in this class.
        /// </summary>
        public static readonly BindableProperty TabBarColorProperty =
           BindableProperty.Create<ExtendedTabbedPage, Color>(o => o.TabBarColor, default(Color));

        public static readonly BindableProperty SelectedTabColorProperty =
            BindableProperty.Create<ExtendedTabbedPage, Color>(o => o.SelectedTabColor, default(Color));

        public static readonly BindableProperty UnselectedTabColorProperty =
           BindableProperty.Create<ExtendedTabbedPage, Color>(o => o.UnselectedTabColor, default(Color));

        public ExtendedTabbedPage()
        {

        }

        public Color TabBarColor
        {
            get { return (Color)GetValue(TabBarColorProperty); }
            set { SetValue(TabBarColorProperty, value); }
        }

        public Color SelectedTabColor
        {
            get { return (Color)GetValue(SelectedTabColorProperty); }
            set { SetValue(SelectedTabColorProperty, value); }
        }

        public Color UnselectedTabColor
        {
            get { return (Color)GetValue(UnselectedTabColorProperty); }
            set { SetValue(UnselectedTabColorProperty, value); }
        }
    }
}
