/*
 * Declares subscribing folder infos to automatic refreshing and unsubscribing them singly or
 * entirely, by object or by path, plus a subscription check, replacing a folder info in the cache
 * and locating an available folder given a root and a folder.
 */
using ShredderUIWpf.Common.Args;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    public interface IAutomaticRefresherService
    {
        #region Methods

        void SubscribeFolderInfo(Model.FolderInfo folderInfo);

        void UnSubscribeFolderInfo(Model.FolderInfo folderInfo);

        void UnSubscribeEntirelyFolderInfo(Model.FolderInfo folderInfo);

        bool IsSubscribed(Model.FolderInfo folderInfo);

        void ReplaceFolderInfoInCache(Model.FolderInfo folderInfo);

        Model.FolderInfo PositionOnAvailableFolder(Model.FolderInfo root, Model.FolderInfo fi);

        void UnSubscribeEntirelyDirectory(string path);

        void UnSubscribeFolderInfo(string path);

        #endregion

    }
}
