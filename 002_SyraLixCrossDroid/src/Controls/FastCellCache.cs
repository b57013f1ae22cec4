using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SyraLix.Cross.Controls;

namespace SyraLix.Cross.Droid.Controls
{
    /// <summary>
    /// Remembers, per list view, which native row view shows which FastCell, so a recycled row
    /// view is given the new item instead of being built again.
    /// </summary>
    public class FastCellCache
    {
        private readonly ConditionalWeakTable<Android.Views.ViewGroup, CellCache> caches = new ConditionalWeakTable<Android.Views.ViewGroup, CellCache>();

        public static FastCellCache Instance { get; } = new FastCellCache();

        public CellCache GetCellCache(Android.Views.ViewGroup parent)
        {
            return this.caches.GetValue(parent, p => new CellCache());
        }

        public class CellCache
        {
            private readonly Dictionary<Android.Views.View, FastCell> cells = new Dictionary<Android.Views.View, FastCell>();

            public bool IsCached(Android.Views.View view)
            {
                return this.cells.ContainsKey(view);
            }

            public void CacheCell(FastCell cell, Android.Views.View view)
            {
                this.cells[view] = cell;
            }

            /// <summary>
            /// The cell already behind the view takes the new cell's item.
            /// </summary>
            public void RecycleCell(Android.Views.View view, FastCell newCell)
            {
                this.cells[view].RecycleCell(newCell.BindingContext);
            }
        }
    }
}
