/*
 * Runs an UndeleteMultiScanOperation over a temporary folder that stands for a volume, then sorts
 * each found record into chapters the way the undeleter module does. The test checks names,
 * statuses, paths and categories. The files are placed under the volume's .Trash-<uid>/files
 * folder, using the process's uid from libc. A ManualResetEventSlim set by OnComplete lets the
 * test wait for the background scan, with a 30-second limit. The second test checks that the
 * ExtensionType to ChapterType mapping reaches every chapter except All.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using ShredderComInterop.Undeleter;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using ShredderUIWpf.UndeleterModule.Model;
using Xunit;

namespace ShredderUIWpf.Tests
{
    /// <summary>
    /// What the undeleter makes of a scan: each record a FileInfoToRecover with its status, in the
    /// chapter of its category and in the All chapter.
    /// </summary>
    public class UndeleterScanTests : IDisposable
    {
        /// <summary>
        /// Each instance gets its own uniquely named folder, which Dispose removes with all its
        /// contents after the Fact.
        /// </summary>
        private readonly string _volume = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "volume-" + Guid.NewGuid().ToString("N"))).FullName;

        public void Dispose()
        {
            Directory.Delete(_volume, true);
        }

        [Fact]
        public void ScannedTrashFilesLandInTheirChapterAndInAllWithTheirStatus()
        {
            // Per-user trash on a volume follows the freedesktop .Trash-<uid>/files layout, with
            // the uid taken from getuid.
            var trash = Directory.CreateDirectory(Path.Combine(_volume, ".Trash-" + getuid(), "files")).FullName;
            File.WriteAllText(Path.Combine(trash, "report.doc"), "report");
            File.WriteAllText(Path.Combine(trash, "notes.txt"), "notes");
            File.WriteAllText(Path.Combine(trash, "PHOTO.JPG"), "photo");
            // One Chapter per ChapterType value, All included, keyed by that value.
            var chapters = Enum.GetValues(typeof(ChapterType)).Cast<ChapterType>().ToDictionary(u => u, u => new Chapter(u));
            var analyzer = new ExtensionAnalizerService();
            var done = new ManualResetEventSlim();
            var scan = new UndeleteMultiScanOperation(new[] { new Disk { Path = _volume } }, CancellationToken.None);
            // As the undeleter's OnFileFound and AddFileToChapters do.
            scan.OnFileFound += (s, e) =>
            {
                var file = new FileInfoToRecover(e.Data);
                // Path.GetExtension keeps the dot. The analyzer's ExtensionType is mapped to a
                // chapter, and the same object also goes into All.
                chapters[Chapter.ExtensionTypeToChapterType(analyzer.Analyze(Path.GetExtension(file.Name)))].Content.Add(file);
                chapters[ChapterType.All].Content.Add(file);
            };
            scan.OnComplete += (s, e) => done.Set();

            scan.Start();
            // Wait returns false on timeout, so a stalled scan fails here instead of hanging.
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));

            var all = chapters[ChapterType.All].Content;
            // Ordinal sorting puts upper case first: P (0x50) comes before n (0x6E) and r (0x72).
            Assert.Equal(new[] { "PHOTO.JPG", "notes.txt", "report.doc" }, all.Select(u => u.Name).OrderBy(u => u, StringComparer.Ordinal));
            Assert.All(all, u => Assert.Equal(RecoverStatus.Excellent, u.RecoverStatus));
            Assert.All(all, u => Assert.StartsWith(trash, u.Path));
            // Each file sits in exactly one category chapter, so those counts sum to All's count:
            // 2 documents plus 1 image equals 3.
            Assert.Equal(all.Count, chapters.Where(u => u.Key != ChapterType.All).Sum(u => u.Value.Content.Count));
            // The categories come from the data.dat that ships with Common.
            Assert.Equal(new[] { "notes.txt", "report.doc" }, chapters[ChapterType.Documents].Content.Select(u => u.Name).OrderBy(u => u));
            // Single fails unless Images holds exactly one file.
            Assert.Equal("PHOTO.JPG", chapters[ChapterType.Images].Content.Single().Name);
        }

        [Fact]
        public void EachCategoryHasItsOwnChapterOfThoseTheControlPanelOffers()
        {
            // Sorting both sides makes the comparison independent of order but keeps duplicates.
            // Two ExtensionTypes mapped to one chapter would make the lists differ.
            var chapters = Enum.GetValues(typeof(ExtensionType)).Cast<ExtensionType>().Select(Chapter.ExtensionTypeToChapterType);
            var offered = Enum.GetValues(typeof(ChapterType)).Cast<ChapterType>().Where(u => u != ChapterType.All);
            Assert.Equal(offered.OrderBy(u => u), chapters.OrderBy(u => u));
        }

        /// <summary>
        /// Binding to libc ties this test to platforms where that library resolves.
        /// </summary>
        [DllImport("libc")]
        private static extern uint getuid();
    }
}
