// Stand-in for the Android main (UI) thread: one thread that runs posted work in order, as the Looper does.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace StandIn.Host
{
    public class MainLoop : SynchronizationContext
    {
        private static MainLoop _current;
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;

        /// <summary>Runs after each piece of work, so the host can follow what the app shows.</summary>
        public event Action Idle;

        /// <summary>What went wrong in work that nobody awaited.</summary>
        public event Action<Exception> Crashed;

        private MainLoop()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "main" };
            _thread.Start();
        }

        public static MainLoop Current => _current ?? (_current = new MainLoop());

        public bool IsMainThread => Thread.CurrentThread == _thread;

        private void Run()
        {
            SetSynchronizationContext(this);
            foreach (var work in _queue.GetConsumingEnumerable())
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    Crashed?.Invoke(ex);
                }
                if (_queue.Count == 0)
                {
                    try
                    {
                        Idle?.Invoke();
                    }
                    catch (Exception ex)
                    {
                        Crashed?.Invoke(ex);
                    }
                }
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
                d(state);
            else
                Invoke(() => d(state)).GetAwaiter().GetResult();
        }

        public void Post(Action action) => _queue.Add(action);

        /// <summary>Runs the action on the main thread and completes when it has run.</summary>
        public Task Invoke(Action action)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception ex)
                {
                    done.SetException(ex);
                }
            });
            return done.Task;
        }

        /// <summary>Waits until the main thread has run everything posted so far, and a little more work has had time to arrive.</summary>
        public void WaitIdle(int quietMilliseconds = 100)
        {
            do
            {
                Invoke(() => { }).Wait();
                Thread.Sleep(quietMilliseconds);
            }
            while (_queue.Count > 0);
        }
    }
}
