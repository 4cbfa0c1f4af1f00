/*
 * Plain data holder that pairs a folder and task kind with its running Task, status and
 * CancellationTokenSource, with no behaviour of its own.
 */
using System.Threading;
using System.Threading.Tasks;
using ShredderUIWpf.Common.Model;

namespace ShredderUIWpf.Common.Services
{
    public class TaskDescriptor
    {
        public FolderInfo Folder { get; set; }
        public TaskKind KindOfTask { get; set; }
        public Task ExecutedTask { get; set; }
        public Status Status { get; set; }
        public CancellationTokenSource TokenSource { get; set; }
    }
}
