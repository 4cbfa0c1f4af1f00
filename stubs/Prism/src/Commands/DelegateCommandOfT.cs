// Stands in for Prism 4's DelegateCommand<T> (Microsoft.Practices.Prism.Commands). The command
// parameter is cast to T, as in Prism 4. Nothing in the program raises CanExecuteChanged on it.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
	public class DelegateCommand<T> : ICommand
	{
		readonly Action<T> executeMethod;
		readonly Func<T, bool> canExecuteMethod;

		public DelegateCommand(Action<T> executeMethod)
			: this(executeMethod, null)
		{
		}

		public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
		{
			this.executeMethod = executeMethod;
			this.canExecuteMethod = canExecuteMethod;
		}

		public event EventHandler CanExecuteChanged
		{
			add { }
			remove { }
		}

		public void Execute(T parameter)
		{
			executeMethod(parameter);
		}

		bool ICommand.CanExecute(object parameter)
		{
			return canExecuteMethod == null || canExecuteMethod((T)parameter);
		}

		void ICommand.Execute(object parameter)
		{
			Execute((T)parameter);
		}
	}
}
