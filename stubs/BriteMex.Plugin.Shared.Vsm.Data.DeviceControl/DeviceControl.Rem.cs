// Stands in for the VSM/REM measuring device driver DeviceControl: the calls only the REM device manager (481) makes: gain setting, the RECD coupler responses kept in the probe's memory, the RECD stimulus.
namespace BriteMex.Plugin.Shared.Vsm.Data.DeviceHandling
{
    public partial class DeviceControl
    {
        /// <summary>The coupler responses as written to the probes' memory.</summary>
        private readonly ProbeCouplerInfo probeMemory = new ProbeCouplerInfo();

        /// <summary>Ear the RECD stimulus plays to and its level; Undefined while none plays.</summary>
        private Plugin.EarStates recdStimulusSide = Plugin.EarStates.Undefined;
        private int recdStimulusLevel;

        /// <summary>
        /// Starts the FFT task with the probe-input gain the REM measurements ask for; the
        /// simulated unit has no adjustable gain, so the measurement starts as without one.
        /// </summary>
        public virtual ProbeStatus StartMeasurementFFT(FftParameters parameters, DeviceGainSetting deviceGainSetting)
        {
            return StartMeasurementFFT(parameters);
        }

        /// <summary>The coupler responses read from the probes (and to be written to them).</summary>
        public ProbeCouplerInfo CouplerInfo { get; } = new ProbeCouplerInfo();

        /// <summary>When set, the coupler responses are kept in the program instead of the probes.</summary>
        public bool HandleCouplerInfoLocally { get; set; }

        /// <summary>Empties what the probes of the ears hold.</summary>
        public void ClearProbeInfo(Plugin.EarStates earStates)
        {
            probeMemory.Clear(earStates);
        }

        /// <summary>Writes the ears' coupler responses to their probes; false when not connected.</summary>
        public bool WriteCouplerInfoToProbe(Plugin.EarStates earStates)
        {
            if (!IsConnected())
                return false;
            foreach (Plugin.EarStates ear in new[] { Plugin.EarStates.Left, Plugin.EarStates.Right })
            {
                if (earStates != ear && earStates != Plugin.EarStates.Both)
                    continue;
                foreach (var entry in CouplerInfo.Entries(ear))
                    probeMemory[ear, entry.Key].InitializeFrom(entry.Value);
            }
            return true;
        }

        /// <summary>Reads the ears' coupler responses from their probes; false when not connected.</summary>
        public bool ReadCouplerInfoFromProbe(Plugin.EarStates earStates)
        {
            if (!IsConnected())
                return false;
            foreach (Plugin.EarStates ear in new[] { Plugin.EarStates.Left, Plugin.EarStates.Right })
            {
                if (earStates != ear && earStates != Plugin.EarStates.Both)
                    continue;
                foreach (var entry in probeMemory.Entries(ear))
                    CouplerInfo[ear, entry.Key].InitializeFrom(entry.Value);
            }
            return true;
        }

        /// <summary>Plays the RECD stimulus through the probe of the given ear at the given level (no sound here).</summary>
        public void StartRECDStimulus(Plugin.EarStates side, int level)
        {
            recdStimulusSide = side;
            recdStimulusLevel = level;
        }

        public void StopRECDStimulus()
        {
            recdStimulusSide = Plugin.EarStates.Undefined;
            recdStimulusLevel = 0;
        }
    }
}
