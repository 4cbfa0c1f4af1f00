/*
 * Keeps one dictionary from each DiskPiece to its ExtendedDiskPiece wrapper, shared by the folder,
 * file and general methods. Keys compare by DiskPiece's own equality, and a null key throws
 * ArgumentNullException from the dictionary.
 */
using System.Collections.Generic;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Model;
using ExtendedDiskPiece = ShredderUIWpf.FilesShreddingProgressModule.Model.ExtendedDiskPiece;
using ExtendedFileInfo = ShredderUIWpf.FilesShreddingProgressModule.Model.ExtendedFileInfo;
using ExtendedFolderInfo = ShredderUIWpf.FilesShreddingProgressModule.Model.ExtendedFolderInfo;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;
using FolderInfo = ShredderUIWpf.Common.Model.FolderInfo;

namespace ShredderUIWpf.FilesShreddingProgressModule.Services
{
    public class CacheExtendedService : ICacheExtendedService
    {
        private Dictionary<DiskPiece, ExtendedDiskPiece> _cachedInfo = new Dictionary<DiskPiece, ExtendedDiskPiece>();
        public ExtendedFolderInfo GetExtendedFolderInfo(FolderInfo folderInfo)
        {
            // Null both when the piece is not cached and when its wrapper is not a folder.
            return GetExtendedDiskPiece(folderInfo) as ExtendedFolderInfo;
        }

        public ExtendedFileInfo GetExtendedFileInfo(FileInfo fileInfo)
        {
            // Null when the piece is missing or when its wrapper is a folder.
            return GetExtendedDiskPiece(fileInfo) as ExtendedFileInfo;
        }

        public ExtendedDiskPiece GetExtendedDiskPiece(DiskPiece diskPiece)
        {
            // A missing key gives null rather than an exception.
            if (!_cachedInfo.ContainsKey(diskPiece))
                return null;

            return _cachedInfo[diskPiece];
        }

        public void SetFolderInfoByExtended(FolderInfo folderInfo, ExtendedFolderInfo extendedFolderInfo)
        {
            // The indexer adds or replaces, so setting a cached piece again overwrites its
            // wrapper.
            _cachedInfo[folderInfo] = extendedFolderInfo;
        }

        public void SetFileInfoByExtended(FileInfo fileInfo, ExtendedFileInfo extendedFileInfo)
        {
            _cachedInfo[fileInfo] = extendedFileInfo;
        }

        public void SetDiskPieceByExtended(DiskPiece diskPiece, ExtendedDiskPiece extendedPiece)
        {
            _cachedInfo[diskPiece] = extendedPiece;
        }

        public void RemoveFolderInfo(FolderInfo folderInfo)
        {
            // Removing a piece not in the cache does nothing; the wrapper object itself is left as
            // it is.
            _cachedInfo.Remove(folderInfo);
        }

        public void RemoveFileInfo(FileInfo fileInfo)
        {
            _cachedInfo.Remove(fileInfo);
        }

        public void RemoveDiskPiece(DiskPiece diskPiece)
        {
            _cachedInfo.Remove(diskPiece);
        }

    }
}
