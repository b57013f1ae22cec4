/*
 * A View with three bindable properties: the items to list, the chosen item and the text colour.
 * The class has no picking logic of its own.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A picker over any objects (shown by ToString); the platform's choice is written to
    /// SelectedItem, which binds two-way.
    /// </summary>
    public class ExtendedPicker : View
    {
        /// <summary>
        /// Typed IEnumerable&lt;object&gt;: a List&lt;string&gt; fits through covariance, but a
        /// List&lt;int&gt; does not, because value types are not covariant.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<object>), typeof(ExtendedPicker), default(IEnumerable<object>));

        /// <summary>
        /// Two-way by default, so a binding written without a Mode still sends the choice back to
        /// the view model.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(ExtendedPicker), default(object), BindingMode.TwoWay);

        /// <summary>
        /// Black unless set.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(ExtendedPicker), Color.Black);

        public IEnumerable<object> ItemsSource
        {
            get { return (IEnumerable<object>)this.GetValue(ItemsSourceProperty); }
            set { this.SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return this.GetValue(SelectedItemProperty); }
            set { this.SetValue(SelectedItemProperty, value); }
        }

        public Color TextColor
        {
            get { return (Color)this.GetValue(TextColorProperty); }
            set { this.SetValue(TextColorProperty, value); }
        }
    }
}
