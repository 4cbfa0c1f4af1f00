using Microsoft.Practices.Unity;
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
    /// Concrete IWipeService for this module. It declares no members, so anything added to
    /// IWipeService must also be implemented here.
    /// </summary>
    public class WipeService : IWipeService
    {
    }
}
