/*
 * Adapts an Action<T> to ICommand: Execute casts the argument to T and calls the handler, and
 * CanExecute reports IsEnabled, which starts true.
 */
using System;

namespace SRInteractiveBaseLib
{
    /// <summary>
    /// 泛型委托
    /// </summary>
    /// <typeparam name="T">参数类型</typeparam>
    public sealed class DelegateCommand<T> : ICommand
    {
        private Action<T> handler;
        private bool isEnabled = true;

        public DelegateCommand(Action<T> handler)
        {
            this.handler = handler;
        }

        public bool IsEnabled => isEnabled;

        public event EventHandler CanExecuteChanged;

        void ICommand.Execute(object arg)
        {
            // The cast throws InvalidCastException when arg is not a T, and a null arg throws
            // NullReferenceException for a non-nullable value type T.
            handler((T)arg);
        }

        bool ICommand.CanExecute(object arg)
        {
            return IsEnabled;
        }

        private void OnCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
