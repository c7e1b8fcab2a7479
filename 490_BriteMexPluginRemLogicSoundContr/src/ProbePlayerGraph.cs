/*
 * Plays a probe sound through an ISoundPresenter instead of a filter graph. Run prepares the
 * presenter, presents to the ear given at construction, and subscribes render_SoundPresented. When
 * the presenter reports its result, that handler raises Warning with a per-ear description of any
 * failures and then calls Stop. Stop ends the presentation, detaches the handler and raises
 * PlayingStopped. State, volume, calibration values and the elapsed-time count are kept in fields,
 * and Mute and DeviceLost do nothing.
 */
using System;
using System.Text;
using BriteMex.SoundUtility;
using BriteMex.Plugin;
using BriteMex.Plugin.Shared.Vsm.Logic.SoundControl;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    public class ProbePlayerGraph : IGraphControl
    {
        #region Private members

        /// <summary>
        /// Supplied by the caller. Run and Stop drive it, and its SoundPresented event ends each
        /// presentation.
        /// </summary>
        private ISoundPresenter render;
        private Volume volume = new Volume(0, 0);
        private TimeSpan remainingTime = TimeSpan.Zero;
        private TimeSpan oneSecond = new TimeSpan(0, 0, 1);
        private PlayState playState = PlayState.Stopped;

        /// <summary>
        /// The ear(s) the probe sound is presented to.
        /// </summary>
        private BriteMex.Plugin.EarStates presentationEar;

        /// <summary>
        /// Variable to store the input attenuation during sound playback.
        /// </summary>
        private double inputAttenuation = 0;
        private IWaveFormat defaultWaveFormat = new DefaultWaveFormat();
        private Volume calibrationOffset = new Volume(0, 0);
        #endregion Private members

        /// <summary>
        /// Only stores the presenter and the ear; nothing is presented until Run.
        /// </summary>
        public ProbePlayerGraph(
            ISoundPresenter render, BriteMex.Plugin.EarStates presentationEar)
        {
            this.render = render;
            this.presentationEar = presentationEar;
        }

        #region IGraphControl Members

        #region Events

        /// <summary>
        /// Raised from render_SoundPresented only when the result's AllSuccess is false.
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<string>> Warning;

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
            // The empty accessors drop DeviceLost handlers, so they are never called.
            add
            {
            }
            remove
            {
            }
        }

        bool BriteMex.SoundUtility.IBaseGraph.Mute
        {
            get
            {
                return false;
            }
            // Writes are ignored and the getter is always false; the presenter is not told
            // anything.
            set
            {
            }
        }

        public event EventHandler OneSecondEvent;

        public event EventHandler PlayingStarted;
        public event EventHandler PlayingStopped;

        void BriteMex.SoundUtility.IBaseGraph.PositionToStart()
        {
            // Resets only the elapsed count; the presentation is left as it is.
            remainingTime = TimeSpan.Zero;
        }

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
                // From Stopped the count starts at minus one second, so the first one-second tick
                // brings it to zero. From Paused or Running it carries on.
                remainingTime = TimeSpan.Zero - oneSecond;
            }
            playState = PlayState.Running;

            // If preparing fails, NoHardwareException is thrown before anything is presented or
            // any handler is attached.
            if (!render.PreparePresenting())
                throw new NoHardwareException("The FreeFit is not connected");

            render.Present(presentationEar, 70);

            // Any handler left from an earlier Run is detached first, so only one stays attached
            // and the result is handled once.
            render.SoundPresented -=
                new EventHandler<SoundPresentedArg>(render_SoundPresented);
            render.SoundPresented +=
                new EventHandler<SoundPresentedArg>(render_SoundPresented);

            // Raised once presentation has been requested, not when the presenter finishes.
            if (PlayingStarted != null)
            {
                PlayingStarted(this, EventArgs.Empty);
            }
        }

        void render_SoundPresented(object sender, SoundPresentedArg e)
        {
            // With no Warning subscriber no text is built, but Stop below still runs, so every
            // reported result ends playback.
            if (!e.AllSuccess && Warning != null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(ResourceStrings.strProbePresentationFailed);
                sb.AppendLine();
                // Only failing ears are listed. For example, Left Success and Right TooLow yields
                // the heading, a blank line, then the right-ear label, a colon and the too-low
                // text.
                foreach (var res in e.Analysis)
                {
                    if (res.Value != SoundPresentedArg.Result.Success)
                    {
                        // Any key other than Left is labelled as the right ear.
                        if (res.Key == DataTypes.Ear.Left) sb.Append(ResourceStrings.strProbePresentationLeft + ": ");
                        else sb.Append(ResourceStrings.strProbePresentationRight + ": ");
                        switch (res.Value)
                        {
                            case SoundPresentedArg.Result.Saturated:
                                sb.AppendLine(ResourceStrings.strProbePresentationLevelTooHigh);
                                break;
                            case SoundPresentedArg.Result.TooLow:
                                sb.AppendLine(ResourceStrings.strProbePresentationLevelTooLow);
                                break;
                            case SoundPresentedArg.Result.Unstable:
                                sb.AppendLine(ResourceStrings.strProbePresentationLevelUnstable);
                                break;
                            // Result values without a specific message print a dash.
                            default:
                                sb.AppendLine("-");
                                break;
                        }
                    }
                }
                Warning(this, new BriteMex.Plugin.EventArgs<string>(sb.ToString()));
            }
            // Runs on the thread that raised SoundPresented.
            Stop();
        }

        void BriteMex.SoundUtility.IBaseGraph.Run()
        {
            // Both arguments are -1; Run never reads them.
            this.Run(-1, -1);
        }

        public PlayState State
        {
            get
            {
                return playState;
            }
        }

        public void Stop()
        {
            // Paused also counts as not stopped, so Stop from Paused still stops the presenter and
            // raises PlayingStopped. A repeated Stop does nothing.
            if (playState != PlayState.Stopped)
            {
                render.StopPresenting();

                // A new delegate for the same method and instance compares equal, so this removes
                // the handler that Run attached.
                render.SoundPresented -=
                    new EventHandler<SoundPresentedArg>(render_SoundPresented);

                playState = PlayState.Stopped;
                if (PlayingStopped != null)
                {
                    PlayingStopped(this, EventArgs.Empty);
                }
            }
        }

        void BriteMex.SoundUtility.IBaseGraph.Pause()
        {
            // Only the state changes; the presenter is not told to pause.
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

        #region ICalibration Members

        /// <summary>
        /// Always reads false and ignores writes. CalibrationOffset and InputAttenuation are stored
        /// as given.
        /// </summary>
        bool ICalibration.Calibrating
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

        Volume ICalibration.CalibrationOffset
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

        double ICalibration.InputAttenuation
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

        #endregion

        #endregion

        #region Timer events

        /// <summary>
        /// Timer raising the one second events.
        /// </summary>
        private System.Threading.Timer oneSecondTimer;

        protected void StartOneSecondTimerEvents()
        {
            // A due time of 0 fires the first tick at once on a thread-pool thread, and then every
            // 1000 ms.
            oneSecondTimer = new System.Threading.Timer(MakeOneSecondEvent, null, 0, 1000);
        }

        internal void StopOneSecondTimerEvents()
        {
            if (oneSecondTimer != null) oneSecondTimer.Dispose(); ;
            oneSecondTimer = null;
        }

        private int insideOneSecondEvent = 0;

        private void MakeOneSecondEvent(object stateInfo)
        {
            // Time is counted only while Running, and before the reentrancy check, so a skipped
            // tick still counts.
            if (playState == PlayState.Running)
            {
                remainingTime += oneSecond;
            }
            if (System.Threading.Interlocked.Exchange(ref insideOneSecondEvent, 1) > 0)
            {
                // Exchange returned 1, so an earlier tick is still in the handlers and this tick
                // leaves without raising the event.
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
                // Reset in finally so that a throwing handler doesn't block later ticks.
                insideOneSecondEvent = 0;
            }
        }

        private System.Threading.Timer autoStopTimer;

        /// <summary>
        /// A period of -1 (Timeout.Infinite) makes the timer fire once, after mSec milliseconds.
        /// </summary>
        protected void StartAutoStopTimerEvents(int mSec)
        {
            // Wait for a single time
            autoStopTimer = new System.Threading.Timer(AutoStopTimerEvent, null, mSec, -1);
        }

        internal void StopAutoStopTimerEvents()
        {
            if (autoStopTimer != null)
            {
                autoStopTimer.Dispose();
            }
            autoStopTimer = null;
        }

        private void AutoStopTimerEvent(object stateInfo)
        {
            // Stops only a running presentation; a paused or stopped graph is left as it is.
            if (playState == PlayState.Running)
            {
                Stop();
            }
        }

        #endregion Timer events

        #region IDisposable Members

        public virtual void Dispose()
        {
            // Disposes the one-second timer. The second call finds the field null and only sets it
            // to null again.
            StopOneSecondTimerEvents();
            StopOneSecondTimerEvents();
        }
        #endregion
    }
}
