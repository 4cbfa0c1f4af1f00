// Stands in for the native wipe engine's scan for deleted files (ShredderCOM.net). A disk cannot
// be read raw here, so the entries of the volume's freedesktop trash are reported as the deleted
// files: <volume>/.Trash-<uid>/files, and the home trash ($XDG_DATA_HOME/Trash/files) when the
// volume is the mount that holds it. That trash exists only on Unix: on Windows the scan reports
// nothing and ends at once.
namespace ShredderCOM.net
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;

    public static class DeletedFileScanner
    {
        public static IEnumerable<FileInfo> Scan(string volume)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
            {
                return Enumerable.Empty<FileInfo>();
            }

            var trashes = new List<string> { Path.Combine(volume, ".Trash-" + getuid(), "files") };
            string home = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Trash", "files");
            if (Slashed(MountOf(home)) == Slashed(Path.GetFullPath(volume)))
            {
                trashes.Add(home);
            }

            return trashes.Where(Directory.Exists)
                .SelectMany(u => new DirectoryInfo(u).EnumerateFiles("*", SearchOption.AllDirectories));
        }

        private static string MountOf(string path)
        {
            return DriveInfo.GetDrives().Select(u => u.Name)
                .Where(u => Slashed(path).StartsWith(Slashed(u)))
                .OrderByDescending(u => u.Length)
                .FirstOrDefault();
        }

        private static string Slashed(string path)
        {
            return path == null ? null : path.TrimEnd('/') + "/";
        }

        [DllImport("libc")]
        private static extern uint getuid();
    }
}
