/*
 * Keeps a list of disks to scan, runs a cancellable multi-disk undelete scan over them, and sorts
 * each found file into a type chapter plus an all-files chapter. Disk add and delete events update
 * the list under a write lock until a scan begins. A scan request then starts an
 * UndeleteMultiScanOperation whose callbacks report progress, add files and publish the end of the
 * scan. Any change to a chapter's collection publishes that chapter's new count. When a scan
 * completes, a dialog shows the totals; on OK the recoverable files are grouped by the first
 * character of their path and passed on with a new-session event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using log4net;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using Unity;
using Shredder.Misc;
using ShredderComInterop.Undeleter;
using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.UndeleterModule.Model;
using ShredderUIWpf.UndeleterModule.Properties;
using ShredderUIWpf.UndeleterModule.Views;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf.UndeleterModule.ViewModels
{
    /// <summary>
    /// Shared state: _isManualScanning is true from BeginScanning until the scan completes, is
    /// cancelled or is stopped, and IsShreddingBegun stays true until a new session starts.
    /// </summary>
    public class UndeleterRecoveringProgressViewModel : NotificationObject
    {
        public readonly IEventAggregator _eventAggregator;
        private IExtensionAnalizerService _extensionAnalizerService;

        public UndeleterRecoveringProgressViewModel(IEventAggregator eventAggregator, IExtensionAnalizerService extensionAnalizerService)
        {
            _eventAggregator = eventAggregator;
            _extensionAnalizerService = extensionAnalizerService;
            isStopped = false;

            // Chapters and _allChapter are built before any subscription, so every handler that
            // runs afterwards finds them set.
            InitChapters();

            // Prism's Subscribe(action) runs handlers on the publisher's thread, which is why the
            // file-list handler below hands its work to the dispatcher.
            _eventAggregator.GetEvent<DiskToScannigAddedEvent>().Subscribe(OnDiskToScannigAddedEventCompleted);
            _eventAggregator.GetEvent<DiskToScannigDeletedEvent>().Subscribe(OnDiskToScannigDeletedEventCompleted);
            _eventAggregator.GetEvent<ScanningRequestEvent>().Subscribe(OnScanningRequestEventCompleted);
            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);
            _eventAggregator.GetEvent<DiskFreeAfterScanningPrepareEvent>().Subscribe(OnDiskFreeAfterScanningPrepareEventExecuted);
            _eventAggregator.GetEvent<DeletedFilesAddedEvent>().Subscribe(OnDeletedFilesAddedEventExecuted);
            _eventAggregator.GetEvent<ChangeCurrentChapterCommands>().Subscribe(OnChangeCurrentChapterCommandsExecuted);
        }

        private void OnChangeCurrentChapterCommandsExecuted(ChapterType obj)
        {
            // InitChapters creates one chapter per ChapterType, so each value finds exactly one
            // chapter; a type not in the list would set CurrentChapter to null.
            CurrentChapter = Chapters.FirstOrDefault(u => u.ChapterType == obj);
        }

        private void InitChapters()
        {
            // All is the eighth chapter and collects every file; the other seven hold one type
            // each.
            Chapters = new ObservableList<Chapter>()
            {
                new Chapter(ChapterType.Archives),
                new Chapter(ChapterType.Images),
                new Chapter(ChapterType.Videos),
                new Chapter(ChapterType.Other),
                new Chapter(ChapterType.Documents),
                new Chapter(ChapterType.Audios),
                new Chapter(ChapterType.Web),
                new Chapter(ChapterType.All)
            };

            _allChapter = Chapters.FirstOrDefault(u => u.ChapterType == ChapterType.All);

            foreach (var item in Chapters)
            {
                // The lambda captures this per-iteration local, so each handler reports the
                // chapter it was attached to.
                Chapter closure = item;
                // The handler is bound to the collection object present now;
                // ResetChaptersWithFiles replaces Content and has to attach a new handler.
                item.Content.ObservableCollection.CollectionChanged += (sender, args) => ChapterCollectionChanged(closure);
            }

            CurrentChapter = _allChapter;
        }

        private void ChapterCollectionChanged(Chapter chapter)
        {
            // Each change publishes the chapter's current count, so adding one scanned file sends
            // two publishes: one for its type chapter and one for All.
            _eventAggregator.GetEvent<ChapterCountChangedEvent>().Publish(new ChapterCountChangedEventArgs
            {
                Count = chapter.Content.Count,
                Type = chapter.ChapterType
            });
        }

        private void ResetChapters()
        {
            foreach (var item in Chapters)
            {
                // Clearing in place keeps the collections and handlers set up in InitChapters,
                // unlike ResetChaptersWithFiles, which swaps Content.
                item.Content.Clear();
            }
        }

        public UndeleterRecoveringProgressView View { get; set; }

        private void OnDeletedFilesAddedEventExecuted(IEnumerable<FileInfoToRecover> files)
        {
            // BeginInvoke queues the work and returns at once; the modal dialog and the bound
            // collections are then handled on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => DeletedFilesAdded(files)));
        }

        private void DeletedFilesAdded(IEnumerable<FileInfoToRecover> files)
        {
            if (_isManualScanning)
            {
                // Replacing the file list while a scan runs needs the user's confirmation. Only a
                // Yes cancels the scan and loads the new files; any other answer keeps the
                // running scan.
                if (MessageBox.ShowModal(MessageBoxType.Warning, MessageButtons.YesNo, Resource.Scanning_is_already_started_title, Resource.Scanning_is_already_started_message) == MessageBoxResult.Yes)
                {
                    if (_source != null)
                    {
                        _source.Cancel();
                    }

                    // Both branches publish this event before the chapters are reloaded.
                    _eventAggregator.GetEvent<CheckAllDisksToScanEvent>().Publish(true);
                    ResetChaptersWithFiles(files);
                }
            }
            else
            {
                _eventAggregator.GetEvent<CheckAllDisksToScanEvent>().Publish(true);
                ResetChaptersWithFiles(files);
            }
        }

        private ExtensionType GetFileType(string path)
        {
            // For a name with no dot, GetExtension returns an empty string, and that is what
            // Analyze receives.
            return _extensionAnalizerService.Analyze(System.IO.Path.GetExtension(GetPureName(path)));
        }

        public string GetPureName(string name)
        {
            // The ._sh suffix is stripped before the extension is taken, so "report.doc._sh" is
            // classified by ".doc", not "._sh". The match is case-sensitive, unlike the ToLower
            // checks in _runningScan_OnFileFound.
            if (name.EndsWith("._sh"))
            {
                // EndsWith has already matched, so LastIndexOf finds that final suffix;
                // "a._sh._sh" becomes "a._sh", with only one suffix removed.
                return name.Remove(name.LastIndexOf("._sh"));
            }
            else
            {
                return name;
            }
        }

        /// <summary>
        /// Sorting uses each item's stored ExtensionType, not the name-based GetFileType used for
        /// scanned files. The sequence is enumerated once per type chapter and once more for All.
        /// </summary>
        private void ResetChaptersWithFiles(IEnumerable<FileInfoToRecover> files)
        {
            foreach (var item in Chapters.Where(u => u != _allChapter))
            {
                // Items loaded through the constructor raise no CollectionChanged, because no
                // handler is attached yet, so the count is published explicitly below.
                item.Content = new ObservableList<FileInfoToRecover>(files.Where(u => Chapter.ExtensionTypeToChapterType(u.ExtensionType) == item.ChapterType));

                _eventAggregator.GetEvent<ChapterCountChangedEvent>().Publish(new ChapterCountChangedEventArgs
                {
                    Count = item.Content.Count,
                    Type = item.ChapterType
                });

                Chapter closure = item;
                // The handler on the old Content collection stays attached to that object; only
                // the new collection reports further changes.
                item.Content.ObservableCollection.CollectionChanged += (sender, args) => ChapterCollectionChanged(closure);
            }

            _allChapter.Content = new ObservableList<FileInfoToRecover>(files);
            _eventAggregator.GetEvent<ChapterCountChangedEvent>().Publish(new ChapterCountChangedEventArgs
            {
                Count = _allChapter.Content.Count,
                Type = _allChapter.ChapterType
            });

            // _allChapter is a field, not a loop variable, so it is captured directly.
            _allChapter.Content.ObservableCollection.CollectionChanged += (sender, args) => ChapterCollectionChanged(_allChapter);

            if (CurrentChapter != null)
            {
                // The lookup returns the same Chapter object, because only Content was replaced,
                // but the setter still raises PropertyChanged so bindings pick up the new Content.
                CurrentChapter = Chapters.FirstOrDefault(u => u.ChapterType == CurrentChapter.ChapterType);
            }
        }

        private void AddFileToChapters(FileInfoToRecover fileInfoToRecover)
        {
            // The type comes from the file name after the ._sh suffix is removed.
            var fileType = GetFileType(fileInfoToRecover.Name);
            // The lookup never yields All, because ExtensionTypeToChapterType has no case
            // returning it; it has one for each ExtensionType.
            var item = Chapters.FirstOrDefault(u => u.ChapterType == Chapter.ExtensionTypeToChapterType(fileType));
            // Each file goes into its type chapter and into the all-files chapter, so the All
            // count always equals the sum of the other seven.
            item.Content.Add(fileInfoToRecover);
            _allChapter.Content.Add(fileInfoToRecover);
        }

        /// <summary>
        /// States other than Start and Stop are ignored.
        /// </summary>
        public void OnScanningRequestEventCompleted(ScanningRequestState state)
        {
            if (state == ScanningRequestState.Start)
            {
                // If no disk is selected (for example, two disks, both unselected), the user is
                // told and nothing about the scan state changes.
                if (_disks.Count(u => u.IsSelected) <= 0)
                {
                    MessageBox.ShowModal(MessageBoxType.Information, MessageButtons.Ok, Resource.Start_Scanning, Resource.Scanning_Item_Missed_Message);
                    return;
                }

                BeginScanning(_disks);
            }
            else if (state == ScanningRequestState.Stop)
            {
                StopScanning();
            }
        }

        private void BeginScanning(IEnumerable<DiskInfo> disks)
        {
            // Results from any earlier scan are cleared before the new one starts.
            ResetChapters();
            _source = new CancellationTokenSource();
            // Each DiskInfo becomes a Disk with its Path and FullSize.
            var diskArray = disks
                .Select(u => new Disk()
            {
                Path = u.Path,
                Size = u.FullSize
            })
            .ToArray();

            // The operation receives every disk passed in. The IsSelected check above only decides
            // whether a scan may start; it does not filter which disks are scanned.
            _runningScan = new UndeleteMultiScanOperation(diskArray, _source.Token);

            _isManualScanning = true;
            _overallProgress = 0;
            // All four handlers are attached before Start, so no early callback goes unheard.
            _runningScan.OnProgress += new ContainingEventHandler<double>(_runningScan_OnProgress);
            _runningScan.OnFileFound += new ContainingEventHandler<FileRecord>(_runningScan_OnFileFound);
            _runningScan.OnComplete += new EventHandler(_runningScan_OnCompleted);
            _runningScan.OnCancel += new EventHandler(_runningScan_OnCancel);
            // Began goes out before the scan starts: a scan with nothing to report can end at once.
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
            {
                State = ShreddingState.Began,
                Source = ShreddingSource.RecoverScan
            });
            _runningScan.Start();
            isStopped = false;
            // While this is true the disk add and delete handlers return early. Only
            // OnStartNewSessionEventExecuted sets it back to false, so completion and stopping
            // leave the disk list frozen.
            IsShreddingBegun = true;
        }

        void _runningScan_OnProgress(object sender, ContainingEventArgs<double> e)
        {
            // The fraction is scaled to the same 0–100 range as the 100 published on completion;
            // 0.42 is published as 42.
            _eventAggregator.GetEvent<ChangedOverallProgressScanningEvent>().Publish(e.Data * 100);
        }

        void _runningScan_OnFileFound(object sender, ContainingEventArgs<FileRecord> e)
        {
            // Skips size-704 records named ._sh (any case) whose base name has no non-digit
            // character: "123._sh" is skipped, "12a._sh" is kept. An empty base name also passes
            // the digit test.
            if (e.Data.Size == 704 && !(Regex.IsMatch(Path.GetFileNameWithoutExtension(e.Data.Name), @"\D")) && Path.GetExtension(e.Data.Name).ToLower() == "._sh")
            {
                return;
            }
            // Also skips empty ._sh records whose base name begins with two underscores, such as
            // "__x._sh" with size 0.
            if (e.Data.Size == 0 && Path.GetFileNameWithoutExtension(e.Data.Name).StartsWith("__") && Path.GetExtension(e.Data.Name).ToLower() == "._sh")
            {
                return;
            }
            // Every other record becomes a FileInfoToRecover in its type chapter and in All.
            AddFileToChapters(new FileInfoToRecover(e.Data));
        }

        void _runningScan_OnCompleted(object sender, EventArgs e)
        {
            _log.Info("Scanning completed");
            _isManualScanning = false;
            // A completed scan has covered every disk.
            _overallProgress = 100;
            _eventAggregator.GetEvent<ChangedOverallProgressScanningEvent>().Publish(_overallProgress);
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
            {
                State = ShreddingState.Ended,
                Source = ShreddingSource.RecoverScan
            });


            // The summary dialog is queued on the UI thread, so the counts are read when it runs,
            // not when the scan completes.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                var count = _allChapter.Content.Count();

                // Only files whose status is not Unrecoverable count as recoverable. The same filter
                // decides which files are handed on in
                // OnDiskFreeAfterScanningPrepareEventExecuted.
                var notEmptyCount = _allChapter.Content.Count(u => u.RecoverStatus != RecoverStatus.Unrecoverable);
                
                // The note gets the total, the recoverable count and their difference; 10 files
                // with 7 recoverable give 10, 7 and 3.
                var res = new ShredderUIWpf.Common.Controls.MessageBoxDialog(MessageBoxType.Question, MessageButtons.OkCancel, Resource.Notification, Resource.Scanning_completed, true, null, Resource.Scanning_completed_header, string.Format(Resource.Scanning_completed_note, count, notEmptyCount, count - notEmptyCount), null);
                res.NoteBold = Resource.Scanning_complete_boldnote;
                res.ShowDialog();

                // Only OK hands the files on; any other result leaves them in the chapters.
                if (res.Result == MessageBoxResult.OK)
                {
                    OnDiskFreeAfterScanningPrepareEventExecuted(true);
                }
            }));
        }

        void _runningScan_OnCancel(object sender, EventArgs e)
        {
            // A cancelled scan publishes Ended just as a completed one does, but it shows no
            // dialog and publishes no progress.
            _eventAggregator.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg()
            {
                State = ShreddingState.Ended,
                Source = ShreddingSource.RecoverScan
            });
            _isManualScanning = false;
        }

        private void StopScanning()
        {
            // _source is only created in BeginScanning. The running operation reports its end
            // through OnCancel.
            if (_source != null)
                _source.Cancel();

            // The value is only stored here; no progress event is published.
            _overallProgress = 100;
            _isManualScanning = false;
            isStopped = false;
        }

        public bool IsShreddingBegun
        {
            // IsNoShreddingBegun is derived from this value, so both notifications are raised.
            get { return _isShreddingBegun; } set { _isShreddingBegun = value; RaisePropertyChanged(() => IsShreddingBegun); RaisePropertyChanged(() => IsNoShreddingBegun); }
        }
        public bool IsNoShreddingBegun
        {
            get { return !IsShreddingBegun; }
        }
        public Chapter CurrentChapter
        {
            get { return _currentChapter; }
            set { _currentChapter = value; RaisePropertyChanged(() => CurrentChapter); }
        }

        public ObservableList<Chapter> Chapters
        {
            get { return _chapters; }
            set { _chapters = value; RaisePropertyChanged(() => Chapters); }
        }
        #region Fields

        /// <summary>
        /// The disk add and delete handlers change this list only while holding _disksLock.
        /// </summary>
        private readonly List<DiskInfo> _disks = new List<DiskInfo>();
        private readonly ReaderWriterLockSlim _disksLock = new ReaderWriterLockSlim();
        private readonly List<string> _filesToProcessing = new List<string>();
        private readonly ILog _log = LogManager.GetLogger(typeof(UndeleterRecoveringProgressViewModel));
        private volatile bool isStopped;
        private Task _stopScanningTask;

        private bool _isManualScanning;
        private double _overallProgress;

        private UndeleteMultiScanOperation _runningScan;
        private CancellationTokenSource _source;
        private readonly IUnityContainer _container;

        private ObservableList<Chapter> _chapters;
        private Chapter _currentChapter;

        private bool _isShreddingBegun;

        private Chapter _allChapter;

        #endregion

        #region EventCallings

        public void OnDiskToScannigAddedEventCompleted(DiskInfo item)
        {
            // Calls are ignored when there is no WPF Application or once a scan has begun.
            if (Application.Current == null || IsShreddingBegun) return;
            try
            {
                _disksLock.EnterWriteLock();
                // Duplicates are detected by Path, so adding a second DiskInfo for the same path
                // keeps the first object.
                var d = _disks.FirstOrDefault(i => i.Path == item.Path);

                if (d == null)
                {
                    _disks.Add(item);
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            finally
            {
                _disksLock.ExitWriteLock();
            }
        }

        public void OnDiskToScannigDeletedEventCompleted(DiskInfo item)
        {
            if (Application.Current == null || IsShreddingBegun) return;
            try
            {
                _disksLock.EnterWriteLock();
                // List.Remove matches by the type's equality, not by Path as adding does; an item
                // that is not found is a no-op.
                _disks.Remove(item);
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
            finally
            {
                _disksLock.ExitWriteLock();
            }
        }

        private void OnDiskFreeAfterScanningPrepareEventExecuted(bool e)
        {
            // Takes the first character of each recoverable file's path, one entry per distinct
            // value; "C:\a.txt" and "C:\b.txt" both yield "C".
            var allPaths = _allChapter.Content
                .Where(u => u.RecoverStatus != RecoverStatus.Unrecoverable)
                .Select(u => u.Path.Substring(0, 1))
                .Distinct()
                .ToList();


            // Stays null when no file is recoverable, and null is what DiskFilesAddedEvent then
            // receives.
            Dictionary<string, IEnumerable<FileInfoToRecover>> filesToAdd = null;

            foreach (var path in allPaths)
            {
                var pathValue = path.Substring(0, 1);
                // Groups the recoverable files by that first character; for "C:\a", "C:\b" and
                // "D:\c" the groups are "C" with two files and "D" with one.
                var list = _allChapter.Content.ObservableCollection
                    .Where(f => f.RecoverStatus != RecoverStatus.Unrecoverable && f.Path.StartsWith(pathValue))
                    .ToList();

                if (list != null && list.Count > 0)
                {
                    if (filesToAdd == null)
                    {
                        filesToAdd = new Dictionary<string, IEnumerable<FileInfoToRecover>>();
                    }

                    filesToAdd.Add(pathValue, list);
                }
            }

            // The new-session event also reaches this class and clears the chapters synchronously,
            // so it goes out only once the files are collected.
            _eventAggregator.GetEvent<StartNewSessionEvent>().Publish(true);
            // After the new session the view switches, then the path keys and the grouped files
            // are published, in that order.
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
            _eventAggregator.GetEvent<DisksAddedEvent>().Publish(allPaths);
            _eventAggregator.GetEvent<DiskFilesAddedEvent>().Publish(filesToAdd);
        }

        private void OnStartNewSessionEventExecuted(bool res)
        {
            // Setting this to false lets the disk add and delete handlers change the list again.
            IsShreddingBegun = false;
            _filesToProcessing.Clear();
            _disks.Clear();
            _runningScan = null;
            // The chapters are cleared in place, so their existing count handlers keep reporting.
            ResetChapters();
            _log.Info("New shredding session started");
        }

        #endregion
    }
}
