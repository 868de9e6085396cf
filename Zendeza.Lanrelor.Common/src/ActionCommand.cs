/*
 * Adapts a parameterless Action to WPF's ICommand: CanExecute always returns true, Execute ignores
 * its parameter and invokes the action, and CanExecuteChanged is never raised.
 */
using System;
using System.Windows.Input;

namespace Zendeza.Lanrelor.Common
{
    public class ActionCommand : ICommand
    {
        private readonly Action _action;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _action.Invoke();
        }

        public event EventHandler CanExecuteChanged;
    }
}
