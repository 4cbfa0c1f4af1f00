// Stands in for the native wipe engine (ShredderCOM.net), which cannot be had: the members that
// ShredderComInterop calls, doing the work on this machine.
// - WipeFile: each file (or each file below a folder) is overwritten with the passes, all of them
//   RepeatCount times, then once with zeros when asked; then renamed and deleted as asked.
// - WipeFreeSpace: a file as large as the free space, but never larger than the cap read from
//   the environment variable named by FreeSpaceCapVariable, is written by the passes in the
//   folder given and deleted.
// - WipeDisk: no device is ever touched; a regular file (a disk image) is overwritten whole by the
//   passes, anything else is refused with AccessDenied. On Linux libc's statx tells a regular file
//   from a device; on Windows a device path (\\.\ or \\?\) or a folder is refused, a file is wiped.
// Every ShredderClass counts one trial run at its first wipe (see Licensing).
namespace ShredderCOM.net
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;

    /// <summary>
    /// Called after each buffer written: bytes done and in all of this wipe, current pass and
    /// passes. Returning false stops the wipe.
    /// </summary>
    public delegate bool ShredderProgress(long done, long total, int step, int steps);

    public class ShredderClass : IShredder
    {
        public const string FreeSpaceCapVariable = "SHREDDER_FREE_SPACE_CAP";

        private const long DefaultFreeSpaceCap = 16 * 1024 * 1024;

        private static readonly byte[] Zero = { 0 };

        // A null pass writes random bytes.
        private readonly List<byte[]> _passes = new List<byte[]>();

        private readonly RandomNumberGenerator _random = RandomNumberGenerator.Create();

        private bool _trialCounted;

        private bool _trialOver;

        private long _done;

        private long _total;

        public int BufferSize { get; set; }

        public uint RepeatCount { get; set; }

        public bool ZeroAfterWipe { get; set; }

        public bool DeleteAfterWipe { get; set; }

        public bool WipeNames { get; set; }

        public ShredderProgress Progress { get; set; }

        /// <summary>
        /// Trial runs used by this profile, this one included; set by the first wipe.
        /// </summary>
        public int TrialRuns { get; private set; }

        public string LastError { get; private set; }

        public int Steps
        {
            get { return _passes.Count * (int)RepeatCount + (ZeroAfterWipe ? 1 : 0); }
        }

        public ShredderResult AddRandomSequenceStep()
        {
            _passes.Add(null);
            return ShredderResult.Ok;
        }

        public ShredderResult AddPatternStep(byte[] pattern)
        {
            if (pattern == null || pattern.Length == 0)
            {
                return ShredderResult.InvalidArgument;
            }

            _passes.Add((byte[])pattern.Clone());
            return ShredderResult.Ok;
        }

        public ShredderResult WipeFile(string path)
        {
            return Run(() =>
            {
                if (!Directory.Exists(path))
                {
                    return WipeFiles(new[] { path });
                }

                var result = WipeFiles(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
                if (result == ShredderResult.Ok && DeleteAfterWipe)
                {
                    // Deepest folders first, the folder itself last.
                    foreach (var folder in Directory.GetDirectories(path, "*", SearchOption.AllDirectories).Reverse().Concat(new[] { path }))
                    {
                        Directory.Delete(WipeNames ? Rename(folder, Directory.Move) : folder);
                    }
                }

                return result;
            });
        }

        public ShredderResult WipeFreeSpace(string folder)
        {
            return Run(() =>
            {
                if (!Directory.Exists(folder))
                {
                    return ShredderResult.Unmounted;
                }

                string cap = Environment.GetEnvironmentVariable(FreeSpaceCapVariable);
                long size = Math.Min(new DriveInfo(folder).AvailableFreeSpace, cap == null ? DefaultFreeSpaceCap : long.Parse(cap));
                string fill = Path.Combine(folder, Path.GetRandomFileName());
                try
                {
                    using (var stream = new FileStream(fill, FileMode.CreateNew, FileAccess.Write, FileShare.None))
                    {
                        stream.SetLength(size);
                        Start(size);
                        return Overwrite(stream);
                    }
                }
                finally
                {
                    File.Delete(fill);
                }
            });
        }

        public ShredderResult WipeDisk(string path)
        {
            return Run(() =>
            {
                bool regular;
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    var stat = new byte[256];
                    if (statx(-100, path, 0, 1, stat) != 0)
                    {
                        return ShredderResult.Unmounted;
                    }

                    // stx_mode: a regular file only.
                    regular = (BitConverter.ToUInt16(stat, 28) & 0xF000) == 0x8000;
                }
                else
                {
                    // Windows: a device path (\\.\PhysicalDrive0) is refused; a disk image is a file.
                    bool device = path.StartsWith(@"\\.\") || path.StartsWith(@"\\?\");
                    regular = !device && File.Exists(path);
                    if (!device && !regular && !Directory.Exists(path))
                    {
                        return ShredderResult.Unmounted;
                    }
                }

                if (!regular)
                {
                    LastError = "Only a disk image file can be wiped here; devices and folders are refused.";
                    return ShredderResult.AccessDenied;
                }

                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Write, FileShare.None))
                {
                    Start(stream.Length);
                    return Overwrite(stream);
                }
            });
        }

        private ShredderResult Run(Func<ShredderResult> wipe)
        {
            LastError = null;
            if (!_trialCounted)
            {
                _trialCounted = true;
                int used;
                _trialOver = !Licensing.UseTrialRun(out used);
                TrialRuns = used;
            }

            if (_trialOver)
            {
                LastError = "The trial allowance is used up.";
                return ShredderResult.TrialLimit;
            }

            try
            {
                return wipe();
            }
            catch (FileNotFoundException ex)
            {
                LastError = ex.Message;
                return ShredderResult.NotFound;
            }
            catch (DirectoryNotFoundException ex)
            {
                LastError = ex.Message;
                return ShredderResult.NotFound;
            }
            catch (UnauthorizedAccessException ex)
            {
                LastError = ex.Message;
                return ShredderResult.AccessDenied;
            }
            catch (IOException ex)
            {
                LastError = ex.Message;
                // ERROR_SHARING_VIOLATION, ERROR_LOCK_VIOLATION
                int code = ex.HResult & 0xFFFF;
                return code == 32 || code == 33 ? ShredderResult.Locked : ShredderResult.Failed;
            }
        }

        private ShredderResult WipeFiles(string[] files)
        {
            Start(files.Sum(u => new FileInfo(u).Length));
            foreach (var file in files)
            {
                using (var stream = new FileStream(file, FileMode.Open, FileAccess.Write, FileShare.None))
                {
                    var result = Overwrite(stream);
                    if (result != ShredderResult.Ok)
                    {
                        return result;
                    }
                }

                string wiped = WipeNames ? Rename(file, File.Move) : file;
                if (DeleteAfterWipe)
                {
                    File.Delete(wiped);
                }
            }

            return ShredderResult.Ok;
        }

        private void Start(long length)
        {
            _done = 0;
            _total = length * Steps;
        }

        private ShredderResult Overwrite(FileStream stream)
        {
            long length = stream.Length;
            var buffer = new byte[Math.Min(BufferSize, length)];
            int step = 0;
            for (uint i = 0; i < RepeatCount; i++)
            {
                foreach (var pass in _passes)
                {
                    if (!WritePass(stream, length, pass, buffer, ++step))
                    {
                        return ShredderResult.Stopped;
                    }
                }
            }

            if (ZeroAfterWipe && !WritePass(stream, length, Zero, buffer, ++step))
            {
                return ShredderResult.Stopped;
            }

            return ShredderResult.Ok;
        }

        private bool WritePass(FileStream stream, long length, byte[] pattern, byte[] buffer, int step)
        {
            stream.Position = 0;
            for (long position = 0; position < length;)
            {
                int count = (int)Math.Min(buffer.Length, length - position);
                if (pattern == null)
                {
                    _random.GetBytes(buffer);
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        buffer[i] = pattern[(position + i) % pattern.Length];
                    }
                }

                stream.Write(buffer, 0, count);
                position += count;
                _done += count;
                if (Progress != null && !Progress(_done, _total, step, Steps))
                {
                    return false;
                }
            }

            stream.Flush(true);
            return true;
        }

        private static string Rename(string path, Action<string, string> move)
        {
            string renamed = Path.Combine(Path.GetDirectoryName(path), Path.GetRandomFileName());
            move(path, renamed);
            return renamed;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int statx(int directory, string path, int flags, uint mask, byte[] buffer);
    }
}
