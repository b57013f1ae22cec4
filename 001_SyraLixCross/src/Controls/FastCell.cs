using Xamarin.Forms;

namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// A list row that builds its view once in code (InitializeCell) and, when the platform
    /// recycles it for another item, only refreshes it (SetupCell). A subclass needs a
    /// parameterless constructor: the Android renderer creates a fresh instance of the row's type.
    /// </summary>
    public class FastCell : ViewCell
    {
        public bool IsInitialized { get; private set; }

        /// <summary>
        /// The item the row was first made for.
        /// </summary>
        public object OriginalBindingContext { get; set; }

        public void PrepareCell()
        {
            if (this.IsInitialized)
            {
                return;
            }

            this.InitializeCell();
            this.OriginalBindingContext = this.BindingContext;
            if (this.BindingContext != null)
            {
                this.SetupCell(false);
            }

            this.IsInitialized = true;
        }

        /// <summary>
        /// Gives a recycled row the item it shows next.
        /// </summary>
        public void RecycleCell(object newBindingContext)
        {
            if (newBindingContext == this.BindingContext)
            {
                return;
            }

            this.BindingContext = newBindingContext;
            this.SetupCell(true);
        }

        /// <summary>
        /// Builds View; its bindings follow BindingContext.
        /// </summary>
        protected virtual void InitializeCell()
        {
        }

        /// <summary>
        /// Refreshes what bindings do not cover, after the binding context was set.
        /// </summary>
        protected virtual void SetupCell(bool isRecycled)
        {
        }
    }
}
