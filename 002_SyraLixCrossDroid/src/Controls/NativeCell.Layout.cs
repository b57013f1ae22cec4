using Xamarin.Forms;

namespace SyraLix.Cross.Droid.Controls
{
    internal sealed partial class NativeCell
    {
        /// <summary>
        /// Lays out again every nested layout of the cell's view, so children sized before the
        /// cell had its size follow the new one.
        /// </summary>
        private static void FixChildLayouts(Layout<Xamarin.Forms.View> layout)
        {
            foreach (var child in layout.Children)
            {
                if (child is Layout<Xamarin.Forms.View> childLayout)
                {
                    childLayout.ForceLayout();
                    FixChildLayouts(childLayout);
                }
            }
        }
    }
}
