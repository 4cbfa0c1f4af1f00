// Stands in for Prism 4's NotificationObject (Microsoft.Practices.Prism.ViewModel). The expression
// overload goes through the virtual string overload, which subclasses override.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Microsoft.Practices.Prism.ViewModel
{
	public abstract class NotificationObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void RaisePropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>Raises the change of the property named by <c>() => Property</c>.</summary>
		protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
		{
			RaisePropertyChanged(((MemberExpression)propertyExpression.Body).Member.Name);
		}
	}
}
