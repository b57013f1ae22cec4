namespace SyraLix.Cross.Controls
{
    /// <summary>
    /// Picks from a row's binding context the value its rows are grouped by.
    /// </summary>
    public abstract class FlowPropertySelector
    {
        public abstract object GetProperty(object bindingContext);
    }
}
