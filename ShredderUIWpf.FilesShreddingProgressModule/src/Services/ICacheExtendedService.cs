using ShredderUIWpf.Common.Model;
using ShredderUIWpf.FilesShreddingProgressModule.Model;

namespace ShredderUIWpf.FilesShreddingProgressModule.Services
{
    /// <summary>
    /// FileInfo here resolves to a type in the imported model namespaces, not System.IO.FileInfo,
    /// because System.IO is not imported; adding that using would make the name ambiguous. Each
    /// item kind (folder, file, disk piece) has a matching get, set and remove member keyed by its
    /// model object, so a new kind needs all three.
    /// </summary>
    public interface ICacheExtendedService
    {
        /// <summary>
        /// Fill the extended info of folderInfo model
        /// </summary>
        ExtendedFolderInfo GetExtendedFolderInfo(FolderInfo folderInfo);

        /// <summary>
        /// Fill the extended info of fileInfo model
        /// </summary>
        ExtendedFileInfo GetExtendedFileInfo(FileInfo fileInfo);

        /// <summary>
        /// Fill the extended info of diskPiece model
        /// </summary>
        ExtendedDiskPiece GetExtendedDiskPiece(DiskPiece diskPiece);

        /// <summary>
        /// Set folder extended info
        /// </summary>
        void SetFolderInfoByExtended(FolderInfo folderInfo, ExtendedFolderInfo extendedFolderInfo);

        /// <summary>
        /// Set file extended info
        /// </summary>
        void SetFileInfoByExtended(FileInfo fileInfo, ExtendedFileInfo extendedFileInfo);

        /// <summary>
        /// Set disk extended info
        /// </summary>
        void SetDiskPieceByExtended(DiskPiece diskPiece, ExtendedDiskPiece extendedPiece);

        /// <summary>
        /// Remove extend info of folder shedding item
        /// </summary>
        void RemoveFolderInfo(FolderInfo folderInfo);

        /// <summary>
        /// Remove extend info of file shreding item
        /// </summary>
        void RemoveFileInfo(FileInfo fileInfo);

        /// <summary>
        /// Remove extend info of disk shreding item
        /// </summary>
        void RemoveDiskPiece(DiskPiece diskPiece);
    }
}
