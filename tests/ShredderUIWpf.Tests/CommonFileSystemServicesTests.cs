using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// The file-system services of ShredderUIWpf.Common on temporary folders.
    /// </summary>
    public class CommonFileSystemServicesTests : IDisposable
    {
        /// <summary>
        /// ForbiddenPathesService reads %AppData% once per process, so all these tests share one
        /// refused folder, set before the service is first used, inside the folder they work in.
        /// </summary>
        private static readonly string Work = Path.Combine(Path.GetTempPath(), "common-" + Guid.NewGuid().ToString("N"));
        private static readonly string AppData = SetAppData();

        private readonly string _open = Path.Combine(Work, Guid.NewGuid().ToString("N"), "open");

        private static string SetAppData()
        {
            var appData = Path.Combine(Work, "appdata");
            Environment.SetEnvironmentVariable("AppData", appData);
            return appData;
        }

        public void Dispose()
        {
            if (Directory.Exists(Work))
                Directory.Delete(Work, true);
        }

        private static string NewFile(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "x");
            return path;
        }

        [Fact]
        public void RefusesHiddenItemsSystemFoldersAndAppDataAndAllowsTheRest()
        {
            var service = new ForbiddenPathesService();

            Assert.True(service.IsSuitable(NewFile(Path.Combine(_open, "a.txt"))));
            Assert.True(service.IsSuitable(@"c:\windowsapps\a.txt"));
            Assert.False(service.IsSuitable(NewFile(Path.Combine(_open, ".hidden"))));
            Assert.False(service.IsSuitable(@"C:\Windows"));
            Assert.False(service.IsSuitable(@"d:\Program Files (x86)\tool\a.exe"));
            Assert.False(service.IsSuitable(@"c:\$Recycle.Bin\S-1-5\a.txt"));
            Assert.False(service.IsSuitable(Path.Combine(AppData, "app", "settings.xml")));
        }

        /// <summary>
        /// The monitor as the Bootstrapper builds it, each event it passes on written as a line. A
        /// Linux volume's root is "/", and watching it would watch the whole machine, so the work
        /// folder takes the place of the drive root and gets the watchers SubscribePath gives one.
        /// </summary>
        private static FileSystemMonitorService Monitor(BlockingCollection<string> events, params string[] folders)
        {
            var inner = new FileSystemMonitorService();
            Invoke(inner, "AddWatcher", Work);
            var monitor = new FilteredFileSystemMonitorService(inner, new ForbiddenPathesService());
            foreach (var folder in folders)
                monitor.SubscribePath(folder);
            monitor.CreatedFileEvent += (s, e) => events.Add("created " + e.FullPath);
            monitor.DeletedFileEvent += (s, e) => events.Add("deleted " + e.FullPath);
            monitor.RenamedFileEvent += (s, e) => events.Add("renamed " + e.OldFullPath + " " + e.FullPath);
            monitor.CreatedDirectoryEvent += (s, e) => events.Add("created folder " + e.FullPath);
            monitor.DeletedDirectoryEvent += (s, e) => events.Add("deleted folder " + e.FullPath);
            return inner;
        }

        private static void Invoke(FileSystemMonitorService monitor, string method, params object[] args)
        {
            typeof(FileSystemMonitorService).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(monitor, args);
        }

        /// <summary>
        /// The next events, in any order.
        /// </summary>
        private static void Expect(BlockingCollection<string> events, params string[] expected)
        {
            var actual = new List<string>();
            string item;
            while (actual.Count < expected.Length && events.TryTake(out item, TimeSpan.FromSeconds(10)))
                actual.Add(item);
            Assert.Equal(expected.OrderBy(u => u), actual.OrderBy(u => u));
        }

        [Fact]
        public void ReportsChangesInASubscribedFolderAndMovesAcrossTheRefusedPathAsCreateOrDelete()
        {
            Directory.CreateDirectory(_open);
            var outside = NewFile(Path.Combine(AppData, "b.txt"));
            string a = Path.Combine(_open, "a.txt"), b = Path.Combine(_open, "b.txt"), c = Path.Combine(_open, "c.txt");
            var events = new BlockingCollection<string>();
            using (Monitor(events, _open))
            {
                NewFile(a);
                Expect(events, "created " + a);
                Directory.CreateDirectory(Path.Combine(_open, "sub"));
                Expect(events, "created folder " + Path.Combine(_open, "sub"));
                // Mono's watcher reports a rename as the old name deleted and the new one created.
                File.Move(a, c);
                Expect(events, "deleted " + a, "created " + c);
                File.Move(c, Path.Combine(AppData, "c.txt"));
                Expect(events, "deleted " + c);
                File.Move(outside, b);
                Expect(events, "created " + b);
                File.Delete(b);
                Expect(events, "deleted " + b);
            }
        }

        /// <summary>
        /// Renames as the Windows watcher reports them, relative to the drive root it watches: one
        /// that leaves or enters the refused folder becomes a delete or a create of the full path
        /// in the open folder, one inside the refused folder is not passed on at all, and neither
        /// is a hidden file.
        /// </summary>
        [Fact]
        public void RenamesAcrossTheRefusedPathBecomeDeletesOrCreatesOfTheirOwnPath()
        {
            var events = new BlockingCollection<string>();
            string open = _open.Substring(Work.Length + 1), appData = Path.GetFileName(AppData);
            NewFile(Path.Combine(_open, "h.txt"));
            using (var monitor = Monitor(events, _open, AppData))
            {
                Invoke(monitor, "_watcherFile_Renamed", null, new RenamedEventArgs(WatcherChangeTypes.Renamed, Work, Path.Combine(appData, "a.txt"), Path.Combine(open, "a.txt")));
                Invoke(monitor, "_watcherFile_Renamed", null, new RenamedEventArgs(WatcherChangeTypes.Renamed, Work, Path.Combine(open, "b.txt"), Path.Combine(appData, "b.txt")));
                Invoke(monitor, "_watcherFile_Renamed", null, new RenamedEventArgs(WatcherChangeTypes.Renamed, Work, Path.Combine(appData, "d.txt"), Path.Combine(appData, "c.txt")));
                Invoke(monitor, "_watcherFolder_Renamed", null, new RenamedEventArgs(WatcherChangeTypes.Renamed, Work, Path.Combine(open, "f"), Path.Combine(appData, "f")));
                Invoke(monitor, "_watcherFile_Renamed", null, new RenamedEventArgs(WatcherChangeTypes.Renamed, Work, Path.Combine(open, "h.txt"), Path.Combine(open, "g.txt")));
                NewFile(Path.Combine(_open, ".hidden"));
                Invoke(monitor, "_watcherFile_Created", null, new FileSystemEventArgs(WatcherChangeTypes.Created, _open, ".hidden"));
            }

            Assert.Equal(new[]
            {
                "deleted " + Path.Combine(_open, "a.txt"),
                "created " + Path.Combine(_open, "b.txt"),
                "created folder " + Path.Combine(_open, "f"),
                "renamed " + Path.Combine(_open, "g.txt") + " " + Path.Combine(_open, "h.txt")
            }, events);
        }

        private ExtensionAnalizerService AnalyzerReading(Dictionary<string, ExtensionType> map)
        {
            Directory.CreateDirectory(_open);
            using (var stream = File.Create(Path.Combine(_open, "data.dat")))
                new BinaryFormatter().Serialize(stream, map);
            var saved = Environment.CurrentDirectory;
            Environment.CurrentDirectory = _open;
            try
            {
                return new ExtensionAnalizerService();
            }
            finally
            {
                Environment.CurrentDirectory = saved;
            }
        }

        [Fact]
        public void MapsExtensionsThroughTheDataFileOfTheWorkingFolder()
        {
            var service = AnalyzerReading(new Dictionary<string, ExtensionType>
            {
                { ".mp3", ExtensionType.Audio },
                { ".docx", ExtensionType.Document }
            });

            Assert.Equal(ExtensionType.Audio, service.Analyze(".mp3"));
            Assert.Equal(ExtensionType.Document, service.Analyze(".docx"));
            Assert.Equal(ExtensionType.Other, service.Analyze(".xyz"));
        }

        /// <summary>
        /// Only the map's own types are read back: a file that names any other (here a comparer)
        /// is refused whole.
        /// </summary>
        [Fact]
        public void ADataFileNamingAnyOtherTypeIsNotReadAndEveryExtensionIsOther()
        {
            var service = AnalyzerReading(new Dictionary<string, ExtensionType>(StringComparer.InvariantCultureIgnoreCase)
            {
                { ".mp3", ExtensionType.Audio }
            });

            Assert.Equal(ExtensionType.Other, service.Analyze(".mp3"));
        }
    }
}
