/*
 * Maps disk pieces (folders and files) to live nodes of the cached folder tree and returns them.
 * Pieces marked IsFake are located by path, starting from the last opened folder or from a
 * MyComputer subfolder whose path is a prefix. Folders are refreshed. Every returned piece gets an
 * optional action, and its folder chain up to the root is subscribed to the automatic refresher.
 * Folders come before files in the result, and pieces missing from disk are dropped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ShredderUIWpf.Common.Model;
using ShredderUIWpf.Common.Services;
using FileInfo = ShredderUIWpf.Common.Model.FileInfo;

namespace ShredderUIWpf.Common.Helpers
{
    public static class FakeFolderHelper
    {


        /// <summary>
        /// Plain resolve: the result pieces keep their selection state.
        /// </summary>
        public static List<DiskPiece> UpdateItemsDetail(IFolderInfoService _folderInfoService, IFileSystemCacheService _fileSystemCacheService, IAutomaticRefresherService _automaticRefresherFolderModuleService, FolderInfo _lastOpened, IEnumerable<DiskPiece> pieces)
        {
            return InternalUpdateItemsDetail(_folderInfoService, _fileSystemCacheService, _automaticRefresherFolderModuleService, _lastOpened, pieces, null);
        }

        /// <summary>
        /// Same resolve, but each result is marked as selected: folders become CheckedAll and files
        /// get IsSelected set.
        /// </summary>
        public static List<DiskPiece> UpdateItemsDetailAddedToShredder(IFolderInfoService _folderInfoService, IFileSystemCacheService _fileSystemCacheService, IAutomaticRefresherService _automaticRefresherFolderModuleService, FolderInfo _lastOpened, IEnumerable<DiskPiece> pieces)
        {
            return InternalUpdateItemsDetail(_folderInfoService, _fileSystemCacheService, _automaticRefresherFolderModuleService, _lastOpened, pieces, piece =>
            {
                if ( piece is FolderInfo )
                    ( (FolderInfo)piece ).FoldersSelectionState = FoldersSelectionState.CheckedAll;
                else if ( piece is FileInfo )
                    ( (FileInfo)piece ).IsSelected = true;
            });
        }

        /// <summary>
        /// Pieces that are neither FolderInfo nor FileInfo are ignored, and an empty input gives an
        /// empty list.
        /// </summary>
        private static List<DiskPiece> InternalUpdateItemsDetail(IFolderInfoService _folderInfoService, IFileSystemCacheService _fileSystemCacheService, IAutomaticRefresherService _automaticRefresherFolderModuleService, FolderInfo _lastOpened, IEnumerable<DiskPiece> pieces, Action<DiskPiece> action)
        {
            List<DiskPiece> result = new List<DiskPiece>();
            foreach ( FolderInfo folder in pieces.OfType<FolderInfo>() )
            {
                // A folder that no longer exists on disk is skipped without error, so the result
                // can be shorter than the input.
                if ( Directory.Exists(folder.Path) )
                {
                    FolderInfo folderItem = folder;
                    if ( folderItem.IsFake )
                    {
                        FolderInfo firstOpen = _lastOpened;
                        // A null or Root last-opened folder gives no useful start point. The
                        // search then starts from the first MyComputer subfolder whose path
                        // prefixes the item's path, for example a drive folder "D:\" for
                        // "D:\Work\a".
                        if ( firstOpen == null || firstOpen.FolderType == FolderTypeEnum.Root )
                        {
                            firstOpen = _fileSystemCacheService.MyComputer.SubFolders.FirstOrDefault(d => folderItem.Path.StartsWith(d.Path));
                            if ( firstOpen == null )//if is not from controlled path, skip it
                                continue;
                        }
                        // Unlike the skip above, a path that cannot be found inside the chosen
                        // start folder is an error and aborts the whole call.
                        folderItem = _folderInfoService.UnwindFolderToParentByPath(firstOpen, folderItem.Path);
                        if ( folderItem == null )
                            throw new Exception("Folder not found");
                        _folderInfoService.RefreshFolderRecursiveWithRest(folderItem, true, false);
                    }
                    _folderInfoService.RefreshFolderRecursiveWithRest(folderItem, true, false);
                    if ( action != null )
                        action(folderItem);
                    // Subscribes the folder itself and each ancestor below the root.
                    CheckChainAddedtoMonitor(_automaticRefresherFolderModuleService, folderItem);
                    result.Add(folderItem);
                }

            }
            foreach ( FileInfo fileInfo in pieces.OfType<FileInfo>() )
            {
                FileInfo fileItem = fileInfo;
                if ( File.Exists(fileItem.Path) )
                {
                    if ( fileItem.IsFake )
                    {
                        FolderInfo firstOpen = _lastOpened;
                        if ( firstOpen == null || firstOpen.FolderType == FolderTypeEnum.Root )
                        {
                            firstOpen = _fileSystemCacheService.MyComputer.SubFolders.FirstOrDefault(d => fileItem.Path.StartsWith(d.Path));
                            if ( firstOpen == null )//if is not from controlled path, skip it
                                continue;
                        }
                        FolderInfo folderInfo = _folderInfoService.UnwindFolderToParentByPath(firstOpen, fileItem.Path);
                        // The parent folder must already have a non-empty SubFiles list, or the
                        // call throws.
                        if ( folderInfo == null || folderInfo.SubFiles == null || folderInfo.SubFiles.Count <= 0 )
                            throw new Exception("Folder is not ready to use");
                        // The match is exact string equality on Path, so the same file written in
                        // a different case is not found.
                        fileItem = folderInfo.SubFiles.FirstOrDefault(f => f.Path == fileItem.Path);
                        if ( fileItem == null )
                            throw new Exception("File not found.");
                    }
                    // For files the chain starts at the parent folder, because only folders are
                    // subscribed; a file with no parent subscribes nothing.
                    CheckChainAddedtoMonitor(_automaticRefresherFolderModuleService, fileItem.Parent);
                    if ( action != null )
                        action(fileItem);
                    result.Add(fileItem);
                }

            }
            return result;
        }
        /// <summary>
        /// Walks up the parents until null or a Root folder, so the root itself is never
        /// subscribed. The IsSubscribed check means repeated calls do not subscribe a folder twice.
        /// </summary>
        private static void CheckChainAddedtoMonitor(IAutomaticRefresherService _automaticRefresherFolderModuleService, FolderInfo fi)
        {
            while ( fi != null && fi.FolderType != FolderTypeEnum.Root )
            {
                if ( !_automaticRefresherFolderModuleService.IsSubscribed(fi) )
                    _automaticRefresherFolderModuleService.SubscribeFolderInfo(fi);
                fi = fi.Parent;
            }
        }
    }
}
