/*
 * Runs files-shredding operations made by WipeService over a small tree in a temporary profile:
 * list/a.txt, list/folder/b.txt, list/folder/sub/c.txt and the unlisted list/other.txt. Each test
 * asks the service for a run order from listed files and folders. It then builds an operation from
 * that order and a method, and runs it to the end with Run, which collects the last status of each
 * item. The shared SettingsService decides whether folders join the order and what happens to
 * files after the passes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SettingsConfiguration;
using SettingsConfiguration.DataModel;
using SettingsConfiguration.MethodConfigure;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.FilesShreddingProgressModule.Exceptions;
using ShredderUIWpf.FilesShreddingProgressModule.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The files-shredding run as the list's view model starts it: the list's files and folders
    /// through IWipeService, with the options of SettingsService from a temporary profile.
    /// </summary>
    [Collection(TempProfile.Collection)]
    public class FilesShreddingTests : IDisposable
    {
        private readonly TempProfile _profile = new TempProfile();
        private readonly SettingsService _settings;
        /// <summary>
        /// Paths of the two folders and four files built in the constructor; _other is never listed
        /// and shows what a run leaves alone.
        /// </summary>
        private readonly string _folder, _sub, _a, _b, _c, _other;

        public FilesShreddingTests()
        {
            using (var settingsDb = new SettingsDB(StringsStorage.SettingsDBConnectionString))
                settingsDb.CreateDatabase();
            _settings = new SettingsService();

            _a = NewFile("list", "a.txt", "first secret");
            _b = NewFile(Path.Combine("list", "folder"), "b.txt", "second secret");
            _c = NewFile(Path.Combine("list", "folder", "sub"), "c.txt", "third secret");
            _other = NewFile("list", "other.txt", "not listed");
            // _folder and _sub are taken from the files' paths, so they are full paths like the
            // listed files.
            _folder = Path.GetDirectoryName(_b);
            _sub = Path.GetDirectoryName(_c);
        }

        public void Dispose()
        {
            _profile.Dispose();
        }

        [Fact]
        public void ListedFilesAndFoldersAreShreddedAndRemoved()
        {
            IWipeService service = new WipeService(_settings);

            // The view model gives the files, then the folders parents first.
            var items = service.GetRunOrder(new[] { _a, _b, _c }, new[] { _folder, _sub });
            var statuses = Run(service.CreateOperation(Zero(), items));

            // Files come first in the given order, then the folders deepest first: sub before
            // folder, the reverse of how they were passed.
            Assert.Equal(new[] { _a, _b, _c, _sub, _folder }, items);
            Assert.All(statuses, u => Assert.Equal(WipeStatus.Processed, u));
            // Only other.txt is left in list, so the three files and both folders are gone.
            Assert.Equal(new[] { _other }, Directory.GetFileSystemEntries(Path.GetDirectoryName(_a)));
        }

        [Fact]
        public void WithoutDeletionFilesKeepTheirNamesAndHoldTheLastPassAndFoldersStay()
        {
            _settings.DeleteAfterWipe = false;
            _settings.WipeNames = false;
            _settings.ZeroAfterWipe = false;
            _settings.RepeatCount = 2;
            // These options are set on the shared SettingsService. The later change of
            // DeleteAfterWipe, made after this service exists, still takes effect, so the options
            // are read when an order or operation is built.
            IWipeService service = new WipeService(_settings);
            var method = new CustomWipeMethod { DataModelMethod = new Methods { Name = "Mine", Desciption = "" } };
            method.DataModelMethod.AddWipeStep(new RandomSequenceWipeStep());
            method.DataModelMethod.AddWipeStep(new PatternWipeStep { Pattern = new byte[] { 0x5A } });

            // With deletion off, the folders are dropped from the run order and only the files
            // remain.
            var items = service.GetRunOrder(new[] { _a, _c }, new[] { _folder, _sub });
            var operation = service.CreateOperation(method, items);
            var statuses = Run(operation);

            Assert.Equal(new[] { _a, _c }, items);
            Assert.Equal(2u, operation.ShredSetting.RepeatCount);
            Assert.Equal(new[] { WipeStatus.Processed, WipeStatus.Processed }, statuses);
            // a.txt held "first secret", 12 bytes; it keeps its name and length and holds the last
            // pass's 0x5A pattern, as no zero pass follows.
            Assert.Equal(Enumerable.Repeat((byte)0x5A, 12), File.ReadAllBytes(_a));
            // b.txt was not listed, so its text is untouched.
            Assert.Equal("second secret", File.ReadAllText(_b));

            // Deletion without the folders option removes the files only.
            _settings.DeleteAfterWipe = true;
            _settings.WipeFolders = false;
            // With WipeFolders off, the folder is dropped again even though deletion is now on.
            items = service.GetRunOrder(new[] { _b }, new[] { _folder });
            Run(service.CreateOperation(method, items));
            Assert.Equal(new[] { _b }, items);
            Assert.True(Directory.Exists(_folder) && !File.Exists(_b));
        }

        [Fact]
        public void NoRunStartsWithoutAMethod()
        {
            // A null method is refused when the operation is built, before anything runs.
            var e = Assert.Throws<ShreddingException>(() => new WipeService(_settings).CreateOperation(null, new[] { _a }));

            Assert.Equal("Please select a shredding method.", e.Message);
        }

        private static WipeMethod Zero()
        {
            // Single throws unless exactly one standard method has this name.
            return StandartWipeMethod.GetMethods().Single(u => u.Name == "Zero");
        }

        /// <summary>
        /// Runs the operation to its end; the last status of each item, in order.
        /// </summary>
        private static WipeStatus[] Run(FileWipeOperation operation)
        {
            // Keyed by FileProgress.CurrentNumber, so a later report for an item replaces its
            // earlier status; an item that never reports has no entry, and the array comes out
            // shorter.
            var last = new Dictionary<int, WipeStatus>();
            var done = new ManualResetEventSlim();
            // The handlers may run on the worker's thread, so the dictionary is only touched under
            // its lock. Both handlers are attached before the run starts, so no report is missed.
            operation.OnProgress += p => { lock (last) last[p.FileProgress.CurrentNumber] = p.FileProgress.StatusCode; };
            operation.OnCompleted += e => done.Set();
            operation.RunWorkerAsync();
            // Fails the test after 30 seconds rather than waiting forever.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            lock (last) return last.OrderBy(u => u.Key).Select(u => u.Value).ToArray();
        }

        private string NewFile(string folder, string name, string text)
        {
            var path = Path.Combine(Directory.CreateDirectory(Path.Combine(_profile.Folder, folder)).FullName, name);
            File.WriteAllText(path, text);
            return path;
        }
    }
}
