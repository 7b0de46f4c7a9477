/*
 * Wraps delegates as commands: Execute calls the stored action, and CanExecute asks the optional
 * predicate, answering true when none was given.
 */
using System;

namespace Dorrira.Core.Commands;

public class RelayCommand : CommandBase
{
    private readonly Action<object?> _execute;
    private readonly Func<object?, bool>? _canExecute;

    public RelayCommand(Action<object?> execute, Func<object?, bool>? canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    public override bool CanExecute(object? parameter) => _canExecute?.Invoke(parameter) ?? true;

    public override void Execute(object? parameter) => _execute(parameter);

    /// <summary>
    /// Forwards to the base class's OnCanExecuteChanged; call it when state read by the predicate
    /// changes.
    /// </summary>
    public void RaiseCanExecuteChanged() => OnCanExecuteChanged();
}

public class RelayCommand<T> : CommandBase
{
    private readonly Action<T> _execute;
    private readonly Func<T, bool>? _canExecute;

    public RelayCommand(Action<T> execute, Func<T, bool>? canExecute = null)
    {
        _execute = execute;
        _canExecute = canExecute;
    }

    /// <summary>
    /// A parameter that is not a T, including null, reaches the predicate as default(T); for
    /// RelayCommand&lt;int&gt;, a string "5" arrives as 0.
    /// </summary>
    public override bool CanExecute(object? parameter) => _canExecute?.Invoke(parameter is T t ? t : default!) ?? true;

    public override void Execute(object? parameter) => _execute(parameter is T t ? t : default!);

    public void RaiseCanExecuteChanged() => OnCanExecuteChanged();
}
