/*
 * Backs the control panel of a WPF shredder window. It holds the wipe-method list, the chapter
 * filter commands and counts, a free-disk-space drop-down menu and the grid/explorer layout index,
 * and it reports user actions through Prism's event aggregator. Incoming events update bindable
 * properties: view changes, shredding start, new sessions, chapter counts and disk lists. The
 * overridden RaisePropertyChanged is the hub: setting GridExplorerVisibilityModeIndex or Method
 * reaches it by name and publishes the new layout or method. The selected method is cached per
 * main-window view and restored on each view change. Picking the trailing "Configure..." entry
 * opens the custom-method editor, rebuilds the list and selects a method again by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Unity;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Helpers;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.ControlPanelModule.Repositories;
using ShredderUIWpf.ControlPanelModule.Services;
using ShredderUIWpf.ControlPanelModule.Views;
using ChapterType = ShredderUIWpf.Common.Model.ChapterType;

namespace ShredderUIWpf.ControlPanelModule.ViewModels
{
    /// <summary>
    /// Extends Prism's NotificationObject, whose lambda-based RaisePropertyChanged hands the
    /// property name to the virtual string overload. Because of that, every setter's notification
    /// passes through the override below, where the Method and layout side effects live.
    /// </summary>
    public class ControlPanelViewModel : NotificationObject
    {
        private IFolderInfoService _folderInfoService;
        private IPresetRepository _presetRepository;
        private ICustomMethodsService _customMethodsService;
        /// <summary>
        /// The container must supply a WindowUISettings instance. The as cast yields null for any
        /// other implementation, and the constructor then dereferences it when it reads
        /// ExplorerMode.
        /// </summary>
        private WindowUISettings _settings;

        /// <summary>
        /// The order of steps matters: services are stored before the method list is built, and the
        /// aggregator is stored before any property that publishes is set.
        /// </summary>
        public ControlPanelViewModel(IFolderInfoService folderInfoService, IPresetRepository presetRepository, ICustomMethodsService customMethodsService, IEventAggregator eventAggregator, IUnityContainer container)
        {
            _settings = container.Resolve<IWindowUISettings>() as WindowUISettings;
            
            _folderInfoService = folderInfoService;
            _presetRepository = presetRepository;
            _customMethodsService = customMethodsService;
            // Must be stored before any setter whose notification publishes, because the
            // RaisePropertyChanged override sends events through this field.
            _eventAggregator = eventAggregator;
            // Uses _customMethodsService, so it has to follow the assignments above.
            InitMethods();

            FileCommandIndex = 0;
            OtherIndex = 0;
            OrderCommandIndex = 0;

            // Subscribe with only an action uses Prism's defaults, so each handler runs
            // synchronously on the publisher's thread.
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewShreddingSessionEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);
            _eventAggregator.GetEvent<DiskFreeSpaceCollectionInitializedEvent>().Subscribe(OnDiskFreeSpaceCollectionInitializedEventExecuted);
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Subscribe(ChangedCurrentMainWindowViewEventCompleted);
            _eventAggregator.GetEvent<ChapterCountChangedEvent>().Subscribe(OnChapterCountChangedEventExecuted);
            // The initial disk list is read directly instead of waiting for the event. A null or
            // empty result throws out of the constructor.
            OnDiskFreeSpaceCollectionInitializedEventExecuted(_folderInfoService.GetDiskInfos());

            // Setting the index from the saved mode writes it back to the settings and publishes
            // GridExplorerVisibilityModeChangedEvent, so other modules receive the initial layout.
            // For example, a saved ExplorerOnly gives index 1, which publishes ExplorerOnly.
            GridExplorerVisibilityModeIndex = (int)_settings.ExplorerMode;
        }

        /// <summary>
        /// Copies the count into the property for obj.Type. A ChapterType outside the eight handled
        /// values throws ArgumentOutOfRangeException.
        /// </summary>
        private void OnChapterCountChangedEventExecuted(ChapterCountChangedEventArgs obj)
        {
            switch (obj.Type)
            {
                case ChapterType.All:
                    AllChapterCount = obj.Count;
                    break;
                case ChapterType.Videos:
                    VideosChapterCount = obj.Count;
                    break;
                case ChapterType.Audios:
                    AudiosChapterCount = obj.Count;
                    break;
                case ChapterType.Images:
                    ImagesChapterCount = obj.Count;
                    break;
                case ChapterType.Documents:
                    DocumentsChapterCount = obj.Count;
                    break;
                case ChapterType.Archives:
                    ArchivesChapterCount = obj.Count;
                    break;
                case ChapterType.Web:
                    WebChapterCount = obj.Count;
                    break;
                case ChapterType.Other:
                    OtherChapterCount = obj.Count;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Any new session clears the flag, whatever the bool carries, and the disk menu command is
        /// re-enabled as a result.
        /// </summary>
        private void OnStartNewShreddingSessionEventExecuted(bool res)
        {
            IsShreddingInProgress = false;
        }

        /// <summary>
        /// Only the Began state sets the flag. Other states leave it unchanged, so it stays true
        /// until a StartNewSessionEvent arrives.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {
            if (arg.State == ShreddingState.Began)
            {
                IsShreddingInProgress = true;
            }
        }

        private bool _isShreddingInProgress;
        public bool IsShreddingInProgress
        {
            get { return _isShreddingInProgress; }
            // MenuCommand is raised as well because its getter builds a new DelegateCommand on
            // every read. Bindings that re-read it get a command whose CanExecute sees the new
            // flag.
            set { _isShreddingInProgress = value; RaisePropertyChanged(() => IsShreddingInProgress); RaisePropertyChanged(() => IsNotShreddingInProgress); RaisePropertyChanged(() => MenuCommand); }
        }

        public bool IsNotShreddingInProgress
        {
            get { return !IsShreddingInProgress; }
            // Writes the same field inverted, so the two properties cannot disagree.
            set { _isShreddingInProgress = !value; RaisePropertyChanged(() => IsShreddingInProgress); RaisePropertyChanged(() => IsNotShreddingInProgress); }
        }

        private bool _isGridExplorerVisibilityModeEnabled;
        /// <summary>
        /// Set on every main-window view change. It is true only for the undeleter and folder
        /// views.
        /// </summary>
        public bool IsGridExplorerVisibilityModeEnabled
        {
            get { return _isGridExplorerVisibilityModeEnabled; }
            set
            {
                _isGridExplorerVisibilityModeEnabled = value;
                // Dropping the cached command makes the getter build a new one, so bindings
                // re-query it along with IsSyncButtonEnabled.
                _syncCommand = null;
                RaisePropertyChanged(() => IsGridExplorerVisibilityModeEnabled);
                RaisePropertyChanged(() => SyncCommand);
                RaisePropertyChanged(()=>IsSyncButtonEnabled);
            }
        }

        private IEnumerable<Presets> _presets;

        public IEnumerable<Presets> Presets
        {
            get { return _presets; }
            set { _presets = value; RaisePropertyChanged(() => Presets); }
        }


        /// <summary>
        /// The setter ignores its value. Assigning anything, null included, rebuilds the list from
        /// the method sources, so assigning null is how the list is reloaded.
        /// </summary>
        private ObservableCollection<WipeMethod> _methods;
        public ObservableCollection<WipeMethod> Methods
        {
            get { return _methods; }
            set
            {
                ReloadMethods();
                RaisePropertyChanged(() => Methods);
            }
        }
        /// <summary>
        /// The trailing "Configure..." entry. It is recreated on every reload and compared by
        /// reference, so only the instance in the current list counts as the surrogate.
        /// </summary>
        private WipeMethod _surrogateConfigMethod;


        /// <summary>
        /// Builds a new collection in three steps. Custom methods from the service are wrapped in
        /// CustomWipeMethod and merged with the standard ones. The result is sorted by Name, and
        /// the surrogate is appended last so it stays at the bottom, outside the sort. For example,
        /// a standard "Zero" and a custom "Alpha" give Alpha, Zero, Configure....
        /// </summary>
        private void ReloadMethods()
        {
            _surrogateConfigMethod = new CustomWipeMethod()
            {
                DataModelMethod = new Methods()
                {
                    Name = "Configure...",
                    Desciption = "Custom methods configure."
                }
            };
            // The service is asked again on every rebuild, so methods added or removed in the
            // editor appear in the new list.
            var custom = _customMethodsService.GetAllMethods().Select(u => new CustomWipeMethod() {DataModelMethod = u}).ToArray();


            var steps = (from u in custom
                from c in u.DataModelMethod.WipeSteps
                select c).ToArray();

            var standard = StandartWipeMethod.GetMethods();
            _methods =
                new ObservableCollection<WipeMethod>(standard.Union<WipeMethod>(custom).OrderBy(u => u.Name).ToList());

            _methods.Add(_surrogateConfigMethod);
        }


        private Presets _preset;
        public Presets Preset
        {
            get { return _preset; }
            set { _preset = value; RaisePropertyChanged(() => Preset); }
        }

       private WipeMethod _method;
        public WipeMethod Method
        {
            get { return _method; }
            set
            {
                _method = value; 
                // The selection is remembered per main-window view, so switching views restores
                // each view's own method. Before the first view change, _currentView holds the
                // enum default, and selections are stored under that key. The "Configure..."
                // surrogate is not remembered, so the cache keeps the method chosen before it.
                if (!ReferenceEquals(_method, _surrogateConfigMethod))
                    _viewMethodCache[_currentView] = _method;
                RaisePropertyChanged(() => Method);
            }
        }
        /// <summary>
        /// Remembers the selected method for each main-window view. Its values are items of the
        /// current Methods list, and RefreshMethods remaps them after each rebuild, so a restored
        /// selection is an item of the list actually shown.
        /// </summary>
        private Dictionary<MainWindowViews, WipeMethod> _viewMethodCache = new Dictionary<MainWindowViews, WipeMethod>();

        private IEventAggregator _eventAggregator;

        private int _fileCommandIndex;
        /// <summary>
        /// A plain bindable selection index, like OrderCommandIndex and OtherIndex. The constructor
        /// sets all three to 0.
        /// </summary>
        public int FileCommandIndex
        {
            get { return _fileCommandIndex; }
            set { _fileCommandIndex = value; RaisePropertyChanged(() => FileCommandIndex); }
        }

        private int _orderCommandIndex;
        public int OrderCommandIndex
        {
            get { return _orderCommandIndex; }
            set { _orderCommandIndex = value; RaisePropertyChanged(() => OrderCommandIndex); }
        }

        private int _otherIndex;
        public int OtherIndex
        {
            get { return _otherIndex; }
            set { _otherIndex = value; RaisePropertyChanged(() => OtherIndex); }
        }


        /// <summary>
        /// Each chapter command takes a bool? and publishes ChangeCurrentChapterCommands with its
        /// own chapter only when the value is true. False or null publish nothing. The command
        /// objects are created on first read and reused afterwards.
        /// </summary>
        private DelegateCommand<bool?> _otherChapterCommand;
        public ICommand OtherChapterCommand
        {
            get
            {
                if (_otherChapterCommand == null)
                {
                    _otherChapterCommand = new DelegateCommand<bool?>(OnOtherChapterCommandExecuted);
                }
                return _otherChapterCommand;
            }
        }

        /// <summary>
        /// Null is checked first, so a null parameter does nothing and does not throw.
        /// </summary>
        private void OnOtherChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Other);
            }
        }


        private DelegateCommand<bool?> _webChapterCommand;
        /// <summary>
        /// Same pattern as the other chapter commands, for ChapterType.Web.
        /// </summary>
        public ICommand WebChapterCommand
        {
            get
            {
                if (_webChapterCommand == null)
                {
                    _webChapterCommand = new DelegateCommand<bool?>(OnWebChapterCommandExecuted);
                }
                return _webChapterCommand;
            }
        }

        private void OnWebChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Web);
            }
        }

        private DelegateCommand<bool?> _archivesChapterCommand;
        public ICommand ArchivesChapterCommand
        {
            get
            {
                if (_archivesChapterCommand == null)
                {
                    _archivesChapterCommand = new DelegateCommand<bool?>(OnArchivesChapterCommandExecuted);
                }
                return _archivesChapterCommand;
            }
        }

        private void OnArchivesChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Archives);
            }
        }

        private DelegateCommand<bool?> _documentsChapterCommand;
        public ICommand DocumentsChapterCommand
        {
            get
            {
                if (_documentsChapterCommand == null)
                {
                    _documentsChapterCommand = new DelegateCommand<bool?>(OnDocumentsChapterCommandExecuted);
                }
                return _documentsChapterCommand;
            }
        }

        private void OnDocumentsChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Documents);
            }
        }

        private DelegateCommand<bool?> _audiosChapterCommand;
        public ICommand AudiosChapterCommand
        {
            get
            {
                if (_audiosChapterCommand == null)
                {
                    _audiosChapterCommand = new DelegateCommand<bool?>(OnAudiosChapterCommandExecuted);
                }
                return _audiosChapterCommand;
            }
        }

        private void OnAudiosChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Audios);
            }
        }

        private DelegateCommand<bool?> _videosChapterCommand;
        public ICommand VideosChapterCommand
        {
            get
            {
                if (_videosChapterCommand == null)
                {
                    _videosChapterCommand = new DelegateCommand<bool?>(OnVideosChapterCommandExecuted);
                }
                return _videosChapterCommand;
            }
        }

        private void OnVideosChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Videos);
            }
        }

        private DelegateCommand<bool?> _imagesChapterCommand;
        public ICommand ImagesChapterCommand
        {
            get
            {
                if (_imagesChapterCommand == null)
                {
                    _imagesChapterCommand = new DelegateCommand<bool?>(OnImagesChapterCommandExecuted);
                }
                return _imagesChapterCommand;
            }
        }

        private void OnImagesChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.Images);
            }
        }

        private DelegateCommand<bool?> _allChapterCommand;
        /// <summary>
        /// Same pattern, for ChapterType.All.
        /// </summary>
        public ICommand AllChapterCommand
        {
            get
            {
                if (_allChapterCommand == null)
                {
                    _allChapterCommand = new DelegateCommand<bool?>(OnAllChapterCommandExecuted);
                }
                return _allChapterCommand;
            }
        }

        private void OnAllChapterCommandExecuted(bool? arg)
        {
            if (arg != null && arg.Value)
            {
                _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Publish(ChapterType.All);
            }
        }

        /// <summary>
        /// The start and end commands bracket a method selection by publishing
        /// MethodsSelectionStartEvent and MethodsSelectionEndEvent with true. This class does not
        /// subscribe to either of them.
        /// </summary>
        private DelegateCommand _methodsSelectionStartCommand;
        public ICommand MethodsSelectionStartCommand
        {
            get
            {
                if (_methodsSelectionStartCommand == null)
                {
                    _methodsSelectionStartCommand = new DelegateCommand(OnMethodsSelectionStartCommandExecuted);
                }
                return _methodsSelectionStartCommand;
            }
        }

        private DelegateCommand _methodsSelectionEndCommand;
        public ICommand MethodsSelectionEndCommand
        {
            get
            {
                if (_methodsSelectionEndCommand == null)
                {
                    _methodsSelectionEndCommand = new DelegateCommand(OnMethodsSelectionEndCommandExecuted);
                }
                return _methodsSelectionEndCommand;
            }
        }

        private void OnMethodsSelectionStartCommandExecuted()
        {
            _eventAggregator.GetEvent<MethodsSelectionStartEvent>().Publish(true);
        }

        private void OnMethodsSelectionEndCommandExecuted()
        {
            _eventAggregator.GetEvent<MethodsSelectionEndEvent>().Publish(true);
        }

        private ICommand _clearCommand;
        public ICommand ClearCommand
        {
            get
            {
                if (_clearCommand == null)
                {
                    _clearCommand = new DelegateCommand(OnClearCommandExecuted);
                }
                return _clearCommand;
            }
        }

        private ICommand _recycledBinCommand;
        public ICommand RecycledBinCommand
        {
            get
            {
                if (_recycledBinCommand == null)
                {
                    _recycledBinCommand = new DelegateCommand(OnRecycledBinCommand);
                }
                return _recycledBinCommand;
            }
        }

        private ICommand _refreshCommand;
        public ICommand RefreshCommand
        {
            get
            {
                if (_refreshCommand == null)
                {
                    _refreshCommand = new DelegateCommand(OnRefreshCommandExecuted);
                }
                return _refreshCommand;
            }
        }

        private ICommand _panelSettingsCommand;
        public ICommand PanelSettingsCommand
        {
            get
            {
                if (_panelSettingsCommand == null)
                {
                    _panelSettingsCommand = new DelegateCommand(OnPanelSettingsCommandExecuted);
                }
                return _panelSettingsCommand;
            }
        }

        /// <summary>
        /// Besides the notification, every assignment persists the mode to the settings and
        /// refreshes the sync command and button state. The constructor's assignment takes the same
        /// path.
        /// </summary>
        private int _gridExplorerVisibilityModeIndex;
        public int GridExplorerVisibilityModeIndex
        {
            get { return _gridExplorerVisibilityModeIndex; }
            set
            {
                _gridExplorerVisibilityModeIndex = value;
                // The index is cast straight to the enum and persisted, so index order must match
                // GridExplorerVisibilityMode values: 0 is Both, 1 is Explorer and 2 is Grid, as in
                // the switch in RaisePropertyChanged and the view's list.
                _settings.ExplorerMode = (GridExplorerVisibilityMode) _gridExplorerVisibilityModeIndex;
                RaisePropertyChanged(() => GridExplorerVisibilityModeIndex);
                // The sync button's availability depends on this index, so the cached command is
                // dropped and rebuilt on its next read, in step with IsSyncButtonEnabled.
                _syncCommand = null;
                RaisePropertyChanged(() => SyncCommand);
                RaisePropertyChanged(() => IsSyncButtonEnabled);
            }
        }


        /// <summary>
        /// Receives the name of every property notification. The base notification runs first, so
        /// bindings are updated before any of the events below are published.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);

            if ("GridExplorerVisibilityModeIndex" == propertyName)
            {
                // Index 0 maps to Both, 1 to Explorer and 2 to Grid, the enum's order. Any other
                // index publishes nothing, even though the setter has already cast it into
                // _settings.ExplorerMode.
                switch (GridExplorerVisibilityModeIndex)
                {
                    case 0:
                        _eventAggregator.GetEvent<GridExplorerVisibilityModeChangedEvent>().Publish(GridExplorerVisibilityMode.Both);
                        break;
                    case 1:
                        _eventAggregator.GetEvent<GridExplorerVisibilityModeChangedEvent>().Publish(GridExplorerVisibilityMode.ExplorerOnly);
                        break;
                    case 2:
                        _eventAggregator.GetEvent<GridExplorerVisibilityModeChangedEvent>().Publish(GridExplorerVisibilityMode.GridOnly);
                        break;
                }
            }

            if ("Method" == propertyName)
            {
                if (_surrogateConfigMethod == Method)
                {
                    // Picking the surrogate opens the editor instead of publishing a method, so
                    // the surrogate never reaches CurrentMethodChangedEvent. The list is then
                    // rebuilt so that methods added in the editor appear.
                    // The method chosen before the surrogate is read first: rebuilding the list
                    // makes a bound combo box whose selection left the list write null back.
                    WipeMethod previous;
                    _viewMethodCache.TryGetValue(_currentView, out previous);
                    // A new editor and view model are built on each pick. The list is refreshed
                    // only after InitDialog returns.
                    new CustomMethodsView(new CustomMethodsViewModel(_eventAggregator,_customMethodsService)).InitDialog();
                    RefreshMethods();
                    // The early return skips the publish here. The method chosen before the
                    // surrogate is then selected again from the rebuilt list (by name, since the
                    // list holds new objects), which publishes it.
                    Method = InRebuiltList(previous);
                    return;
                }
                // Every other assignment to Method is published, null included. Assigning the same
                // method again publishes it again, because the setter never compares values.
                _eventAggregator.GetEvent<CurrentMethodChangedEvent>().Publish(Method);
            }
        }

        private void OnPanelSettingsCommandExecuted()
        {
        }

        private void OnRefreshCommandExecuted()
        {
        }

        private void OnClearCommandExecuted()
        {
        }

        private void OnRecycledBinCommand()
        {
        }

        

        private CollectionView _freeDiskSpacelist;

        public CollectionView FreeDiskSpacelist
        {
            get { return _freeDiskSpacelist; }
            set { _freeDiskSpacelist = value; RaisePropertyChanged(() => FreeDiskSpacelist); }
        }

        /// <summary>
        /// Rebuilds the free-disk-space drop-down from a disk list. A null list and an empty list
        /// both throw ArgumentNullException. It runs from the constructor and again on each
        /// DiskFreeSpaceCollectionInitializedEvent, and each call replaces FreeDiskSpacelist with a
        /// new view.
        /// </summary>
        public void OnDiskFreeSpaceCollectionInitializedEventExecuted(IEnumerable<DiskInfo> list)
        {
            if (list == null)
            {
                throw new ArgumentNullException();
            }
            // Copied into a list so the input is enumerated once and can then be counted.
            var disks = new List<DiskInfo>(list);

            if (disks.Count == 0)
            {
                throw new ArgumentNullException();
            }

            IList<MenuItem> menuItems = new List<MenuItem>();
            // The disk sizes are summed for the "All Disks" entry. For example, disks of size 100
            // and 50 give a total of 150.
            long totalSize = 0;
            foreach (var disk in disks)
            {
                totalSize += disk.Size;
                // Each item's command receives its DiskInfo as the parameter and reports itself
                // disabled while shredding is in progress.
                MenuItem item = new MenuItem()
                {
                    Header = string.Format("Disk {0} ({1})", disk.FriendlyCaption, disk.Size.SizeToUserFriendlyString()),
                    Command = new DelegateCommand<DiskInfo>(OnMenuCommandExecuted, OnMenuCommandCanExecuted),
                    CommandParameter = disk
                };
                menuItems.Add(item);
            }

            // The "All Disks" entry is inserted at index 0 after the loop, once the total is
            // known. Its null parameter reaches OnMenuCommandExecuted as a null disk.
            menuItems.Insert(0,new MenuItem()
            {
                Header = string.Format("All Disks ({0})", totalSize.SizeToUserFriendlyString()),
                Command = new DelegateCommand<DiskInfo>(OnMenuCommandExecuted, OnMenuCommandCanExecuted),
                CommandParameter = null
            });

            FreeDiskSpacelist = new CollectionView(menuItems);
        }

        /// <summary>
        /// The chapter counts start at 0 and change only through ChapterCountChangedEvent.
        /// </summary>
        private long _allChapterCount;

        public long AllChapterCount
        {
            get { return _allChapterCount; }
            set { _allChapterCount = value; RaisePropertyChanged(() => AllChapterCount); }
        }

        private long _imagesChapterCount;

        public long ImagesChapterCount
        {
            get { return _imagesChapterCount; }
            set { _imagesChapterCount = value; RaisePropertyChanged(() => ImagesChapterCount); }
        }

        private long _videosChapterCount;

        public long VideosChapterCount
        {
            get { return _videosChapterCount; }
            set { _videosChapterCount = value; RaisePropertyChanged(() => VideosChapterCount); }
        }

        private long _audiosChapterCount;
        public long AudiosChapterCount
        {
            get { return _audiosChapterCount; }
            set { _audiosChapterCount = value; RaisePropertyChanged(() => AudiosChapterCount); }
        }

        private long _documentsChapterCount;

        public long DocumentsChapterCount
        {
            get { return _documentsChapterCount; }
            set { _documentsChapterCount = value; RaisePropertyChanged(() => DocumentsChapterCount); }
        }

        private long _archivesChapterCount;

        public long ArchivesChapterCount
        {
            get { return _archivesChapterCount; }
            set { _archivesChapterCount = value; RaisePropertyChanged(() => ArchivesChapterCount); }
        }

        private long _webChapterCount;

        public long WebChapterCount
        {
            get { return _webChapterCount; }
            set { _webChapterCount = value; RaisePropertyChanged(() => WebChapterCount); }
        }

        private long _otherChapterCount;

        public long OtherChapterCount
        {
            get { return _otherChapterCount; }
            set { _otherChapterCount = value; RaisePropertyChanged(() => OtherChapterCount); }
        }


        /// <summary>
        /// Returns a new command on every read, so a binding that re-reads it after
        /// IsShreddingInProgress changes gets a fresh CanExecute result.
        /// </summary>
        public ICommand MenuCommand
        {
            get { return new DelegateCommand<DiskInfo>(OnMenuCommandExecuted, OnMenuCommandCanExecuted); }
        } 

        private bool _isSplitbuttonDropDownMenuOpen;

        public bool IsSplitbuttonDropDownMenuOpen
        {
            get { return _isSplitbuttonDropDownMenuOpen; }
            set { _isSplitbuttonDropDownMenuOpen = value; RaisePropertyChanged(() => IsSplitbuttonDropDownMenuOpen); }
        }

        /// <summary>
        /// Computed from the two properties; the setter does nothing. For example, the folder view
        /// with index 1 gives true, and the undeleter view with index 2 gives false.
        /// </summary>
        public bool IsSyncButtonEnabled
        {
            get
            {
                // The sync button is enabled only in views that allow layout switching, and not in
                // the grid-only layout (index 2).
                return IsGridExplorerVisibilityModeEnabled && GridExplorerVisibilityModeIndex != 2;
            }
            set
            {
                
            }
        }

        /// <summary>
        /// Ignores the disk. The answer depends only on whether shredding is in progress.
        /// </summary>
        private bool OnMenuCommandCanExecuted(object dummy)
        {
            return !IsShreddingInProgress;
        }

        /// <summary>
        /// Publishing the view change first also reaches this instance's own subscription. That
        /// handler switches to the free-space view's cached method before the disk is marked. The
        /// drop-down is closed last. A null disk comes from the "All Disks" entry.
        /// </summary>
        public void OnMenuCommandExecuted(DiskInfo disk)
        {
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
            _eventAggregator.GetEvent<MarkFreeDiskSpaceOnDiskTreePanelEvent>().Publish(new MarkDiskArg() { Disk = disk, IsSelected = true });
            IsSplitbuttonDropDownMenuOpen = false;
        }

        /// <summary>
        /// Cached until the layout mode or its enablement changes. Then it is set to null and
        /// rebuilt on the next read.
        /// </summary>
        private ICommand _syncCommand;
        public ICommand SyncCommand
        {
            get
            {
                if (_syncCommand == null)
                {
                    _syncCommand = new DelegateCommand(OnSyncCommandExecuted);
                }
                return _syncCommand;
            }
        }

        /// <summary>
        /// Only publishes the request with true. This class does no synchronizing of its own.
        /// </summary>
        private void OnSyncCommandExecuted()
        {
            _eventAggregator.GetEvent<SynchronizeFoldersRequestEvent>().Publish(true);
        }


        /// <summary>
        /// Must run after the editor closes and before a method is selected again, because the
        /// rebuild replaces every list item with a new object.
        /// </summary>
        private void RefreshMethods()
        {
            // Triggers ReloadMethods through the setter; the null itself is ignored.
            Methods = null;
            // The rebuilt list holds new objects: each chapter's remembered method is taken from
            // it by name, as the method chosen before the editor is.
            foreach (var view in _viewMethodCache.Keys.ToList())
            {
                // A cached method whose name is gone, such as a deleted custom method, falls back
                // to the first method in the list.
                if (_viewMethodCache[view] != null)
                    _viewMethodCache[view] = InRebuiltList(_viewMethodCache[view]);
            }
        }

        /// <summary>
        /// The method of the same name in the rebuilt list, or its first method when none has it.
        /// </summary>
        private WipeMethod InRebuiltList(WipeMethod method)
        {
            // Methods.First does not throw here, because the list always ends with the surrogate.
            return Methods.FirstOrDefault(u => method != null && u.Name == method.Name) ?? Methods.First();
        }

        private void InitMethods()
        {
            // Builds the first list. Method itself stays null until a view change restores a
            // cached entry.
            Methods = null;
            // The folder view defaults to the first method in name order. The free-space and
            // entire-disk views default to the method named "Zero", or null if no method has
            // that name. Other views have no entry, so RefreshMethod leaves Method unchanged when
            // they are shown.
            _viewMethodCache[MainWindowViews.Folder] = Methods.FirstOrDefault();
            _viewMethodCache[MainWindowViews.FreeDiskSpace] = Methods.FirstOrDefault(u => u.Name == "Zero");
            _viewMethodCache[MainWindowViews.EntireDiskSpace] = Methods.FirstOrDefault(u => u.Name == "Zero");
        }


        /// <summary>
        /// Restores the current view's cached method through the Method setter, which publishes it.
        /// A cached null, left when no method is named "Zero", is published as null.
        /// </summary>
        private void RefreshMethod()
        {
            if (_viewMethodCache.ContainsKey(_currentView))
            {
                Method = _viewMethodCache[_currentView];
            }
        }

        private MainWindowViews _currentView;

        /// <summary>
        /// Layout switching is enabled for the undeleter and folder views. Method selection is
        /// enabled for folder, free-space and entire-disk. Chapters are enabled only for the
        /// undeleter view. _currentView must be updated before RefreshMethod so the correct cached
        /// method is restored.
        /// </summary>
        public void ChangedCurrentMainWindowViewEventCompleted(MainWindowViews view)
        {
            // Setting this drops the cached sync command and refreshes IsSyncButtonEnabled.
            IsGridExplorerVisibilityModeEnabled = view == MainWindowViews.Undeleter ||
                                                  view == MainWindowViews.Folder;
            IsMethodsEnabled = view == MainWindowViews.Folder ||
                               view == MainWindowViews.FreeDiskSpace ||
                               view == MainWindowViews.EntireDiskSpace;
            IsChaptersEnabled = view == MainWindowViews.Undeleter;
            _currentView = view;
            // The restored method is published here, and from a disk menu click it is published
            // before the disk is marked.
            RefreshMethod();
        }

        private bool _isSyncButtonEnabled;

        /// <summary>
        /// Like IsChaptersEnabled, this starts false and changes only on view changes, so neither
        /// panel is enabled before the first ChangedCurrentMainWindowViewEvent.
        /// </summary>
        private bool _isMethodsEnabled;
        public bool IsMethodsEnabled
        {
            get { return _isMethodsEnabled; }
            set { _isMethodsEnabled = value; RaisePropertyChanged(() => IsMethodsEnabled); }
        }

        private bool _isChaptersEnabled;

        public bool IsChaptersEnabled
        {
            get { return _isChaptersEnabled; }
            set { _isChaptersEnabled = value; RaisePropertyChanged(() => IsChaptersEnabled); }
        }

    }
}
