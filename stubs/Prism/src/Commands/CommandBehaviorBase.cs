// Stands in for Prism 4's CommandBehaviorBase<T> (Microsoft.Practices.Prism.Commands): ties a
// command to an element, which is enabled while the command can execute.
using System;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Practices.Prism.Commands
{
	public class CommandBehaviorBase<T> where T : UIElement
	{
		readonly T targetObject;
		ICommand command;

		public CommandBehaviorBase(T targetObject)
		{
			this.targetObject = targetObject;
		}

		/// <summary>
		/// Follows the new command's CanExecuteChanged instead of the old one's, and sets the
		/// element's IsEnabled from it at once.
		/// </summary>
		public ICommand Command
		{
			set
			{
				if (command != null)
				{
					command.CanExecuteChanged -= OnCanExecuteChanged;
				}
				command = value;
				if (command != null)
				{
					command.CanExecuteChanged += OnCanExecuteChanged;
					UpdateEnabledState();
				}
			}
		}

		protected void ExecuteCommand()
		{
			if (command != null)
			{
				command.Execute(null);
			}
		}

		void OnCanExecuteChanged(object sender, EventArgs e)
		{
			UpdateEnabledState();
		}

		void UpdateEnabledState()
		{
			targetObject.IsEnabled = command.CanExecute(null);
		}
	}
}
