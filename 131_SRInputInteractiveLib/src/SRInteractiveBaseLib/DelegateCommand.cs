/*
 * Adapts a parameterless Action to ICommand: Execute ignores its argument and calls the handler,
 * and CanExecute reports IsEnabled, which starts true.
 */
using System;

namespace SRInteractiveBaseLib
{
    /// <summary>
    /// 委托
    /// </summary>
    public sealed class DelegateCommand : ICommand
    {
        private System.Action handler;
        private bool isEnabled = true;

        public DelegateCommand(System.Action handler)
        {
            this.handler = handler;
        }

        public bool IsEnabled => isEnabled;

        public event EventHandler CanExecuteChanged;

        void ICommand.Execute(object arg)
        {
            // arg is not passed on, so any value, including null, runs the same handler.
            handler();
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
