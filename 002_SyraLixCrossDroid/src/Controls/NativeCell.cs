/*
 * Hosts a FastCell's Xamarin.Forms view inside a native view group. The constructor prepares the
 * cell and adds a platform renderer for its View as the only child. When the native size changes,
 * a Forms Layout child is laid out to the new size, forced to lay out again and passed to
 * FixChildLayouts. The size is then remembered so that repeats of the same size are skipped.
 */
using System;

using Android.Content;
using Android.Views;
using SyraLix.Cross.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SyraLix.Cross.Droid.Controls
{
    internal sealed partial class NativeCell : ViewGroup
    {
        private Size _lastSize;

        public NativeCell(Context context, FastCell fastCell) : base(context)
        {
            this.FastCell = fastCell;

            fastCell.PrepareCell();

            var renderer = Xamarin.Forms.Platform.Android.Platform.CreateRenderer(fastCell.View);
            AddView(renderer.ViewGroup);
        }

        public FastCell FastCell { get; set; }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            if (changed)
            {
            }
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            Size size = new Size(w, h);

            if (_lastSize.Equals(Size.Zero) || !_lastSize.Equals(size))
            {
                var child = FastCell.View as Layout<Xamarin.Forms.View>;

                if (child != null)
                {
                    // w and h are pixel sizes, and they are used unchanged as the Forms layout
                    // bounds.
                    child.Layout(new Rectangle(0, 0, w, h));
                    child.ForceLayout();
                    FixChildLayouts(child);
                }

                _lastSize = size;
            }
        }
    }
}
