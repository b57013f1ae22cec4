/*
 * Shows a rating as a horizontal row of views built from two templates: one view from ItemTemplate
 * for each earned point, then one from RemainingItemTemplate for each missing point up to Total.
 * Changing either template or Value rebuilds the whole row through UpdateValue. Unless ReadOnly is
 * set, tapping a built view sets Value from its position in the row, which rebuilds it again.
 */
using System;
using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    public class RatingControl : StackLayout
    {
        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create<RatingControl, DataTemplate>(x => x.ItemTemplate, default(DataTemplate), 
                propertyChanged: OnItemTemplatePropertyChanged);

        public static readonly BindableProperty RemainingItemTemplateProperty =
            BindableProperty.Create<RatingControl, DataTemplate>(x => x.RemainingItemTemplate, default(DataTemplate),
                propertyChanged: OnRemainingItemTemplatePropertyChanged);

        /// <summary>
        /// Total has no change callback, so changing it alone leaves the row as it is; the new
        /// count is used at the next rebuild caused by Value or a template.
        /// </summary>
        public static readonly BindableProperty TotalProperty =
            BindableProperty.Create<RatingControl, int>(x => x.Total, 0);

        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create("Value", typeof(int), typeof(RatingControl), 0,
                propertyChanged: OnValuePropertyChanged);

        public static readonly BindableProperty ReadOnlyProperty =
            BindableProperty.Create<RatingControl, bool>(x => x.ReadOnly, false);

        public RatingControl()
        {
            this.Orientation = StackOrientation.Horizontal;
        }

        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        private static void OnItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            UpdateValue((RatingControl)bindable);
        }

        public DataTemplate RemainingItemTemplate
        {
            get { return (DataTemplate)GetValue(RemainingItemTemplateProperty); }
            set { SetValue(RemainingItemTemplateProperty, value); }
        }

        private static void OnRemainingItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            UpdateValue((RatingControl)bindable);
        }

        public int Total
        {
            get { return (int)GetValue(TotalProperty); }
            set { SetValue(TotalProperty, value); }
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void OnValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            UpdateValue((RatingControl)bindable);
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        private static void UpdateValue(RatingControl ratingControl)
        {
            // Both templates are needed. Until both are set, changes to Value do nothing to the
            // row, which is why the rebuild also runs when a template is assigned.
            if (ratingControl.ItemTemplate == null || ratingControl.RemainingItemTemplate == null)
                return;

            int total = ratingControl.Total;
            int value = ratingControl.Value;

            // Value is capped at Total for drawing only, and the stored Value is not changed. With
            // Total 5 and Value 7, the row shows five filled views.
            if (value > total)
            {
                value = total;
            }

            if (ratingControl != null)
            {
                ratingControl.Children.Clear();

                for (int i = 0; i < value; i++)
                {
                    var view = ratingControl.ItemTemplate.CreateContent() as View;
                    var tgr = new TapGestureRecognizer();
                    tgr.Tapped += TapGestureRecognizer_Tapped;
                    view.GestureRecognizers.Add(tgr);
                    ratingControl.Children.Add(view);
                }

                if (value < total)
                {
                    // Runs from value+1 to total inclusive, giving total minus value views: with
                    // Total 5 and Value 3 it adds two, for positions 4 and 5.
                    for (int i = value+1; i <= total ; i++)
                    {
                        var view = ratingControl.RemainingItemTemplate.CreateContent() as View;
                        var tgr = new TapGestureRecognizer();
                        tgr.Tapped += TapGestureRecognizer_Tapped;
                        view.GestureRecognizers.Add(tgr);
                        ratingControl.Children.Add(view);
                    }
                }
            }
        }

        /// <summary>
        /// Relies on each template producing a View placed directly in the control's Children, in
        /// rating order, as UpdateValue does. Tapping the third view gives index 2 and sets Value
        /// to 3, which rebuilds the row through OnValuePropertyChanged.
        /// </summary>
        private static void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            View view = (View)sender;
            RatingControl control = (RatingControl)view.Parent;

            if (!control.ReadOnly)
            {
                int index = control.Children.IndexOf(view);
                control.Value = index + 1;
            }
        }
    }
}
