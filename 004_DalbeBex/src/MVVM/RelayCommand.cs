using System;
using System.Windows.Input;

namespace DalbeBex.MVVM
{
	/// <summary>
	/// Runs a parameterless action. The parameter that WPF passes is ignored by both CanExecute and
	/// Execute.
	/// </summary>
	public class RelayCommand : ICommand
	{
		#region Fields

		readonly Action? _execute;
		readonly Func<bool>? _canExecute;

		#endregion // Fields

		#region Constructors

		public RelayCommand(Action execute) : this(execute, null) { }
		/// <summary>
		/// Zwykły command dodaje wykonywanie funkcji obsługi Comand i sprawdzenie czy można wywołać Comand
		/// </summary>
		/// <param name="execute"></param>
		/// <param name="canExecute"></param>
		public RelayCommand(Action execute, Func<bool>? canExecute)
		{
			this._execute = execute ?? throw new ArgumentNullException("execute");
			this._canExecute = canExecute;
		}
		#endregion // Constructors

		#region ICommand Members

		/// <summary>
		/// Sprawdza czy można wywołać command. Bez funkcji sprawdzającej zawsze zwraca true.
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		public bool CanExecute(object? parameter)
		{
			return (this._canExecute == null || this._canExecute()) ;
		}

		/// <summary>
		/// With no enable check, handlers are never attached, because CanExecute is then always
		/// true. With one, WPF's CommandManager decides when the view asks again.
		/// </summary>
		public event EventHandler? CanExecuteChanged
		{
			add
			{
				if (this._canExecute != null)
				{
					CommandManager.RequerySuggested += value;
				}
			}
			remove
			{
				if (this._canExecute != null)
				{
					CommandManager.RequerySuggested -= value;
				}
			}
		}

		/// <summary>
		/// Wykonuje funkcję obsługi command.
		/// </summary>
		/// <param name="parameter"></param>
		public void Execute(object? parameter)
		{
			if (this._execute != null)
			{
				this._execute!();
			}
		}
		#endregion // ICommand Members
	}
}
