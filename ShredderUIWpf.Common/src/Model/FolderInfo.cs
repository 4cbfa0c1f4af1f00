/*
 * Models a folder or disk node in the selection tree. Each folder keeps running totals for its own
 * files and for its subfolders: a count of selected files and a size in bytes. It changes these by
 * deltas that are also passed up to the parent, and it holds a tri-state FoldersSelectionState. A
 * Checked or Unchecked state cascades down through ChangeSubEntitiesState, while UpdateState
 * recomputes states upward from each folder's direct children. Every property change and every
 * change to a child list is also relayed through two static events, so one listener can follow the
 * whole tree.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Linq;
using ShredderUIWpf.Common.Helpers;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Media;

namespace ShredderUIWpf.Common.Model
{
    public class FolderInfo : DiskPiece, ICloneable
    {
        /// <summary>
        /// Static and seeded with an empty handler, so it can be raised without a null check.
        /// Changes to any folder's child lists arrive here with that folder as sender.
        /// </summary>
        public static event EventHandler<NotifyCollectionChangedEventArgs> CollectionChanged =
            new EventHandler<NotifyCollectionChangedEventArgs>((s, e) => { });
        /// <summary>
        /// Receives every property change of every folder through the RaisePropertyChanged override
        /// below.
        /// </summary>
        public static event EventHandler<PropertyChangedEventArgs> PropertyChangedStatic =
            new EventHandler<PropertyChangedEventArgs>((s, e) => { });

        public FolderInfo()
            : this(false)
        {
            IsSizeVisible = false;
        }

        public FolderInfo(bool isfake)
            : base(isfake)
        {
            // Only FolderTypeEnum.Disk changes behaviour, in Size.
            FolderType = FolderTypeEnum.Folder;

            IsSizeVisible = false;
        }

        public FolderTypeEnum FolderType
        {
            get;
            set;
        }

        /// <summary>
        /// Shared by all folders and loaded on first use in GetIcon.
        /// </summary>
        private static BitmapSource _folderImage = null;
        private static BitmapSource _folderLoadingImage = null;

        private FolderInfoState _folderInfoState;
        private FoldersSelectionState _foldersSelectionState;
        private bool _isExpanded;
        private bool _isOpened;

        private bool _isTreeItemSelected;
        private FolderInfo _parent;
        private ObservableList<FileInfo> _subFiles;
        private long _subFilesCount;
        private long _subFilesSize;
        private ObservableList<FolderInfo> _subFolders;
        private long _subFoldersCount;
        private long _subFoldersSize;

        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }

            set
            {
                _isExpanded = value;
                this.RaisePropertyChanged(() => this.IsExpanded);
                // UpdateExpand opens every ancestor even when the value set is false. Each
                // ancestor's own setter then repeats the walk from there upward.
                UpdateExpand();
            }
        }

        public bool IsTreeItemSelected
        {
            get
            {
                return _isTreeItemSelected;
            }

            set
            {
                _isTreeItemSelected = value;
                this.RaisePropertyChanged(() => this.IsTreeItemSelected);
                // Selecting a tree item opens all of its ancestors in the same way.
                UpdateExpand();
            }
        }

        public bool IsOpened
        {
            get
            {
                return _isOpened;
            }

            set
            {
                _isOpened = value;
                this.RaisePropertyChanged(() => this.IsOpened);
            }
        }

        public FolderInfoState FolderInfoState
        {
            get
            {
                return _folderInfoState;
            }

            set
            {
                _folderInfoState = value;
                this.RaisePropertyChanged(() => this.FolderInfoState);
                // Icon depends on this state, so bindings to Icon are told to read it again.
                this.RaisePropertyChanged(() => this.Icon);
            }
        }

        public bool SubIconVisibility
        {
            get
            {
                // True only when the list exists and holds at least one subfolder.
                return SubFolders != null && SubFolders.Count() != 0;
            }
        }

        public override long Count
        {
            get
            {
                // A number of selected files in this subtree, because a FileInfo counts 1 only
                // when selected. The setter ignores its value.
                return SubFilesCount + SubFoldersCount;
            }
            set
            {
            }
        }

        public override long Size
        {
            get
            {
                // A disk node asks the drive for its used space on every read, ignoring the summed
                // totals. The setter ignores its value.
                if (FolderType == FolderTypeEnum.Disk)
                {
                    return FileSystemHelper.GetDriveUsedSize(Path);
                }
                else
                {
                    return SubFilesSize + SubFoldersSize;
                }
            }
            set
            {
            }
        }

        public long SubFilesCount
        {
            get
            {
                return _subFilesCount;
            }

            set
            {
                // Only the difference is passed up. Example: 3 set to 5 passes +2, and 5 set to 0
                // passes -5.
                var oldCount = SubFilesCount;
                _subFilesCount = value;
                this.RaisePropertyChanged(() => this.Count);

                UpdateParentSubFoldersCount(SubFilesCount - oldCount);
            }
        }

        public long SubFoldersCount
        {
            get
            {
                return _subFoldersCount;
            }

            set
            {
                // Same delta pattern as SubFilesCount.
                var oldCount = SubFoldersCount;
                _subFoldersCount = value;
                this.RaisePropertyChanged(() => this.Count);

                UpdateParentSubFoldersCount(SubFoldersCount - oldCount);
            }
        }

        public long SubFilesSize
        {
            get
            {
                return _subFilesSize;
            }

            set
            {
                // Same delta pattern, for bytes. Example: 1000 set to 400 passes -600.
                var oldSize = SubFilesSize;
                _subFilesSize = value;
                this.RaisePropertyChanged(() => this.Size);

                UpdateParentSubFoldersSize(SubFilesSize - oldSize);
            }
        }

        public long SubFoldersSize
        {
            get
            {
                return _subFoldersSize;
            }

            set
            {
                var oldSize = SubFoldersSize;
                _subFoldersSize = value;
                this.RaisePropertyChanged(() => this.Size);

                UpdateParentSubFoldersSize(SubFoldersSize - oldSize);
            }
        }

        public override FolderInfo Parent
        {
            get
            {
                return _parent;
            }

            set
            {
                _parent = value;
                this.RaisePropertyChanged(() => this.Parent);

                // Re-evaluates only the new parent's tri-state. Counts and sizes are moved by the
                // Add and Remove methods, not here.
                if (this.Parent != null)
                {
                    this.Parent.UpdateState();
                }
            }
        }

        public string Properties
        {
            get;
            set;
        }

        public override string Type
        {
            get
            {
                // Returns the literal "Folder"; assignments are ignored.
                return "Folder";
            }

            set
            {
            }
        }

        public ObservableList<FolderInfo> SubFolders
        {
            get
            {
                return _subFolders;
            }

            set
            {
                SetSubFoldersValue(value);
            }
        }

        public ObservableList<FileInfo> SubFiles
        {
            get
            {
                return _subFiles;
            }

            set
            {
                SetSubFilesValue(value);
            }
        }

        public FoldersSelectionState FoldersSelectionState
        {
            get
            {
                return _foldersSelectionState;
            }

            set
            {
                // An unchanged value returns at once, so nothing cascades.
                if (_foldersSelectionState == value)
                {
                    return;
                }

                _foldersSelectionState = value;
                this.RaisePropertyChanged(() => this.FoldersSelectionState);
                // Children are updated first, so the parent's UpdateState then sees their new
                // states.
                ChangeSubEntitiesState();

                if (this.Parent != null)
                {
                    this.Parent.UpdateState();
                }
            }
        }

        public override BitmapSource Icon
        {
            get
            {
                return GetIcon();
            }
        }

        #region ICloneable

        public object Clone()
        {
            // The initializer sets FoldersSelectionState before either list exists and while
            // Parent is null, so the cascade and the parent update it triggers find nothing to
            // change.
            FolderInfo newFolder = new FolderInfo(this.IsFake)
            {
                Caption = this.Caption,
                Date = this.Date,
                FolderType = this.FolderType,
                Path = this.Path,
                IsOpened = this.IsOpened,
                Properties = this.Properties,
                Type = this.Type,
                FoldersSelectionState = this.FoldersSelectionState,
                FolderInfoState = FolderInfoState.None,
                _subFiles = new ObservableList<FileInfo>(),
            };

            if (this.SubFiles != null)
            {
                // Each file is cloned from a snapshot of the list and comes back unselected.
                // Setting its Parent runs UpdateState on the new folder.
                foreach (var item in new List<FileInfo>(this.SubFiles).Select(item => item.Clone() as FileInfo))
                {
                    newFolder._subFiles.Add(item);
                    item.Parent = newFolder;
                }
            }

            newFolder._subFolders = new ObservableList<FolderInfo>();

            if (this.SubFolders != null)
            {
                // Subfolders are cloned recursively, so the copy is deep. Each cloned subfolder
                // keeps its source's selection state.
                foreach (var item in new List<FolderInfo>(this.SubFolders).Select(item => item.Clone() as FolderInfo))
                {
                    newFolder._subFolders.Add(item);
                    item.Parent = newFolder;
                }
            }

            // The lists were filled through the fields, bypassing the setters that sum them, so
            // the size totals are copied from this folder. The counts stay zero because no cloned
            // file is selected.
            newFolder.AddSubFilesSize(SubFilesSize);
            newFolder.AddSubFoldersSize(SubFoldersSize);
            // The clone has no Parent yet, so the UpdateExpand this triggers has no ancestors to
            // open.
            newFolder.IsExpanded = this.IsExpanded;

            return newFolder;
        }

        #endregion

        #region Get and Set 'SubFolders' and 'SubFiles'

        /// <summary>
        /// Zeroing first takes the old list's share off the ancestors, then the sums add the new
        /// list's share. Example: an old list worth 10 selected files and a new one worth 4 pass
        /// -10 and then +4.
        /// </summary>
        private void SetSubFoldersValue(ObservableList<FolderInfo> value)
        {
            this.SubFoldersSize = 0;
            this.SubFoldersCount = 0;
            _subFolders = value;
            if (this.SubFolders != null)
            {
                // Holds the list's SyncRoot during the sums, as UpdateState does while reading.
                lock (SubFolders.SyncRoot)
                {
                    this.SubFoldersSize = this.SubFolders.Sum(u => u.Size);
                    this.SubFoldersCount = this.SubFolders.Sum(u => u.Count);
                }
            }

            // Re-evaluates this folder's tri-state from the new children and, on a change, its
            // ancestors'.
            this.UpdateState();
            this.RaisePropertyChanged(() => this.SubFolders);
            // Subfolder changes are relayed through the same handler as file changes. A null list
            // has nothing to relay.
            if (_subFolders != null)
                _subFolders.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SubFilesCollectionChanged);
        }

        private void SetSubFilesValue(ObservableList<FileInfo> value)
        {
            this.SubFilesSize = 0;
            this.SubFilesCount = 0;
            _subFiles = value;
            if (SubFiles != null)
            {
                lock (SubFiles.SyncRoot)
                {
                    this.SubFilesSize = this.SubFiles.Sum(u => u.Size);
                    this.SubFilesCount = this.SubFiles.Sum(u => u.Count);
                }
            }

            this.UpdateState();
            this.RaisePropertyChanged(() => this.SubFiles);
            if (_subFiles != null)
                _subFiles.ObservableCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(this.SubFilesCollectionChanged);
        }

        /// <summary>
        /// Both child lists feed this handler, which forwards the arguments with this folder as
        /// sender.
        /// </summary>
        private void SubFilesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CollectionChanged(this, e);
        }

        #endregion

        /// <summary>
        /// Recurses depth-first. Files use Deselect, which leaves the counts alone, so this folder
        /// zeroes them itself below.
        /// </summary>
        public void DeselectAll()
        {
            if (SubFiles != null)
            {
                foreach (var item in SubFiles)
                {
                    item.Deselect();
                }
            }

            if (SubFolders != null)
            {
                foreach (var item in SubFolders)
                {
                    item.DeselectAll();
                }
            }

            // Deselect leaves the counts to this folder: the setters zero them and pass the
            // change to the ancestors, which re-evaluate their tri-state as well.
            SetFoldersSelectionStateWithoutUpdate(FoldersSelectionState.Unchecked);

            SubFilesCount = 0;
            SubFoldersCount = 0;

            this.RaisePropertyChanged(() => this.Count);
            this.RaisePropertyChanged(() => this.FoldersSelectionState);
        }

        /// <summary>
        /// Example: 5 files with 2 selected moves SubFilesCount from 2 to 5 and passes +3 upward.
        /// </summary>
        public void SelectAllFiles()
        {
            if (SubFiles != null)
            {
                foreach (var item in SubFiles)
                {
                    item.Select();
                }
            }

            if (SubFiles != null)
            {
                // Every file is now selected, so the file count equals the list length. The
                // setter passes the change to the ancestors' counts.
                SubFilesCount = SubFiles.Count;
            }

            this.RaisePropertyChanged(() => this.Count);
            this.UpdateState();
        }

        /// <summary>
        /// Mirror of SelectAllFiles. Setting the count to 0 passes minus the old count upward, and
        /// UpdateState then sets the tri-state from the flags.
        /// </summary>
        public void DeselectAllFiles()
        {
            if (SubFiles != null)
            {
                foreach (var item in SubFiles)
                {
                    item.Deselect();
                }
            }

            SubFilesCount = 0;

            this.RaisePropertyChanged(() => this.Count);
            this.UpdateState();
        }

        #region Sub Files and Folders Operations

        /// <summary>
        /// SubFolders must not be null. Order: the child enters the list, the totals rise by its
        /// current Count and Size, then setting Parent runs UpdateState on this folder.
        /// </summary>
        public void AddSubFolder(FolderInfo subFolder)
        {
            SubFolders.Add(subFolder);
            this.AddSubFoldersCount(subFolder.Count);
            AddSubFoldersSize(subFolder.Size);
            subFolder.Parent = this;
        }

        /// <summary>
        /// The totals are lowered by the child's current Count and Size, which must match what it
        /// contributed when added.
        /// </summary>
        public void RemoveSubFolder(FolderInfo subFolder)
        {
            SubFolders.Remove(subFolder);
            this.AddSubFoldersCount(-subFolder.Count);
            this.AddSubFoldersSize(-subFolder.Size);
            subFolder.Parent = null;
        }

        /// <summary>
        /// Same sequence as AddSubFolder, applied to the file totals.
        /// </summary>
        public void AddSubFile(FileInfo subFile)
        {
            SubFiles.Add(subFile);
            AddSubFilesCount(subFile.Count);
            AddSubFilesSize(subFile.Size);
            subFile.Parent = this;
        }

        public void RemoveSubFile(FileInfo subFile)
        {
            SubFiles.Remove(subFile);
            AddSubFilesCount(-subFile.Count);
            AddSubFilesSize(-subFile.Size);
            subFile.Parent = null;
        }

        /// <summary>
        /// Each file is handled like RemoveSubFile, with one count delta and one size delta per
        /// file.
        /// </summary>
        public void RemoveSubFiles(IEnumerable<FileInfo> files)
        {
            foreach (var file in files)
            {
                SubFiles.Remove(file);
                AddSubFilesCount(-file.Count);
                AddSubFilesSize(-file.Size);
                file.Parent = null;
            }
        }

        /// <summary>
        /// Like AddSubFile, but places the file at index in the list; the totals do not depend on
        /// position.
        /// </summary>
        public void InsertSubFile(int index, FileInfo subFile)
        {
            SubFiles.Insert(index, subFile);
            AddSubFilesCount(subFile.Count);
            AddSubFilesSize(subFile.Size);
            subFile.Parent = this;
        }

        public void RemoveAtSubFile(int index)
        {
            // Read before RemoveAt so its Count and Size are still known after it leaves the list.
            var subFile = SubFiles[index];
            SubFiles.RemoveAt(index);
            AddSubFilesCount(-subFile.Count);
            AddSubFilesSize(-subFile.Size);
            subFile.Parent = null;
        }

        #endregion

        /// <summary>
        /// Changes only this folder's state. Unlike the FoldersSelectionState setter, it does not
        /// cascade to children, but on a change the parent still re-evaluates.
        /// </summary>
        public void SetFoldersSelectionStateWithoutUpdate(FoldersSelectionState value)
        {
            if (_foldersSelectionState != value)
            {
                _foldersSelectionState = value;
                this.RaisePropertyChanged(() => this.FoldersSelectionState);

                if (this.Parent != null)
                {
                    this.Parent.UpdateState();
                }
            }
        }

        private BitmapSource GetIcon()
        {
            // Any of the three busy states shows the loading image.
            if ((this.FolderInfoState == FolderInfoState.IsLoading) ||
                (this.FolderInfoState == FolderInfoState.IsUnloading) ||
                (this.FolderInfoState == FolderInfoState.IsMovingToShredder))
            {
                if (_folderLoadingImage == null)
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri("pack://application:,,,/ShredderUIWpf.Common;component/Images/folder_loading.png");
                    image.EndInit();
                    image.Freeze();
                    _folderLoadingImage = image;
                }

                return _folderLoadingImage;
            }
            else
            {
                if (_folderImage == null)
                {
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.UriSource = new Uri("pack://application:,,,/ShredderUIWpf.Common;component/Images/folder.png");
                    image.EndInit();
                    image.Freeze();
                    _folderImage = image;
                }

                return _folderImage;
            }
        }

        /// <summary>
        /// Each notification goes both to this folder's own listeners and to the static
        /// PropertyChangedStatic, with the folder as sender.
        /// </summary>
        protected override void RaisePropertyChanged(string propertyName)
        {
            base.RaisePropertyChanged(propertyName);

            PropertyChangedStatic(this, new PropertyChangedEventArgs(propertyName));
        }

        private void ChangeSubEntitiesState()
        {
            // CheckedAny has no case, so a partial state leaves the children as they are.
            switch (this.FoldersSelectionState)
            {
                case FoldersSelectionState.Unchecked:
                    {
                        // The busy state shows the loading icon while the cascade runs, and None
                        // afterwards restores the folder icon.
                        this.FolderInfoState = FolderInfoState.IsUnloading;

                        if (SubFolders != null)
                        {
                            // Iterates a snapshot, so the loop is unaffected if the list changes
                            // while the children's setters run. Each file's IsSelected setter
                            // moves this folder's SubFilesCount by that file's delta.
                            foreach (var item in new List<FolderInfo>(SubFolders))
                            {
                                item.FoldersSelectionState = FoldersSelectionState.Unchecked;
                            }
                        }

                        if (SubFiles != null)
                        {
                            foreach (var item in new List<FileInfo>(SubFiles))
                            {
                                item.IsSelected = false;
                            }
                        }

                        this.FolderInfoState = FolderInfoState.None;
                        break;
                    }

                case FoldersSelectionState.CheckedAll:
                    {
                        this.FolderInfoState = FolderInfoState.IsLoading;
                        if (SubFolders != null)
                        {
                            foreach (var item in new List<FolderInfo>(SubFolders))
                            {
                                item.FoldersSelectionState = FoldersSelectionState.CheckedAll;
                            }
                        }

                        if (SubFiles != null)
                        {
                            foreach (var item in new List<FileInfo>(SubFiles))
                            {
                                item.IsSelected = true;
                            }
                        }

                        this.FolderInfoState = FolderInfoState.None;
                        break;
                    }
            }
        }

        public void UpdateState()
        {
            // Walks this folder and then each ancestor, recomputing each one from its direct
            // children only.
            for (var item = this; item != null; item = item.Parent)
            {
                bool allSubFoldersChecked = true;
                bool anySubFolderChecked = false;
                var count = 0L;

                bool allSubFilesChecked = true;
                bool anySubFileChecked = false;
                var countFiles = 0L;

                if (item.SubFolders != null)
                {
                    lock (item.SubFolders.SyncRoot)
                    {
                        count = item.SubFolders.Count;

                        foreach (var it in item.SubFolders)
                        {
                            if (it.FoldersSelectionState != FoldersSelectionState.CheckedAll)
                                allSubFoldersChecked = false;

                            //Включен хоть один из дочерних
                            if (it.FoldersSelectionState == FoldersSelectionState.CheckedAll ||
                                it.FoldersSelectionState == FoldersSelectionState.CheckedAny)
                                anySubFolderChecked = true;
                        }
                    }
                }

                if (item.SubFiles != null)
                {
                    lock (item.SubFiles.SyncRoot)
                    {
                        countFiles = item.SubFiles.Count;

                        foreach (var it in item.SubFiles)
                        {
                            //Включен хоть один из дочерних
                            if (it.IsSelected)
                                anySubFileChecked = true;
                            else
                                allSubFilesChecked = false;
                        }
                    }
                }

                // Update.
                if (allSubFilesChecked && allSubFoldersChecked)
                {
                    // A folder with no children leaves both "all" flags true but both counts at 0,
                    // so its state is left as it was. Example: 3 files with one selected and no
                    // subfolders gives CheckedAny.
                    if ((count != 0) || (countFiles != 0))
                    {
                        // Uses the setter without a cascade, so the children are not rewritten. A
                        // change there also starts a walk from the item's parent, which overlaps
                        // this loop.
                        item.SetFoldersSelectionStateWithoutUpdate(FoldersSelectionState.CheckedAll);
                    }
                }
                else
                {
                    if (anySubFileChecked || anySubFolderChecked)
                    {
                        item.SetFoldersSelectionStateWithoutUpdate(FoldersSelectionState.CheckedAny);
                    }
                    else
                    {
                        item.SetFoldersSelectionStateWithoutUpdate(FoldersSelectionState.Unchecked);
                    }
                }
            }
        }

        public void UpdateExpand()
        {
            // Starts at Parent, so this folder's own IsExpanded is not touched.
            for (var item = this.Parent; item != null; item = item.Parent)
            {
                if (!item.IsExpanded)
                {
                    item.IsExpanded = true;
                }
            }
        }

        public void SetFolderInfoStateForAncestors(FolderInfoState state)
        {
            for (var item = this.Parent; item != null; item = item.Parent)
            {
                // Example: with the parent IsLoading and the grandparent None, a call with
                // IsUnloading stops at the parent and changes neither. A call with IsLoading sets
                // every ancestor to IsLoading.
                if ((item.FolderInfoState == FolderInfoState.IsLoading) &&
                    (state == FolderInfoState.IsUnloading))
                {
                    break;
                }

                if (item.FolderInfoState != state)
                {
                    item.FolderInfoState = state;
                }
            }
        }

        internal void AddSubFilesSize(long added)
        {
            // The add is atomic, and the clamp below only replaces the total this add left, so
            // another thread's add in between is kept.
            var total = System.Threading.Interlocked.Add(ref _subFilesSize, added);
            
            if (total < 0)
            {
                lock (this)
                {
                    System.Threading.Interlocked.CompareExchange(ref _subFilesSize, 0, total);
                }
            }

            this.RaisePropertyChanged(() => this.Size);

            // The ancestors receive the full added value, not the change after clamping. Example:
            // a total of 100 plus -150 gives -50, which is clamped to 0, yet -150 is passed up.
            UpdateParentSubFoldersSize(added);
        }

        internal void AddSubFoldersSize(long added)
        {
            // Same atomic add and clamp as AddSubFilesSize, applied to the subfolder byte total.
            var total = System.Threading.Interlocked.Add(ref _subFoldersSize, added);

            if (total < 0)
            {
                lock (this)
                {
                    System.Threading.Interlocked.CompareExchange(ref _subFoldersSize, 0, total);
                }
            }

            this.RaisePropertyChanged(() => this.Size);

            UpdateParentSubFoldersSize(added);
        }

        internal void AddSubFoldersCount(long added)
        {
            // Same add and clamp, applied to the selected-file count of the subfolders. Count is
            // notified and the full delta goes upward.
            var total = System.Threading.Interlocked.Add(ref _subFoldersCount, added);
            
            if (total < 0)
            {
                lock (this)
                {
                    System.Threading.Interlocked.CompareExchange(ref _subFoldersCount, 0, total);
                }
            }

            this.RaisePropertyChanged(() => this.Count);

            UpdateParentSubFoldersCount(added);
        }

        internal void AddSubFilesCount(long added)
        {
            // Same add and clamp, applied to this folder's own selected-file count before the
            // delta goes upward.
            var total = System.Threading.Interlocked.Add(ref _subFilesCount, added);

            if (total < 0)
            {
                lock (this)
                {
                    System.Threading.Interlocked.CompareExchange(ref _subFilesCount, 0, total);
                }
            }

            this.RaisePropertyChanged(() => this.Count);

            UpdateParentSubFoldersCount(added);
        }
    }
}
