// Stands in for Prism 4's DelegateCommand (Microsoft.Practices.Prism.Commands). As in Prism 4,
// CanExecuteChanged fires only on RaiseCanExecuteChanged, never on WPF's requery.
using System;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
	public class DelegateCommand : ICommand
	{
		readonly Action executeMethod;
		readonly Func<bool> canExecuteMethod;

		public DelegateCommand(Action executeMethod)
			: this(executeMethod, null)
		{
		}

		public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
		{
			this.executeMethod = executeMethod;
			this.canExecuteMethod = canExecuteMethod;
		}

		public event EventHandler CanExecuteChanged;

		public void RaiseCanExecuteChanged()
		{
			EventHandler handler = CanExecuteChanged;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		bool ICommand.CanExecute(object parameter)
		{
			return canExecuteMethod == null || canExecuteMethod();
		}

		void ICommand.Execute(object parameter)
		{
			executeMethod();
		}
	}
}
