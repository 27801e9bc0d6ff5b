/*
 * Declares the HorizontalScrollBar module with OnDemand set to false. Its Initialize ignores the
 * parameter and does nothing.
 */
using Common;
using Tomato.Modularity;

namespace HorizontalScrollBarControl
{
    [Module(ModuleName = "HorizontalScrollBar", OnDemand = false)]
    public class HorizontalScrollBarModule : IModule
    {
        public void Initialize(object parameter)
        {
        }
    }
}
