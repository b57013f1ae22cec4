/*
 * Supplies Android views for FastCell rows and reuses them through a FastCellCache kept per
 * parent. A recycled view that the cache knows is passed back with the new cell so the cache can
 * refresh it. Otherwise a new cell of the same type is created, bound to the item's context and
 * parent, prepared if needed, rendered by the base class and then cached.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using SyraLix.Cross.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportCell(typeof(FastCell), typeof(SyraLix.Cross.Droid.Controls.FastCellRenderer))]

namespace SyraLix.Cross.Droid.Controls
{
    public class FastCellRenderer : ViewCellRenderer
    {
        public FastCellRenderer()
        {
        }

        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cache = FastCellCache.Instance.GetCellCache(parent);

            var newCell = item as FastCell;
            Android.Views.View result = convertView;

            if (result != null && cache.IsCached(result))
            {
                cache.RecycleCell(result, newCell);
            }
            else
            {
                // Activator.CreateInstance needs a public parameterless constructor on the cell
                // type.
                var concreteCell = (FastCell)Activator.CreateInstance(item.GetType());
                concreteCell.BindingContext = item.BindingContext;
                concreteCell.Parent = item.Parent;

                if (!concreteCell.IsInitialized)
                {
                    concreteCell.PrepareCell();
                }

                result = base.GetCellCore(concreteCell, convertView, parent, context);

                cache.CacheCell(concreteCell, result);
            }

            return result;
        }
    }
}
