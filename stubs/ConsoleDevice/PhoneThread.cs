// Part of the stand-in phone: its main (UI) thread. One dedicated thread runs queued work and
// timers in order, with a SynchronizationContext so that awaits started on it resume on it (a new
// one for each app, so that an earlier app's continuations are dropped).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace ConsoleDevice
{
    /// <summary>
    /// The phone's main thread: a queue of work items and a list of timers, run one at a time on
    /// a dedicated thread.
    /// </summary>
    public sealed class PhoneThread
    {
        readonly object _gate = new object();
        readonly Queue<Action> _queue = new Queue<Action>();
        readonly List<PhoneTimer> _timers = new List<PhoneTimer>();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Thread _thread;
        bool _busy;
        volatile PhoneSynchronizationContext _context;

        public PhoneThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
            _thread.Start();
        }

        /// <summary>Raised on the main thread after each work item or timer tick.</summary>
        public event Action ItemDone;

        /// <summary>Raised with exceptions that escaped a work item or timer.</summary>
        public event Action<Exception> UnhandledException;

        /// <summary>True on the main thread itself.</summary>
        public bool IsCurrent => Thread.CurrentThread == _thread;

        /// <summary>Queues <paramref name="action"/> to run on the main thread.</summary>
        public void Post(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }

            lock (_gate)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>
        /// Runs <paramref name="callback"/> on the main thread every <paramref name="interval"/>
        /// until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            var milliseconds = Math.Max(0, (long)interval.TotalMilliseconds);
            lock (_gate)
            {
                _timers.Add(new PhoneTimer { Interval = milliseconds, Due = _clock.ElapsedMilliseconds + milliseconds, Callback = callback });
                Monitor.PulseAll(_gate);
            }
        }

        /// <summary>Runs <paramref name="func"/> on the main thread (at once if already on it).</summary>
        public Task<T> InvokeAsync<T>(Func<T> func)
        {
            var completion = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            void Run()
            {
                try
                {
                    completion.SetResult(func());
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }

            if (IsCurrent)
            {
                Run();
            }
            else
            {
                Post(Run);
            }

            return completion.Task;
        }

        /// <summary>Runs <paramref name="action"/> on the main thread and waits for it.</summary>
        public void Invoke(Action action)
        {
            InvokeAsync(() =>
            {
                action();
                return true;
            }).GetAwaiter().GetResult();
        }

        /// <summary>Runs <paramref name="func"/> on the main thread and returns its result.</summary>
        public T Invoke<T>(Func<T> func)
        {
            return InvokeAsync(func).GetAwaiter().GetResult();
        }

        /// <summary>
        /// True when nothing is queued, nothing runs, and no timer is due within
        /// <paramref name="withinMilliseconds"/>.
        /// </summary>
        public bool IsIdle(long withinMilliseconds)
        {
            lock (_gate)
            {
                if (_busy || _queue.Count > 0)
                {
                    return false;
                }

                var horizon = _clock.ElapsedMilliseconds + withinMilliseconds;
                foreach (var timer in _timers)
                {
                    if (timer.Due <= horizon)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Gives the main thread a new SynchronizationContext (for a new app; call it on the main
        /// thread). What an earlier app's awaits post to their old context is dropped, as when the
        /// earlier app's process ends.
        /// </summary>
        public void RenewContext()
        {
            _context = new PhoneSynchronizationContext(this);
            SynchronizationContext.SetSynchronizationContext(_context);
        }

        /// <summary>Drops every timer (for a new app).</summary>
        public void ClearTimers()
        {
            lock (_gate)
            {
                _timers.Clear();
            }
        }

        void Loop()
        {
            RenewContext();
            while (true)
            {
                Action action = null;
                PhoneTimer timer = null;
                lock (_gate)
                {
                    while (action == null && timer == null)
                    {
                        if (_queue.Count > 0)
                        {
                            action = _queue.Dequeue();
                            break;
                        }

                        var now = _clock.ElapsedMilliseconds;
                        var wait = long.MaxValue;
                        foreach (var candidate in _timers)
                        {
                            if (candidate.Due <= now && (timer == null || candidate.Due < timer.Due))
                            {
                                timer = candidate;
                            }

                            wait = Math.Min(wait, candidate.Due - now);
                        }

                        if (timer == null)
                        {
                            Monitor.Wait(_gate, wait == long.MaxValue ? Timeout.Infinite : (int)Math.Min(Math.Max(wait, 1), int.MaxValue));
                        }
                    }

                    if (timer != null)
                    {
                        _timers.Remove(timer);
                    }

                    _busy = true;
                }

                try
                {
                    if (action != null)
                    {
                        action();
                    }
                    else if (timer.Callback())
                    {
                        lock (_gate)
                        {
                            timer.Due = _clock.ElapsedMilliseconds + timer.Interval;
                            _timers.Add(timer);
                        }
                    }

                    ItemDone?.Invoke();
                }
                catch (Exception ex)
                {
                    UnhandledException?.Invoke(ex);
                }
                finally
                {
                    lock (_gate)
                    {
                        _busy = false;
                    }
                }
            }
        }

        sealed class PhoneTimer
        {
            public long Interval;
            public long Due;
            public Func<bool> Callback;
        }

        /// <summary>
        /// Sends posted continuations to the phone's main thread, while it is the main thread's
        /// context (one app's run).
        /// </summary>
        sealed class PhoneSynchronizationContext : SynchronizationContext
        {
            readonly PhoneThread _thread;

            public PhoneSynchronizationContext(PhoneThread thread)
            {
                _thread = thread;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (_thread._context == this)
                {
                    _thread.Post(() => d(state));
                }
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                _thread.Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}
