/*
 * Drives the tray icon's mini and micro popup view models through a real Prism EventAggregator,
 * publishing events and reading the view models' properties back. A subscription made in the
 * constructor captures the requests the mini popup sends. Progress and shredding-state events are
 * published before a show event, which then decides whether a popup opens.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.NotificationIcon.ViewModels;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The tray icon's mini and micro popups driven by the program's events.
    /// </summary>
    public class NotificationPopupTests
    {
        private readonly EventAggregator _events = new EventAggregator();
        private readonly List<ShreddingRequestState> _requests = new List<ShreddingRequestState>();

        public NotificationPopupTests()
        {
            // Collects every ShreddingRequestState the view models publish, in order.
            _events.GetEvent<ShreddingRequestEvent>().Subscribe(_requests.Add);
        }

        [Fact]
        public void MiniPopupShowsAFilesRunAndSendsPauseAndCancel()
        {
            var mini = new MiniNotificationIconViewModel(_events);
            Shredding(ShreddingState.Began, ShreddingSource.FilesAndFolders);
            // Progress 30 and an estimated 5 seconds, which the popup shows as they are.
            _events.GetEvent<ChangedOverallProgressFilesEvent>().Publish(new ChangedOverallProgressEventArgs("a.txt", 30, TimeSpan.FromSeconds(5), 1, 0, "Zero", false));
            _events.GetEvent<ShowMiniNotificationPanel>().Publish(new ShowNotifyArgs { IsShown = true, HorizontalOffset = 1800, VerticalOffset = 1040 });

            Assert.True(mini.IsOpen);
            Assert.True(mini.IsShredding);
            Assert.Equal("Shredding...", mini.Operation);
            Assert.Equal(30, mini.Progress);
            Assert.Equal(TimeSpan.FromSeconds(5), mini.EstimatedTime);
            // 956 is 84 below the VerticalOffset of 1040 in the show event.
            Assert.Equal(956, mini.VerticalOffset);

            mini.PauseResumeCommand.Execute(null);
            Shredding(ShreddingState.Suspended, ShreddingSource.FilesAndFolders);
            Assert.Equal("Resume", mini.PauseLabel);
            Assert.True(mini.IsShredding);
            mini.CancelCommand.Execute(null);
            Shredding(ShreddingState.Ended, ShreddingSource.FilesAndFolders);

            // The two commands published PauseResume, then Stop; joining the enum values gives
            // their names.
            Assert.Equal("PauseResume Stop", string.Join(" ", _requests));
            Assert.False(mini.IsShredding);

            // The run was cancelled while paused; the next one starts unpaused.
            Shredding(ShreddingState.Began, ShreddingSource.FilesAndFolders);
            // A new Began event resets the label to Pause even though the last run ended while
            // suspended.
            Assert.Equal("Pause", mini.PauseLabel);
        }

        [Fact]
        public void MicroPopupShowsAScanAndItsProgress()
        {
            var micro = new MicroNotificationViewModel(_events);
            Shredding(ShreddingState.Began, ShreddingSource.RecoverScan);
            // The scanning progress event carries a plain number, 70.
            _events.GetEvent<ChangedOverallProgressScanningEvent>().Publish(70);
            _events.GetEvent<ShowMicroNotificationPanel>().Publish(new ShowNotifyArgs { IsShown = true, HorizontalOffset = 1800, VerticalOffset = 1040 });

            Assert.True(micro.IsOpen);
            Assert.Equal("Scanning...", micro.Operation);
            Assert.Equal(70, micro.Progress);
            // 1650 is 150 left of the HorizontalOffset of 1800.
            Assert.Equal(1650, micro.HorizontalOffset);
        }

        [Fact]
        public void NewSessionClosesThePopupsAndKeepsThemShutUntilProgressArrives()
        {
            var mini = new MiniNotificationIconViewModel(_events);
            var micro = new MicroNotificationViewModel(_events);
            // Free-disk progress alone, with no Began event, is enough for the show events to open
            // both popups.
            _events.GetEvent<ChangedOverallProgressFreeDisksEvent>().Publish(new ChangedOverallProgressEventArgs(null, 20, null, 1, "Zero", false));
            Show(true);
            Assert.True(mini.IsOpen && micro.IsOpen);

            // A new session closes both popups and resets the mini popup's progress to 0, and the
            // following show events do not open them.
            _events.GetEvent<StartNewSessionEvent>().Publish(true);
            Show(true);
            Assert.False(mini.IsOpen || micro.IsOpen);
            Assert.Equal(0, mini.Progress);

            // A progress event with no progress value reopens them on the next show, and the micro
            // popup reads 0.
            _events.GetEvent<ChangedOverallProgressFreeDisksEvent>().Publish(new ChangedOverallProgressEventArgs(null, null, null, null, null, "Zero", false));
            Show(true);
            Assert.True(mini.IsOpen && micro.IsOpen);
            Assert.Equal(0, micro.Progress);
        }

        private void Show(bool shown)
        {
            // Offsets are left at their defaults; only IsShown is set.
            _events.GetEvent<ShowMiniNotificationPanel>().Publish(new ShowNotifyArgs { IsShown = shown });
            _events.GetEvent<ShowMicroNotificationPanel>().Publish(new ShowNotifyArgs { IsShown = shown });
        }

        private void Shredding(ShreddingState state, ShreddingSource source)
        {
            _events.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg { State = state, Source = source });
        }
    }
}
