/*
 * Runs the given action, then passes the command parameter, cast to string, to InvokeByName on the
 * target. A non-string parameter arrives as null. Without a predicate, CanExecute always returns
 * true.
 */
namespace BrareTra.MMvvmLight
{
    using SyneRia.Extensions.Object;
    using System;
    using System.Windows.Input;
    
    public class InvokeCommand : ICommand
    {
        private Action<string> action;

        private Func<object, bool> _canExecute;

        public InvokeCommand(object target, Action act)
            : this(target, act, p => true)
        {
        }

        public InvokeCommand(object target, Action act, Func<object, bool> canExecute)
        {
            action = s =>
            {
                act();
                target.InvokeByName(s);
            };
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => _canExecute(parameter);
        public void Execute(object parameter) => action(parameter as string);
    }
}
