/*
 * Watchdog that raises TimeOut when Reset is not called within surveilanceTime milliseconds, and
 * keeps raising it every period after that. The event is delivered through the synchronization
 * context captured at construction.
 */
using System;
using System.Threading;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    internal class SurveilanceTimer : IDisposable
    {
        #region  ********************   Parameters  ***************
        private int surveilanceTime;
        private Timer timer;
        private bool isDisposed;
        private SynchronizationContext sync;
        #endregion

        #region  ******************** Class creation & Destruction ********************

        internal SurveilanceTimer(int surveilanceTime)
        {
            this.surveilanceTime = surveilanceTime;

            // Created disarmed; Start or Reset arms it.
            timer = new Timer(new TimerCallback(x => TimerCallback()), null, Timeout.Infinite, Timeout.Infinite);

            // Construction must happen on a thread with a current SynchronizationContext, because
            // TimerCallback posts through it.
            sync = SynchronizationContext.Current;
        }      
        #endregion

        #region  ******************** Event ********************

        internal event EventHandler TimeOut;

        private void TimerCallback()
        {
            // Now me need to fire the timeout-event on the GUI thread
            sync.Post(x => { if (TimeOut != null) { TimeOut(this, EventArgs.Empty); } }, null);
        }

        #endregion

        #region  ******************** Public methods ********************

        internal void Start()
        {
            Reset();
        }

        internal void Reset()
        {
            // After Dispose, this check skips Change, which would throw ObjectDisposedException on
            // a disposed timer.
            if (!isDisposed)
            {
                // Due time and period both equal surveilanceTime: with 7000, the timer fires 7000
                // ms after the last reset and again every 7000 ms.
                timer.Change(surveilanceTime, surveilanceTime);
            }
        }

        public void Dispose()
        {
            isDisposed = true;
            timer.Dispose();
        }

        #endregion
    }
}
