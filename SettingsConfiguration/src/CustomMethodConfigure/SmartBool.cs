/*
 * Wraps one bool that raises PropertyChanging and then PropertyChanged around every assignment, so
 * bound listeners see each set.
 */
using System;

using System.ComponentModel;

namespace SettingsConfiguration.CustomMethodConfigure
{
	public class SmartBool : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// A single shared instance with an empty property name serves every PropertyChanging
		/// raise, while PropertyChanged names Value.
		/// </summary>
		private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		private bool _value;
		public bool Value
		{
			get { return _value; }
			// Both events fire on every set, even when the new value equals the old one.
			set
			{
				SendPropertyChanging();
				_value = value;
				SendPropertyChanged("Value");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public event PropertyChangingEventHandler PropertyChanging;

		#region INotifyPropertyChanged support
		protected virtual void SendPropertyChanging()
		{
			if (PropertyChanging != null)
			{
				PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion
	}
}
