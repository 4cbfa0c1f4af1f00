/*
 * Maps a table of named numeric weights for LINQ to SQL, where each row owns a set of Behavior
 * rows linked through their WeightID. Property setters raise PropertyChanging before and
 * PropertyChanged after a real change, so a data context can track edits. The Behavior set's
 * attach and detach callbacks keep each child's Weights reference in step with its membership.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.ComponentModel;
using SettingsConfiguration.Properties;
using SettingsConfiguration.CustomMethodConfigure;
using SettingsConfiguration.DataModel;

namespace SettingsConfiguration.DataModel
{
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Weights : INotifyPropertyChanging, INotifyPropertyChanged
	{
        #region ClassProperies
        /// <summary>
        /// One shared instance serves every changing notification, and it names no property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private int _ID;

		private string _Description;

		private double _Value;

		private EntitySet<Behavior> _Behavior;

        #endregion
		public Weights()
        {
			// With these callbacks, adding a Behavior to the set points its Weights at this row,
			// and removing it sets Weights to null.
			this._Behavior = new EntitySet<Behavior>(new Action<Behavior>(this.attach_Behavior), new Action<Behavior>(this.detach_Behavior));
		}

		/// <summary>
		/// The database assigns the identity value, and it is read back into ID after an insert.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// Setting the current value again raises no events and marks nothing as changed.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Description", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				if ((this._Description != value))
				{
					this.SendPropertyChanging();
					this._Description = value;
					this.SendPropertyChanged("Description");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="Float NOT NULL")]
		public double Value
		{
			get
			{
				return this._Value;
			}
			set
			{
				if ((this._Value != value))
				{
					this.SendPropertyChanging();
					this._Value = value;
					this.SendPropertyChanged("Value");
				}
			}
		}

		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Weights_Behavior", Storage="_Behavior", ThisKey="ID", OtherKey="WeightID")]
		public EntitySet<Behavior> Behavior
		{
			get
			{
				return this._Behavior;
			}
			set
			{
				// Assign replaces the set's contents rather than the set itself, so the attach and
				// detach callbacks stay wired.
				this._Behavior.Assign(value);
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
        #region pragma warning restore 1591

		private void attach_Behavior(Behavior entity)
		{
			this.SendPropertyChanging();
			entity.Weights = this;
		}

		private void detach_Behavior(Behavior entity)
		{
			this.SendPropertyChanging();
			entity.Weights = null;
		}
        #endregion

    }
}
