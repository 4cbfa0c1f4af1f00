/*
 * Runs the free-space wipe (DiskWipeOperation) and the whole-disk wipe (EntireDiskWipeOperation)
 * on folders and an image file in a temporary profile. The options are written to the settings
 * database and read back through ISettingsService. Each test builds its operation from the Zero
 * method and WipeSettings, then starts it and waits for the end through the WipeOperationTests
 * helpers. It then checks the recorded progress reports and what is left on disk. The class shares
 * TempProfile.Collection with the other profile-based tests, so xUnit runs them one after another
 * rather than in parallel.
 */
using System;
using System.IO;
using System.Linq;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using ShredderCOM.net;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The free-space and entire-disk wipes below their view models, which need WPF:
    /// the options come from ISettingsService and the method from the control panel's list, as
    /// those view models take them, and each report's disk is looked up by its index as they do.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class DiskWipeJobsTests : IDisposable
    {
        /// <summary>
        /// Bounds the wait for the paused state; Wait returns false once it passes, so the
        /// assertion fails instead of the test hanging.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own profile folder,
        /// which Dispose releases.
        /// </summary>
        private readonly TempProfile _profile = new TempProfile();

        // The control panel's list starts on the method named "Zero".
        private readonly WipeMethod _method = StandartWipeMethod.GetMethods().Single(u => u.Name == "Zero");

        private readonly ISettingsService _settings;

        public DiskWipeJobsTests()
        {
            // Set process-wide before any operation is built; the variable's name comes from
            // ShredderClass.
            Environment.SetEnvironmentVariable(ShredderClass.FreeSpaceCapVariable, "65536");
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                db.CreateDatabase();
            // The options dialog: two rounds of passes, no zero pass at the end.
            var options = new SettingsService { RepeatCount = 2, ZeroAfterWipe = false };
            // _settings is created only after this submit, so it is built once RepeatCount 2 and
            // ZeroAfterWipe false have been written.
            options.SubmitChanges();
            _settings = new SettingsService();
        }

        public void Dispose()
        {
            _profile.Dispose();
        }

        // What the wipeSettings property of both shredding view models builds.
        private Settings WipeSettings()
        {
            // BufferSize is 3 × 1024 × 1024 × 4 = 12,582,912 bytes; RepeatCount is cast to uint (2
            // here), and DeleteAfterWipe is true whatever the options say.
            return new Settings
            {
                BufferSize = 3 * 1024 * 1024 * 4,
                RepeatCount = (uint)_settings.RepeatCount,
                ZeroAfterWipe = _settings.ZeroAfterWipe,
                DeleteAfterWipe = true,
                WipeNames = _settings.WipeNames,
                UnlockFiles = _settings.UnlockFiles,
                FormatDiskAfterFullWipe = _settings.FormatDiskAfterFullWipe
            };
        }

        [Fact]
        public void FreeSpaceOfTwoFoldersIsWipedDiskByDiskAndTheFillIsDeleted()
        {
            var disks = new[] { Folder("c"), Folder("d") };

            var run = WipeOperationTests.Finish(WipeOperationTests.Start(new DiskWipeOperation(_method, WipeSettings(), disks)));

            // Maps each report to its disk by FileProgress.CurrentNumber; Distinct keeps
            // first-seen order. Equality with disks therefore means the first report for c comes
            // before any for d, and no other index appears.
            var order = run.Reports.Select(u => disks[u.FileProgress.CurrentNumber]).Distinct();
            Assert.Equal(disks, order);
            // Overall progress never goes down: the reported sequence must equal its own sorted
            // copy.
            Assert.True(run.Reports.Select(u => u.OverallProgress.CurrentProgress).SequenceEqual(run.Reports.Select(u => u.OverallProgress.CurrentProgress).OrderBy(u => u)));
            foreach (var i in new[] { 0, 1 })
            {
                Assert.Equal(WipeStatus.Processed, run.Last(i).FileProgress.StatusCode);
                Assert.Equal(100, run.Last(i).FileProgress.CurrentProgress);
                // Each disk reports two steps with the options set in the constructor.
                Assert.Equal(2, run.Last(i).StepProgress.Steps);
                // The folder is empty after the wipe, so whatever filled its free space has been
                // deleted.
                Assert.Empty(Directory.GetFileSystemEntries(disks[i]));
            }
            Assert.Equal(100, run.Last(1).OverallProgress.CurrentProgress);
        }

        [Fact]
        public void AnImageFileIsWipedWholeAsATrialRun()
        {
            var image = Path.Combine(Folder("images"), "disk.img");
            File.WriteAllText(image, new string('Z', 50000));

            var run = WipeOperationTests.Finish(WipeOperationTests.Start(new EntireDiskWipeOperation(_method, WipeSettings(), new[] { image })));

            // All 50,000 bytes are zero after the run, and the file keeps its length.
            Assert.Equal(new byte[50000], File.ReadAllBytes(image));
            Assert.Equal(WipeStatus.Processed, run.Last(0).FileProgress.StatusCode);
            // Step numbers 1 and 2 both appear, in that first-seen order.
            Assert.Equal(new[] { 1, 2 }, run.Reports.Select(u => u.StepProgress.Step).Distinct());
            Assert.Equal(1, run.Trial);
        }

        [Fact]
        public void StopInTheMiddleEndsTheCurrentDiskAsStoppedAndLeavesTheNext()
        {
            var disks = new[] { Folder("c"), Folder("d") };
            var operation = new DiskWipeOperation(_method, WipeSettings(), disks);
            // Paused before it starts, so the run reaches the paused state on the first disk and
            // the stop arrives while it is held there.
            operation.Pause();

            var run = WipeOperationTests.Start(operation);
            Assert.True(run.Paused.Wait(Timeout));
            operation.Stop();
            WipeOperationTests.Finish(run);

            Assert.True(run.Result.Cancelled);
            Assert.Equal(WipeStatus.Stopped, run.Last(0).FileProgress.StatusCode);
            Assert.True(run.Last(0).IsFailed);
            // No report ever names disk 1, so the stop keeps the second disk from starting.
            Assert.DoesNotContain(run.Reports, u => u.FileProgress.CurrentNumber == 1);
            Assert.Empty(Directory.GetFileSystemEntries(disks[0]));
        }

        [Fact]
        public void SelectionListsStartOnTheNeutralEntryTheViewModelsResetTo()
        {
            // Both modules must list the entries in this order, with Choise first.
            var expected = new[] { SelectionCommandType.Choise, SelectionCommandType.UncheckAll, SelectionCommandType.SelectAll, SelectionCommandType.InvertAll };

            Assert.Equal(expected, new FreeDiskSpaceModule.Repositories.SelectionCommandRepository().GetSelectionCommands().Select(u => u.SelectionCommandType).ToArray());
            Assert.Equal(expected, new EntireDiskShreddingModule.Repositories.SelectionCommandRepository().GetSelectionCommands().Select(u => u.SelectionCommandType).ToArray());
        }

        private string Folder(string name)
        {
            return Directory.CreateDirectory(Path.Combine(_profile.Folder, name)).FullName;
        }
    }
}
