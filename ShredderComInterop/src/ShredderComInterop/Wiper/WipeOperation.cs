/*
 * Drives one wipe run: RunWorkerAsync starts a BackgroundWorker whose DoWork builds a new engine
 * from the settings, lets the method add its passes once, then wipes each item through the
 * subclass's Wipe and ToStatus. The engine's progress callback is where pause and stop take
 * effect: it turns each call into a Report, blocks on _running while paused and answers whether to
 * go on. OnProgress and OnTrialCountUpdate are raised on the worker thread.
 */
using System;
using System.ComponentModel;
using System.Threading;
using log4net;
using ShredderCOM.net;
using ShredderComInterop.Properties;

namespace ShredderComInterop.Wiper
{
    /// <summary>
    /// Runs the engine over the items given (files, disks) one after the other on a worker thread.
    /// Each report's FileProgress.CurrentNumber is the item's index in that array. Stop ends the
    /// run after the current buffer (OnCompleted then has Cancelled set); Pause holds it until
    /// Resume or Stop. The engine counts the run as a trial run, reported by OnTrialCountUpdate.
    /// </summary>
    public abstract class WipeOperation
    {
        private readonly ILog _log = LogManager.GetLogger(typeof(WipeOperation));

        /// <summary>
        /// Cancellation support lets Stop set CancellationPending, which both the item loop and the
        /// progress callback read.
        /// </summary>
        private readonly BackgroundWorker _worker = new BackgroundWorker { WorkerSupportsCancellation = true };

        /// <summary>
        /// Starts signalled, so a run is not paused; Pause resets it, Resume or Stop set it again.
        /// </summary>
        private readonly ManualResetEvent _running = new ManualResetEvent(true);

        private readonly WipeMethod _method;

        private readonly string[] _items;

        private DateTime _started;

        protected WipeOperation(WipeMethod method, Settings settings, string[] items)
        {
            _method = method;
            _items = items;
            ShredSetting = settings;
            _worker.DoWork += DoWork;
            // BackgroundWorker raises RunWorkerCompleted through the synchronization context
            // captured by RunWorkerAsync, so OnCompleted comes back on the starting UI thread.
            _worker.RunWorkerCompleted += (sender, e) =>
            {
                var handler = OnCompleted;
                if (handler != null)
                {
                    handler(e);
                }
            };
        }

        public event Action<Progress> OnProgress;

        public event Action<RunWorkerCompletedEventArgs> OnCompleted;

        public event Action<int> OnTrialCountUpdate;

        public Settings ShredSetting { get; private set; }

        public void RunWorkerAsync()
        {
            _worker.RunWorkerAsync();
        }

        public void Stop()
        {
            // Cancel is flagged before the event is set, so a paused callback that wakes sees
            // CancellationPending and tells the engine to stop instead of writing another buffer.
            _worker.CancelAsync();
            _running.Set();
        }

        public void Pause()
        {
            _running.Reset();
        }

        public void Resume()
        {
            _running.Set();
        }

        /// <summary>
        /// Processes one item synchronously; shredder.Progress fires during the call.
        /// </summary>
        protected abstract ShredderResult Wipe(ShredderClass shredder, string item);

        protected virtual WipeStatus ToStatus(ShredderResult result)
        {
            switch (result)
            {
                case ShredderResult.Ok:
                    return WipeStatus.Processed;
                case ShredderResult.NotFound:
                    return WipeStatus.NotFound;
                case ShredderResult.Locked:
                    return WipeStatus.Locked;
                case ShredderResult.AccessDenied:
                    return WipeStatus.AccessDenied;
                case ShredderResult.Unmounted:
                    return WipeStatus.FileSystemUnmounted;
                case ShredderResult.Stopped:
                    return WipeStatus.Stopped;
                case ShredderResult.TrialLimit:
                    return WipeStatus.LimitDateWipe;
                default:
                    return WipeStatus.Failed;
            }
        }

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            var shredder = new ShredderClass
            {
                BufferSize = ShredSetting.BufferSize,
                RepeatCount = ShredSetting.RepeatCount,
                ZeroAfterWipe = ShredSetting.ZeroAfterWipe,
                DeleteAfterWipe = ShredSetting.DeleteAfterWipe,
                WipeNames = ShredSetting.WipeNames
            };
            _method.Setup(shredder);
            _log.Info(Resources.WipeStarted + ": " + _method.Name);
            _started = DateTime.Now;

            for (int i = 0; i < _items.Length && !_worker.CancellationPending; i++)
            {
                // Fresh per item so the callback keeps this index instead of the shared loop
                // variable, and so the final report below reads the last fraction and pass the
                // callback saw.
                int number = i, step = 0;
                double current = 0;
                shredder.Progress = (done, total, s, steps) =>
                {
                    current = 100.0 * done / total;
                    step = s;
                    Report(number, current, current / 100, WipeStatus.WaitingForProcessing, null, step, steps);
                    // A zero-timeout wait only tests for a pause; Paused is reported before the
                    // blocking wait and Resumed after Resume or Stop sets the event.
                    if (!_running.WaitOne(0))
                    {
                        Report(number, current, current / 100, WipeStatus.Paused, null, step, steps);
                        _running.WaitOne();
                        Report(number, current, current / 100, WipeStatus.Resumed, null, step, steps);
                    }

                    // False asks the engine to stop, so a Stop takes effect at the next callback.
                    return !_worker.CancellationPending;
                };

                var result = Wipe(shredder, _items[i]);
                // TrialRuns is read once per run, after the first item returns, whatever its
                // result.
                if (i == 0)
                {
                    var handler = OnTrialCountUpdate;
                    if (handler != null)
                    {
                        handler(shredder.TrialRuns);
                    }
                }

                var status = ToStatus(result);
                string error = status == WipeStatus.LimitDateWipe ? Resources.TrialOver : shredder.LastError;
                _log.Info(string.Format(result == ShredderResult.Ok ? Resources.FileWiped : Resources.ErrorFileWiped, _items[i]) + " " + status);
                // done = 1 counts the item as finished in the overall figure even when it failed;
                // its own figure is 100 only on Ok. Example: 4 items, item 1 failing at 40 gives
                // overall (1 + 1) / 4 * 100 = 50.
                Report(number, result == ShredderResult.Ok ? 100 : current, 1, status, error, step, shredder.Steps);
            }

            _log.Info(Resources.WipeFinished);
            e.Cancel = _worker.CancellationPending;
        }

        /// <summary>
        /// done: the item's share finished, 0 to 1, for the overall figure.
        /// </summary>
        private void Report(int number, double current, double done, WipeStatus status, string error, int step, int steps)
        {
            var handler = OnProgress;
            if (handler == null)
            {
                return;
            }

            // Example: 4 items, item 1 at 50 % (done 0.5) gives (1 + 0.5) / 4 * 100 = 37.5.
            double overall = (number + done) / _items.Length * 100;
            var elapsed = DateTime.Now - _started;
            // Time left scales elapsed by what remains over what is done: 30 s at 37.5 gives 30 *
            // 62.5 / 37.5 = 50 s; at 0 it is null, avoiding a division by zero.
            handler(new Progress
            {
                FileProgress = new FileProgress { CurrentNumber = number, CurrentProgress = current, StatusCode = status, ErrorMessage = error },
                StepProgress = new StepProgress { Step = step, Steps = steps },
                OverallProgress = new OverallProgress
                {
                    CurrentProgress = overall,
                    EstimatedTime = overall > 0 ? TimeSpan.FromTicks((long)(elapsed.Ticks * (100 - overall) / overall)) : (TimeSpan?)null
                }
            });
        }
    }
}
