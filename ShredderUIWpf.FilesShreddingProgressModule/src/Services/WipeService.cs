using System.Collections.Generic;
using System.Linq;
using ShredderComInterop.Wiper;
using ShredderUIWpf.Common.Services;
using Unity;
using ShredderUIWpf.Common.Controls;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Exceptions;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Properties;
using ShredderUIWpf.TrialModule.ProtectedObects;
using DirectoryInfo = System.IO.DirectoryInfo;
using ExtendedFileInfo = ShredderUIWpf.FilesShreddingProgressModule.Model.ExtendedFileInfo;
using ExtendedFolderInfo = ShredderUIWpf.FilesShreddingProgressModule.Model.ExtendedFolderInfo;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;

namespace ShredderUIWpf.FilesShreddingProgressModule.Services
{
    /// <summary>
    /// Concrete IWipeService for this module. The options are read from ISettingsService at each
    /// call, so a run takes the options as they are when it starts.
    /// </summary>
    public class WipeService : IWipeService
    {
        private readonly ISettingsService _settingsService;

        public WipeService(ISettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Folders are given to the operation only when they are to be removed: the operation
        /// wipes every file below a folder it is given, then removes the folder.
        /// </summary>
        public IList<T> GetRunOrder<T>(IEnumerable<T> files, IEnumerable<T> folders)
        {
            var items = files.ToList();
            if (_settingsService.DeleteAfterWipe && _settingsService.WipeFolders)
                items.AddRange(folders.Reverse());
            return items;
        }

        public FileWipeOperation CreateOperation(WipeMethod method, IEnumerable<string> paths)
        {
            if (method == null)
                throw new ShreddingException(Resources.Shredding_Method_Missed_Message);

            // The same buffer as the disk wipes: 3 * 1024 * 1024 * 4 bytes (12 MiB).
            var settings = new Settings
            {
                BufferSize = 3 * 1024 * 1024 * 4,
                RepeatCount = (uint)_settingsService.RepeatCount,
                ZeroAfterWipe = _settingsService.ZeroAfterWipe,
                DeleteAfterWipe = _settingsService.DeleteAfterWipe,
                WipeNames = _settingsService.WipeNames,
                UnlockFiles = _settingsService.UnlockFiles
            };
            return new FileWipeOperation(method, settings, paths.ToArray());
        }
    }
}
