/*
 * Implements IGraphControl without any sound device. Playback state, volume, input attenuation and
 * calibration offset are kept in fields. A thread-pool timer ticks every second, raising
 * OneSecondEvent and growing RemainingTime while the graph is Running. The constructor starts the
 * timer and each Run restarts it, so ticks fire in every state. Mute, Warning, DeviceLost and
 * PlayingStopped accept values or handlers and discard them.
 */
using System;
using BriteMex.SoundUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public class LivePlayerGraph : IGraphControl
    {
        #region Private members
        private Volume volume = new Volume(0, 0);
        private TimeSpan remainingTime = TimeSpan.Zero;
        private TimeSpan oneSecond = new TimeSpan(0, 0, 1);
        private PlayState playState = PlayState.Stopped;

        private double inputAttenuation = 0;
        private IWaveFormat defaultWaveFormat = new DefaultWaveFormat();
        private Volume calibrationOffset = new Volume(0, 0);
        #endregion Private members

        public LivePlayerGraph()
        {
            this.StartOneSecondTimerEvents();
        }

        #region IGraphControl Members

        #region Events

        /// <summary>
        /// The empty accessors drop every handler, so no warning is ever delivered.
        /// </summary>
        event EventHandler<BriteMex.Plugin.EventArgs<string>> IGraphControl.Warning
        {
            add { }
            remove { }
        }

        #region IBaseGraph Members

        Volume BriteMex.SoundUtility.IBaseGraph.CurrentVolume
        {
            get
            {
                return volume;
            }
            set
            {
                volume = value;
            }
        }

        event EventHandler BriteMex.SoundUtility.IBaseGraph.DeviceLost
        {
            add { }
            remove { }
        }

        bool BriteMex.SoundUtility.IBaseGraph.Mute
        {
            get
            {
                return false;
            }
            // Writes are ignored and the getter always reports false.
            set
            {
            }
        }

        public event EventHandler OneSecondEvent;

        public event EventHandler PlayingStarted;
        event EventHandler BriteMex.SoundUtility.IBaseGraph.PlayingStopped
        {
            add { }
            remove { }
        }

        void BriteMex.SoundUtility.IBaseGraph.PositionToStart()
        {
            remainingTime = TimeSpan.Zero;
        }

        /// <summary>
        /// Grows by one second per tick while Running, so it reports the time played.
        /// </summary>
        TimeSpan BriteMex.SoundUtility.IBaseGraph.RemainingTime
        {
            get
            {
                return remainingTime;
            }
        }

        public void Run(int startPosmSec, int durationmSec)
        {
            if (playState == PlayState.Stopped)
            {
                // From Stopped the count starts at minus one second, because the timer restarted
                // below ticks at once and brings it to zero. From Paused the count is kept, so
                // that immediate tick adds one extra second.
                remainingTime = TimeSpan.Zero - oneSecond;
            }
            playState = PlayState.Running;
            
            // Start timers for one second updates etc.
            StartOneSecondTimerEvents();

            // Raised on every Run, including a resume from Paused or a Run while already running.
            if (this.PlayingStarted != null)
            {
                PlayingStarted(this, EventArgs.Empty);
            }
        }

        void BriteMex.SoundUtility.IBaseGraph.Run()
        {
            // Both arguments are -1; the Run overload never reads them.
            this.Run(-1, -1);
        }

        public PlayState State
        {
            get
            {
                return playState;
            }
        }

        void BriteMex.SoundUtility.IBaseGraph.Stop()
        {
            // Only the state changes. The timer keeps ticking but stops adding time, and no
            // PlayingStopped event is raised.
            if (playState != PlayState.Stopped)
            {
                playState = PlayState.Stopped;
            }
        }

        void BriteMex.SoundUtility.IBaseGraph.Pause()
        {
            playState = PlayState.Paused;
        }

        IWaveFormat BriteMex.SoundUtility.IBaseGraph.WaveFormat
        {
            get
            {
                return this.defaultWaveFormat;
            }
        }

        #endregion IBaseGraph Members
        #endregion

        #endregion

        #region Timer events

        /// <summary>
        /// Timer raising the one second events.
        /// </summary>
        private System.Threading.Timer oneSecondTimer;

        protected void StartOneSecondTimerEvents()
        {
            // The existing timer is disposed first, so repeated Run calls don't stack timers that
            // would each add a second.
            StopOneSecondTimerEvents();
            // A due time of 0 fires the first tick at once on a thread-pool thread, and then every
            // 1000 ms.
            oneSecondTimer = new System.Threading.Timer(MakeOneSecondEvent, null, 0, 1000);
        }

        internal void StopOneSecondTimerEvents()
        {
            if (oneSecondTimer != null) oneSecondTimer.Dispose(); ;
            oneSecondTimer = null;
        }

        /// <summary>
        /// Flag to show that the handler for the onesecondtimer is running.
        /// </summary>
        private int insideOneSecondEvent = 0;
        
        private void MakeOneSecondEvent(object stateInfo)
        {
            // Only count time when graph is running
            if (playState == PlayState.Running)
            {
                // Time is counted before the reentrancy check, so a tick that skips the event
                // still advances the count.
                remainingTime += oneSecond;
            }
            // Avoid recursion
            if (System.Threading.Interlocked.Exchange(ref insideOneSecondEvent, 1) > 0)
            {
                // Exchange returned the old value 1, which means an earlier tick is still in the
                // handlers. This tick leaves the flag for that tick to clear.
                return;
            }
            try
            {
                if (OneSecondEvent != null)
                {
                    OneSecondEvent(this, new EventArgs());
                }
            }
            finally
            {
                // Clearing the flag in finally lets later ticks raise the event even if a handler
                // threw.
                insideOneSecondEvent = 0;
            }
        }
        #endregion Timer events

        #region IDisposable Members

        /// <summary>
        /// Calls made through IDisposable arrive here instead of at the public Dispose; both only
        /// dispose the timer.
        /// </summary>
        void IDisposable.Dispose()
        {
            StopOneSecondTimerEvents();
        }

        public virtual void Dispose()
        {
            StopOneSecondTimerEvents();
        }
        #endregion

        #region ICalibration Members

        /// <summary>
        /// Always reads false and ignores writes, while CalibrationOffset and InputAttenuation
        /// store and return whatever is set.
        /// </summary>
        bool BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.ICalibration.Calibrating
        {
            get
            {
                return false;
            }
            set
            {
                // Ignore
            }
        }

        BriteMex.SoundUtility.Volume BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.ICalibration.CalibrationOffset
        {
            get
            {
                return calibrationOffset;
            }
            set
            {
                calibrationOffset = value;
            }
        }

        double BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.ICalibration.InputAttenuation
        {
            get
            {
                return inputAttenuation;
            }
            set
            {
                inputAttenuation = value;
            }
        }
        #endregion
    }
}
