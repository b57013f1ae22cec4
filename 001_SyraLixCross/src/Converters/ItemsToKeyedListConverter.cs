/*
 * Converts a flat collection into a list of keyed groups for a grouped list view, choosing the
 * item type and the grouping rule from the converter parameter. Subcategories and products are
 * grouped by the id of their category, with groups in category-name order and each group keyed by
 * that category. Notifications are grouped by calendar day, newest day first. The conversion works
 * one way only.
 */
using SyraLix.Logic.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Globalization;
using Xamarin.Forms;
using SyraLix.Logic.Models;

namespace SyraLix.Cross.Converters
{
    public class ItemsToKeyedListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The parameter must not be null, and the value must be an ObservableCollection of the
            // type its case expects; otherwise the cast yields null and the first LINQ call
            // throws. An unknown parameter returns null.
            switch (parameter.ToString())
            {
                case "SubCategoriesByCategory":
                    var subCategories = value as ObservableCollection<CategoryViewModel>;
                    var subCategoryList = new List<KeyedList<CategoryViewModel, CategoryViewModel>>();

                    // GroupBy keeps groups in the order their first members appear, so sorting
                    // first puts the groups in name order. For example, items in categories B, A,
                    // B give a group for A and then one for B.
                    var groupedSubCategoryList = subCategories.OrderBy(i => i.Category.Name).GroupBy(i => i.Category.Id, i => i);
                    foreach (var item in groupedSubCategoryList)
                    {
                        // The group's key is only the id, so the category object is taken from the
                        // first item that has that id.
                        CategoryViewModel category = subCategories.Where(a => a.Category.Id == item.Key).Select(a => a.Category).FirstOrDefault();
                        // Rebuilding the group from the full collection keeps its items in the
                        // collection's own order.
                        List<CategoryViewModel> subCatsList = subCategories.Where(a => a.Category.Id == item.Key).ToList();
                        subCategoryList.Add(new KeyedList<CategoryViewModel, CategoryViewModel>(category, subCatsList));
                    }

                    return subCategoryList;
                case "ProductsByCategory":
                    var products = value as ObservableCollection<ProductViewModel>;
                    var productList = new List<KeyedList<CategoryViewModel, ProductViewModel>>();

                    var groupedProductList = products.OrderBy(i => i.Category.Name).GroupBy(i => i.Category.Id, i => i);
                    foreach (var item in groupedProductList)
                    {
                        CategoryViewModel category = products.Where(a => a.Category.Id == item.Key).Select(a => a.Category).FirstOrDefault();
                        List<ProductViewModel> productsList = products.Where(a => a.Category.Id == item.Key).ToList();
                        productList.Add(new KeyedList<CategoryViewModel, ProductViewModel>(category, productsList));
                    }

                    return productList;
                case "Notifications":
                    var notifications = value as ObservableCollection<NotificationViewModel>;
                    var listNotifications = new List<KeyedList<DateTime, NotificationViewModel>>();

                    // Grouping on the Date part puts every notification from the same day in one
                    // group, keyed by that day at midnight. For example, two notifications on one
                    // day and one from two days earlier give two groups, the later day first.
                    var groupedNotificationList = notifications.OrderByDescending(i => i.StartingDate).GroupBy(i => i.StartingDate.Date, i => i);
                    foreach (var item in groupedNotificationList)
                    {
                        List<NotificationViewModel> notificationsList = notifications.Where(n => n.StartingDate.Date == item.Key.Date).ToList();
                        listNotifications.Add(new KeyedList<DateTime, NotificationViewModel>(item.Key, notificationsList));
                    }

                    return listNotifications;
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Grouped lists are never turned back into the source collection, so bindings that use
        /// this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
