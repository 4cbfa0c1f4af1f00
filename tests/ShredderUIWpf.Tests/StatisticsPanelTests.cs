/*
 * Drives a StatisticsViewModel only through a shared Prism EventAggregator and its commands, then
 * checks the state it shows and the requests it publishes. The constructor builds the panel on the
 * aggregator and then subscribes two lists to ShreddingRequestEvent and ScanningRequestEvent, so
 * every request the panel publishes is appended in publish order. Each test first publishes
 * ChangedCurrentMainWindowViewEvent to choose the kind of run. The Shredding helper then stands in
 * for the engine by publishing a ShreddingEvent with a state and a source.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ShredderUIWpf.Common.Events;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.StatisticsModule.Framework;
using ShredderUIWpf.StatisticsModule.ViewModels;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The statistics panel driven by the program's events, with the requests it sends caught as
    /// the runs receive them.
    /// </summary>
    public class StatisticsPanelTests
    {
        /// <summary>
        /// xUnit builds a new instance for each Fact, so every test gets its own aggregator, panel
        /// and subscriptions.
        /// </summary>
        private readonly EventAggregator _events = new EventAggregator();
        /// <summary>
        /// string.Join turns each recorded value into its ToString text, so the asserts compare
        /// names such as Start, PauseResume and Stop in order.
        /// </summary>
        private readonly List<ShreddingRequestState> _requests = new List<ShreddingRequestState>();
        private readonly List<ScanningRequestState> _scanRequests = new List<ScanningRequestState>();
        private readonly StatisticsViewModel _panel;

        public StatisticsPanelTests()
        {
            // The panel is built before the lists subscribe, so the lists only capture what the
            // tests trigger.
            _panel = new StatisticsViewModel(_events);
            _events.GetEvent<ShreddingRequestEvent>().Subscribe(_requests.Add);
            _events.GetEvent<ScanningRequestEvent>().Subscribe(_scanRequests.Add);
        }

        [Fact]
        public void FilesRunIsStartedShownPausedAndCancelled()
        {
            // The panel's starting state follows the main window view; the Folder view gives
            // ReadyToShredding.
            _events.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Folder);
            Assert.Equal(StatisticsViewState.ReadyToShredding, _panel.State);

            // The command only publishes Start. The Began event on the next line plays the engine
            // confirming the run.
            _panel.StartShreddingCommand.Execute(null);
            Shredding(ShreddingState.Began, ShreddingSource.FilesAndFolders);
            // Of this payload's arguments, the asserts below tie 40 to OverallProgress, 2 to
            // FilesSelected and a.txt to CurrentShredding.
            _events.GetEvent<ChangedOverallProgressFilesEvent>().Publish(new ChangedOverallProgressEventArgs("a.txt", 40, TimeSpan.FromSeconds(3), 2, 1, "Zero", false));
            // Pause and resume share one command and one request value, PauseResume.
            _panel.ResumePauseShreddingCommand.Execute(null);
            // Cancel publishes Stop, but the asserts show State still Shredding and
            // IsShreddingInProgress still true. Only the Ended event below clears the flag.
            _panel.CancelShreddingCommand.Execute(null);

            Assert.Equal("Start PauseResume Stop", string.Join(" ", _requests));
            Assert.Equal(StatisticsViewState.Shredding, _panel.State);
            Assert.Equal(true, _panel.IsShreddingInProgress);
            Assert.Equal(40, _panel.OverallProgress);
            Assert.Equal(2, _panel.FilesSelected);
            Assert.Equal("a.txt", _panel.CurrentShredding);

            // An Ended event from the same source is what ends the run in the panel.
            Shredding(ShreddingState.Ended, ShreddingSource.FilesAndFolders);
            Assert.Equal(false, _panel.IsShreddingInProgress);
            Assert.Equal(ShreddingState.Ended, _panel.ShreddingProgressState);
        }

        [Fact]
        public void ScanIsStartedFollowedStoppedAndItsDisksSentToShredding()
        {
            // Collects the bool payloads, so the test can check that sending disks on publishes
            // exactly one true.
            var sent = new List<bool>();
            _events.GetEvent<DiskFreeAfterScanningPrepareEvent>().Subscribe(sent.Add);
            // The Undeleter view gives ReadyToScanning.
            _events.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Undeleter);
            Assert.Equal(StatisticsViewState.ReadyToScanning, _panel.State);

            _panel.StartScanningCommand.Execute(null);
            // Scans are reported through the same ShreddingEvent and are told apart by the
            // RecoverScan source.
            Shredding(ShreddingState.Began, ShreddingSource.RecoverScan);
            // Scan progress is a bare number, shown as ScanningProgress.
            _events.GetEvent<ChangedOverallProgressScanningEvent>().Publish(50);
            Assert.Equal(StatisticsViewState.Scanning, _panel.State);
            Assert.Equal(50, _panel.ScanningProgress);

            // Stop goes out on ScanningRequestEvent, not on the shredding request event.
            _panel.StopScanningCommand.Execute(null);
            Shredding(ShreddingState.Ended, ShreddingSource.RecoverScan);
            // After the scan has ended, this command publishes Terminate on the shredding request
            // event and true on DiskFreeAfterScanningPrepareEvent. The panel is left in
            // ReadyToRecover.
            _panel.ShreddingDisksCommand.Execute(null);

            Assert.Equal("Start Stop", string.Join(" ", _scanRequests));
            Assert.Equal("Terminate", string.Join(" ", _requests));
            Assert.Equal(StatisticsViewState.ReadyToRecover, _panel.State);
            Assert.Equal(new[] { true }, sent);
        }

        [Fact]
        public void RunAgainAndNewSessionFlagsAndTheStateANewSessionRestores()
        {
            var sessions = new List<bool>();
            _events.GetEvent<StartNewSessionEvent>().Subscribe(sessions.Add);
            _events.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.FreeDiskSpace);
            Shredding(ShreddingState.Began, ShreddingSource.FreeDiskSpace);
            // This payload form carries no file and no time. Reaching 100 with the last argument
            // true sets IsNeedReRun.
            _events.GetEvent<ChangedOverallProgressFreeDisksEvent>().Publish(new ChangedOverallProgressEventArgs(null, 100, null, 1, "Zero", true));
            Assert.True(_panel.IsNeedReRun);
            // A bare statistics view change leaves the re-run flag set.
            _events.GetEvent<ChangedStatisticsViewEvent>().Publish(new ChangedStatisticsViewEventArgs());
            Assert.True(_panel.IsNeedReRun);
            // While that run is pending, switching to Undeleter keeps State at Shredding instead
            // of ReadyToScanning.
            _events.GetEvent<ChangedCurrentMainWindowViewEvent>().Publish(MainWindowViews.Undeleter);
            Assert.Equal(StatisticsViewState.Shredding, _panel.State);

            // With IsNeedReRun set, this start sends ReRun rather than Start.
            _panel.StartShreddingCommand.Execute("1");
            // A new Began clears the re-run flag.
            Shredding(ShreddingState.Began, ShreddingSource.FreeDiskSpace);
            Assert.False(_panel.IsNeedReRun);
            _panel.StartShreddingCommand.Execute("2");

            // Across both starts, exactly one ReRun request and one true on StartNewSessionEvent
            // are published.
            Assert.Equal("ReRun", string.Join(" ", _requests));
            Assert.Equal(new[] { true }, sessions);
            // The new session restores the state that matches the current view: Undeleter gives
            // ReadyToScanning.
            Assert.Equal(StatisticsViewState.ReadyToScanning, _panel.State);
            // After the reset, the nullable IsShreddingInProgress and DisksSelected are null, not
            // false or zero.
            Assert.Null(_panel.IsShreddingInProgress);
            Assert.Null(_panel.DisksSelected);
        }

        private void Shredding(ShreddingState state, ShreddingSource source)
        {
            // Publishes synchronously on the test thread, so the panel has reacted before the next
            // line runs.
            _events.GetEvent<ShreddingEvent>().Publish(new ShreddingEventArg { State = state, Source = source });
        }
    }
}
