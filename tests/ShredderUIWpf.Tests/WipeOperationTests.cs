/*
 * Runs the wipe engine's operations end to end on temporary files, then checks what is left on
 * disk and in the progress reports. Each instance first swaps in a TempProfile, so the settings
 * database and trial count start fresh, and caps free-space fills through an environment variable.
 * Start attaches a Run to an operation's events before RunWorkerAsync. Finish waits for completion
 * and asserts there was no error. Tests then read results through Run.Reports and Run.Last(n) for
 * the item numbered n. Dispose deletes the work folder and then restores the profile.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using ShredderCOM.net;
using ShredderComInterop.Undeleter;
using ShredderComInterop.Wiper;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// TempProfile changes process-wide environment variables, so these tests join its non-parallel
    /// collection.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class WipeOperationTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Field initializers run in textual order, so the profile's variables are set before _root
        /// and _zero are created.
        /// </summary>
        private readonly TempProfile _profile = new TempProfile();

        private readonly string _root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wipe-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>
        /// Single throws unless exactly one built-in method is named Zero. The content asserts
        /// below show that it writes zero bytes.
        /// </summary>
        private readonly WipeMethod _zero = StandartWipeMethod.GetMethods().Single(u => u.Name == "Zero");

        public WipeOperationTests()
        {
            // Caps the free-space fill at 65536 bytes, the length the free-space test asserts for
            // its fill file.
            Environment.SetEnvironmentVariable(ShredderClass.FreeSpaceCapVariable, "65536");
        }

        public void Dispose()
        {
            // The work folder is removed first; then the profile restores the variables and
            // deletes its own folder.
            Directory.Delete(_root, true);
            _profile.Dispose();
        }

        [Fact]
        public void ShredsFilesWithABuiltInAndACustomMethodThenRenamesThem()
        {
            var a = NewFile("a", "a.txt", "first secret");
            var b = NewFile("b", "b.txt", "the second secret");
            var pattern = new byte[] { 0xAB, 0xCD, 0xEF };
            // Creates the settings database inside the temporary profile before any repository
            // opens it.
            using (var db = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                db.CreateDatabase();
            using (var methods = new MethodsRepository())
            {
                // The custom method has two passes: a random pass, then the three-byte pattern.
                // CommitChanges stores it.
                var method = methods.CreateNewCustomMethod("Mine");
                method.AddWipeStep(new RandomSequenceWipeStep());
                method.AddWipeStep(new PatternWipeStep { Pattern = pattern });
                methods.CommitChanges();
            }
            // The custom method is loaded from the database, as the control panel loads it.
            var repository = new MethodsRepository();
            // Single expects the fresh profile's database to hold only this method.
            var custom = new CustomWipeMethod { DataModelMethod = repository.GetAllMethods().Single() };

            // With deletion off, the renamed files stay behind to be read. The first run uses Zero
            // once; the second uses the custom method repeated twice.
            var first = Finish(Start(new FileWipeOperation(_zero, Options(delete: false), new[] { a })));
            var second = Finish(Start(new FileWipeOperation(custom, Options(delete: false, repeat: 2), new[] { b })));
            // Keeps the repository reachable until both runs have finished.
            GC.KeepAlive(repository);

            // Each file now has another name and holds what the method's last pass wrote.
            var wipedA = Directory.GetFiles(Path.GetDirectoryName(a)).Single();
            // Each folder holds one file, so Single finds it under whatever new name the wipe gave
            // it.
            var wipedB = Directory.GetFiles(Path.GetDirectoryName(b)).Single();
            Assert.NotEqual(a, wipedA);
            Assert.NotEqual(b, wipedB);
            // a.txt held 12 bytes of text and now holds 12 zero bytes, so the size is kept.
            Assert.Equal(new byte[12], File.ReadAllBytes(wipedA));
            // b.txt's 17 bytes repeat the pattern, with byte i equal to pattern[i % 3]. For
            // example, byte 16 is pattern[1], which is 0xCD.
            Assert.Equal(Enumerable.Range(0, 17).Select(i => pattern[i % 3]), File.ReadAllBytes(wipedB));

            Assert.Equal(WipeStatus.Processed, first.Last(0).FileProgress.StatusCode);
            Assert.Equal(1, first.Last(0).StepProgress.Steps);
            // Two passes repeated twice give 4 steps, against Zero's single step.
            Assert.Equal(4, second.Last(0).StepProgress.Steps);
            Assert.Equal(100, second.Last(0).OverallProgress.CurrentProgress);
            // In the fresh profile, the trial count goes up with each run: 1, then 2.
            Assert.Equal(new[] { 1, 2 }, new[] { first.Trial, second.Trial });
        }

        [Fact]
        public void DeletesWipedFilesAndFoldersAndReportsMissingAndLockedOnes()
        {
            var good = NewFile("files", "good.txt", "secret");
            var deep = NewFile(Path.Combine("files", "folder", "inner"), "deep.txt", "deep secret");
            var locked = NewFile("files", "locked.txt", "kept");
            var missing = Path.Combine(_root, "files", "missing.txt");

            Run run;
            // locked.txt is held open with FileShare.None for the whole run and released once the
            // run has finished.
            using (new FileStream(locked, FileMode.Open, FileAccess.Read, FileShare.None))
                run = Finish(Start(new FileWipeOperation(_zero, Options(zero: true), new[] { good, Path.GetDirectoryName(Path.GetDirectoryName(deep)), missing, locked })));

            // good.txt and the whole folder tree are wiped and deleted; only the held file
            // remains.
            Assert.Equal(new[] { locked }, Directory.GetFileSystemEntries(Path.Combine(_root, "files")));
            Assert.Equal("kept", File.ReadAllText(locked));
            Assert.Equal(WipeStatus.Processed, run.Last(0).FileProgress.StatusCode);
            // One Zero pass plus the trailing zero pass gives 2 steps.
            Assert.Equal(2, run.Last(0).StepProgress.Steps);
            Assert.Equal(WipeStatus.Processed, run.Last(1).FileProgress.StatusCode);
            Assert.Equal(WipeStatus.NotFound, run.Last(2).FileProgress.StatusCode);
            Assert.Equal(WipeStatus.Locked, run.Last(3).FileProgress.StatusCode);
            Assert.NotEmpty(run.Last(3).FileProgress.ErrorMessage);
            // Overall progress still reaches 100 even though the last item failed.
            Assert.Equal(100, run.Last(3).OverallProgress.CurrentProgress);
            Assert.False(run.Result.Cancelled);
        }

        [Fact]
        public void WipesFreeSpaceUnderTheCapWhilePausedThenResumesAndDeletesTheFill()
        {
            var kept = NewFile("volume", "kept.txt", "kept");
            var volume = Path.GetDirectoryName(kept);
            // The second target never exists and is reported as FileSystemUnmounted.
            var operation = new DiskWipeOperation(_zero, Options(), new[] { volume, Path.Combine(_root, "gone") });

            // Pause is requested before the worker starts. By the time the Paused report arrives,
            // the fill file is on disk at the 65536-byte cap and no completion has come in.
            operation.Pause();
            var run = Start(operation);
            Assert.True(run.Paused.Wait(Timeout));
            // The fill is the one file other than kept.txt.
            var fill = Directory.GetFiles(volume).Single(u => u != kept);
            Assert.Equal(65536, new FileInfo(fill).Length);
            Assert.Null(run.Result);

            // After resuming, a Resumed report appears and the fill file is deleted, leaving only
            // kept.txt.
            operation.Resume();
            Finish(run);
            Assert.Equal(new[] { kept }, Directory.GetFiles(volume));
            Assert.Contains(run.Reports, u => u.FileProgress.StatusCode == WipeStatus.Resumed);
            Assert.Equal(WipeStatus.Processed, run.Last(0).FileProgress.StatusCode);
            Assert.Equal(WipeStatus.FileSystemUnmounted, run.Last(1).FileProgress.StatusCode);
        }

        [Fact]
        public void WipesADiskImageWholeAndRefusesADeviceAndAFolder()
        {
            var image = NewFile("disks", "disk.img", new string('Z', 100000));

            // The image is overwritten whole with 100000 zero bytes. /dev/null and a folder are
            // both refused as AccessDenied.
            var run = Finish(Start(new EntireDiskWipeOperation(_zero, Options(), new[] { image, "/dev/null", _root })));

            Assert.Equal(new byte[100000], File.ReadAllBytes(image));
            Assert.Equal(WipeStatus.Processed, run.Last(0).FileProgress.StatusCode);
            Assert.Equal(WipeStatus.AccessDenied, run.Last(1).FileProgress.StatusCode);
            Assert.Equal(WipeStatus.AccessDenied, run.Last(2).FileProgress.StatusCode);
        }

        [Fact]
        public void StopEndsAWholeDiskWipeAsInterruptedAndLeavesTheNextDisk()
        {
            var first = NewFile("disks", "first.img", "first image");
            var second = NewFile("disks", "second.img", "second image");
            var operation = new EntireDiskWipeOperation(_zero, Options(), new[] { first, second });

            // Pausing first means Stop arrives while item 0 is under way. Item 0 ends Interrupted
            // and failed, item 1 gets no report, and the second file keeps its text.
            operation.Pause();
            var run = Start(operation);
            Assert.True(run.Paused.Wait(Timeout));
            operation.Stop();
            Finish(run);

            Assert.True(run.Result.Cancelled);
            Assert.Equal(WipeStatus.Interrupted, run.Last(0).FileProgress.StatusCode);
            Assert.True(run.Last(0).IsFailed);
            Assert.DoesNotContain(run.Reports, u => u.FileProgress.CurrentNumber == 1);
            Assert.Equal("second image", File.ReadAllText(second));
        }

        [Fact]
        public void WipesPastTheTrialAllowanceEndWithTheTrialLimitAndNoKeyIsAccepted()
        {
            // Every run up to Licensing.TrialAllowance reports its own count: 1, 2, and so on.
            for (int i = 1; i <= Licensing.TrialAllowance; i++)
                Assert.Equal(i, Finish(Start(new FileWipeOperation(_zero, Options(), new[] { NewFile("trial", i + ".txt", "x") }))).Trial);
            var kept = NewFile("trial", "kept.txt", "kept");

            // The run past the allowance is refused with LimitDateWipe. The count stays at the
            // allowance, and the file is left untouched.
            var over = Finish(Start(new FileWipeOperation(_zero, Options(), new[] { kept })));

            Assert.Equal(WipeStatus.LimitDateWipe, over.Last(0).FileProgress.StatusCode);
            Assert.NotEmpty(over.Last(0).FileProgress.ErrorMessage);
            Assert.Equal(Licensing.TrialAllowance, over.Trial);
            Assert.Equal("kept", File.ReadAllText(kept));
            // Register returns BadKey for this key.
            Assert.Equal(ShredderResult.BadKey, Licensing.Register("AAAA-BBBB-CCCC-DDDD"));
        }

        [Fact]
        public void MethodsGiveTheEngineTheirPassesAndARefusedPassDoesNotStopTheOthers()
        {
            var methods = StandartWipeMethod.GetMethods().ToList();
            var custom = new CustomWipeMethod { DataModelMethod = new Methods { Name = "Mine", Desciption = "" } };
            // The empty pattern pass is refused, while the random pass still reaches the engine,
            // giving 1 step.
            custom.DataModelMethod.AddWipeStep(new PatternWipeStep { Pattern = new byte[0] });
            custom.DataModelMethod.AddWipeStep(new RandomSequenceWipeStep());

            // Steps per built-in method, in GetMethods order, read back from the engine with
            // RepeatCount 1. The second assert checks that the 13 names are distinct.
            Assert.Equal(new[] { 1, 1, 3, 7, 3, 7, 3, 3, 7, 2, 3, 7, 35 }, methods.Select(StepsOf));
            Assert.Equal(13, methods.Select(u => u.Name).Distinct().Count());
            Assert.Equal(1, StepsOf(custom));
        }

        [Fact]
        public void ScanReportsTheFilesInTheVolumesTrashUntilCancelled()
        {
            // The trash path is relative to _root; NewFile combines it.
            var trash = Path.Combine("volume", ".Trash-" + getuid(), "files");
            NewFile(trash, "a.txt", "aaa");
            NewFile(Path.Combine(trash, "folder"), "b.bin", "bb");
            // live.txt lies outside the trash and is not reported.
            NewFile("volume", "live.txt", "live");
            var disks = new[] { new Disk { Path = Path.Combine(_root, "volume") } };
            var found = new List<FileRecord>();
            var progress = new List<double>();
            var ended = new ManualResetEventSlim();
            var scan = new UndeleteMultiScanOperation(disks, CancellationToken.None);
            scan.OnFileFound += (s, e) => found.Add(e.Data);
            scan.OnProgress += (s, e) => progress.Add(e.Data);
            scan.OnComplete += (s, e) => ended.Set();

            scan.Start();
            Assert.True(ended.Wait(Timeout));

            // Sizes are byte counts of the written text: aaa is 3 bytes and bb is 2. b.bin is
            // found in a subfolder of the trash.
            Assert.Equal(new[] { "a.txt:3", "b.bin:2" }, found.Select(u => u.Name + ":" + u.Size).OrderBy(u => u));
            // One disk gives one progress report of 1.0.
            Assert.Equal(new[] { 1.0 }, progress);

            // With a token already cancelled, OnCancel fires and nothing is added, so found stays
            // at 2.
            var cancelled = new UndeleteMultiScanOperation(disks, new CancellationToken(true));
            var cancelledEnded = new ManualResetEventSlim();
            cancelled.OnFileFound += (s, e) => found.Add(e.Data);
            cancelled.OnCancel += (s, e) => cancelledEnded.Set();
            cancelled.Start();
            Assert.True(cancelledEnded.Wait(Timeout));
            Assert.Equal(2, found.Count);
        }

        private static int StepsOf(WipeMethod method)
        {
            // RepeatCount 1 makes Steps count only the method's own passes.
            var engine = new ShredderClass { RepeatCount = 1 };
            method.Setup(engine);
            return engine.Steps;
        }

        // As the views build them: 12 MiB buffer, deletion asked.
        private static Settings Options(bool delete = true, bool zero = false, uint repeat = 1)
        {
            // Name wiping and unlocking are on in every run. Only deletion, the trailing zero pass
            // and the repeat count vary between tests.
            return new Settings { BufferSize = 3 * 1024 * 1024 * 4, RepeatCount = repeat, ZeroAfterWipe = zero, DeleteAfterWipe = delete, WipeNames = true, UnlockFiles = true };
        }

        private string NewFile(string folder, string name, string text)
        {
            // Creates any missing nested folders under _root before writing the file.
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_root, folder)).FullName, name);
            File.WriteAllText(path, text);
            return path;
        }

        internal static Run Start(WipeOperation operation)
        {
            var run = new Run();
            // Paused is set on a report with Paused status, so a test can wait until the worker
            // has actually paused.
            operation.OnProgress += p =>
            {
                lock (run.Reports)
                    run.Reports.Add(p);
                if (p.FileProgress.StatusCode == WipeStatus.Paused)
                    run.Paused.Set();
            };
            // Trial stays at -1 until the operation reports a count.
            operation.OnTrialCountUpdate += n => run.Trial = n;
            operation.OnCompleted += e =>
            {
                // Result is stored before Done is set, so a test woken by Done sees it.
                run.Result = e;
                run.Done.Set();
            };
            // All handlers are attached before the worker starts, so no early report is missed.
            operation.RunWorkerAsync();
            return run;
        }

        internal static Run Finish(Run run)
        {
            // A timeout, or an error carried in the completion arguments, fails the test here.
            Assert.True(run.Done.Wait(Timeout));
            Assert.Null(run.Result.Error);
            return run;
        }

        [DllImport("libc")]
        private static extern uint getuid();

        internal class Run
        {
            public readonly List<Progress> Reports = new List<Progress>();
            public readonly ManualResetEventSlim Paused = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Done = new ManualResetEventSlim();
            public RunWorkerCompletedEventArgs Result;
            public int Trial = -1;

            public Progress Last(int number)
            {
                // Returns the latest report for item n. Enumerable.Last throws when there is none,
                // so a missing item fails the test.
                return Reports.Last(u => u.FileProgress.CurrentNumber == number);
            }
        }
    }
}
