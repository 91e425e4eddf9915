/*
 * ICommand that forwards Execute and CanExecute, with the command parameter, to delegates supplied
 * at construction. The execute delegate is required, and without a predicate the command is always
 * executable.
 */
using System;
using System.Windows.Input;

namespace DalbeBex.MVVM;

public class RelayCommandWithSender : ICommand
{
    private readonly Action<object> _execute;
    private readonly Predicate<object> _canExecute;
    public RelayCommandWithSender(Action<object> execute) : this(execute, null) { }

    public RelayCommandWithSender(Action<object> execute, Predicate<object> canExecute)
    {
        _execute = execute ?? throw new ArgumentNullException("execute");
        _canExecute = canExecute;
    }
    public event EventHandler CanExecuteChanged
    {
        // Handlers are attached to CommandManager.RequerySuggested only when a predicate exists,
        // since without one CanExecute never changes.
        add { if (_canExecute != null) CommandManager.RequerySuggested += value; }
        remove { if (_canExecute != null) CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter);

    public void Execute(object parameter) => _execute(parameter);
}
