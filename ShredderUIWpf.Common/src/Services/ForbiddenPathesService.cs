/*
 * Decides whether a path may be used. It rejects an existing hidden or system file or directory,
 * any path whose part after the drive prefix equals one of the listed folder names or lies under
 * one, and anything under the user's AppData folder.
 */
using System.Collections.Generic;
using System.IO;
using System;


namespace ShredderUIWpf.Common.Services
{
    public class ForbiddenPathesService : IForbiddenPathesService
    {
        static ForbiddenPathesService()
        {
            // The names are lower case and relative to a drive root; IsSuitable compares them with
            // the lowercased path minus its first three characters.
            ForbiddenRelativePathes = new List<string>
            {
                "$recycle.bin", 
                "windows", 
                "program files", 
                "program files (x86)", 
                "programdata", 
                "system volume information",
                "recycler"
            };
            ForbiddenFullPathes = new List<string>();
            // If the variable is unset, the full-path list stays empty and only the other checks
            // apply.
            var appDataDir = Environment.GetEnvironmentVariable("AppData");
            if (appDataDir != null)
            {
                ForbiddenFullPathes.Add(appDataDir.ToLower());
            }
        }

        static readonly List<string> ForbiddenRelativePathes;
        static readonly List<string> ForbiddenFullPathes;

        public IEnumerable<string> GetForbiddenPathes()
        {
            return ForbiddenRelativePathes;
        }

        public bool IsSuitable(string path)
        {
            var pathLower = path.ToLower();

            // Errors while reading attributes, such as an invalid path or denied access, are
            // ignored and the name checks still run.
            try
            {
                var directoryInfo = new DirectoryInfo(path);
                if (directoryInfo.Exists)
                {
                    if ((directoryInfo.Attributes & FileAttributes.Hidden) != 0 || (directoryInfo.Attributes & FileAttributes.System) != 0)
                    {
                        return false;
                    }
                }

                var fileInfo = new FileInfo(path);
                if (fileInfo.Exists)
                {
                    if ((fileInfo.Attributes & FileAttributes.Hidden) != 0 || (fileInfo.Attributes & FileAttributes.System) != 0)
                    {
                        return false;
                    }
                }
            }
            catch{}

            foreach (var forbidden in ForbiddenRelativePathes)
            {
                // Example: "C:\Windows\Temp" gives "windows\temp", which starts with "windows\"
                // and is refused, while "C:\WindowsOld" gives "windowsold" and passes. A path
                // shorter than three characters makes Substring throw here, outside the try.
                var s = pathLower.Substring(3);
                if (s == forbidden || s.StartsWith(forbidden + "\\"))
                {
                    return false;
                }
            }

            foreach (var forbidden in ForbiddenFullPathes)
            {
                // This is a prefix test on the lowercased path, so the AppData folder itself and
                // everything below it are refused.
                if (pathLower.StartsWith(forbidden))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
