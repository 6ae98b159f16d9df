using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Garlatix.Phone
{
    /// <summary>
    /// The phone's main thread: it runs what is posted to it one at a time, as a phone's UI thread
    /// does, and counts the app's async void handlers still running so the phone can tell when the
    /// app has settled.
    /// </summary>
    sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback callback, object state)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        readonly Stopwatch _sinceBusy = Stopwatch.StartNew();
        readonly List<string> _failures = new List<string>();
        readonly Thread _thread;
        int _operations;
        int _running;

        public MainThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;
        public int Operations => Volatile.Read(ref _operations);

        // True when nothing has run or been queued for at least the given time.
        public bool IsIdle(TimeSpan quiet)
        {
            lock (_sinceBusy)
                return _queue.Count == 0 && _running == 0 && _sinceBusy.Elapsed >= quiet;
        }

        // The exceptions the app left unhandled since the last call: on a phone each would close it.
        public List<string> TakeFailures()
        {
            lock (_failures)
            {
                var failures = new List<string>(_failures);
                _failures.Clear();
                return failures;
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Touch();
            _queue.Add((d, state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsCurrent)
                d(state);
            else
                Invoke(() => { d(state); return true; });
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref _operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref _operations);
            Touch();
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }

        // Runs a function on the main thread and waits for its result.
        public T Invoke<T>(Func<T> function)
        {
            var result = new TaskCompletionSource<T>();
            Post(_ =>
            {
                try { result.SetResult(function()); }
                catch (Exception ex) { result.SetException(ex); }
            }, null);
            return result.Task.GetAwaiter().GetResult();
        }

        public void Stop()
        {
            _queue.CompleteAdding();
        }

        void Touch()
        {
            lock (_sinceBusy)
                _sinceBusy.Restart();
        }

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                _running = 1;
                try
                {
                    callback(state);
                }
                catch (Exception ex)
                {
                    lock (_failures)
                        _failures.Add(ex.GetType().Name + ": " + ex.Message);
                }
                finally
                {
                    _running = 0;
                    Touch();
                }
            }
        }
    }
}
