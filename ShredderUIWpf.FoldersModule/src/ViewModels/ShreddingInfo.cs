using Microsoft.Practices.Prism.ViewModel;

namespace ShredderUIWpf.FoldersModule.ViewModels
{
    /// <summary>
    /// What the folder view reports about the current selection for shredding.
    /// </summary>
    public class ShreddingInfo : NotificationObject
    {
        private long _filesCount;

        public long FilesCount
        {
            get { return _filesCount; }
            set
            {
                _filesCount = value;
                RaisePropertyChanged(() => FilesCount);
            }
        }
    }
}
