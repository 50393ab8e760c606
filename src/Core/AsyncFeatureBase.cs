/*
 * The base of a feature that runs by itself: Start runs a background loop that awaits
 * ExecuteAsync and then waits LoopIntervalMs, until Stop cancels it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AT_Tool.Core
{
    public abstract class AsyncFeatureBase
    {
        private CancellationTokenSource _cts;

        public abstract string Name { get; }
        protected abstract int LoopIntervalMs { get; }
        protected abstract Task ExecuteAsync(CancellationToken ct);
        public abstract void LoadConfiguration(dynamic config);
        public abstract object GetConfiguration();

        public void Start()
        {
            if (_cts != null)
                return;
            _cts = new CancellationTokenSource();
            var ct = _cts.Token;
            Task.Run(async () =>
            {
                try
                {
                    while (!ct.IsCancellationRequested)
                    {
                        await ExecuteAsync(ct);
                        await Task.Delay(LoopIntervalMs, ct);
                    }
                }
                catch (OperationCanceledException)
                {
                }
            });
        }

        public void Stop()
        {
            _cts?.Cancel();
            _cts = null;
        }
    }
}
