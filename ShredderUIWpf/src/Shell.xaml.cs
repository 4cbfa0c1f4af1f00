/*
 * Hosts the application's main window and ties the other modules together through the Prism event
 * aggregator: the constructor subscribes handlers that turn module events into layout changes,
 * status-bar text, tray-icon menus and taskbar progress. Shared private state links these
 * handlers. The current view, the selection flags and the shredding-in-progress flag decide which
 * status message and which tray entries appear, and two status stacks let a high-priority message
 * cover the normal one. On load the window is fitted into the work area, the tray icon is built on
 * a retry loop, and a background scan for recoverable deleted files starts. The scan's results are
 * kept for the notification popups that later open the Undeleter or FreeDiskSpace view. A native
 * window hook reshapes the maximized bounds so the window fills the work area of the monitor it is
 * on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using H.NotifyIcon;
using H.NotifyIcon.Core;
using log4net;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Unity;
using ShredderComInterop.Undeleter;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.ControlPanelModule.Repositories;
using ShredderUIWpf.ControlPanelModule.Services;
using ShredderUIWpf.ControlPanelModule.ViewModels;
using ShredderUIWpf.FreeDiskSpaceModule.Views;
using ShredderUIWpf.SettingsModule.Model;
using ShredderUIWpf.SettingsModule.Views;
using ShredderUIWpf.UndeleterModule.Views;
using ShredderUIWpf.WinApi;
using SystemParameters = System.Windows.SystemParameters;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using MessageBox = ShredderUIWpf.Common.Model.MessageBox;
using MessageBoxResult = ShredderUIWpf.Common.Model.MessageBoxResult;

namespace ShredderUIWpf
{
    /// <summary>
    /// Interaction logic for Shell.xaml
    /// </summary>
    public partial class Shell : Window
    {
        #region PInvoke structures
        /// <summary>
        /// Declared as a class so GetMonitorInfo receives a reference and fills it in place. cbSize
        /// is preset to the marshaled size, which the Win32 call requires before it writes
        /// anything. rcMonitor is the whole display and rcWork the part left free by taskbars, both
        /// in virtual-screen coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        /// <summary>
        /// Mirrors the Win32 POINT: two ints in native order. A struct's default layout is
        /// sequential, so it can sit inside MINMAXINFO when that is marshaled.
        /// </summary>
        public struct POINT
        {
            public int x;
            public int y;

            public POINT(int x, int y)
            {
                this.x = x;
                this.y = y;
            }
        };
        /// <summary>
        /// Mirrors the Win32 RECT, holding edge coordinates rather than a size. For example,
        /// RECT(10, 20, 110, 70) has Width 100 and Height 50.
        /// </summary>
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;

            public static readonly RECT Empty = new RECT();

            public int Width
            {
                get { return Math.Abs(right - left); }
            }
            public int Height
            {
                get { return bottom - top; }
            }

            public RECT(int left, int top, int right, int bottom)
            {
                this.left = left;
                this.top = top;
                this.right = right;
                this.bottom = bottom;
            }
            public RECT(RECT rcSrc)
            {
                left = rcSrc.left;
                top = rcSrc.top;
                right = rcSrc.right;
                bottom = rcSrc.bottom;
            }

            /// <summary>
            /// True when either dimension is zero or negative. For example, left 5 and right 5 give
            /// an empty rectangle whatever the height.
            /// </summary>
            public bool IsEmpty
            {
                get { return left >= right || top >= bottom; }
            }
            public override string ToString()
            {
                if (this == Empty)
                {
                    return "RECT {Empty}";
                }
                return "RECT { left : " + left + " / top : " + top + " / right : " + right + " / bottom : " + bottom + " }";
            }
            public override bool Equals(object obj)
            {
                if (!(obj is RECT)) { return false; }
                return (this == (RECT)obj);
            }

            /// <summary>
            /// Sums the four edges, so equal rectangles hash alike as the == operator requires.
            /// Different rectangles may still collide.
            /// </summary>
            public override int GetHashCode()
            {
                return left.GetHashCode() + top.GetHashCode() + right.GetHashCode() + bottom.GetHashCode();
            }
            public static bool operator ==(RECT rect1, RECT rect2)
            {
                return (rect1.left == rect2.left && rect1.top == rect2.top && rect1.right == rect2.right && rect1.bottom == rect2.bottom);
            }
            public static bool operator !=(RECT rect1, RECT rect2)
            {
                return !(rect1 == rect2);
            }
        }
        /// <summary>
        /// Field order must match the native MINMAXINFO, because WmGetMinMaxInfo copies it from
        /// lParam by position and writes it back. Only ptMaxPosition and ptMaxSize are changed
        /// there.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        };
        #endregion

        private static bool _inBlock;
        private readonly IUnityContainer _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IExtensionAnalizerService _extensionAnalizerService;
        private readonly IFolderInfoService _folderInfoService;
        private readonly IPresetRepository _presetRepository;
        private readonly ICustomMethodsService _customMethodsService;
        private readonly WindowUISettings _settings;
        /// <summary>
        /// Normal status messages, with the top entry as the current one. GetCurrentStatus reads it
        /// only while _highPriorityStatuses is empty.
        /// </summary>
        private readonly Stack<string> _statuses;
        /// <summary>
        /// Messages that override the normal stack. OnShreddingEventExecuted pushes one when a
        /// files or disk run begins and pops it when that run ends.
        /// </summary>
        private readonly Stack<string> _highPriorityStatuses = new Stack<string>();
        private readonly ILog _log = LogManager.GetLogger(typeof(Shell));

        // The home page is the view shown at start.
        private MainWindowViews _currentView = MainWindowViews.Home;
        /// <summary>
        /// Keys of every caller that asked for the wait cursor. It is a list, not a set, so a key
        /// requested twice must be released twice before the arrow returns.
        /// </summary>
        private List<string> _cursorWaitingStack = new List<string>();
        private MenuItem _exitShredder;

        /// <summary>
        /// The three selection flags are set by their selection-changed events and read by
        /// GetStatusFromCurrentView to pick between the two status texts of a view.
        /// </summary>
        private bool _isAnyDiskToScanSelected;
        private bool _isAnyDisksToShreddingSelected;
        private bool _isAnyFilesToShreddingSelected;
        /// <summary>
        /// True while the micro panel is up because the cursor is over the tray. MouseInTray uses
        /// it to publish only once per hover, not on every mouse move.
        /// </summary>
        private bool _isInTray;
        /// <summary>
        /// Toggled by left clicks on the tray icon while shredding, and cleared when the mini panel
        /// reports it was closed.
        /// </summary>
        private bool _isMiniShown;
        /// <summary>
        /// Set when a run begins and cleared when it ends or a new session starts. It gates the
        /// close prompt and both tray panels.
        /// </summary>
        private bool _isShreddingInProgress;
        /// <summary>
        /// Stays false until the first OnUpdateWindowUIElementsEvent. Until then
        /// DirectoryExplorerRegionSizeChanged does not save column widths, so the initial layout
        /// cannot overwrite saved settings.
        /// </summary>
        private bool _isViewActivated;

        private TaskbarIcon _notifyIcon;
        private MenuItem _openEasyShredder;
        /// <summary>
        /// Every record the background scan reports, unrecoverable ones included. It is handed to
        /// the Undeleter view when the user picks "show results".
        /// </summary>
        private readonly List<FileInfoToRecover> _resultOfBackgroundScanningDisks = new List<FileInfoToRecover>();
        /// <summary>
        /// Counts only records whose status is not Unrecoverable. This is the number shown in the
        /// completion notification.
        /// </summary>
        private long _totalVisibleFiles;

        /// <summary>
        /// A WinForms timer ticks on the thread that created it, which is the dispatcher thread
        /// running ShowNotify. TrayTimerTick can therefore touch window state directly.
        /// </summary>
        private System.Windows.Forms.Timer _trayTimer;
        /// <summary>
        /// Built in ShowNotify in a fixed order: pause/resume item, cancel item, separator.
        /// OnShreddingEventExecuted relies on the pause/resume item being at index 0.
        /// </summary>
        private List<Control> _visibleOnlyWhileShredding;

        /// <summary>
        /// First characters of the paths of recoverable files, without duplicates. Published with
        /// DisksAddedEvent when the user asks to shred them.
        /// </summary>
        private List<string> _disks = new List<string>();

        /// <summary>
        /// The modules (workspaces) whose views make up each chapter.
        /// </summary>
        private static readonly Dictionary<MainWindowViews, string[]> _chapterWorkspaces = new Dictionary<MainWindowViews, string[]>
        {
            { MainWindowViews.Folder, new[] { "FoldersModule", "FilesShreddingProgressModule" } },
            { MainWindowViews.FreeDiskSpace, new[] { "FreeDiskSpaceModule" } },
            { MainWindowViews.EntireDiskSpace, new[] { "EntireDiskShreddingModule" } },
            { MainWindowViews.Undeleter, new[] { "UndeleterModule" } }
        };

        /// <summary>
        /// The settings are resolved and the XAML tree is built before any handler is wired, since
        /// the handlers write to named elements and to _settings. All event-aggregator
        /// subscriptions are made here, so the window reacts to module events from construction
        /// onward.
        /// </summary>
        public Shell(IEventAggregator eventAggregator,
                     IUnityContainer container,
                     IExtensionAnalizerService extensionAnalizerService,
                     IFolderInfoService folderInfoService,
                     IPresetRepository presetRepository,
                     ICustomMethodsService customMethodsService)
        {
            _statuses = new Stack<string>();
            _isViewActivated = false;
            // The registered IWindowUISettings must be a WindowUISettings; otherwise the as cast
            // leaves _settings null and every later settings read fails.
            _settings = container.Resolve<IWindowUISettings>() as WindowUISettings;
            InitializeComponent();

            // ShellLoaded does the work-area clamp, builds the tray icon and starts the background
            // scan.
            Loaded += ShellLoaded;
            Activated += ShellActivated;

            // SourceInitialized fires once the native window handle exists, the earliest point at
            // which a message hook can be attached.
            SourceInitialized += ShellSourceInitialized;

            SizeChanged += ShellSizeChanged;
            StateChanged += Shell_OnStateChanged;

            _eventAggregator = eventAggregator;
            _container = container;
            _extensionAnalizerService = extensionAnalizerService;
            _folderInfoService = folderInfoService;
            _presetRepository = presetRepository;
            _customMethodsService = customMethodsService;

            _eventAggregator.GetEvent<GridExplorerVisibilityModeChangedEvent>().Subscribe(OnGridExplorerVisibilityModeChangedEventExecuted);
            _eventAggregator.GetEvent<MiniNotificationClosedEvent>().Subscribe(OnMiniNotificationClosedEventExecuted);
            Closing += ShellClosing;
            _eventAggregator.GetEvent<PutOnTopEvent>().Subscribe(OnPutOnTopEventExecuted);
            _eventAggregator.GetEvent<ShreddingEvent>().Subscribe(OnShreddingEventExecuted);

            _eventAggregator.GetEvent<StartNewSessionEvent>().Subscribe(OnStartNewSessionEventExecuted);

            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Subscribe(ChangedCurrentMainWindowViewEventCompleted);
            _eventAggregator.GetEvent<ChangedMainWindowOrientationEvent>().Subscribe(ChangedMainWindowOrientationEventCompleted);

            _eventAggregator.GetEvent<UpdateWindowUIElementsEvent>().Subscribe(OnUpdateWindowUIElementsEvent);
            _eventAggregator.GetEvent<RequestWaitingCursorEvent>().Subscribe(OnRequestWaitingCursorEvent);
            _eventAggregator.GetEvent<RequestNormalCursorEvent>().Subscribe(OnRequestNormalCursorEvent);
            _eventAggregator.GetEvent<ChangedOverallProgressFilesEvent>().Subscribe(OnChangedOverallProgressEventExecuted);

            _eventAggregator.GetEvent<WindowMakeMeActvieEvent>().Subscribe(OnWindowMakeMeActiveEventExecuted);

            _eventAggregator.GetEvent<UpdateLicenseDetailsEvent>().Subscribe(OnUpdateLicenseDetailsEventExecuted);

            _eventAggregator.GetEvent<AttentionNotifyPopupShredResultsEvent>().Subscribe(OnAttentionNotifyPopupShredResultsEventExecuted);
            _eventAggregator.GetEvent<AttentionNotifyPopupShowResultsEvent>().Subscribe(OnAttentionNotifyPopupShowResultsEventExecuted);

            _eventAggregator.GetEvent<PopStatusEvent>().Subscribe(OnPopStatusEventExecuted);
            _eventAggregator.GetEvent<PushStatusEvent>().Subscribe(OnPushStatusEventExecuted);

            _eventAggregator.GetEvent<PopHighPriprityStatusEvent>().Subscribe(OnPopHighPriorityStatusEventExecuted);
            _eventAggregator.GetEvent<PushHighPriprityStatusEvent>().Subscribe(OnPushHighPriorityStatusEventExecuted);

            _eventAggregator.GetEvent<MethodsSelectionStartEvent>().Subscribe(OnMethodsSelectionStartEventExecuted);
            _eventAggregator.GetEvent<MethodsSelectionEndEvent>().Subscribe(OnMethodsSelectionEndEventExecuted);

            _eventAggregator.GetEvent<AnyFilesToShreddingSelectedChangedEvent>().Subscribe(OnAnyFilesToShreddingSelectedChangedEventExecuted);
            _eventAggregator.GetEvent<AnyDisksToShreddingSelectedChangedEvent>().Subscribe(OnAnyDisksToShreddingSelectedChangedEventExecuted);
            _eventAggregator.GetEvent<AnyDisksToScanSelectedChangedEvent>().Subscribe(OnAnyDisksToScanSelectedChangedEventExecuted);

            _eventAggregator.GetEvent<BrowseToDiskPieceEvent>().Subscribe(OnBrowseToFolderEventExecuted);

            _eventAggregator.GetEvent<FreeDiskSpaceAdjustUI>().Subscribe(OnFreeDiskSpaceAdjustUI);
            _eventAggregator.GetEvent<ToggleBackgroundText>().Subscribe(OnToggleBackgroundText);

            // The view model becomes the DataContext, so XAML bindings and the combo-box handlers
            // below reach it.
            var controlPanelViewModel = new ControlPanelViewModel(_folderInfoService,
                    _presetRepository,
                    _customMethodsService,
                    _eventAggregator,
                    _container);
            DataContext = controlPanelViewModel;
            // The control panel module's view resolves this same view model, so both show one method
            // list.
            _container.RegisterInstance(controlPanelViewModel);

            // The home view gets its own view model, built on the same aggregator and container,
            // so its events reach this window's handlers.
            homeView.Init(new global::ShredderUIWpf.HomeModule.ViewModels.HomeViewModel(eventAggregator, container));

            ResizeMode = ResizeMode.CanResizeWithGrip;
            NameAndVersionHomeTextBlock.Text = string.Format("v {0}", Assembly.GetEntryAssembly().GetName().Version);
        }

        /// <summary>
        /// The dropdown open and close handlers forward to the view model's start and end commands.
        /// Both cast DataContext, so they assume it is still the ControlPanelViewModel set in the
        /// constructor.
        /// </summary>
        private void ComboBox_DropDownOpened(object sender, EventArgs e)
        {
            (DataContext as ControlPanelViewModel).MethodsSelectionStartCommand.Execute(true);
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            (DataContext as ControlPanelViewModel).MethodsSelectionEndCommand.Execute(true);
        }
        /// <summary>
        /// Each selection change recomputes the status text, because GetStatusFromCurrentView picks
        /// its message from these flags.
        /// </summary>
        private void OnAnyDisksToScanSelectedChangedEventExecuted(bool obj)
        {
            _isAnyDiskToScanSelected = obj;
            ShowStatus();
        }
        private void OnAnyDisksToShreddingSelectedChangedEventExecuted(bool obj)
        {
            _isAnyDisksToShreddingSelected = obj;
            ShowStatus();
        }

        private void OnAnyFilesToShreddingSelectedChangedEventExecuted(bool obj)
        {
            _isAnyFilesToShreddingSelected = obj;
            ShowStatus();
        }

        /// <summary>
        /// Pushes a hint over the current status while the method list is open. The matching pop in
        /// OnMethodsSelectionEndEventExecuted restores whatever was below it.
        /// </summary>
        private void OnMethodsSelectionStartEventExecuted(bool obj)
        {
            _eventAggregator.GetEvent<PushStatusEvent>().Publish(Properties.Resources.Select_Shredding_MethodMessage);
        }

        private void OnMethodsSelectionEndEventExecuted(bool obj)
        {
            _eventAggregator.GetEvent<PopStatusEvent>().Publish(true);
        }

        /// <summary>
        /// Replaces the top normal status by popping and then pushing. On an empty stack the pop
        /// does nothing, so the stack grows to one entry. For example, [Home message] becomes
        /// [Folder message].
        /// </summary>
        private void ChangeMessageTo(string message)
        {
            _eventAggregator.GetEvent<PopStatusEvent>().Publish(true);
            _eventAggregator.GetEvent<PushStatusEvent>().Publish(message);
        }

        /// <summary>
        /// High-priority pushes and pops go through the aggregator, so other subscribers see them
        /// in the same order as this window.
        /// </summary>
        private void ShowHighPriorityStatus(string message)
        {
            _eventAggregator.GetEvent<PushHighPriprityStatusEvent>().Publish(message);
        }

        private void HideHighPriorityStatus()
        {
            _eventAggregator.GetEvent<PopHighPriprityStatusEvent>().Publish(true);
        }

        /// <summary>
        /// PushToStatusStack already schedules a display, so nothing more is needed here.
        /// </summary>
        private void OnPushHighPriorityStatusEventExecuted(string message)
        {
            PushToStatusStack(_highPriorityStatuses, message);
        }

        /// <summary>
        /// A pop uncovers either the next high-priority message or, once the stack is empty, the
        /// normal status, so a redisplay is scheduled.
        /// </summary>
        private void OnPopHighPriorityStatusEventExecuted(bool obj)
        {
            PopFromStatusStack(_highPriorityStatuses);
            ShowCurrentStatusDispatched();
        }

        private void OnPushStatusEventExecuted(string message)
        {
            PushToStatusStack(_statuses, message);
            ShowCurrentStatusDispatched();
        }

        private void OnPopStatusEventExecuted(bool obj)
        {
            PopFromStatusStack(_statuses);
            ShowCurrentStatusDispatched();
        }

        private void PushToStatusStack(Stack<string> statuses, string message)
        {
            statuses.Push(message);
            ShowCurrentStatusDispatched();
        }

        /// <summary>
        /// BeginInvoke queues ShowCurrentStatus on the dispatcher instead of running it inline.
        /// Each queued call reads the stacks as they are when it runs, so a burst of pushes and
        /// pops settles on the final state.
        /// </summary>
        private void ShowCurrentStatusDispatched()
        {
            Dispatcher.BeginInvoke(new Action(ShowCurrentStatus));
        }

        public void ShowCurrentStatus()
        {
        }

        /// <summary>
        /// High priority wins over normal. For example, while a disk run is in progress its
        /// shredding message shows even if a Folder message sits on the normal stack; after the pop
        /// the Folder message returns. With both stacks empty the text is empty.
        /// </summary>
        private string GetCurrentStatus()
        {
            if (_highPriorityStatuses.Any())
            {
                return _highPriorityStatuses.Peek();
            }
            if (_statuses.Any())
            {
                return _statuses.Peek();
            }
            return "";
        }

        /// <summary>
        /// Extra pops on an empty stack are ignored, so an unmatched pop cannot throw.
        /// </summary>
        private void PopFromStatusStack(Stack<string> statuses)
        {
            if (statuses.Any())
            {
                statuses.Pop();
            }
        }

        /// <summary>
        /// The view is switched first, so the Undeleter workspace is shown before the scan results
        /// are published to it. The window is then brought forward.
        /// </summary>
        private void OnAttentionNotifyPopupShowResultsEventExecuted(bool obj)
        {
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Undeleter);
            _eventAggregator.GetEvent<DeletedFilesAddedEvent>().Publish(_resultOfBackgroundScanningDisks);
            _eventAggregator.GetEvent<PutOnTopEvent>().Publish(true);
        }

        /// <summary>
        /// Opens the FreeDiskSpace view and hands it the disk letters that had recoverable files,
        /// as collected by OperationOnFileFound.
        /// </summary>
        private void OnAttentionNotifyPopupShredResultsEventExecuted(bool obj)
        {
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
            _eventAggregator.GetEvent<DisksAddedEvent>().Publish(_disks);
            _eventAggregator.GetEvent<PutOnTopEvent>().Publish(true);
        }

        /// <summary>
        /// Activation ends any taskbar flashing started by the FlashWindow call in
        /// OnWindowMakeMeActiveEventExecuted.
        /// </summary>
        private void ShellActivated(object sender, EventArgs e)
        {
            this.StopFlashingWindow();
        }

        /// <summary>
        /// Saves both column widths to settings whenever the explorer region resizes, which covers
        /// the user dragging the splitter.
        /// </summary>
        private void DirectoryExplorerRegionSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!_isViewActivated)
            {
                return;
            }

            _settings.ExplorerColumnDefinitionWidth = explorerColumnDefinition.Width;
            _settings.FilesShreddingColumnDefinitionWidth = filesShreddingColumnDefinition.Width;
        }

        /// <summary>
        /// The wait cursor stays while any key is outstanding. For example, after adding "scan" and
        /// "load", removing "scan" keeps the wait cursor and removing "load" restores the arrow.
        /// Removing an unknown key changes nothing.
        /// </summary>
        public void OnRequestWaitingCursorEvent(string key)
        {
            _cursorWaitingStack.Add(key);
            Cursor = Cursors.Wait;
        }

        public void OnRequestNormalCursorEvent(string key)
        {
            _cursorWaitingStack.Remove(key);
            if (_cursorWaitingStack.Count == 0)
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// toRight true is stored as 0 and false as 1. ShellLoaded passes NavigationPanelPosition
        /// == 0, so the stored value round-trips.
        /// </summary>
        public void ChangedMainWindowOrientationEventCompleted(bool toRight)
        {
            VisualStateManager.GoToElementState(LayoutRoot, "LeftNavigationPanelVisible", true);
            _settings.NavigationPanelPosition = toRight
                ? 0
                : 1;
        }

        private void btnHome_Click(object sender, RoutedEventArgs e)
        {
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Home);
        }


        /// <summary>
        /// Acts only in the FreeDiskSpace view. The label moves to a left margin of 450 while the
        /// list is visible, and back to the 200 that ChangedCurrentMainWindowViewEventCompleted
        /// sets on entering the view.
        /// </summary>
        private void OnFreeDiskSpaceAdjustUI(bool listVisible)
        {
            if (_currentView != MainWindowViews.FreeDiskSpace)
                return;


            if (listVisible)
            {
                gridFolderlbl.Margin = new System.Windows.Thickness(450, 0, 0, 0);
            }
            else
            {
                gridFolderlbl.Margin = new System.Windows.Thickness(200, 0, 0, 0);
            }
        }

        /// <summary>
        /// Hidden, not Collapsed, so the label keeps its layout space and nothing shifts when it
        /// toggles.
        /// </summary>
        private void OnToggleBackgroundText(bool bShow)
        {
            if (this.gridFolderlbl == null)
                return;

            gridFolderlbl.Visibility = bShow ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;
        }

        private void grs_DragDelta(object sender, DragDeltaEventArgs e)
        {
            BorderExplorerColumn.Width += e.HorizontalChange;

            if (BorderExplorerColumn.Width > colBEColumn.Width.Value)
                BorderExplorerColumn.Width = colBEColumn.Width.Value;

            if (BorderExplorerColumn.Width < colBEColumn.Width.Value)
                BorderExplorerColumn.Width = colBEColumn.Width.Value;
        }

        /// <summary>
        /// Records the view, refreshes the status text and title, and swaps the home layers for the
        /// inner ones. The Undeleter view shows the control panel and the outer explorer column.
        /// Every other view, Home included, hides them and gives the folder column the full
        /// remaining width.
        /// </summary>
        public void ChangedCurrentMainWindowViewEventCompleted(MainWindowViews view)
        {
            // set the new current mode (and show it to user)
            _currentView = view;
            ShowStatus();
            ChangeTitleAccordingView(view);
            homeView.Visibility = view == MainWindowViews.Home ? Visibility.Visible : Visibility.Collapsed;
            InnerBottomLayer.Visibility = view != MainWindowViews.Home ? Visibility.Visible : Visibility.Collapsed;
            HomeBottomLayer.Visibility = view == MainWindowViews.Home ? Visibility.Visible : Visibility.Collapsed;
            if (_currentView == MainWindowViews.Undeleter)
            {
                // The Undeleter view shows no background label, so its text is cleared.
                gridFolderlbl.Text = string.Empty;
                VisibleControlPanel.Visibility = Visibility.Visible;
                BorderExplorerColumn.Visibility = Visibility.Visible;
                ShowOuterExplorerColumn();
            }
            else
            {
                // Only one column is visible in these views, so the splitter between columns is
                // hidden.
                grs.Visibility = Visibility.Hidden;

                if (_currentView == MainWindowViews.Folder)
                {
                    gridFolderlbl.Text = "Shred Your Files & Folders";
                    gridFolderlbl.Margin = new System.Windows.Thickness(410, 0, 0, 0);
                }

                if (_currentView == MainWindowViews.FreeDiskSpace)
                {
                    gridFolderlbl.Text = "Shred Your Already Deleted Files";
                    gridFolderlbl.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                }

                if (_currentView == MainWindowViews.EntireDiskSpace)
                {
                    gridFolderlbl.Text = "Select The Disk You Wish To Wipe";
                    gridFolderlbl.Margin = new System.Windows.Thickness(200, 0, 0, 0);
                }

                VisibleControlPanel.Visibility = System.Windows.Visibility.Collapsed;
                BorderExplorerColumn.Visibility = Visibility.Visible;
                BorderOuterExplorerColumn.Visibility = Visibility.Collapsed;

                // Full width is the window width minus the navigation panel and 10. For example,
                // Width 1200 with a 150-wide panel gives 1040. A Width of 0 falls back to
                // ActualWidth.
                colBEColumn.Width = new GridLength(((Width == 0 ? ActualWidth : Width) - LeftNavigationPanel.ActualWidth - 10));
                BorderExplorerColumn.Width = ((Width == 0 ? ActualWidth : Width) - LeftNavigationPanel.ActualWidth - 10);

                BorderExplorerColumn.HorizontalAlignment = HorizontalAlignment.Stretch;
                FoldersRegion.UpdateLayout();
            }

            // The chapter's modules come last, so the layout they ask for wins over the defaults
            // above.
            string[] workspaces;
            // Home has no entry in _chapterWorkspaces, so switching to it shows no module
            // workspace.
            if (_chapterWorkspaces.TryGetValue(view, out workspaces))
            {
                ViewManagerService.Instance.ShowWorkspace(workspaces, _eventAggregator);
            }
        }

        /// <summary>
        /// Shows the outer column (directory explorer, shredding lists) beside the folder column.
        /// </summary>
        private void ShowOuterExplorerColumn()
        {
            BorderOuterExplorerColumn.Visibility = Visibility.Visible;

            // The folder column takes whatever HVBorders leaves after the outer explorer column's
            // last width and the splitter, never less than its MinWidth of 300; the outer column
            // then takes the rest. Before that column has been laid out, its ActualWidth is 0, so
            // the MinWidth is used instead.
            if (BorderOuterExplorerColumn.ActualWidth > 0)
            {
                colBEColumn.Width = new GridLength(Math.Max(colBEColumn.MinWidth, HVBorders.ActualWidth - BorderOuterExplorerColumn.ActualWidth - grs.ActualWidth));
            }
            else
            {
                colBEColumn.Width = new GridLength(colBEColumn.MinWidth);
            }

            // The border mirrors the column width just set, so both agree before the next layout
            // pass.
            BorderExplorerColumn.Width = colBEColumn.Width.Value;
            BorderExplorerColumn.HorizontalAlignment = HorizontalAlignment.Stretch;

            // The splitter becomes visible so the user can resize between the folder column and
            // the outer column.
            grs.Visibility = Visibility.Visible;
            FoldersRegion.UpdateLayout();
        }

        /// <summary>
        /// Finds the folder behind the first non-fake piece. A file uses its Parent's path, or the
        /// directory part of its own path when it has no Parent, so C:\a\b.txt gives C:\a. A folder
        /// uses its own path. Any other piece type, or an empty path, publishes nothing.
        /// </summary>
        private void OnBrowseToFolderEventExecuted(List<DiskPiece> list)
        {
            try
            {
                if (list == null || list.Count <= 0)
                {
                    return;
                }

                var entry = list.FirstOrDefault(x => !x.IsFake);
                if (entry != null)
                {
                    string path = null;

                    if (entry is FileInfo)
                    {
                        var file = (FileInfo)entry;
                        if (file.Parent != null)
                        {
                            path = file.Parent.Path;
                        }
                        else
                        {
                            path = Path.GetDirectoryName(file.Path);
                        }
                    }
                    else if (entry is FolderInfo)
                    {
                        path = ((FolderInfo)entry).Path;
                    }

                    if (!string.IsNullOrEmpty(path))
                    {
                        _eventAggregator.GetEvent<FolderExploreRequestEvent>().Publish(path);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the method name as prefix and not rethrown, so a bad
                // entry only stops this one browse request.
                _log.Error(string.Format("{0}: " + ex, MethodInfo.GetCurrentMethod().Name));
            }
        }



        /// <summary>
        /// The title change is queued on the dispatcher, so it lands after the current handler
        /// finishes.
        /// </summary>
        private void ChangeTitleAccordingView(MainWindowViews view)
        {
            Dispatcher.BeginInvoke(new Action(delegate { CurrentViewNameTextBlock.Text = GetTitleView(view); }));
        }

        /// <summary>
        /// An unknown view throws. A new MainWindowViews member needs a case here and in
        /// GetStatusFromCurrentView, because ChangedCurrentMainWindowViewEventCompleted calls both.
        /// </summary>
        private string GetTitleView(MainWindowViews view)
        {
            switch (view)
            {
                case MainWindowViews.Home:
                    return "- Home Page";
                case MainWindowViews.Folder:
                    return "- Folders and files shredding";

                case MainWindowViews.FreeDiskSpace:
                    return "- Shred Deleted Files";
                case MainWindowViews.EntireDiskSpace:
                    return "- Disk Wiping";

                case MainWindowViews.Undeleter:
                    return "- Scan for Deleted Files";

                default:
                    throw new ArgumentOutOfRangeException("view");
            }
        }

        /// <summary>
        /// Replaces the top normal status with the message for the current view and its selection
        /// flag.
        /// </summary>
        private void ShowStatus()
        {
            ChangeMessageTo(GetStatusFromCurrentView(_currentView));
        }

        /// <summary>
        /// The "2" resources are used once something is selected. FreeDiskSpace and EntireDiskSpace
        /// share _isAnyDisksToShreddingSelected, so a selection made in one also changes the
        /// other's message.
        /// </summary>
        private string GetStatusFromCurrentView(MainWindowViews view)
        {
            switch (view)
            {
                case MainWindowViews.Home:
                    return Properties.Resources.Home_StatusBarMessage;
                case MainWindowViews.Folder:
                    return _isAnyFilesToShreddingSelected
                               ? Properties.Resources.Folder_StatusBarMessage2
                               : Properties.Resources.Folder_StatusBarMessage;
                case MainWindowViews.FreeDiskSpace:
                    return _isAnyDisksToShreddingSelected
                               ? Properties.Resources.FreeSpace_StatusBarMessage2
                               : Properties.Resources.FreeSpace_StatusBarMessage;
                case MainWindowViews.EntireDiskSpace:
                    return _isAnyDisksToShreddingSelected
                               ? Properties.Resources.EntireSpace_StatusBarMessage2
                               : Properties.Resources.EntireSpace_StatusBarMessage;
                case MainWindowViews.Undeleter:
                    return _isAnyDiskToScanSelected
                               ? Properties.Resources.Undeleter_StatusBarMessage2
                               : Properties.Resources.Undeleter_StatusBarMessage;
                default:
                    throw new ArgumentOutOfRangeException("view");
            }
        }

        /// <summary>
        /// A new session clears the running flag and hides any open notification. The tray menu
        /// items are left as they are.
        /// </summary>
        private void OnStartNewSessionEventExecuted(bool res)
        {
            _isShreddingInProgress = false;
            _eventAggregator.GetEvent<HideNotification>().Publish(true);
        }

        /// <summary>
        /// Began hides notifications, pushes a high-priority message for files or disk sources,
        /// marks the run active, shows pause/cancel and disables Exit. Ended clears the source's
        /// selection flag, pops that message, refreshes the status, re-enables Exit and hides
        /// pause/cancel. Suspended and Resumed only relabel the pause item. A source that is
        /// neither files nor disks neither pushes nor pops, so pushes and pops stay paired.
        /// </summary>
        private void OnShreddingEventExecuted(ShreddingEventArg arg)
        {            
            var isDiskSource = arg.Source == ShreddingSource.FreeDiskSpace || arg.Source == ShreddingSource.EntireDiskSpace;
            if (arg.State == ShreddingState.Began)
            {
                _eventAggregator.GetEvent<HideNotification>().Publish(true);
                if (arg.Source == ShreddingSource.FilesAndFolders)
                {
                    ShowHighPriorityStatus(Properties.Resources.Shredding_Files_StatusBarMessage);
                }
                else if (isDiskSource)
                {
                    ShowHighPriorityStatus(Properties.Resources.Shredding_Disks_StatusBarMessage);
                }
            }

            if (arg.State == ShreddingState.Ended)
            {
                if (arg.Source == ShreddingSource.FilesAndFolders)
                {
                    _isAnyFilesToShreddingSelected = false;
                }

                if (isDiskSource)
                {
                    _isAnyDisksToShreddingSelected = false;
                }

                if (arg.Source == ShreddingSource.FilesAndFolders || isDiskSource)
                {
                    HideHighPriorityStatus();
                }

                ShowStatus();
            }

            if (arg.State == ShreddingState.Began || arg.State == ShreddingState.Ended)
            {
                if (arg.State == ShreddingState.Began)
                {
                    _isShreddingInProgress = true;
                    // Each run starts unpaused, also after one that ended while paused.
                    ((_visibleOnlyWhileShredding[0] as MenuItem)).Header = "Pause Shredding";
                    SetVisibilityToMenuItems(_visibleOnlyWhileShredding, true);
                }

                // Exit stays disabled for the whole run. The window's own close path still reaches
                // ShellClosing and its prompt.
                Dispatcher.BeginInvoke(new Action(delegate { _exitShredder.IsEnabled = arg.State == ShreddingState.Ended; }));

                if (arg.State == ShreddingState.Ended)
                {
                    _isShreddingInProgress = false;
                    SetVisibilityToMenuItems(_visibleOnlyWhileShredding, false);
                }
            }
            else if (arg.State == ShreddingState.Resumed || arg.State == ShreddingState.Suspended)
            {
                ((_visibleOnlyWhileShredding[0] as MenuItem)).Header = arg.State == ShreddingState.Resumed ? "Pause Shredding" : "Resume Shredding";

            }
        }

        /// <summary>
        /// While shredding, the user must confirm. Answering No cancels the close; Yes publishes a
        /// stop request and closing goes on.
        /// </summary>
        private void ShellClosing(object sender, CancelEventArgs e)
        {
            if (_isShreddingInProgress)
            {
                if (MessageBox.ShowModal(MessageBoxType.Question, MessageButtons.YesNo, "Closing", "Shredding in progress, do you really want stop it and exit from application?", null) ==
                    MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Stop);
            }

            // Every close that is not cancelled stops the disk watcher and removes the tray icon.
            _container.Resolve<IDiskService>().StopWatcher();

            _notifyIcon.Dispose();
        }

        void Shell_OnStateChanged(object sender, EventArgs args)
        {
            // Minimizing hides the window from the taskbar, leaving only the tray icon.
            // ShowHiddenShell reverses this.
            if (WindowState == WindowState.Minimized)
                Hide();
        }

        public void OnShowShellEventExecuted(bool arg)
        {
            Show();
        }

        /// <summary>
        /// Clamps the saved size and position into the primary work area, logging before and after.
        /// For example, with a 1920x1040 work area, a Width of 2000 becomes 1920. Left must then be
        /// no more than 1920 - 1920 = 0, so a Left of 50 is reset to the work area's left edge.
        /// </summary>
        private void ShellLoaded(object sender, RoutedEventArgs e)
        {
            _log.InfoFormat("Shell_Loaded. Screen: {0}x{1}, work: {2}x{3}, window: {4}x{5}, {6}x{7}",
                SystemParameters.PrimaryScreenWidth,
                SystemParameters.PrimaryScreenHeight,
                SystemParameters.WorkArea.Width,
                SystemParameters.WorkArea.Height,
                Left,
                Top,
                Width,
                Height
                );

            if (Width > SystemParameters.WorkArea.Width)
            {
                Width = SystemParameters.WorkArea.Width;
            }

            if (Height > SystemParameters.WorkArea.Height)
            {
                Height = SystemParameters.WorkArea.Height;
            }

            if (Left < SystemParameters.WorkArea.TopLeft.X || Left > SystemParameters.WorkArea.Width - Width)
            {
                Left = SystemParameters.WorkArea.TopLeft.X;
            }

            if (Top < SystemParameters.WorkArea.TopLeft.Y || Top > SystemParameters.WorkArea.Height - Height)
            {
                Top = SystemParameters.WorkArea.TopLeft.Y;
            }

            _log.InfoFormat("Shell_Loaded. Screen: {0}x{1}, work: {2}x{3}, window: {4}x{5}, {6}x{7}",
                SystemParameters.PrimaryScreenWidth,
                SystemParameters.PrimaryScreenHeight,
                SystemParameters.WorkArea.Width,
                SystemParameters.WorkArea.Height,
                Left,
                Top,
                Width,
                Height
                );


            // Tray icon creation runs asynchronously. The menu items and the tray timer stay null
            // until it succeeds.
            PrepareNotifyIcon();

            navigationColumnDefinition.Width = _settings.NavigationColumnDefinitionWidth;
            // Setting equal MinWidth and MaxWidth pins the navigation column at 150, whatever
            // width the settings hold.
            navigationColumnDefinition.MinWidth = 150;
            navigationColumnDefinition.MaxWidth = 150;


            ChangedMainWindowOrientationEventCompleted(_settings.NavigationPanelPosition == 0);

            // Attached only after the initial layout is set. OnUpdateWindowUIElementsEvent
            // detaches and reattaches it around its own changes.
            directoryExplorerRegion.SizeChanged += DirectoryExplorerRegionSizeChanged;

            // Looks for recoverable deleted files and says so in a notification when done.
            BeginBackgroundScanning();
        }

        /// <summary>
        /// Resets the disk list and the counter, then builds one Disk per drive from IDiskService,
        /// using the drive's root name and total size. Handlers are attached before Start, so no
        /// record is missed. A failure while setting up is logged and the scan is not retried.
        /// </summary>
        private void BeginBackgroundScanning()
        {
            try
            {
                _disks = new List<string>();
                _totalVisibleFiles = 0;
                var tokenSource = new CancellationTokenSource();

                var op = new UndeleteMultiScanOperation(_container.Resolve<IDiskService>().GetDisks().Select(u => new Disk { Path = u.RootDirectory.Name, Size = u.TotalSize }), tokenSource.Token);


                op.OnFileFound += (OperationOnFileFound);
                op.OnComplete += (OperationOnComplete);

                op.Start();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Runs when the scan finishes and reports the counter. For example, 37 recoverable records
        /// give "We have detected 37 recoverable  files on your system".
        /// </summary>
        private void OperationOnComplete(object sender, EventArgs eventArgs)
        {
            _eventAggregator.GetEvent<ShowNotification>()
                .Publish(new NotifyArgs
                {
                    Message = string.Format("We have detected {0} recoverable  files on your system", _totalVisibleFiles),
                    Title = "Warning!"

                });
        }

        /// <summary>
        /// Two kinds of "._sh" records (extension matched case-insensitively) are skipped. One is
        /// size 704 with a name made only of digits, such as "123._sh". The other is size 0 with a
        /// name starting "__". Because \D finds no match in an empty name, "._sh" itself at size
        /// 704 is also skipped.
        /// </summary>
        private void OperationOnFileFound(object sender, Shredder.Misc.ContainingEventArgs<FileRecord> e)
        {
            try
            {
                if (e.Data.Size == 704 && !Regex.IsMatch(Path.GetFileNameWithoutExtension(e.Data.Name), @"\D") &&
                    Path.GetExtension(e.Data.Name).ToLower() == "._sh")
                {
                    return;
                }
                if (e.Data.Size == 0 && Path.GetFileNameWithoutExtension(e.Data.Name).StartsWith("__") &&
                    Path.GetExtension(e.Data.Name).ToLower() == "._sh")
                {

                    return;
                }
                var file = new FileInfoToRecover(e.Data);
                // The type is judged from the extension under any "._sh" suffix, via GetPureName.
                file.ExtensionType = _extensionAnalizerService.Analyze(Path.GetExtension(GetPureName(file.Name)));


                if (file.RecoverStatus != RecoverStatus.Unrecoverable)
                {
                    // Records the first character of the path, the drive letter for a path like
                    // "D:\x", giving "D". Contains is case-sensitive, so "d" and "D" would both be
                    // kept.
                    if (e.Data.Path.Length >= 1 && !_disks.Contains(e.Data.Path.Substring(0, 1)))
                    {
                        _disks.Add(e.Data.Path.Substring(0, 1));
                    }
                    _totalVisibleFiles++;
                }


                // Added whatever its recover status, so the Undeleter list can include
                // unrecoverable files that the count leaves out.
                _resultOfBackgroundScanningDisks.Add(file);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Strips a trailing "._sh" (case-sensitive). For example, "report.docx._sh" becomes
        /// "report.docx", so the analyzed extension is ".docx". Other names are returned unchanged.
        /// </summary>
        public string GetPureName(string name)
        {
            if (name.EndsWith("._sh"))
                return name.Remove(name.LastIndexOf("._sh"));
            return name;
        }

        /// <summary>
        /// A pool thread asks the dispatcher to build the icon and retries every second until a
        /// build succeeds. Invoke is synchronous, so created is already set when the loop tests it,
        /// and the sleep blocks only the pool thread, not the UI.
        /// </summary>
        private void PrepareNotifyIcon()
        {
            ThreadPool.QueueUserWorkItem(
                i =>
                {
                    var created = false;
                    do
                    {
                        Dispatcher.Invoke(new Action(() =>
                        {
                            try
                            {
                                _notifyIcon = new TaskbarIcon();
                                ShowNotify();
                                created = true;
                            }
                            catch (Exception)
                            {
                            }

                        }));
                        Thread.Sleep(1000);
                    } while (!created);
                });
        }

        /// <summary>
        /// Builds the icon, its context menu, the gesture commands and the tray timer. If the icon
        /// resource is missing, the icon image is left unset. An exception anywhere here leaves
        /// created false, so PrepareNotifyIcon tries again with a fresh TaskbarIcon.
        /// </summary>
        private void ShowNotify()
        {
            var iconResource = Application.GetResourceStream(new Uri("pack://application:,,,/ShredderUIWpf.NotificationIcon;component/Images/notifyIcon.ico"));
            if (iconResource != null)
            {
                _notifyIcon.Icon = new System.Drawing.Icon(iconResource.Stream);
            }
            _notifyIcon.ToolTipText = "Easy File Shredder";

            var popup = new ContextMenu();


            // The order matters: the pause/resume item must stay first, since
            // OnShreddingEventExecuted addresses it by index 0.
            _visibleOnlyWhileShredding = new List<Control>();
            {
                var pauseResumeItem = new MenuItem { Header = "Pause Shredding" };
                pauseResumeItem.Click += OnPauseResumeShredderClick;

                var cancelItem = new MenuItem { Header = "Cancel Shredding" };
                cancelItem.Click += OnCancelShredderClick;

                _visibleOnlyWhileShredding.Add(pauseResumeItem);
                _visibleOnlyWhileShredding.Add(cancelItem);
                _visibleOnlyWhileShredding.Add(new Separator());
            }

            foreach (var menuItem in _visibleOnlyWhileShredding)
            {
                popup.Items.Add(menuItem);
            }
            // These items stay hidden until a run begins. The change is queued on the dispatcher
            // like every other visibility change.
            SetVisibilityToMenuItems(_visibleOnlyWhileShredding, false);

            _openEasyShredder = new MenuItem { Header = "Open Easy File Shredder" };
            _openEasyShredder.Click += OnOpenShredderClicked;
            popup.Items.Add(_openEasyShredder);

            popup.Items.Add(new Separator());

            var openFreeDiskSpaceShredderItem = new MenuItem { Header = "Shred Deleted Files" };
            openFreeDiskSpaceShredderItem.Click += OnOpenFreeDiskSpaceShredderClicked;

            var openEntireDiskSpaceShredderItem = new MenuItem { Header = "Wipe Disks" };
            openEntireDiskSpaceShredderItem.Click += OnOpenEntireDiskSpaceShredderClicked;

            popup.Items.Add(openFreeDiskSpaceShredderItem);
            popup.Items.Add(openEntireDiskSpaceShredderItem);

            popup.Items.Add(new Separator());
            // Kept in a field so OnShreddingEventExecuted can disable it while a run is in
            // progress.
            _exitShredder = new MenuItem { Header = "Exit" };
            _exitShredder.Click += OnExitShredderClicked;
            popup.Items.Add(_exitShredder);

            _notifyIcon.ContextMenu = popup;



            _notifyIcon.TrayMouseMove += NotifyIconMouseMove;
            _notifyIcon.Visibility = Visibility.Visible;

            // The menu opens on right-click, a double-click restores the window and a single left
            // click toggles the mini progress panel, so the gestures do not collide.
            _notifyIcon.MenuActivation = PopupActivationMode.RightClick;
            _notifyIcon.DoubleClickCommand = new DelegateCommand(ShowHiddenShell);
            _notifyIcon.LeftClickCommand = new DelegateCommand(NotifyIconMouseClick);
            // The icon is built in code, so it is created here rather than when it is loaded.
            _notifyIcon.ForceCreate(false);


            // A 100 ms timer that starts disabled. NotifyIconMouseMove starts it, and
            // TrayTimerTick polls the cursor until it leaves the tray.
            _trayTimer = new System.Windows.Forms.Timer();
            _trayTimer.Interval = 100;
            _trayTimer.Enabled = false;
            _trayTimer.Tick += TrayTimerTick;
        }

        private void OnExitShredderClicked(object sender, RoutedEventArgs args)
        {
            Close();
        }

        private void OnPauseResumeShredderClick(object sender, RoutedEventArgs args)
        {
            // Pause and resume share one request. The handler on the other side decides which
            // applies, and the resulting Suspended or Resumed event relabels this item.
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.PauseResume);

        }

        private void OnCancelShredderClick(object sender, RoutedEventArgs args)
        {
            _eventAggregator.GetEvent<ShreddingRequestEvent>().Publish(ShreddingRequestState.Stop);

        }

        private void OnOpenShredderClicked(object sender, RoutedEventArgs args)
        {
            ShowHiddenShell();
        }

        /// <summary>
        /// The window is restored before the view switch, so the switch lands on a visible window.
        /// </summary>
        private void OnOpenFreeDiskSpaceShredderClicked(object sender, RoutedEventArgs args)
        {
            ShowHiddenShell();
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
        }

        private void OnOpenEntireDiskSpaceShredderClicked(object sender, RoutedEventArgs args)
        {
            ShowHiddenShell();
            _eventAggregator.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.EntireDiskSpace);
        }

        private void OnPutOnTopEventExecuted(bool a)
        {
            ShowHiddenShell();
        }

        /// <summary>
        /// Undoes the minimize-to-tray done by Shell_OnStateChanged. Show brings the hidden window
        /// back, and setting Normal leaves the minimized state, which Shell_OnStateChanged does not
        /// hide again.
        /// </summary>
        private void ShowHiddenShell()
        {
            Activate();
            Show();
            WindowState = WindowState.Normal;
        }

        /// <summary>
        /// Acts only while the window is not minimized, and so not hidden in the tray. The micro
        /// hover panel is dismissed before the mini panel is toggled, so the two do not show
        /// together.
        /// </summary>
        private void NotifyIconMouseClick()
        {
            if (WindowState != WindowState.Minimized)
            {
                MouseOutTray();
                ShowMiniNotificationPanel();
            }
        }

        /// <summary>
        /// Only while shredding. Each call flips _isMiniShown, so the first click shows the panel
        /// and the second hides it. The offsets are the tray rectangle's Left and Top, and any open
        /// notification is hidden first.
        /// </summary>
        private void ShowMiniNotificationPanel()
        {
            if (_isShreddingInProgress)
            {
                _isMiniShown = !_isMiniShown;
                var args = new ShowNotifyArgs
                {
                    IsShown = _isMiniShown,
                    HorizontalOffset = WinAPI.GetTrayRectangle().Left,
                    VerticalOffset = WinAPI.GetTrayRectangle().Top

                };
                _eventAggregator.GetEvent<HideNotification>().Publish(true);
                _eventAggregator.GetEvent<ShowMiniNotificationPanel>().Publish(args);
            }
        }

        /// <summary>
        /// Every move restarts the polling timer. MouseInTray's _isInTray guard keeps repeated
        /// moves from publishing again.
        /// </summary>
        private void NotifyIconMouseMove(object sender, RoutedEventArgs e)
        {
            _trayTimer.Start();
            MouseInTray();
        }

        /// <summary>
        /// Once the cursor leaves the tray rectangle, polling stops and the micro panel is hidden.
        /// While the cursor stays inside, each tick does nothing.
        /// </summary>
        private void TrayTimerTick(object sender, EventArgs e)
        {
            if (!WinAPI.GetTrayRectangle().Contains(System.Windows.Forms.Cursor.Position))
            {
                _trayTimer.Stop();
                MouseOutTray();
            }
        }

        /// <summary>
        /// Shows the micro panel only on the first hover of a run, while the mini panel is closed.
        /// </summary>
        public void MouseInTray()
        {
            if (!_isInTray && (!_isMiniShown) && _isShreddingInProgress)
            {
                _isInTray = true;
                var args = new ShowNotifyArgs
                {
                    IsShown = true,
                    HorizontalOffset = WinAPI.GetTrayRectangle().Left,
                    VerticalOffset = WinAPI.GetTrayRectangle().Top,
                };

                _eventAggregator.GetEvent<ShowMicroNotificationPanel>().Publish(args);
            }
        }

        /// <summary>
        /// Clearing _isInTray lets the next hover show the panel again. A hide is published even if
        /// no panel was shown.
        /// </summary>
        public void MouseOutTray()
        {
            _isInTray = false;

            var args = new ShowNotifyArgs { IsShown = false };
            _eventAggregator.GetEvent<ShowMicroNotificationPanel>().Publish(args);
        }

        public void OnMiniNotificationClosedEventExecuted(bool arg)
        {
            _isMiniShown = false;
        }

        /// <summary>
        /// Applies only the settings that carry a value, leaving the others alone. The size handler
        /// is detached meanwhile, so these programmatic width changes are not saved as user widths.
        /// The first call also sets _isViewActivated, enabling saving from then on.
        /// </summary>
        public void OnUpdateWindowUIElementsEvent(WindowUIElementsState state)
        {
            directoryExplorerRegion.SizeChanged -= DirectoryExplorerRegionSizeChanged;

            // A hidden accordion gets zero width and zero MinWidth so the column can collapse
            // fully, and its 5-wide splitter goes to 0 as well.
            if (state.AccordionVisibilityMode.HasValue)
            {
                navigationColumnDefinition.Width = state.AccordionVisibilityMode.Value
                    ? _settings.NavigationColumnDefinitionWidth
                    : new GridLength(0);
                navigationColumnDefinition.MinWidth = state.AccordionVisibilityMode.Value
                    ? _settings.NavigationColumnDefinitionMinWidth
                    : 0;
                splitColumnDefinition.Width = state.AccordionVisibilityMode.Value
                    ? new GridLength(5)
                    : new GridLength(0);
            }
            if (state.ToolbarVisibilityMode.HasValue)
            {
                toolbarRowDefinition.Height = state.ToolbarVisibilityMode.Value
                    ? _settings.ToolbarRowDefinitionHeight
                    : new GridLength(0);
            }
            if (state.ShreddingProgressVisibilityMode.HasValue)
            {
                if (state.ShreddingProgressVisibilityMode.Value)
                {
                    ShowOuterExplorerColumn();
                }
                else
                {
                    // Hiding only collapses the outer column. Its stored width is untouched, so
                    // ShowOuterExplorerColumn can reuse the last ActualWidth.
                    BorderOuterExplorerColumn.Visibility = Visibility.Collapsed;
                }
            }
            if (state.MainViewVisibilityMode.HasValue)
            {
                OnGridExplorerVisibilityModeChangedEventExecuted(state.MainViewVisibilityMode.Value);
            }

            directoryExplorerRegion.SizeChanged += DirectoryExplorerRegionSizeChanged;
            _isViewActivated = true;
        }

        /// <summary>
        /// GridOnly collapses the explorer and splitter and gives the grid its maximum width.
        /// ExplorerOnly does the reverse. Both restores the minimums, a 3-wide splitter and the
        /// saved widths as star factors.
        /// </summary>
        public void OnGridExplorerVisibilityModeChangedEventExecuted(GridExplorerVisibilityMode gridExplorerVisibilityMode)
        {
            if (gridExplorerVisibilityMode == GridExplorerVisibilityMode.GridOnly)
            {
                explorerColumnDefinition.Width = new GridLength(0);
                splitterColumnDefinition.Width = new GridLength(0);
                explorerColumnDefinition.MinWidth = 0;

                filesShreddingColumnDefinition.MinWidth = _settings.FilesShreddingColumnDefinitionMinWidth;
                filesShreddingColumnDefinition.Width = _settings.FilesShreddingColumnDefinitionMaxWidth;

                filesShreddingProgressRegion.Visibility = Visibility.Visible;
                directoryExplorerRegion.Visibility = Visibility.Collapsed;
            }
            else if (gridExplorerVisibilityMode == GridExplorerVisibilityMode.ExplorerOnly)
            {
                explorerColumnDefinition.Width = _settings.ExplorerColumnDefinitionMaxWidth;
                splitterColumnDefinition.Width = new GridLength(0);
                explorerColumnDefinition.MinWidth = _settings.ExplorerColumnDefinitionMinWidth;

                filesShreddingColumnDefinition.MinWidth = 0;
                filesShreddingColumnDefinition.Width = new GridLength(0);

                filesShreddingProgressRegion.Visibility = Visibility.Collapsed;
                directoryExplorerRegion.Visibility = Visibility.Visible;
            }
            else if (gridExplorerVisibilityMode == GridExplorerVisibilityMode.Both)
            {
                filesShreddingColumnDefinition.MinWidth = _settings.FilesShreddingColumnDefinitionMinWidth;
                explorerColumnDefinition.MinWidth = _settings.ExplorerColumnDefinitionMinWidth;
                splitterColumnDefinition.Width = new GridLength(3);

                // The saved pixel values are reused as star weights. For example, saved widths of
                // 400 and 200 make the files column take two thirds of the space and the explorer
                // one third.
                filesShreddingColumnDefinition.Width =
                    new GridLength(_settings.FilesShreddingColumnDefinitionWidth.Value, GridUnitType.Star);
                explorerColumnDefinition.Width =
                    new GridLength(_settings.ExplorerColumnDefinitionWidth.Value, GridUnitType.Star);

                filesShreddingProgressRegion.Visibility = Visibility.Visible;
                directoryExplorerRegion.Visibility = Visibility.Visible;
            }

            // UpdateLayout forces a measure and arrange now, so any size read right after reflects
            // the new column definitions.
            filesShreddingProgressRegion.UpdateLayout();
            directoryExplorerRegion.UpdateLayout();
        }

        private void ShellSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Logged on every size change with the same fields as ShellLoaded, so the two log
            // lines can be compared.
            _log.InfoFormat("Shell_SizeChanged. Screen: {0}x{1}, work: {2}x{3}, window: {4}x{5}, {6}x{7}",
                SystemParameters.PrimaryScreenWidth,
                SystemParameters.PrimaryScreenHeight,
                SystemParameters.WorkArea.Width,
                SystemParameters.WorkArea.Height,
                Left,
                Top,
                Width,
                Height
                );

            // This repeats the sizing from ChangedCurrentMainWindowViewEventCompleted, so
            // full-width views track window resizes. A view with the outer column keeps its
            // splitter-driven layout.
            if (BorderOuterExplorerColumn.Visibility != Visibility.Visible)
            {
                colBEColumn.Width = new GridLength(((Width == 0 ? ActualWidth : Width) - LeftNavigationPanel.ActualWidth - 10));
                BorderExplorerColumn.Width = ((Width == 0 ? ActualWidth : Width) - LeftNavigationPanel.ActualWidth - 10);

                BorderExplorerColumn.HorizontalAlignment = HorizontalAlignment.Stretch;

                FoldersRegion.UpdateLayout();
            }
        }

        /// <summary>
        /// DragMove is valid only while the left button is down, and the check above ensures that.
        /// A double-click toggles between Normal and Maximized.
        /// </summary>
        private void WindowMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (e.ClickCount == 2)
                {
                    WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
                    filesShreddingProgressRegion.UpdateLayout();
                    directoryExplorerRegion.UpdateLayout();
                }
                else
                {
                    DragMove();
                }
            }
        }

        /// <summary>
        /// Toggles the same way as a title double-click. Any state other than Normal becomes
        /// Maximized or returns to Normal.
        /// </summary>
        private void MaximizeButtonClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            filesShreddingProgressRegion.UpdateLayout();
            directoryExplorerRegion.UpdateLayout();
        }

        private void MinimizeButtonClick(object sender, RoutedEventArgs e)
        {
            // Minimizing triggers Shell_OnStateChanged, which hides the window to the tray.
            WindowState = WindowState.Minimized;
            filesShreddingProgressRegion.UpdateLayout();
            directoryExplorerRegion.UpdateLayout();
        }

        private void CloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Goes through ShellClosing, including the prompt while shredding.
            Close();
        }

        private void RestoreButtonClick(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Normal;
            filesShreddingProgressRegion.UpdateLayout();
            directoryExplorerRegion.UpdateLayout();
        }

        /// <summary>
        /// The change is queued on the dispatcher. Queued calls at one priority run in order, so a
        /// quick Began followed by Ended leaves the items collapsed.
        /// </summary>
        private void SetVisibilityToMenuItems(IEnumerable<Control> menuItems, bool visible)
        {
            Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        foreach (var menuItem in menuItems)
                        {
                            menuItem.Visibility = visible
                                ? Visibility.Visible
                                : Visibility.Collapsed;
                        }
                    }));
        }



        #region Main Menu

        /// <summary>
        /// The settings status is pushed before the dialog starts and popped right after InitDialog
        /// returns, which restores the previous message.
        /// </summary>
        private void GeneralMenuItem(object sender, RoutedEventArgs e)
        {
            _eventAggregator.GetEvent<PushStatusEvent>().Publish(Properties.Resources.Settings_StatusBarMessage);
            _container.Resolve<SettingsView>().InitDialog(SettingsViews.General);
            _eventAggregator.GetEvent<PopStatusEvent>().Publish(true);
        }

        private void AboutMenuItem(object sender, RoutedEventArgs e)
        {
            var about = new About(_container);
            about.ShowDialog();
        }

        /// <summary>
        /// Hands a web address to Process.Start, which passes it to the shell's default handler.
        /// </summary>
        private void AboutOnlineSupport(object sender, RoutedEventArgs e)
        {
            Process.Start(@"https://www.product-support.example/help");
        }
        #endregion

        #region Taskbar
        /// <summary>
        /// Application.Current is null during shutdown, so no update is queued then. A percentage
        /// becomes a 0–1 fraction: 45 gives 0.45, and a missing value gives 0. Failures, such as
        /// updating a closed window, are only logged.
        /// </summary>
        public void OnChangedOverallProgressEventExecuted(ChangedOverallProgressEventArgs changedProgress)
        {
            if (Application.Current == null)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(
                                                           () =>
                                                           {
                                                               try
                                                               {
                                                                   TaskbarItemInfo.ProgressState = System.Windows.Shell.TaskbarItemProgressState.Normal;
                                                                   TaskbarItemInfo.ProgressValue = changedProgress.Progress.HasValue ? changedProgress.Progress.Value / 100d : 0d;
                                                                   _log.InfoFormat("taskbar got: {0}", TaskbarItemInfo.ProgressValue);
                                                               }
                                                               catch (Exception e)
                                                               {
                                                                   _log.InfoFormat("taskbar update issue (try update the TaskBar of the closed application): {0}, {1}", e.Message, e.StackTrace);
                                                               }

                                                           }));
        }
        #endregion

        #region Licensing
        protected void OnUpdateLicenseDetailsEventExecuted(LicenseDetails license)
        {
        }
        #endregion

        /// <summary>
        /// True restores the window from the tray if it is minimized, then activates it. False only
        /// flashes the taskbar entry, and ShellActivated stops the flashing on the next activation.
        /// </summary>
        public void OnWindowMakeMeActiveEventExecuted(bool flagOnTop)
        {
            _log.InfoFormat("OnWindowMakeMeActiveEventExecuted: {0}", flagOnTop);
            if (flagOnTop)
            {
                _log.Info("OnWindowMakeMeActiveEventExecuted: Activate");
                if (WindowState == WindowState.Minimized)
                {
                    _log.Info("OnWindowMakeMeActiveEventExecuted: Open from tray");
                    Show();
                    WindowState = WindowState.Normal;
                }
                Activate();

                // Topmost lifts the window above others. Resetting it at ContextIdle, after
                // pending layout and rendering, leaves the window in front without keeping it
                // always on top.
                Topmost = true;  // important
                Focus();
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Topmost = false;
                }), System.Windows.Threading.DispatcherPriority.ContextIdle, null);

            }
            else
            {
                _log.Info("OnWindowMakeMeActiveEventExecuted: Blink");
                this.FlashWindow(10);
            }
        }

        private void UserManualMenuItem(object sender, RoutedEventArgs e)
        {
            // The manual path is built from the entry assembly's folder, so it follows the install
            // location.
            try
            {
                // The manual lies beside the exe. Any failure to open it is ignored.
                Process.Start(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\Easy_File_Shredder_User_Manual.pdf");
            }
            catch
            {
            }
        }

        /// <summary>
        /// The hook is attached to the native window handle, which exists by the time
        /// SourceInitialized fires, so native messages reach WindowProc.
        /// </summary>
        private void ShellSourceInitialized(object sender, EventArgs e)
        {
            System
                .Windows
                .Interop
                .HwndSource
                .FromHwnd(new WindowInteropHelper(this).Handle)
                .AddHook(WindowProc);
        }

        /// <summary>
        /// Static, so it reads no instance state. The one message handled has its lParam structure
        /// rewritten in place by WmGetMinMaxInfo. handled stays false and 0 is returned, so normal
        /// window processing still runs.
        /// </summary>
        private static IntPtr WindowProc(
                                      IntPtr hwnd,
                                      int msg,
                                      IntPtr wParam,
                                      IntPtr lParam,
                                      ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:
                    WmGetMinMaxInfo(hwnd, lParam);
                    break;
            }

            return (IntPtr)0;
        }

        /// <summary>
        /// Fits the maximized window to the work area of its nearest monitor. The position is
        /// relative to the monitor. For example, a monitor at 0,0 with a 40-wide taskbar on its
        /// left has work area left 40, giving ptMaxPosition.x = 40, and a 1920x1040 work area gives
        /// ptMaxSize 1920x1040.
        /// </summary>
        static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            var mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // Using the nearest monitor keeps this right on multi-monitor setups, where the window
            // may sit on a display other than the primary.
            var monitor = MonitorFromWindow(hwnd, MONITOR_DEFAULTTONEAREST);

            // With no monitor found, the structure is written back unchanged.
            if (monitor != IntPtr.Zero)
            {
                var monitorInfo = new MONITORINFO();
                GetMonitorInfo(monitor, monitorInfo);
                RECT rcWorkArea = monitorInfo.rcWork;
                RECT rcMonitorArea = monitorInfo.rcMonitor;


                mmi.ptMaxPosition.x = Math.Abs(rcWorkArea.left - rcMonitorArea.left);
                mmi.ptMaxPosition.y = Math.Abs(rcWorkArea.top - rcMonitorArea.top);

                mmi.ptMaxSize.x = Math.Abs(rcWorkArea.right - rcWorkArea.left);
                mmi.ptMaxSize.y = Math.Abs(rcWorkArea.bottom - rcWorkArea.top);

            }

            // The system reads the structure back from lParam after the message returns, so the
            // changes must be copied into that memory.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        /// <summary>
        /// The MONITORINFO reference is marshaled so the native call can fill rcMonitor and rcWork.
        /// Its preset cbSize tells the call which structure version it was given.
        /// </summary>
        [DllImport("user32")]
        internal static extern bool GetMonitorInfo(IntPtr hMonitor, MONITORINFO lpmi);

        /// <summary>
        /// Returns a handle to the display monitor that is nearest to a window.
        /// </summary>
        /// <see cref="http://msdn.microsoft.com/en-us/library/dd145064(VS.85).aspx"/>
        [DllImport("User32")]
        internal static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);
    }
}
