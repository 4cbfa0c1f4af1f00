namespace ShredderComInterop.Undeleter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Shredder.Misc;
    using ShredderCOM.net;

    /// <summary>
    /// Scans the disks one after the other on a worker task for deleted files that could be
    /// recovered. OnFileFound comes for each file, OnProgress (0 to 1) after each disk, then
    /// OnComplete, or OnCancel once the token is cancelled.
    /// </summary>
    public class UndeleteMultiScanOperation
    {
        private readonly Disk[] _disks;

        private readonly CancellationToken _token;

        public UndeleteMultiScanOperation(IEnumerable<Disk> disks, CancellationToken token)
        {
            _disks = Verify.CheckNull(disks, "disks").ToArray();
            _token = token;
        }

        public event ContainingEventHandler<double> OnProgress;

        public event ContainingEventHandler<FileRecord> OnFileFound;

        public event EventHandler OnComplete;

        public event EventHandler OnCancel;

        public void Start()
        {
            Task.Factory.StartNew(Scan);
        }

        private void Scan()
        {
            int index = 0;
            for (int i = 0; i < _disks.Length && !_token.IsCancellationRequested; i++)
            {
                foreach (var file in DeletedFileScanner.Scan(_disks[i].Path).TakeWhile(u => !_token.IsCancellationRequested))
                {
                    CSU.Call(this, OnFileFound, new FileRecord
                    {
                        Name = file.Name,
                        Path = file.FullName,
                        Size = file.Length,
                        DateModified = file.LastWriteTime,
                        MftIndex = index++,
                        RecoverQuality = 100
                    });
                }

                CSU.Call(this, OnProgress, (i + 1) / (double)_disks.Length);
            }

            CSU.Call(this, _token.IsCancellationRequested ? OnCancel : OnComplete);
        }
    }
}
