/*
 * Wraps a DiskPiece with the state the progress view binds to: wipe status, error text, progress
 * and sizes, deletion, recoverability and expansion flags, and a parent link that builds the tree.
 * Most setters raise PropertyChanged through NotificationObject on every assignment, even of an
 * equal value. Lists assigned to Content forward their changes to the static ContentChanged event.
 * Process and the two sizes are plain here; ExtendedFileInfo and ExtendedFolderInfo override them,
 * and UpdateMe re-raises their notifications on demand.
 */
using System;
using System.Collections.Specialized;
using log4net;
using Microsoft.Practices.Prism.ViewModel;
using ShredderComInterop;
using ShredderUIWpf.Common.Model;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;
using Status = ShredderComInterop.Wiper.WipeStatus;

namespace ShredderUIWpf.FilesShreddingProgressModule.Model
{
    public class ExtendedDiskPiece : NotificationObject, IDiskPiece
    {
        public ExtendedDiskPiece()
        {
            // A new piece starts as Unknown, which ProcessStatusConverter shows as its unformatted
            // text.
            Status = Status.Unknown;
        }

        /// <summary>
        /// Followed upward by ExtendedFileInfo to add shredded bytes to each ancestor; null marks
        /// the top of the chain.
        /// </summary>
        public ExtendedFolderInfo ParentExtendedFolderInfo { get; set; }

        public Guid Id { get { return _id; } }
        /// <summary>
        /// Fresh per instance, so two wrappers of the same DiskPiece still have different Ids.
        /// </summary>
        private Guid _id = Guid.NewGuid();
        private readonly ILog _log = LogManager.GetLogger(typeof(ExtendedDiskPiece));
        private bool _isDeleted;
        private bool _isRecoverable;
        private DiskPiece _diskPiece;

        private ObservableList<ExtendedDiskPiece> _content;
        public ObservableList<ExtendedDiskPiece> Content
        {
            get { return _content; }
            set 
            { 
                _content = value;

                // A handler is attached to each list assigned (none for null) and forwards its
                // changes to the static ContentChanged with this piece as sender.
                if (_content != null)
                _content.ObservableCollection.CollectionChanged += (sender, e) =>
                                                                {
                                                                    // Never null, thanks to the empty default handler.
                                                                    ContentChanged.Invoke(this, e);
                                                                };
            }
        }

        public DiskPiece DiskPiece
        {
            get { return _diskPiece; }
            set
            {
                _diskPiece = value;
                RaisePropertyChanged(() => DiskPiece);
            }
        }

        /// <summary>
        /// Static, so one subscriber receives content changes from every piece; the sender tells
        /// them apart. The empty default handler lets pieces change with no subscriber.
        /// </summary>
        public static event EventHandler<NotifyCollectionChangedEventArgs> ContentChanged = delegate { };

        /// <summary>
        /// No change notification is raised for this property.
        /// </summary>
        public DiskPiece RestoreTo { get; set; }

        /// <summary>
        /// No notification here; the overrides in the file and folder types raise it, or UpdateMe
        /// does.
        /// </summary>
        public virtual double Process { get; set; }
        public virtual long ShreddedSize { get; set; }
        public virtual long SelectedSize { get; set; }

        public bool IsDeleted
        {
            get { return _isDeleted; }
            set
            {
                // Deleting also excludes the piece from shredding, and undeleting clears the
                // exclusion; the exclusion's notification is raised first, through its own setter.
                IsExcludedFromShredding = _isDeleted = value;
                RaisePropertyChanged(() => IsDeleted);
            }
        }

        public bool IsRecoverable
        {
            get { return _isRecoverable; }
            set
            {
                _isRecoverable = value;
                RaisePropertyChanged(() => IsRecoverable);
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                _isExpanded = value;
                RaisePropertyChanged(() => IsExpanded);
            }
        }

        private Status _status;

        public Status Status
        {
            get { return _status; }
            set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        private string _errorMessage;
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                _errorMessage = value;
                RaisePropertyChanged(() => ErrorMessage);
            }
        }

        private bool _isExcludedFromShredding;

        public bool IsExcludedFromShredding
        {
            get { return _isExcludedFromShredding; }
            set
            {
                // Setting this alone leaves IsDeleted unchanged.
                _isExcludedFromShredding = value;
                RaisePropertyChanged(() => IsExcludedFromShredding);
            }
        }

        /// <summary>
        /// Forces the view to re-read Process, Status and IsDeleted, logging the piece's state
        /// first; "Unknonw" stands in the log for a missing DiskPiece.
        /// </summary>
        public void UpdateMe()
        {
            _log.InfoFormat("UpdateMe. Path: {0}, Process: {1}, IsDeleted: {2}, Status: {3}, Error: {4}",
                DiskPiece == null ? "Unknonw" : DiskPiece.Path, Process, IsDeleted, Status, ErrorMessage);

            // A handler exception is logged and swallowed, and the notifications after the one
            // that threw are skipped.
            try {
                RaisePropertyChanged(() => Process);
                RaisePropertyChanged(() => Status);
                RaisePropertyChanged(() => IsDeleted);
            }
            catch (Exception ex) {
                _log.InfoFormat("UpdateMe.Error Path: {0}, Process: {1}, IsDeleted: {2}, Status: {3}, Error: {4}, Ex: {5}",
                DiskPiece == null ? "Unknonw" : DiskPiece.Path, Process, IsDeleted, Status, ErrorMessage, ex.Message);
            }
        }

    }

}
