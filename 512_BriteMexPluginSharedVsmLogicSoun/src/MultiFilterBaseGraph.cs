/*
 * Abstract graph base that adds the simulator filter to the graph built by MultiChannelBaseGraph
 * and forwards levels to a MultiFilterWrapper. The input side sends the sum of CurrentVolume and
 * InputAttenuation to the wrapper's input attenuation. The output side sends the sum of
 * calibrationOffset and outputCompensation to its output boosts, after resetting the graph's own
 * volume and balance to zero. Run starts the wrapper only from the Stopped state before running
 * the graph, and Stop halts both. Dispose releases the simulator filter after the base class.
 */
namespace BriteMex.Plugin.Shared.Vsm.Logic.SoundControl
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using BriteMex.SoundUtility;
    using NorsaVel.BinarySerializer;
    using BriteMex.Diagnostics;
    
    /// <summary>
    /// SimulatorBaseClass contains the simulator wrapper (multifilter for now)
    /// </summary>
    public abstract class MultiFilterBaseGraph : MultiChannelBaseGraph, IDisposable
    {
        #region fields
        /// <summary>
        /// Once set, later SetDelay calls only store their values and no longer reach the wrapper.
        /// </summary>
        private bool setDelayfirstTime = false;

        private bool disposed;

        /// <summary>
        /// Internal so derived graphs can connect the capture side to it and read its output pin.
        /// </summary>
        internal MSVidCtlLib.IBaseFilter simFilter;

        /// <summary>
        /// Both Volume objects are subscribed to in the constructor; their setters copy new values
        /// in with Initialize, so the subscriptions survive.
        /// </summary>
        private Volume calibrationOffset = new Volume(0, 0);
        private Volume outputCompensation = new Volume(0, 0);

        private double inputAttenuation;

        /// <summary>
        /// Class id and display name passed to CreateAndAddFilter to add the simulator filter.
        /// </summary>
        private readonly Guid jalvetroMultiFilterId = new Guid("7f9aa730-61db-4e2b-ab67-4014d0aa92f5");
        private readonly string jalvetroMultiFilterName = "JALVETRO MultiFilterciAD Simulator";

        private int bufferTimeIn = 0;
        private int bufferTimeOut = 0;
        protected internal MultiFilterWrapper simulatorControl;
        #endregion

        #region constructors

        [CLSCompliant(false)]
        public MultiFilterBaseGraph(MultiFilterWrapper simulatorControl, MSVidCtlLib.IGraphBuilder existingFilterGraph, DSDevice audioRenderer, MixerControl.MixerPreferences mixerPreferences)
            : base(existingFilterGraph, audioRenderer, mixerPreferences)
        {
            OdsTrace.Instance.WriteVerbose("Constructing SimulatorBaseGraph");
            this.simulatorControl = simulatorControl;
            simFilter = LowLevelBaseGraph.CreateAndAddFilter(graphBuilder, jalvetroMultiFilterId, jalvetroMultiFilterName);
            OdsTrace.Instance.WriteVerbose("simFilter created");

            // Changes to either Volume call UpdateOutputVolume through the handlers below;
            // subclasses may override the calibration handler.
            calibrationOffset.CurrentVolumeChanged += new EventHandler<EventArgs<Volume>>(calibrationOffset_CurrentVolumeChanged);
            outputCompensation.CurrentVolumeChanged += new EventHandler<EventArgs<Volume>>(outputCompensation_CurrentVolumeChanged);

            OdsTrace.Instance.WriteVerbose("SimulatorBaseGraph Constructed successfully");

            this.PauseOnMute = true;
        }
        #endregion

        [CLSCompliant(false)]
        public void ConnectFilters(MSVidCtlLib.IBaseFilter sourceFilter)
        {
            ConnectFilters(sourceFilter, 0, simFilter, 0, 0);
        }

        #region volume

        /// <summary>
        /// The setter calls UpdateInputVolume, which recomputes both simulator input channels.
        /// </summary>
        public virtual double InputAttenuation
        {
            get
            {
                return inputAttenuation;
            }
            set
            {
                inputAttenuation = value;
                inputAttenuationChanged(inputAttenuation);
            }
        }

        /// <summary>
        /// Whether the sound is being calibrated; the sound control sets the offsets for it
        /// (CalibrationOffset), the graph only keeps the flag.
        /// </summary>
        public virtual bool Calibrating { get; set; }

        public virtual Volume CalibrationOffset
        {
            get { return calibrationOffset; }
            set { calibrationOffset.Initialize(value); }
        }

        public virtual Volume OutputCompensation
        {
            get { return outputCompensation; }
            set { OutputCompensation.Initialize(value); }
        }

        protected override List<DSDevice> GetRenderList()
        {
            return RemDSDev.EnumerateRenderDevices();
        }

        private void UpdateInputVolume()
        {
            // Both channels get inputAttenuation added on top of CurrentVolume before being sent
            // to the wrapper.
            Volume lvol = this.CurrentVolume + new Volume(inputAttenuation, inputAttenuation);
            simulatorControl.InputAttenuationLeft = lvol.LeftVolume;
            simulatorControl.InputAttenuationRight = lvol.RightVolume;
        }
        #endregion

        private void UpdateOutputVolume()
        {
            Volume lvol = calibrationOffset + outputCompensation;
            try
            {
                // The graph's own audio volume and balance are reset to zero, leaving the level to
                // the simulator boosts below. Renderers without basic audio throw
                // NotImplementedException, which is ignored.
                this.basicAudio.Volume = 0;
                this.basicAudio.Balance = 0;
            }
            catch (NotImplementedException)
            {
            }

            simulatorControl.OutputBoostLeft = lvol.LeftVolume;
            simulatorControl.OutputBoostRight = lvol.RightVolume;
        }
        #region IBaseGraph

        /// <summary>
        /// State is checked before base.Run changes it, so the wrapper is started only from Stopped
        /// and not again when resuming from Paused.
        /// </summary>
        public override void Run()
        {
            if (this.State == PlayState.Stopped)
            {
                simulatorControl.Run();
            }
            base.Run();
        }

        public override void Run(int startPosmSec, int durationmSec)
        {

            if (this.State == PlayState.Stopped)
            {
                simulatorControl.Run();
            }

            base.Run(startPosmSec, durationmSec);
        }

        public override void Stop()
        {
            // The graph is stopped before the wrapper.
            base.Stop();
            simulatorControl.Stop();
        }

        #endregion

        #region set delay
        /// <summary>
        /// Both values are always stored. They are sent to the wrapper only on the first call made
        /// while the graph is Stopped.
        /// </summary>
        public void SetDelay(Int32 simulationDelay, Int32 throughputDelay)
        {
            OdsTrace.Instance.WriteVerbose("Entered SetDelay");
            bufferTimeIn = simulationDelay;
            bufferTimeOut = throughputDelay;

            if (this.State == PlayState.Stopped && setDelayfirstTime == false)
            {
                setDelayfirstTime = true;
                simulatorControl.SetBufferParameters(bufferTimeIn, bufferTimeOut);
                OdsTrace.Instance.WriteVerbose(string.Format("simulatorControl.SetBufferParameters({0},{1}) called successfully", bufferTimeIn, bufferTimeOut));
            }
        }
        #endregion

        #region eventhandling

        protected override void currentVolume_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            UpdateInputVolume();
        }

        /// <summary>
        /// Protected internal and virtual so a derived graph can stop calibration changes from
        /// reaching the output boosts.
        /// </summary>
        protected internal virtual void calibrationOffset_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            UpdateOutputVolume();
        }

        private void inputAttenuationChanged(double value)
        {
            UpdateInputVolume();
        }

        private void outputCompensation_CurrentVolumeChanged(object sender, EventArgs<Volume> e)
        {
            UpdateOutputVolume();
        }

        public event EventHandler<EventArgs<string>> Warning;
        #endregion

        #region IDisposable

        /// <summary>
        /// The flag is set before base.Dispose, so a nested Dispose call does nothing. simFilter is
        /// released only after the base class has torn down the graph.
        /// </summary>
        public virtual void Dispose()
        {
            if (!disposed)
            {
                disposed = true;

                base.Dispose();
                
                LowLevelBaseGraph.SafeRelease(simFilter);
                simFilter = null;
                GC.SuppressFinalize(this);
            }
        }
        #endregion
    }
}
