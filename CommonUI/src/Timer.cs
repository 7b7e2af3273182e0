/*
 * Runs callbacks on a delay. Timer waits dueTime, then starts the callback on the thread pool
 * every period until it is disposed. Timer_PageDisplay serialises Timing calls with a mutex and
 * polls every 700 ms, firing the callback once the interval has passed unless it was disabled or
 * stopped first.
 */
using System;


using System.Threading;
using System.Threading.Tasks;

using FenteRio.DataAccess;

namespace CommonUI
{
    sealed class Timer : CancellationTokenSource, IDisposable
    {
        public Timer(TimerCallback callback, object state, int dueTime, int period)
        {
            // If Dispose cancels before dueTime ends, the delay is canceled, and NotOnCanceled
            // keeps the loop from ever starting.
            Task.Delay(dueTime, Token).ContinueWith(async (t, s) =>
            {
                var tuple = (Tuple<TimerCallback, object>)s;

                while (true)
                {
                    if (IsCancellationRequested) break;

                    // The callback is not awaited, so a slow callback does not stretch the period
                    // and runs may overlap.
                    Task.Run(() => tuple.Item1(tuple.Item2));

                    // This delay ignores the token, so after cancelling, one more period can pass
                    // before the loop ends.
                    await Task.Delay(period);
                }

            }, Tuple.Create(callback, state),
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted,
                TaskScheduler.Default);
        }

        public void Dispose()
        {
            Cancel();
        }
    }

    /// <summary>
    /// Timer_PageDisplay, used to track each page's display updating timing
    /// </summary>
    public class Timer_PageDisplay : IDisposable
    {
        // Instance counters
        public bool TimerEnabled = false;

        //Instance settings
        public int IntervalInMilliSeconds = 15000;
        public int DelayStartInMilliSeconds = 500;
        private System.Threading.Mutex Lock_TimerChecking = new System.Threading.Mutex();
        /// <summary>
        /// Never set back to false, so after StopTiming every later Timing call ends without
        /// calling back.
        /// </summary>
        private bool _StopTiming = false;

        public Timer_PageDisplay() { }
        public Timer_PageDisplay(bool EnableTiming, int TimingIntervalInMilliSeconds, int DelayStartTimingInMilliSeconds)
        {
            this.TimerEnabled = EnableTiming;
            this.IntervalInMilliSeconds = TimingIntervalInMilliSeconds;
            this.DelayStartInMilliSeconds = DelayStartTimingInMilliSeconds;
        }

        public void Dispose()
        {
            this.TimerEnabled = false;
        }

        //Timer callback, waits until the interval has passed while the timer is enabled, then fires the callback once
        public async void Timing(TimerCallback2 callback, object state)
        {
            DateTime startTime = DateTime.Now;
            bool timeout = false;
            try
            {
                Lock_TimerChecking.WaitOne();
                await Task.Delay(DelayStartInMilliSeconds);//wait until start delay passed.
                while (this.TimerEnabled && !_StopTiming)
                {
                    await Task.Delay(700);

                    // Elapsed time counts from the call, so the start delay is included: with a
                    // 500 ms delay and a 15000 ms interval, the poll at 500 + 21 × 700 = 15200 ms
                    // is the first to exceed it.
                    if ((DateTime.Now - startTime).TotalMilliseconds > IntervalInMilliSeconds)
                    {
                        timeout = true;
                        break;
                    }
                }

                // timeout stays false when the loop ended because the timer was disabled or
                // stopped.
                if (timeout && this.TimerEnabled && !_StopTiming)
                {
                    callback(state);
                }

            }
            catch (Exception ex)
            {
                FenteRio.DataAccess.Tools.PostError(ex, "");
            }

            // Reached after success or after a posted error, so the lock is released in both
            // cases.
            ReleaseTimerCheckingLock();
        }
        private void ReleaseTimerCheckingLock()
        {
            try
            {
                Lock_TimerChecking.ReleaseMutex();
            }
            catch (Exception ex)
            {
                FenteRio.DataAccess.Tools.PostError(ex, "");
            }
        }

        public void StopTiming()
        {
            _StopTiming = true;
        }
    }
}
