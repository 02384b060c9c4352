// Stand-in for Android's main thread looper: a single-threaded SynchronizationContext that the device pumps.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace FenraRo.DeviceStandIn
{
    public class MessageLoop : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private int operations;
        private long lastActivity = Environment.TickCount64;

        /// <summary>Async void methods started on this loop and not yet finished.</summary>
        public int Operations => Volatile.Read(ref operations);

        /// <summary>Milliseconds since something was posted or run.</summary>
        public long Quiet => Environment.TickCount64 - Interlocked.Read(ref lastActivity);

        /// <summary>Where a callback's exception goes (an app on a device would crash).</summary>
        public Action<Exception> Crashed { get; set; }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
            queue.Add((d, state));
        }

        public override SynchronizationContext CreateCopy() => this;

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs one posted callback, waiting up to timeout ms for one; false when none came.</summary>
        public bool RunOne(int timeout)
        {
            if (!queue.TryTake(out var item, timeout))
                return false;
            try
            {
                item.callback(item.state);
            }
            catch (Exception e)
            {
                Crashed?.Invoke(e);
            }
            Interlocked.Exchange(ref lastActivity, Environment.TickCount64);
            return true;
        }
    }
}
