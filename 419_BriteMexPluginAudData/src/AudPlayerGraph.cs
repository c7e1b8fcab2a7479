using System;
using System.Threading;
using BriteMex.Plugin;
using BriteMex.Diagnostics;
using BriteMex.SoundUtility;
using MSVidCtlLib;

namespace BriteMex.Plugin.Aud.Data
{
    /// <summary>
    /// Base class for playing files and cd.
    /// </summary>
    internal abstract class AudPlayerGraph : BaseGraph, IAudPlayerGraph
    {
        // Read by PositionmSec; 529's BaseGraph keeps neither of them.
        private bool disposing;
        private IMediaSeeking mediaSeeking { get { return graphBuilder as IMediaSeeking; } }


        /// <summary>
        /// Should we try and play the file till the end
        /// </summary>
        private bool playToEndOfStream;
        /// <summary>
        /// Absolute stream position in milliseconds where the play window ends; the timer compares
        /// PositionmSec against it to raise Presenting(false).
        /// </summary>
        private int stopPositionmSec;
        /// <summary>
        /// Stream position in milliseconds where the play window begins; set only by Run when
        /// playToEndOfStream is true.
        /// </summary>
        private int startPositionmSec;

        /// <summary>
        /// Null whenever surveillance is off, so null is the test for "running" in Start and Stop.
        /// </summary>
        private Timer positionSurveillanceTimer;
        /// <summary>
        /// Is 0 before the window is entered and 1 once Presenting(true) has fired, so each edge is
        /// raised only once per window.
        /// </summary>
        private int presentingFireCount;       

        /// <summary>
        /// Constructor - called after another derived class has decided which filter to add before the audiorenderer - arg_filter
        /// </summary>
        /// <param name="audioRenderer">Selected renderer to be used</param>
        /// <param name="mixerPreferences">Speaker output configuration</param>
        /// <param name="playToEndOfStream">Should we try and play the file till the end</param>
        protected AudPlayerGraph(
            DSDevice audioRenderer,
            MixerControl.MixerPreferences mixerPreferences,
            bool playToEndOfStream)
            : base(null, audioRenderer, mixerPreferences)
        {
            
            this.playToEndOfStream = playToEndOfStream;
        }

        /// <summary>
        /// Should we try and play the file till the end
        /// </summary>
        public bool PlayToEndOfStream
        {
            get { return playToEndOfStream; }
            set { playToEndOfStream = value; }
        }

        /// <summary>
        /// Playing State changed
        /// </summary>
        public event EventHandler<BriteMex.Plugin.EventArgs<bool>> Presenting;

        /// <summary>
        /// Run graph
        /// </summary>
        public override void Run(int startPosmSec, int durationmSec)
        {
            if (playToEndOfStream)
            {
                OdsTrace.Instance.WriteVerbose("AudPlayerGraph.Run says: playToEndOfStream is true");
                
                // A negative start is clamped to 0 before adding the duration, so start -500 with
                // duration 2000 gives a stop of 2000, not 1500.
                stopPositionmSec = Math.Max(startPosmSec, 0) + durationmSec;
                startPositionmSec = startPosmSec;

                // The timer starts before the graph runs, so the first crossing into the window
                // can be seen as early as possible.
                StartPositionSurveillanceTimer();

                // A graph that is already running plays on, so only surveillance is armed for the
                // new window. Otherwise it is run with a duration of -1, and the stop is left to the
                // timer's window instead of the graph.
                if (State != PlayState.Running)
                    base.Run(startPosmSec, -1);
            }
            else
            {
                OdsTrace.Instance.WriteVerbose("AudPlayerGraph.Run says: playToEndOfStream is false");
                // The graph itself handles the duration and no Presenting events are raised.
                base.Run(startPosmSec, durationmSec);
            }
        }

        /// <summary>
        /// Stop
        /// </summary>
        public override void Stop()
        {
            // Stopping surveillance first raises Presenting(false) before the graph stops, so
            // listeners always see the window close.
            StopPositionSurveillanceTimer();
            base.Stop();
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            disposing = true;
            // Disposes the timer before the graph is torn down; otherwise a callback could read
            // the position from a released graph.
            StopPositionSurveillanceTimer();
            base.Dispose(); 
        }

        /// <summary>
        /// Start position surveillance timer
        /// </summary>
        protected void StartPositionSurveillanceTimer()
        {
            OdsTrace.Instance.WriteVerbose("AudPlayerGraph.StartPositionSurveillanceTimer says hello");

            // The counter is reset on every Run, even when the timer already exists, so the next
            // window raises Presenting(true) again.
            presentingFireCount = 0;

            // An existing timer is reused, so repeated Run calls never start a second callback. It
            // fires at once and then every 50 ms on a thread-pool thread.
            if (this.positionSurveillanceTimer == null)
                this.positionSurveillanceTimer = new Timer(PositionSurveillance, null, 0, 50);
        }

        /// <summary>
        /// Stop position surveillance timer
        /// </summary>
        internal void StopPositionSurveillanceTimer()
        {
            OdsTrace.Instance.WriteVerbose("AudPlayerGraph.StopPositionSurveillanceTimer says hello");

            if (this.positionSurveillanceTimer != null)
            {
                this.positionSurveillanceTimer.Dispose();

                OdsTrace.Instance.WriteVerbose("AudPlayerGraph.StopPositionSurveillanceTimer says: Firing OnPresenting(false)");
                // Presenting(false) is raised only when a timer existed. It is raised even if
                // Presenting(true) was never fired in this window.
                OnPresenting(false);
            }

            this.positionSurveillanceTimer = null;

            presentingFireCount = 0;
        }

        /// <summary>
        /// Stream position as int. 
        /// </summary>
        public int PositionMsec
        {
            get
            {
                return PositionmSec;
            }
        }

        /// <summary>
        /// Stream position as int. 
        /// </summary>
        protected internal int PositionmSec
        {
            get
            {
                long start = 0;
                // Returns 0 while disposing or before seeking is available, so callers see
                // position 0 instead of a failure.
                if (!disposing)
                    if (mediaSeeking != null)
                    {
                        mediaSeeking.GetCurrentPosition(out start);
                    }
                // DirectShow reports time in 100 ns units, so dividing by 10000 gives
                // milliseconds: 25000000 becomes 2500 ms.
                return (int)(start / 10000);
            }
        }

        /// <summary>
        /// Raise Presenting event
        /// </summary>
        private void OnPresenting(bool presenting)
        {
            if (this.Presenting != null)
                this.Presenting(this, new EventArgs<bool>(presenting));
        }

        /// <summary>
        /// Timer callback - raises Presenting when the stream position enters or leaves the play window
        /// </summary>
        private void PositionSurveillance(object stateInfo)
        {
            // This runs on a thread-pool thread, so Presenting handlers are called off the UI
            // thread. Each check reads the position again, so the values can differ slightly.
            if (this.PositionmSec >= startPositionmSec  &&  this.PositionmSec < stopPositionmSec  &&  presentingFireCount == 0)
            {
                OdsTrace.Instance.WriteVerbose("AudPlayerGraph.PositionSurveillance says start presenting at stream position = " + this.PositionmSec);
                presentingFireCount++;
                OnPresenting(true);
            }
            else if (this.PositionmSec >= stopPositionmSec  &&  stopPositionmSec >= 0  &&  presentingFireCount == 1)
            {
                OdsTrace.Instance.WriteVerbose("AudPlayerGraph.PositionSurveillance says stop presenting at stream position = " + this.PositionmSec);
                presentingFireCount = 0;
                OnPresenting(false);
            }
        }

        #region IBaseGraph Members

        PlayState IBaseGraph.State
        {
            get { return State; }
        }

        bool IBaseGraph.Mute
        {
            get { return Mute; }
            set { Mute = value; }
        }

        IWaveFormat IBaseGraph.WaveFormat
        {
            get { return WaveFormat; }
        }

        event EventHandler IBaseGraph.PlayingStarted
        {
            add { PlayingStarted += value; }
            remove { PlayingStarted -= value; }
        }

        event EventHandler IBaseGraph.PlayingStopped
        {
            add { PlayingStopped += value; }
            remove { PlayingStopped -= value; }
        }

        event EventHandler IBaseGraph.DeviceLost
        {
            add { DeviceLost += value; }
            remove { DeviceLost -= value; }
        }

        event EventHandler IBaseGraph.OneSecondEvent
        {
            add { OneSecondEvent += value; }
            remove { OneSecondEvent -= value; }
        }

        #endregion
    }
}
