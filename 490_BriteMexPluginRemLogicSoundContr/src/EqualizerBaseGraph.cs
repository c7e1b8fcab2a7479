using System;
using DirectShowTLB;
using BriteMex.Plugin.Rem.DataTypes;
using BriteMex.SoundCardIO;
using BriteMex.SoundUtility;
using static BriteMex.SoundUtility.MixerControl;
using MSVidCtlLib;
using BriteMex.Diagnostics;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Rem.Logic.SoundControl
{
    /// <summary>
    /// Low level base graph to support FIR filter.
    /// </summary>
    public abstract class EqualizerBaseGraph
        : MultiChannelBaseGraph, IDisposable, IWaveFormat
    {
        #region Private variables
        private DSDevice audioRenderer;

        /// <summary>
        /// A boolean to determine if we are calibrating or not.
        /// </summary>
        private Boolean calibrating = false;

        /// <summary>
        /// Boolean to determine if we are disposed or not.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// FIR Equalizer filter, performs most of the calibration
        /// and all of the equalization.
        /// </summary>
        internal IBaseFilter equalizerFilter;

        /// <summary>
        /// The final input attenuation in dB
        /// </summary>
        private double inputAttenuation_dB;

        /// <summary>
        /// Offset corrections for all calibration actions.
        /// </summary>
        private Volume calibrationOffset = new Volume(0, 0);

        /// <summary>
        /// wraps calls to the equalizer filter.
        /// </summary>
        internal protected EqualizerWrapper equalizerWrapper= null;

        #endregion Private variables

        // The wave format this graph declares is the one its base graph reads from the renderer pin.
        int IWaveFormat.NoOfChannels { get { return WaveFormat.NoOfChannels; } }
        int IWaveFormat.SamplesPerSecond { get { return WaveFormat.SamplesPerSecond; } }
        int IWaveFormat.BitsPerSample { get { return WaveFormat.BitsPerSample; } }

        #region Constructors
        /// <summary>
        /// Constructor for the low level base graph.
        /// </summary>
        /// <param name="equalizerWrapper">Wrapper for creating and communication to some equalizer filter.</param>
        /// <param name="existingFilterGraph">An existing filter graph, or <c>null</c> when
        /// a new filter graph should be created.</param>
        /// <param name="audioRenderer"></param>
        /// <param name="mixerPreferences"></param>
        internal EqualizerBaseGraph(
            EqualizerWrapper equalizerWrapper,
            IGraphBuilder existingFilterGraph,
            DSDevice audioRenderer,
            MixerPreferences mixerPreferences)
          : base(existingFilterGraph, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose("Constructing EqualizerBaseGraph");

          // The wrapper must not be null, because it receives the filter here and the balance,
          // attenuation and dispose calls later.
          this.equalizerWrapper = equalizerWrapper;
          this.audioRenderer = audioRenderer;
          this.equalizerFilter =
              LowLevelBaseGraph.CreateAndAddFilter(
                  this.graphBuilder, FilterGuids.JALVETROFirFilter, "JALVETROFirFilter");
          OdsTrace.Instance.WriteVerbose("equalizerFilter created");
          // Handing the filter to the wrapper sets it up at once and pushes the current levels.
          this.equalizerWrapper.FirFilter = (IGNOFirFilter)this.equalizerFilter;

            // Changing the offset resets the DirectShow volume and balance to 0, leaving level
            // correction to the equalizer.
            calibrationOffset.CurrentVolumeChanged
              += new EventHandler<EventArgs<Volume>>(calibrationOffset_Changed);

            OdsTrace.Instance.WriteVerbose("EqualizerBaseGraph Constructed successfully");

            // Muting pauses the graph.
            PauseOnMute = true;
        }
        #endregion Constructors

        #region IGraphControl Members

        public event EventHandler<BriteMex.Plugin.EventArgs<string>> Warning;

        /// <summary>
        /// Only REM sound devices are offered as renderers.
        /// </summary>
        protected override System.Collections.Generic.List<BriteMex.SoundUtility.DSDevice> GetRenderList()
        {
            // Add only REM-sound devices to the list
            return BriteMex.Plugin.Shared.Vsm.Logic.SoundControl.RemDSDev.EnumerateRenderDevices();
        }
        #endregion IGraphControl Members
        /// <summary>
        /// Connects the source filter to the equalizer filter.
        /// </summary>
        /// <param name="sourceFilter"></param>
        internal void ConnectFilters(IBaseFilter sourceFilter)
        {
            // Connects the source's first output pin to the equalizer's first input pin.
            ConnectFilters(sourceFilter, 0, this.equalizerFilter, 0, 0);
        }

        #region ICalibration Members
        /// <summary>
        /// Gets or sets a value indicating whether or not the platform is calibrating sound.
        /// </summary>
        /// <value><c>true</c> if calibrating; otherwise, <c>false</c>.</value>
        public virtual bool Calibrating
        {
            get
            {
                return calibrating;
            }
            set
            {
                calibrating = value;
                if (equalizerWrapper != null)
                {
                    equalizerWrapper.Calibrating = calibrating;
                }
            }
        }

        /// <summary>
        /// Gets or sets the input attenuation, in dB.
        /// </summary>
        /// <value>The input attenuation.</value>
        public virtual Double InputAttenuation
        {
            get
            {
                return inputAttenuation_dB;
            }
            set
            {
                // Set the input attenuation in dB
                inputAttenuation_dB = value;
                // Pass on to the Equlaizer, in cB
                equalizerWrapper.SetInputAttenuation((int)(inputAttenuation_dB * 10.0));
            }
        }

        /// <summary>
        /// Gets or sets the calibration offset.
        /// </summary>
        /// <value>The calibration offset.</value>
        public virtual Volume CalibrationOffset
        {
            get
            {
                return calibrationOffset;
            }
            set
            {
                // Initialize copies the value into the existing Volume rather than replacing it,
                // so the change handler attached in the constructor stays attached.
                calibrationOffset.Initialize(value);
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Activates the filter graph (with all attached output filters).
        /// </summary>
        public override void Run()
        {
            base.Run();
        }

        public override void Stop()
        {
            base.Stop();
        }
        #endregion Public Methods

        #region Event handlers

        /// <summary>
        /// Update volume after changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void currentVolume_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            // The cast applies before the multiply by 10, so fractions of a dB are dropped. For
            // example, -2.7 dB becomes -20 cB.
            equalizerWrapper.SetBalance((int)this.CurrentVolume.LeftVolume * 10, (int)this.CurrentVolume.RightVolume * 10);
        }

        protected internal virtual void calibrationOffset_Changed(object sender, EventArgs<Volume> e)
        {
            try
            {
                // The DirectShow volume and balance are held at 0, so the level is set only
                // through the equalizer.
                basicAudio.Volume = 0;
                basicAudio.Balance = 0;
            }
            catch (NotImplementedException)
            {
                // The mediasample grabber in WinStore4 video does not support setting balance
            }
        }

        #endregion Event handlers

        #region IDisposable Members
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public virtual void Dispose()
        {
            // The flag makes a second Dispose do nothing.
            if (!disposed)
            {
                disposed = true;

                base.Dispose();

                // The wrapper drops the filter before the COM reference to it is released.
                this.equalizerWrapper.FirFilter = null;

                LowLevelBaseGraph.SafeRelease(equalizerFilter);
                equalizerFilter = null;

                System.GC.SuppressFinalize(this);
            }
        }
        #endregion IDisposable Members
    }
}
