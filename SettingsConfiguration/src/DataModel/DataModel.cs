/*
 * Maps a settings database onto LINQ to SQL entity classes, and provides a DataContext,
 * SettingsDB, that has one table property per class and seeds the Behavior and Weights rows when
 * it creates the database. Each column and reference setter raises PropertyChanging before and
 * PropertyChanged after it changes a value. Each foreign-key reference setter keeps three things
 * in step: the reference, its scalar key, and the EntitySet on the other side, which calls back
 * through attach and detach methods. Methods is the one class with logic beyond mapping: it reads
 * its chain of Nodes rows into a cached, observable list of wipe steps, tracks whether that list
 * was edited, and writes the list back as a new chain. The order of use there is to read
 * WipeSteps, edit it, then pass it with a context to AssignWipeStep, which saves it and clears the
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Threading;
using SettingsConfiguration.MethodConfigure;

namespace SettingsConfiguration.DataModel
{
	/// <summary>
	/// One erase method. Its passes are stored as a singly linked chain of Nodes rows that starts
	/// at Nodes and follows NextNode. WipeSteps is the editable in-memory copy of that chain.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Methods : INotifyPropertyChanging, INotifyPropertyChanged
	{
		/// <summary>
		/// Created once for the class and passed on every PropertyChanging event raised by any
		/// Methods instance.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

		/// <summary>
		/// Guards the lazy build of _wipeSteps in the WipeSteps getter.
		/// </summary>
		private ReaderWriterLockSlim _wipeStepsLock = new ReaderWriterLockSlim();
		/// <summary>
		/// Set by AddWipeStep and by the collection handler, and cleared only by AssignWipeStep. It
		/// covers edits to the list itself; edits inside a pattern step are read from that step by
		/// HaveChanges.
		/// </summary>
		private bool _haveChanges;
		/// <summary>
		/// Null until the first WipeSteps read and again after AssignWipeStep, so null always means
		/// the next read rebuilds the list from the stored chain.
		/// </summary>
		private ObservableCollection<WipeStep> _wipeSteps;

		/// <summary>
		/// Database-generated key of this method; it is 0 on a new instance until its insert is
		/// submitted.
		/// </summary>
		private int _ID;

		private bool _IsCustom;

		/// <summary>
		/// Key of the first Nodes row of the chain, null when the method has no passes. Assigning
		/// Nodes updates it; assigning it directly throws once Nodes is loaded or assigned.
		/// </summary>
		private Nullable<int> _NodeID;

		private string _Name;

		private string _Desciption;

		private bool _IsSetZeroAfterWipe;

		private int _RepeatCount;

		/// <summary>
		/// Presets that refer to this method through MethodID; the set calls attach_Presets and
		/// detach_Presets as items join and leave.
		/// </summary>
		private EntitySet<Presets> _Presets;

		/// <summary>
		/// Head of the pass chain. The default EntityRef has neither a loaded nor an assigned
		/// value, so the first Nodes assignment goes through the setter even when it assigns null.
		/// </summary>
		private EntityRef<Nodes> _Nodes;

		public Methods()
		{
			// Wires the set's callbacks so that adding or removing a preset here also sets or
			// clears that preset's Methods reference.
			this._Presets = new EntitySet<Presets>(new Action<Presets>(this.attach_Presets), new Action<Presets>(this.detach_Presets));
			this._Nodes = default(EntityRef<Nodes>);
		}

		/// <summary>
		/// The list that callers show and edit in place; edits are not saved until the list is
		/// passed to AssignWipeStep.
		/// </summary>
		public ObservableCollection<WipeStep> WipeSteps
		{
			get
			{
				// Only one thread at a time can hold the upgradeable lock, so two callers cannot
				// both build the collection.
				_wipeStepsLock.EnterUpgradeableReadLock();
				try
				{
					// Built once from the stored chain and then cached. AssignWipeStep clears the
					// cache so the next read rebuilds it.
					if (_wipeSteps == null)
					{
						_wipeStepsLock.EnterReadLock();
						try
						{
							// The Nodes getter fetches the head through the association if needed;
							// a method with no head gives an empty collection.
							_wipeSteps = GetWipeStepsByNodes(this.Nodes);
						}
						finally
						{
							_wipeStepsLock.ExitReadLock();
						}
						
					}
					// Every caller gets the same instance until AssignWipeStep clears the cache,
					// so an edit made through one reference is seen through all of them.
					return _wipeSteps;
				}
				finally
				{
					// Released in finally so that a failure while loading the chain does not leave
					// the upgradeable lock held.
					_wipeStepsLock.ExitUpgradeableReadLock();
				}
			}
			// The assigned value is not stored. Setting only raises a WipeSteps change notice, so
			// bound views read the getter again.
			set
			{
				SendPropertyChanged("WipeSteps");
			}
		}

		/// <summary>
		/// Have changes in collection WipeSteps.
		/// </summary>
		public bool HaveChanges
		{
			get
			{
				// True if steps were added, removed or moved, or if any pattern step reports its
				// own changes. Random steps carry no data and are not asked. Reading this builds
				// WipeSteps from the chain if it has not been built yet.
				if (!_haveChanges)
					return
					(
						from u in WipeSteps.OfType<PatternWipeStep>()
						select u
					).Any(u=>u.HaveChanges);
				// Reached only when the list itself was edited; in that case the pattern steps are
				// not asked.
				return true;
			}
		}

		/// <summary>
		/// Appends the step as the last pass; it reaches the database only through a later
		/// AssignWipeStep.
		/// </summary>
		public void AddWipeStep(WipeStep step)
		{
			WipeSteps.Add(step);
			// The flag is set here directly as well as by the collection handler.
			_haveChanges = true;
		}

		/// <summary>
		/// Replaces the stored chain with one built from wipeSteps, in the same order. Every step
		/// that is not random must be a PatternWipeStep; otherwise the cast below yields null and
		/// the Pattern read throws. An empty list leaves the method with no chain (Nodes and NodeID
		/// null).
		/// </summary>
		public void AssignWipeStep(ObservableCollection<WipeStep> wipeSteps, SettingsDB dataContext)
		{
			// Reading the right-hand side fetches the stored head through the association before
			// the loop below starts walking from it.
			this.Nodes = this.Nodes;

			// Queues every node of the old chain for deletion, walking NextNode from the head.
			// When the loop ends, Nodes is null, so this method no longer points into the chain.
			while (this.Nodes != null)
			{
				// DeleteOnSubmit only queues the delete; the rows stay reachable in memory, which
				// lets the next line still read NextNode.
				dataContext.Nodes.DeleteOnSubmit(this.Nodes);
				// Each assignment goes through the Nodes setter, which moves this method out of
				// the old node's Methods set and into the next one's, and copies that node's ID
				// into NodeID. Example: for chain A→B→C the loop queues A, B and C and leaves
				// Nodes and NodeID null.
				this.Nodes = this.Nodes.NextNode;
			}

			// The old chain is removed in its own submit, before any new node is inserted.
			dataContext.SubmitChanges();

			// Holds the node saved in the previous iteration, which is the successor of the node
			// being built. It starts as null because the last step has no successor.
			global::SettingsConfiguration.DataModel.Nodes next = null;
			// Built from the last step to the first, so each new node can point at its already
			// saved successor. Example: steps A, B, C are saved as C (NextNode null), then B→C,
			// then A→B, and A becomes the head.
			foreach(var item in wipeSteps.Reverse())
			{
				global::SettingsConfiguration.DataModel.Nodes node = new global::SettingsConfiguration.DataModel.Nodes();
				
				// The NextNode setter copies next.ID into NextNodeID; for the last step next is
				// null, and so is NextNodeID.
				node.NextNode = next;
				// IsRandomStep decides the kind of node; WipeFromNode reads IsRandom back to
				// choose the step type.
				node.IsRandom = item.IsRandomStep;
				// Random nodes store no pattern; only fixed-pattern steps carry bytes.
				if (item.IsRandomStep)
					node.Pattern = null;
				else
					node.Pattern = new Binary((item as PatternWipeStep).Pattern);

				dataContext.Nodes.InsertOnSubmit(node);
				// Each node is submitted on its own, so it has its database-generated ID before
				// the next node links to it.
				dataContext.SubmitChanges();
				// Becomes the successor of the node built for the step before this one in the
				// list.
				next = node;
			}
			// Linking the head also copies its ID into NodeID (see the Nodes setter). When
			// wipeSteps was empty, next is still null here.
			this.Nodes = next;
			// Saves this method's new NodeID; the nodes themselves were already saved in the loop.
			dataContext.SubmitChanges();
			// Drops the cached collection and the change flag, so the next WipeSteps read reflects
			// the chain just saved, and tells the views bound to the old collection to read it.
			_wipeSteps = null;
			// Cleared together with the cache because the new list will be read fresh from the
			// saved chain.
			_haveChanges = false;
			SendPropertyChanged("WipeSteps");
		}

		/// <summary>
		/// Get wipe steps by nodes.
		/// </summary>
		private ObservableCollection<WipeStep> GetWipeStepsByNodes(Nodes node)
		{
			// Builds a fresh collection on every call; only the WipeSteps getter caches it.
			ObservableCollection<WipeStep> wipeSteps = new ObservableCollection<WipeStep>();
			// Walks from the given head along NextNode until a node has no successor, so the list
			// order is the chain order. Example: head A with A→B→C gives steps A, B, C; a null
			// head gives an empty list.
			for(var next = node; next != null; next = next.NextNode)
			{
				wipeSteps.Add(WipeFromNode(next));
			}

			// Attached only after filling, so loading the stored steps does not count as a change.
			wipeSteps.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(wipeSteps_CollectionChanged);
			
			return wipeSteps;
		}

		/// <summary>
		/// Any add, remove, move, replace or reset on the list sets the flag. Nothing here clears
		/// it, and changes inside a step do not raise this event.
		/// </summary>
		void wipeSteps_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			_haveChanges = true;
		}

		/// <summary>
		/// Get wipe step from node.
		/// </summary>
		private static WipeStep WipeFromNode(Nodes node)
		{
			// A random node maps to a random step whatever Pattern holds. A null stored pattern
			// stays null rather than becoming an empty array. A step just read is unchanged.
			if (node.IsRandom)
				return new RandomSequenceWipeStep();
			return new PatternWipeStep()
			{
				Pattern = node.Pattern == null ? null : node.Pattern.ToArray(),
				HaveChanges = false
			};
		}

		/// <summary>
		/// Identity key filled in by the database on insert and copied back by AutoSync.
		/// Presets.Methods copies this value when it links a preset, so a new method must be saved
		/// before presets link to it.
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
				// Each setter in these classes compares first, so assigning the current value
				// raises no events and marks nothing as changed.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCustom", DbType="Bit NOT NULL")]
		public bool IsCustom
		{
			get
			{
				return this._IsCustom;
			}
			set
			{
				if ((this._IsCustom != value))
				{
					this.SendPropertyChanging();
					this._IsCustom = value;
					this.SendPropertyChanged("IsCustom");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NodeID", DbType="Int")]
		public Nullable<int> NodeID
		{
			get
			{
				return this._NodeID;
			}
			set
			{
				// Nullable comparison: null and a number count as different, and two nulls count
				// as equal.
				if ((this._NodeID != value))
				{
					// The key cannot be changed once the Nodes reference is loaded or assigned;
					// change Nodes instead so both stay in step.
					if (this._Nodes.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._NodeID = value;
					this.SendPropertyChanged("NodeID");
				}
			}
		}

		/// <summary>
		/// Maps to a non-null column of at most 100 characters; CanBeNull=false tells LINQ to SQL
		/// that the member holds no null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Desciption", DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
		public string Desciption
		{
			get
			{
				return this._Desciption;
			}
			set
			{
				if ((this._Desciption != value))
				{
					this.SendPropertyChanging();
					this._Desciption = value;
					this.SendPropertyChanged("Desciption");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsSetZeroAfterWipe", DbType="Bit NOT NULL")]
		public bool IsSetZeroAfterWipe
		{
			get
			{
				return this._IsSetZeroAfterWipe;
			}
			set
			{
				if ((this._IsSetZeroAfterWipe != value))
				{
					this.SendPropertyChanging();
					this._IsSetZeroAfterWipe = value;
					this.SendPropertyChanged("IsSetZeroAfterWipe");
				}
			}
		}

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RepeatCount", DbType="Int NOT NULL")]
		public int RepeatCount
		{
			get
			{
				return this._RepeatCount;
			}
			set
			{
				if ((this._RepeatCount != value))
				{
					this.SendPropertyChanging();
					this._RepeatCount = value;
					this.SendPropertyChanged("RepeatCount");
				}
			}
		}

		/// <summary>
		/// Holds the presets whose MethodID equals this ID; the set is loaded when it is first
		/// used.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Methods_Presets", Storage="_Presets", ThisKey="ID", OtherKey="MethodID")]
		public EntitySet<Presets> Presets
		{
			get
			{
				return this._Presets;
			}
			set
			{
				// Assign replaces the contents, so presets that leave the set run detach_Presets
				// and those that join it run attach_Presets.
				this._Presets.Assign(value);
			}
		}

		/// <summary>
		/// Foreign key from NodeID to the head node's ID; the Nodes class lists the methods that
		/// point at it in its Methods set.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Nodes_Methods", Storage="_Nodes", ThisKey="NodeID", OtherKey="ID", IsForeignKey=true)]
		public Nodes Nodes
		{
			get
			{
				return this._Nodes.Entity;
			}
			set
			{
				Nodes previousValue = this._Nodes.Entity;
				// Runs on a real change, and also on the very first assignment even if that
				// assigns the current value, so the first call always records the reference.
				if (((previousValue != value) 
							|| (this._Nodes.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					// The reference is cleared before leaving the old node's Methods set. The
					// detach callback there sets Nodes to null again, and with the reference
					// already null that call changes nothing and does not recurse.
					if ((previousValue != null))
					{
						this._Nodes.Entity = null;
						previousValue.Methods.Remove(this);
					}
					this._Nodes.Entity = value;
					if ((value != null))
					{
						// Adding runs the node's attach_Methods callback, which assigns Nodes
						// again with the same node. The reference already holds that node, so the
						// inner call leaves everything as it is.
						value.Methods.Add(this);
						// Copies the node's ID as it is now. A node not yet submitted still has ID
						// 0, which is why AssignWipeStep submits each node before linking it.
						this._NodeID = value.ID;
					}
					else
					{
						// With no head, the key becomes null, which is how a method with an empty
						// chain is stored.
						this._NodeID = default(Nullable<int>);
					}
					this.SendPropertyChanged("Nodes");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// DataContext subscribes to PropertyChanging on tracked entities to note that they are
		/// about to change before the new value is written.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				// The same shared instance with an empty property name is sent for every change,
				// so handlers cannot tell which property is about to change.
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}

		/// <summary>
		/// Carries the property name, so bound views can refresh just that property.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		/// <summary>
		/// Callbacks from the Presets set that keep each preset's Methods reference matching its
		/// membership in the set.
		/// </summary>
		private void attach_Presets(Presets entity)
		{
			// Raises this method's changing notice, then sets the preset's reference, whose setter
			// copies this ID into MethodID.
			this.SendPropertyChanging();
			entity.Methods = this;
		}

		private void detach_Presets(Presets entity)
		{
			// Clearing the preset's reference also sets its MethodID to null; the preset row
			// itself stays.
			this.SendPropertyChanging();
			entity.Methods = null;
		}
	}

	/// <summary>
	/// The LINQ to SQL context for this model: one table property per entity class, plus a
	/// CreateDatabase that also inserts seed rows.
	/// </summary>
	public class SettingsDB : global::System.Data.Linq.DataContext
	{
		/// <summary>
		/// One mapping source shared by all contexts built with the one-argument constructors, so
		/// the attribute mapping is read only once.
		/// </summary>
		private static global::System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

		/// <summary>
		/// Takes a connection string and uses the shared attribute mapping.
		/// </summary>
		public SettingsDB(string connection) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Uses an existing connection with the shared attribute mapping.
		/// </summary>
		public SettingsDB(global::System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Lets the caller pass its own mapping source instead of the shared one.
		/// </summary>
		public SettingsDB(string connection, global::System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		public SettingsDB(global::System.Data.IDbConnection connection, global::System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Creates the database, then a row for each of the Behaviors (Do, Ask, Skip) that the file
		/// rules refer to, weighted 1, 2, 3 in that order: the heavier of an attribute rule and an
		/// extension rule decides.
		/// </summary>
		public new void CreateDatabase()
		{
			// Creates the database and its tables from the attribute mapping on these classes
			// before any seed row is inserted.
			base.CreateDatabase();
			// Enum.GetValues returns the members in order of their values, so the seed rows follow
			// the enum's own order. Each Behavior gets its own new Weights row, reached through
			// the association, so the one submit below inserts both.
			foreach (Behaviors behavior in Enum.GetValues(typeof(Behaviors)))
				this.Behavior.InsertOnSubmit(new Behavior { Name = behavior.ToString(), Weights = new Weights { Description = behavior.ToString(), Value = (int)behavior + 1 } });
			// The seed rows are written in one submit; if it fails none of them are written, but
			// the database created above remains.
			this.SubmitChanges();
		}

		/// <summary>
		/// Each table property returns the context's Table&lt;T&gt;; queries on it run against the
		/// database, and InsertOnSubmit or DeleteOnSubmit wait for SubmitChanges.
		/// </summary>
		public global::System.Data.Linq.Table<Behavior> Behavior
		{
			get
			{
				return this.GetTable<Behavior>();
			}
		}

		public global::System.Data.Linq.Table<FileAttribute> FileAttribute
		{
			get
			{
				return this.GetTable<FileAttribute>();
			}
		}

		public global::System.Data.Linq.Table<FileAttributeBehavior> FileAttributeBehavior
		{
			get
			{
				return this.GetTable<FileAttributeBehavior>();
			}
		}

		public global::System.Data.Linq.Table<FileType> FileType
		{
			get
			{
				return this.GetTable<FileType>();
			}
		}

		public global::System.Data.Linq.Table<FileTypesBehavior> FileTypesBehavior
		{
			get
			{
				return this.GetTable<FileTypesBehavior>();
			}
		}

		public global::System.Data.Linq.Table<Methods> Methods
		{
			get
			{
				return this.GetTable<Methods>();
			}
		}

		public global::System.Data.Linq.Table<NameValuePairs> NameValuePairs
		{
			get
			{
				return this.GetTable<NameValuePairs>();
			}
		}

		public global::System.Data.Linq.Table<Nodes> Nodes
		{
			get
			{
				return this.GetTable<Nodes>();
			}
		}

		public global::System.Data.Linq.Table<Presets> Presets
		{
			get
			{
				return this.GetTable<Presets>();
			}
		}

		public global::System.Data.Linq.Table<Schedule> Schedule
		{
			get
			{
				return this.GetTable<Schedule>();
			}
		}

		public global::System.Data.Linq.Table<SchedulePresets> SchedulePresets
		{
			get
			{
				return this.GetTable<SchedulePresets>();
			}
		}

		public global::System.Data.Linq.Table<SettingsGroups> SettingsGroups
		{
			get
			{
				return this.GetTable<SettingsGroups>();
			}
		}

		public global::System.Data.Linq.Table<Weights> Weights
		{
			get
			{
				return this.GetTable<Weights>();
			}
		}
	}
	
	/// <summary>
	/// A named action ("do", "ask" or "skip", as read by Behaviors) tied to one Weights row and
	/// used by the file-attribute and file-type rules.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute()]
	public class Behavior : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;
		
		/// <summary>
		/// CreateDatabase seeds this from the enum member names, and the Behaviors property maps it
		/// back.
		/// </summary>
		private string _Name;
		
		/// <summary>
		/// Key of the Weights row for this behavior. Once the Weights reference is loaded or
		/// assigned, change it through Weights, because this setter then throws.
		/// </summary>
		private int _WeightID;
		
		private EntitySet<FileAttributeBehavior> _FileAttributeBehavior;
		
		private EntitySet<FileTypesBehavior> _FileTypesBehavior;
		
		private EntityRef<Weights> _Weights;

		/// <summary>
		/// Connects both sets to the callbacks below, so rule rows added to either set point back
		/// at this behavior.
		/// </summary>
		public Behavior()
		{
			this._FileAttributeBehavior = new EntitySet<FileAttributeBehavior>(new Action<FileAttributeBehavior>(this.attach_FileAttributeBehavior), new Action<FileAttributeBehavior>(this.detach_FileAttributeBehavior));
			this._FileTypesBehavior = new EntitySet<FileTypesBehavior>(new Action<FileTypesBehavior>(this.attach_FileTypesBehavior), new Action<FileTypesBehavior>(this.detach_FileTypesBehavior));
			this._Weights = default(EntityRef<Weights>);
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				if ((this._Name != value))
				{
					this.SendPropertyChanging();
					this._Name = value;
					this.SendPropertyChanged("Name");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_WeightID", DbType="Int NOT NULL")]
		public int WeightID
		{
			get
			{
				return this._WeightID;
			}
			set
			{
				if ((this._WeightID != value))
				{
					if (this._Weights.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._WeightID = value;
					this.SendPropertyChanged("WeightID");
				}
			}
		}
		
		/// <summary>
		/// Rules whose BehaviorID equals this ID.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Behavior_FileAttributeBehavior", Storage="_FileAttributeBehavior", ThisKey="ID", OtherKey="BehaviorID")]
		public EntitySet<FileAttributeBehavior> FileAttributeBehavior
		{
			get
			{
				return this._FileAttributeBehavior;
			}
			set
			{
				this._FileAttributeBehavior.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Behavior_FileTypesBehavior", Storage="_FileTypesBehavior", ThisKey="ID", OtherKey="BehaviorID")]
		public EntitySet<FileTypesBehavior> FileTypesBehavior
		{
			get
			{
				return this._FileTypesBehavior;
			}
			set
			{
				this._FileTypesBehavior.Assign(value);
			}
		}
		
		/// <summary>
		/// With DeleteOnNull, setting Weights to null marks this Behavior for deletion on the next
		/// submit, and WeightID falls back to 0.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Weights_Behavior", Storage="_Weights", ThisKey="WeightID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true)]
		public Weights Weights
		{
			get
			{
				return this._Weights.Entity;
			}
			set
			{
				Weights previousValue = this._Weights.Entity;
				// As in the other reference setters, real changes and the first assignment go
				// through.
				if (((previousValue != value) 
							|| (this._Weights.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Weights.Entity = null;
						previousValue.Behavior.Remove(this);
					}
					this._Weights.Entity = value;
					if ((value != null))
					{
						value.Behavior.Add(this);
						this._WeightID = value.ID;
					}
					else
					{
						this._WeightID = default(int);
					}
					this.SendPropertyChanged("Weights");
				}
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

		/// <summary>
		/// Points the rule at this behavior; the rule's Behavior setter also copies this ID into
		/// BehaviorID.
		/// </summary>
		private void attach_FileAttributeBehavior(FileAttributeBehavior entity)
		{
			this.SendPropertyChanging();
			entity.Behavior = this;
		}
		
		/// <summary>
		/// Removal from the set ends here: the rule's Behavior becomes null and its BehaviorID
		/// becomes 0.
		/// </summary>
		private void detach_FileAttributeBehavior(FileAttributeBehavior entity)
		{
			this.SendPropertyChanging();
			entity.Behavior = null;
		}
		
		/// <summary>
		/// The same link, for file type rules.
		/// </summary>
		private void attach_FileTypesBehavior(FileTypesBehavior entity)
		{
			this.SendPropertyChanging();
			entity.Behavior = this;
		}
		
		/// <summary>
		/// FileTypesBehavior.Behavior also has DeleteOnNull, so a file type rule dropped from this
		/// set is deleted on submit.
		/// </summary>
		private void detach_FileTypesBehavior(FileTypesBehavior entity)
		{
			this.SendPropertyChanging();
			entity.Behavior = null;
		}

		/// <summary>
		/// Взъявляемость действия.
		/// </summary>
		public Behaviors Behaviors 
		{
			get
			{
				// Matches Name against the three known actions, ignoring case, so "Ask" and "ASK"
				// both give Ask. Any other name throws, and a null Name throws before any match.
				if (this.Name.ToLower() == "do")
					return global::SettingsConfiguration.DataModel.Behaviors.Do;
				if (this.Name.ToLower() == "ask")
					return global::SettingsConfiguration.DataModel.Behaviors.Ask;
				if (this.Name.ToLower() == "skip")
					return global::SettingsConfiguration.DataModel.Behaviors.Skip;
				throw new InvalidOperationException("Behavior " + this.Name + " is not exist.");
			}
		}
	}

/// <summary>
/// A stored set of file attribute flags, together with the rules that give it an action.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class FileAttribute : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private string _Description;
	
	/// <summary>
	/// Stored as a plain int, so any flag combination is accepted, including values with no named
	/// flag.
	/// </summary>
	private int _Value;
	
	private int _ID;
	
	private EntitySet<FileAttributeBehavior> _FileAttributeBehavior;

	public FileAttribute()
	{
		this._FileAttributeBehavior = new EntitySet<FileAttributeBehavior>(new Action<FileAttributeBehavior>(this.attach_FileAttributeBehavior), new Action<FileAttributeBehavior>(this.detach_FileAttributeBehavior));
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
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="Int NOT NULL")]
	public int Value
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
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}
	
	/// <summary>
	/// Rules whose FileAttributeID equals this ID; their composite key also includes their own ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileAttribute_FileAttributeBehavior", Storage="_FileAttributeBehavior", ThisKey="ID", OtherKey="FileAttributeID")]
	public EntitySet<FileAttributeBehavior> FileAttributeBehavior
	{
		get
		{
			return this._FileAttributeBehavior;
		}
		set
		{
			this._FileAttributeBehavior.Assign(value);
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
	
	/// <summary>
	/// Sets the rule's reference, whose setter copies this ID into FileAttributeID.
	/// </summary>
	private void attach_FileAttributeBehavior(FileAttributeBehavior entity)
	{
		this.SendPropertyChanging();
		entity.FileAttribute = this;
	}
	
	private void detach_FileAttributeBehavior(FileAttributeBehavior entity)
	{
		this.SendPropertyChanging();
		entity.FileAttribute = null;
	}

		/// <summary>
		/// Value holds the raw System.IO.FileAttributes flags. For example, 1 is ReadOnly, 2 is
		/// Hidden, and 3 is both.
		/// </summary>
		public System.IO.FileAttributes Attribute { get{return (System.IO.FileAttributes)this.Value;} }
}
#region Classes
/// <summary>
/// Links one file attribute to the action to take for it.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class FileAttributeBehavior : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private int _FileAttributeID;
	
	private int _BehaviorID;
	
	private EntityRef<Behavior> _Behavior;
	
	private EntityRef<FileAttribute> _FileAttribute;

	public FileAttributeBehavior()
	{
		this._Behavior = default(EntityRef<Behavior>);
		this._FileAttribute = default(EntityRef<FileAttribute>);
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}
	
	/// <summary>
	/// Part of a composite primary key together with ID, and also the foreign key to FileAttribute.
	/// </summary>
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileAttributeID", DbType="Int NOT NULL", IsPrimaryKey=true)]
	public int FileAttributeID
	{
		get
		{
			return this._FileAttributeID;
		}
		set
		{
			if ((this._FileAttributeID != value))
			{
				// Once the FileAttribute reference is loaded or assigned, the key can change only
				// by assigning FileAttribute, which keeps the reference and the key in step.
				if (this._FileAttribute.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._FileAttributeID = value;
				this.SendPropertyChanged("FileAttributeID");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BehaviorID", DbType="Int NOT NULL")]
	public int BehaviorID
	{
		get
		{
			return this._BehaviorID;
		}
		set
		{
			if ((this._BehaviorID != value))
			{
				if (this._Behavior.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._BehaviorID = value;
				this.SendPropertyChanged("BehaviorID");
			}
		}
	}
	
	/// <summary>
	/// DeleteOnNull means that removing this row from a Behavior's set, which nulls this reference
	/// through the detach callback, deletes the row on submit instead of leaving it orphaned.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Behavior_FileAttributeBehavior", Storage="_Behavior", ThisKey="BehaviorID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true)]
	public Behavior Behavior
	{
		get
		{
			return this._Behavior.Entity;
		}
		set
		{
			Behavior previousValue = this._Behavior.Entity;
			if (((previousValue != value) 
						|| (this._Behavior.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._Behavior.Entity = null;
					previousValue.FileAttributeBehavior.Remove(this);
				}
				this._Behavior.Entity = value;
				if ((value != null))
				{
					// Adding to the behavior's set runs its attach callback, which assigns this
					// same behavior back. The reference is already set, so the inner call does
					// nothing.
					value.FileAttributeBehavior.Add(this);
					this._BehaviorID = value.ID;
				}
				else
				{
					// A cleared reference leaves BehaviorID at 0 until the row is deleted on
					// submit.
					this._BehaviorID = default(int);
				}
				this.SendPropertyChanged("Behavior");
			}
		}
	}
	
	/// <summary>
	/// The same rule applies here: clearing FileAttribute, directly or by removal from that
	/// attribute's set, deletes this row on submit.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileAttribute_FileAttributeBehavior", Storage="_FileAttribute", ThisKey="FileAttributeID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true)]
	public FileAttribute FileAttribute
	{
		get
		{
			return this._FileAttribute.Entity;
		}
		set
		{
			FileAttribute previousValue = this._FileAttribute.Entity;
			if (((previousValue != value) 
						|| (this._FileAttribute.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._FileAttribute.Entity = null;
					previousValue.FileAttributeBehavior.Remove(this);
				}
				this._FileAttribute.Entity = value;
				if ((value != null))
				{
					value.FileAttributeBehavior.Add(this);
					// Copies the attribute's current ID, which also fills this row's part of the
					// composite primary key.
					this._FileAttributeID = value.ID;
				}
				else
				{
					this._FileAttributeID = default(int);
				}
				this.SendPropertyChanged("FileAttribute");
			}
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
}
#endregion

/// <summary>
/// A file type that can have an action rule attached through FileTypesBehavior.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class FileType : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private string _Type;
	
	private EntitySet<FileTypesBehavior> _FileTypesBehavior;

	public FileType()
	{
		this._FileTypesBehavior = new EntitySet<FileTypesBehavior>(new Action<FileTypesBehavior>(this.attach_FileTypesBehavior), new Action<FileTypesBehavior>(this.detach_FileTypesBehavior));
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Type", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
	public string Type
	{
		get
		{
			return this._Type;
		}
		set
		{
			if ((this._Type != value))
			{
				this.SendPropertyChanging();
				this._Type = value;
				this.SendPropertyChanged("Type");
			}
		}
	}
	
	/// <summary>
	/// Rules whose FileTypeID equals this ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileType_FileTypesBehavior", Storage="_FileTypesBehavior", ThisKey="ID", OtherKey="FileTypeID")]
	public EntitySet<FileTypesBehavior> FileTypesBehavior
	{
		get
		{
			return this._FileTypesBehavior;
		}
		set
		{
			this._FileTypesBehavior.Assign(value);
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
	
	/// <summary>
	/// Sets the rule's reference, whose setter copies this ID into FileTypeID.
	/// </summary>
	private void attach_FileTypesBehavior(FileTypesBehavior entity)
	{
		this.SendPropertyChanging();
		entity.FileType = this;
	}
	
	/// <summary>
	/// The rule's FileType has DeleteOnNull, so a rule removed from this set is deleted on submit.
	/// </summary>
	private void detach_FileTypesBehavior(FileTypesBehavior entity)
	{
		this.SendPropertyChanging();
		entity.FileType = null;
	}
}

/// <summary>
/// One wipe pass of a method: random, or a fixed byte pattern. NextNode links the passes in order.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class Nodes : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	/// <summary>
	/// Key of the next pass; null marks the last node of a chain.
	/// </summary>
	private Nullable<int> _NextNodeID;
	
	/// <summary>
	/// When true, the node stands for a random pass and WipeFromNode ignores Pattern.
	/// </summary>
	private bool _IsRandom;
	
	/// <summary>
	/// Bytes of a fixed pattern, up to 4096 per the column type; AssignWipeStep stores null for
	/// random nodes.
	/// </summary>
	private Binary _Pattern;
	
	private EntityRef<Nodes> _NextNode;
	
	private EntitySet<Methods> _Methods;

	public Nodes()
	{
		this._NextNode = default(EntityRef<Nodes>);
		this._Methods = new EntitySet<Methods>(new Action<Methods>(this.attach_Methods), new Action<Methods>(this.detach_Methods));
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextNodeID", DbType="Int")]
	public Nullable<int> NextNodeID
	{
		get
		{
			return this._NextNodeID;
		}
		set
		{
			if ((this._NextNodeID != value))
			{
				if (this._NextNode.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._NextNodeID = value;
				this.SendPropertyChanged("NextNodeID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsRandom", DbType="Bit NOT NULL")]
	public bool IsRandom
	{
		get
		{
			return this._IsRandom;
		}
		set
		{
			if ((this._IsRandom != value))
			{
				this.SendPropertyChanging();
				this._IsRandom = value;
				this.SendPropertyChanged("IsRandom");
			}
		}
	}

	/// <summary>
	/// UpdateCheck.Never keeps this binary column out of the concurrency check that LINQ to SQL
	/// adds to updates.
	/// </summary>
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pattern", UpdateCheck=UpdateCheck.Never, DbType="VarBinary(4096)")]
	public Binary Pattern
	{
		get
		{
			return this._Pattern;
		}
		set
		{
			if ((this._Pattern != value))
			{
				this.SendPropertyChanging();
				this._Pattern = value;
				this.SendPropertyChanged("Pattern");
			}
		}
	}

	/// <summary>
	/// Self-reference to the following node. Unlike the other references, the target keeps no set
	/// of its predecessors, so the setter only swaps the reference and the key.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Nodes_Nodes", Storage="_NextNode", ThisKey="NextNodeID", OtherKey="ID", IsForeignKey=true)]
	public Nodes NextNode
	{
		get
		{
			return this._NextNode.Entity;
		}
		set
		{
			Nodes previousValue = this._NextNode.Entity;
			if (((previousValue != value) 
						|| (this._NextNode.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._NextNode.Entity = null;
				}
				this._NextNode.Entity = value;
				if ((value != null))
				{
					// Copies the successor's current ID, so a successor that is not yet submitted
					// would give its unsaved ID here.
					this._NextNodeID = value.ID;
				}
				else
				{
					// A null key ends the chain for GetWipeStepsByNodes and for the delete loop in
					// AssignWipeStep.
					this._NextNodeID = default(Nullable<int>);
				}
				this.SendPropertyChanged("NextNode");
			}
		}
	}

	/// <summary>
	/// Methods whose NodeID equals this ID, that is, the methods that start their chain at this
	/// node.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Nodes_Methods", Storage="_Methods", ThisKey="ID", OtherKey="NodeID")]
	public EntitySet<Methods> Methods
	{
		get
		{
			return this._Methods;
		}
		set
		{
			this._Methods.Assign(value);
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

	private void attach_Methods(Methods entity)
	{
		this.SendPropertyChanging();
		// Sets the method's reference, whose setter moves the method out of any previous head's
		// set and copies this ID into NodeID.
		entity.Nodes = this;
	}
	
	private void detach_Methods(Methods entity)
	{
		this.SendPropertyChanging();
		// Leaves the method with no head and a null NodeID. Methods.Nodes has no DeleteOnNull, so
		// the method row stays.
		entity.Nodes = null;
	}
}

/// <summary>
/// A named set of folders to wipe with one method.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class Presets : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private string _Name;
	
	private string _Folders;
	
	/// <summary>
	/// Nullable, so a preset can be saved with no method.
	/// </summary>
	private Nullable<int> _MethodID;
	
	private EntityRef<Methods> _Methods;
	
	private EntitySet<SchedulePresets> _SchedulePresets;

	public Presets()
	{
		this._Methods = default(EntityRef<Methods>);
		this._SchedulePresets = new EntitySet<SchedulePresets>(new Action<SchedulePresets>(this.attach_SchedulePresets), new Action<SchedulePresets>(this.detach_SchedulePresets));
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="NVarChar(100) NOT NULL")]
	public string Name
	{
		get
		{
			return this._Name;
		}
		set
		{
			if ((this._Name != value))
			{
				this.SendPropertyChanging();
				this._Name = value;
				this.SendPropertyChanged("Name");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Folders", DbType="NVarChar(4000)")]
	public string Folders
	{
		get
		{
			return this._Folders;
		}
		set
		{
			if ((this._Folders != value))
			{
				this.SendPropertyChanging();
				this._Folders = value;
				this.SendPropertyChanged("Folders");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MethodID", DbType="Int")]
	public Nullable<int> MethodID
	{
		get
		{
			return this._MethodID;
		}
		set
		{
			if ((this._MethodID != value))
			{
				if (this._Methods.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._MethodID = value;
				this.SendPropertyChanged("MethodID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Methods_Presets", Storage="_Methods", ThisKey="MethodID", OtherKey="ID", IsForeignKey=true)]
	public Methods Methods
	{
		get
		{
			return this._Methods.Entity;
		}
		set
		{
			Methods previousValue = this._Methods.Entity;
			if (((previousValue != value) 
						|| (this._Methods.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._Methods.Entity = null;
					previousValue.Presets.Remove(this);
				}
				this._Methods.Entity = value;
				if ((value != null))
				{
					value.Presets.Add(this);
					// Copies the method's current ID; Methods.ID is 0 until the method is
					// submitted.
					this._MethodID = value.ID;
				}
				else
				{
					this._MethodID = default(Nullable<int>);
				}
				this.SendPropertyChanged("Methods");
			}
		}
	}

	/// <summary>
	/// Links to schedules go through SchedulePresets rows whose PresetID equals this ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Presets_SchedulePresets", Storage="_SchedulePresets", ThisKey="ID", OtherKey="PresetID")]
	public EntitySet<SchedulePresets> SchedulePresets
	{
		get
		{
			return this._SchedulePresets;
		}
		set
		{
			this._SchedulePresets.Assign(value);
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

	private void attach_SchedulePresets(SchedulePresets entity)
	{
		this.SendPropertyChanging();
		// Sets the link row's reference, whose setter copies this ID into PresetID.
		entity.Presets = this;
	}
	
	private void detach_SchedulePresets(SchedulePresets entity)
	{
		this.SendPropertyChanging();
		// SchedulePresets.Presets has no DeleteOnNull, so the link row stays, with PresetID 0.
		entity.Presets = null;
	}
}

/// <summary>
/// A named start time for presets. The interval is kept as the gap between TimeSpan1 and TimeSpan2.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class Schedule : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private string _Name;
	
	/// <summary>
	/// When the schedule is next due; the code here only stores it.
	/// </summary>
	private DateTime _NextStart;
	
	private DateTime _TimeSpan1;
	
	private DateTime _TimeSpan2;
	
	private EntitySet<SchedulePresets> _SchedulePresets;

	public Schedule()
	{
		this._SchedulePresets = new EntitySet<SchedulePresets>(new Action<SchedulePresets>(this.attach_SchedulePresets), new Action<SchedulePresets>(this.detach_SchedulePresets));
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="NVarChar(100) NOT NULL")]
	public string Name
	{
		get
		{
			return this._Name;
		}
		set
		{
			if ((this._Name != value))
			{
				this.SendPropertyChanging();
				this._Name = value;
				this.SendPropertyChanged("Name");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextStart", DbType="DateTime NOT NULL")]
	public DateTime NextStart
	{
		get
		{
			return this._NextStart;
		}
		set
		{
			if ((this._NextStart != value))
			{
				this.SendPropertyChanging();
				this._NextStart = value;
				this.SendPropertyChanged("NextStart");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeSpan1", DbType="DateTime NOT NULL")]
	public DateTime TimeSpan1
	{
		get
		{
			return this._TimeSpan1;
		}
		set
		{
			if ((this._TimeSpan1 != value))
			{
				this.SendPropertyChanging();
				this._TimeSpan1 = value;
				this.SendPropertyChanged("TimeSpan1");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TimeSpan2", DbType="DateTime NOT NULL")]
	public DateTime TimeSpan2
	{
		get
		{
			return this._TimeSpan2;
		}
		set
		{
			if ((this._TimeSpan2 != value))
			{
				this.SendPropertyChanging();
				this._TimeSpan2 = value;
				this.SendPropertyChanged("TimeSpan2");
			}
		}
	}

	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Schedule_SchedulePresets", Storage="_SchedulePresets", ThisKey="ID", OtherKey="ScheduleID")]
	public EntitySet<SchedulePresets> SchedulePresets
	{
		get
		{
			return this._SchedulePresets;
		}
		set
		{
			this._SchedulePresets.Assign(value);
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

	private void attach_SchedulePresets(SchedulePresets entity)
	{
		this.SendPropertyChanging();
		// Sets the link row's reference, whose setter copies this ID into ScheduleID.
		entity.Schedule = this;
	}
	
	private void detach_SchedulePresets(SchedulePresets entity)
	{
		this.SendPropertyChanging();
		entity.Schedule = null;
	}

	/// <summary>
	/// Example: TimeSpan1 at 10:00 and TimeSpan2 at 12:30 on the same day give 2:30. If TimeSpan2
	/// is earlier, the result is negative.
	/// </summary>
	public TimeSpan Interval { get { return this.TimeSpan2 - this.TimeSpan1; } }
}

/// <summary>
/// Links one schedule to one preset.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class SchedulePresets : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	/// <summary>
	/// Non-null key, so clearing the Schedule reference stores 0 here instead of null.
	/// </summary>
	private int _ScheduleID;
	
	private int _PresetID;
	
	private EntityRef<Schedule> _Schedule;
	
	private EntityRef<Presets> _Presets;

	public SchedulePresets()
	{
		this._Schedule = default(EntityRef<Schedule>);
		this._Presets = default(EntityRef<Presets>);
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ScheduleID", DbType="Int NOT NULL")]
	public int ScheduleID
	{
		get
		{
			return this._ScheduleID;
		}
		set
		{
			if ((this._ScheduleID != value))
			{
				if (this._Schedule.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._ScheduleID = value;
				this.SendPropertyChanged("ScheduleID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PresetID", DbType="Int NOT NULL")]
	public int PresetID
	{
		get
		{
			return this._PresetID;
		}
		set
		{
			if ((this._PresetID != value))
			{
				if (this._Presets.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._PresetID = value;
				this.SendPropertyChanged("PresetID");
			}
		}
	}

	/// <summary>
	/// Neither reference in this class has DeleteOnNull, so clearing one keeps the row and only
	/// sets its key to 0.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Schedule_SchedulePresets", Storage="_Schedule", ThisKey="ScheduleID", OtherKey="ID", IsForeignKey=true)]
	public Schedule Schedule
	{
		get
		{
			return this._Schedule.Entity;
		}
		set
		{
			Schedule previousValue = this._Schedule.Entity;
			if (((previousValue != value) 
						|| (this._Schedule.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._Schedule.Entity = null;
					previousValue.SchedulePresets.Remove(this);
				}
				this._Schedule.Entity = value;
				if ((value != null))
				{
					value.SchedulePresets.Add(this);
					this._ScheduleID = value.ID;
				}
				else
				{
					this._ScheduleID = default(int);
				}
				this.SendPropertyChanged("Schedule");
			}
		}
	}

	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Presets_SchedulePresets", Storage="_Presets", ThisKey="PresetID", OtherKey="ID", IsForeignKey=true)]
	public Presets Presets
	{
		get
		{
			return this._Presets.Entity;
		}
		set
		{
			Presets previousValue = this._Presets.Entity;
			if (((previousValue != value) 
						|| (this._Presets.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._Presets.Entity = null;
					previousValue.SchedulePresets.Remove(this);
				}
				this._Presets.Entity = value;
				if ((value != null))
				{
					value.SchedulePresets.Add(this);
					this._PresetID = value.ID;
				}
				else
				{
					this._PresetID = default(int);
				}
				this.SendPropertyChanged("Presets");
			}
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
}

/// <summary>
/// A named group of settings.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class SettingsGroups : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private string _Name;
	
	private EntitySet<NameValuePairs> _NameValuePairs;

	public SettingsGroups()
	{
		this._NameValuePairs = new EntitySet<NameValuePairs>(new Action<NameValuePairs>(this.attach_NameValuePairs), new Action<NameValuePairs>(this.detach_NameValuePairs));
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="NVarChar(100) NOT NULL")]
	public string Name
	{
		get
		{
			return this._Name;
		}
		set
		{
			if ((this._Name != value))
			{
				this.SendPropertyChanging();
				this._Name = value;
				this.SendPropertyChanged("Name");
			}
		}
	}

	/// <summary>
	/// Settings whose SettingsGroupID equals this ID.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SettingsGroups_NameValuePairs", Storage="_NameValuePairs", ThisKey="ID", OtherKey="SettingsGroupID")]
	public EntitySet<NameValuePairs> NameValuePairs
	{
		get
		{
			return this._NameValuePairs;
		}
		set
		{
			this._NameValuePairs.Assign(value);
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

	private void attach_NameValuePairs(NameValuePairs entity)
	{
		this.SendPropertyChanging();
		// Sets the setting's reference, whose setter copies this ID into SettingsGroupID.
		entity.SettingsGroups = this;
	}
	
	private void detach_NameValuePairs(NameValuePairs entity)
	{
		this.SendPropertyChanging();
		// The other side has no DeleteOnNull, so the setting row stays, with SettingsGroupID 0.
		entity.SettingsGroups = null;
	}
}

/// <summary>
/// One setting: a name and its value in a group.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class NameValuePairs : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	/// <summary>
	/// The column is non-null, so each saved setting carries a group key.
	/// </summary>
	private int _SettingsGroupID;
	
	private string _Name;
	
	private string _Value;
	
	private EntityRef<SettingsGroups> _SettingsGroups;

	public NameValuePairs()
	{
		this._SettingsGroups = default(EntityRef<SettingsGroups>);
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SettingsGroupID", DbType="Int NOT NULL")]
	public int SettingsGroupID
	{
		get
		{
			return this._SettingsGroupID;
		}
		set
		{
			if ((this._SettingsGroupID != value))
			{
				if (this._SettingsGroups.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._SettingsGroupID = value;
				this.SendPropertyChanged("SettingsGroupID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Name", CanBeNull=false, DbType="NVarChar(100) NOT NULL")]
	public string Name
	{
		get
		{
			return this._Name;
		}
		set
		{
			if ((this._Name != value))
			{
				this.SendPropertyChanging();
				this._Name = value;
				this.SendPropertyChanged("Name");
			}
		}
	}

	/// <summary>
	/// Nullable text of up to 4000 characters; the code here stores it as given, without parsing
	/// it.
	/// </summary>
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Value", DbType="NVarChar(4000)")]
	public string Value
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

	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="SettingsGroups_NameValuePairs", Storage="_SettingsGroups", ThisKey="SettingsGroupID", OtherKey="ID", IsForeignKey=true)]
	public SettingsGroups SettingsGroups
	{
		get
		{
			return this._SettingsGroups.Entity;
		}
		set
		{
			SettingsGroups previousValue = this._SettingsGroups.Entity;
			if (((previousValue != value) 
						|| (this._SettingsGroups.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._SettingsGroups.Entity = null;
					previousValue.NameValuePairs.Remove(this);
				}
				this._SettingsGroups.Entity = value;
				if ((value != null))
				{
					value.NameValuePairs.Add(this);
					this._SettingsGroupID = value.ID;
				}
				else
				{
					this._SettingsGroupID = default(int);
				}
				this.SendPropertyChanged("SettingsGroups");
			}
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
}

/// <summary>
/// Links one file type to the action to take for it.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute()]
public class FileTypesBehavior : INotifyPropertyChanging, INotifyPropertyChanged
{
	
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private int _FileTypeID;
	
	private int _BehaviorID;
	
	private EntityRef<Behavior> _Behavior;
	
	private EntityRef<FileType> _FileType;

	public FileTypesBehavior()
	{
		this._Behavior = default(EntityRef<Behavior>);
		this._FileType = default(EntityRef<FileType>);
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}

	/// <summary>
	/// Foreign key to FileType; unlike FileAttributeBehavior, this class's primary key is ID alone.
	/// </summary>
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FileTypeID", DbType="Int NOT NULL")]
	public int FileTypeID
	{
		get
		{
			return this._FileTypeID;
		}
		set
		{
			if ((this._FileTypeID != value))
			{
				if (this._FileType.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._FileTypeID = value;
				this.SendPropertyChanged("FileTypeID");
			}
		}
	}

	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BehaviorID", DbType="Int NOT NULL")]
	public int BehaviorID
	{
		get
		{
			return this._BehaviorID;
		}
		set
		{
			if ((this._BehaviorID != value))
			{
				if (this._Behavior.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._BehaviorID = value;
				this.SendPropertyChanged("BehaviorID");
			}
		}
	}

	/// <summary>
	/// DeleteOnNull: clearing Behavior, directly or by removal from the behavior's
	/// FileTypesBehavior set, deletes this rule on submit.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Behavior_FileTypesBehavior", Storage="_Behavior", ThisKey="BehaviorID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true)]
	public Behavior Behavior
	{
		get
		{
			return this._Behavior.Entity;
		}
		set
		{
			Behavior previousValue = this._Behavior.Entity;
			if (((previousValue != value) 
						|| (this._Behavior.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._Behavior.Entity = null;
					previousValue.FileTypesBehavior.Remove(this);
				}
				this._Behavior.Entity = value;
				if ((value != null))
				{
					value.FileTypesBehavior.Add(this);
					this._BehaviorID = value.ID;
				}
				else
				{
					this._BehaviorID = default(int);
				}
				this.SendPropertyChanged("Behavior");
			}
		}
	}

	/// <summary>
	/// The same holds for FileType, so a rule whose file type or behavior is dropped does not
	/// survive the next submit.
	/// </summary>
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="FileType_FileTypesBehavior", Storage="_FileType", ThisKey="FileTypeID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true)]
	public FileType FileType
	{
		get
		{
			return this._FileType.Entity;
		}
		set
		{
			FileType previousValue = this._FileType.Entity;
			if (((previousValue != value) 
						|| (this._FileType.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					this._FileType.Entity = null;
					previousValue.FileTypesBehavior.Remove(this);
				}
				this._FileType.Entity = value;
				if ((value != null))
				{
					value.FileTypesBehavior.Add(this);
					// Copies the file type's current ID into FileTypeID.
					this._FileTypeID = value.ID;
				}
				else
				{
					this._FileTypeID = default(int);
				}
				this.SendPropertyChanged("FileType");
			}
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
}
}
#pragma warning restore 1591
