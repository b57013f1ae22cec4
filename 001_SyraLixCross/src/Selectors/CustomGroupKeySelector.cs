/*
 * Groups flow list items by category. Each binding context is cast to ProductViewModel, so any
 * other type throws.
 */
using SyraLix.Cross.Controls;
using SyraLix.Logic.ViewModels;

namespace SyraLix.Cross.Selectors
{
    public class CustomGroupKeySelector : FlowPropertySelector
    {
        public override object GetProperty(object bindingContext)
        {
            return ((ProductViewModel)bindingContext).Category;
        }
    }
}
