/*
 * Declares the VerticalScrollBar module with OnDemand off; Initialize ignores its parameter and
 * does nothing.
 */
using Autofac;
using Tomato.Modularity;

namespace VerticalScrollBarControl
{
    [Module(ModuleName = "VerticalScrollBar", OnDemand = false)]
    public class VerticalScrollBarModule : IModule
    {
        #region IModule 成员

        public void Initialize(object parameter)
        {

        }

        #endregion
    }
}
