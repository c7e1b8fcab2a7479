/*
 * Keeps one measurement-settings structure as the shared copy of every measurement type's
 * settings, converting between it and per-measurement settings objects. WriteData overloads copy a
 * settings object into its part of the structure, and ReadData overloads copy that part back out.
 * Transfer with the device happens only while connected: becoming connected or calling
 * RefreshSettingsFromDevice downloads the whole structure and then raises DeviceSettingsChanged.
 * WriteDataToDevice uploads the whole structure. A save therefore needs WriteData for each changed
 * type followed by WriteDataToDevice, and listeners should call ReadData after
 * DeviceSettingsChanged.
 */
using System;
using System.Runtime.InteropServices;
using BriteMex.Plugin.Immittance.FrameWorkFacadeAdapter;
using BriteMex.Plugin;

namespace BriteMex.Plugin.Immittance.ImmittanceSettings
{
    /// <summary>
    /// Summary description for MeasurementSetupFacade.
    /// This is a facade class for ALL the measurement settings in the system. The reason is that
    /// all settings have to be saved in one structure to be saved to the device/local settings. 
    /// Therefore this is the only class that knows how to convert to/from the structure. The 
    /// measurement setings objects, one for each type of measurement, behaves as normal properties
    /// and then are copied to the structure just before it is sent to the device of local settings.
    /// This class is also a singleton, because it has to listen to events from all settings objects.
    /// In any case, there is probably only one place where all measurement settings are used.
    /// The resolve settings and general settings is a bit poor design. They are actually only
    /// handled here, because we do not want to create a new singleton just for that. I think we have
    /// to make a single setting object that cannot be changed once the measurement has been done, like 
    /// an acquired screening result.
    /// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.None)]
    [GuidAttribute("888731B7-9B7F-427b-A3D1-053AF8A5D277")]
    [ComVisible(true)]
    [CLSCompliant(false)]
    public class MeasurementSetupFacade
    {
        #region Event handling
        /// <summary>
        /// Raised after each download from the device, once the structure already holds the new
        /// values, so handlers can call ReadData straight away.
        /// </summary>
        public event MeasurementSettingsBase.MeasurementSettingsChangedEventHandler DeviceSettingsChanged;
        protected void OnDeviceSettingsChanged()
        {
            if (DeviceSettingsChanged != null)
            {
                DeviceSettingsChanged(this, new MeasurementSettingsChangedEventArgs());
            }
        }
        #endregion

        /// <summary>
        /// Starts as eDisconnected from the constructor. Uploads and refreshes proceed only when it
        /// is eConnected.
        /// </summary>
        private ConnectionStates connectionState;
        /// <summary>
        /// The single copy of all settings. Each WriteData overwrites only its own fields and
        /// leaves the others untouched, while an upload sends the whole structure and a download
        /// replaces the whole structure.
        /// </summary>
        private HHImpDef.t_MeasurementSettings measurementSettingsStruct;

        #region Singleton
        private static MeasurementSetupFacade _measurementSetupfacade;
        /// <summary>
        /// True only while WriteDataToDevice's upload call is running, so a refresh requested
        /// during that call does not download.
        /// </summary>
        private bool thisIsOurChange;

        /// <summary>
        /// Only a real change of value does anything. For example, eDisconnected to eConnected
        /// downloads once; assigning eConnected again downloads nothing; eConnected to
        /// eDisconnected keeps the last downloaded values in the structure.
        /// </summary>
        public ConnectionStates ConnectionState
        {
            get
            {
                return connectionState;
            }
            set
            {
                if (value != connectionState)
                {
                    connectionState = value;

                    if (connectionState == ConnectionStates.eConnected)
                    {

                        GetMeasurementSettingsFromDevice();
                    }

                }
            }
        }

        /// <summary>
        /// Downloads only when connected and not inside this class's own upload; otherwise it
        /// returns without touching the structure or raising the event.
        /// </summary>
        public void RefreshSettingsFromDevice()
        {
            if (connectionState == ConnectionStates.eConnected && !thisIsOurChange)
            {
                GetMeasurementSettingsFromDevice();
            }
        }

        /// <summary>
        /// Creates the object on first access and returns that same object afterwards, so every
        /// settings object and caller works on the same structure.
        /// </summary>
        public static MeasurementSetupFacade Instance
        {
            get
            {
                if (_measurementSetupfacade == null)
                {
                    _measurementSetupfacade = new MeasurementSetupFacade();
                }
                return _measurementSetupfacade;
            }
        }
        protected MeasurementSetupFacade()
        {
            connectionState = ConnectionStates.eDisconnected;
        }

        #endregion
        #region Private methods

        private void tmImpLogic_OnDeviceConnected2(bool Connected, bool InSync, bool Writable, string bstrSN, string bstrFriendlyName)
        {
            if (Connected & InSync)
            {
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().DownloadMeasurementSettingsFromDevice(out measurementSettingsStruct);
            }
        }

        /// <summary>
        /// The structure is replaced before the event is raised, so handlers that read from it see
        /// the downloaded values and not the previous ones.
        /// </summary>
        private void GetMeasurementSettingsFromDevice()
        {
            FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().DownloadMeasurementSettingsFromDevice(out measurementSettingsStruct);
            OnDeviceSettingsChanged();
        }

        #endregion

        #region Start of Construction Block for measurement settings.
        /// <summary>
        /// Booleans are stored as short 1 or 0. The tymp settings object also carries the reflex
        /// screening values, so those fields are written here too. StimulusIntensity receives the
        /// Auto sub-structure by ref and writes its own fields into it. Nothing reaches the device
        /// until WriteDataToDevice.
        /// </summary>
        public void WriteData(TMTympMeasurementSettings settings)
        {
            measurementSettingsStruct.Tymp.ProbeToneLevel = settings.ProbeToneLevel;
            measurementSettingsStruct.Tymp.ProbeFrequency = settings.ProbeFrequency;
            measurementSettingsStruct.Tymp.Auto.StopWhenResultsAvailable = (short)(settings.StopWhenResultsAreAvailable ? 1 : 0);
            measurementSettingsStruct.Tymp.AutoIncr = (short)(settings.AutoNextCurve ? 1 : 0);
            measurementSettingsStruct.Tymp.Auto.PumpDirection = settings.Pumpdirection;
            measurementSettingsStruct.Tymp.Auto.PressureMin = settings.PressureMin;
            measurementSettingsStruct.Tymp.Auto.PressureMax = settings.PressureMax;
            measurementSettingsStruct.Tymp.Auto.PumpSpeed = settings.PumpSpeed;
            measurementSettingsStruct.Tymp.Manual.MaintainPressured = settings.MaintainPressured;
            measurementSettingsStruct.Tymp.Auto.UserPressureRange = settings.UserPressureRange;
            measurementSettingsStruct.Tymp.NormData = settings.NormData;

            //From BLL 
            measurementSettingsStruct.ReflexScreening.ProbeFrequency = settings.ReflexScreeningProbeFrequency;
            measurementSettingsStruct.ReflexScreening.TimePressure = settings.ReflexScreeningTimePressure;
            measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.ComplVal.ArgCompl1 = settings.ReflexCriterion;
            measurementSettingsStruct.ReflexScreening.Auto.StimFreqOrder = settings.StimulusTypes.Values;
            settings.StimulusIntensity.Update(ref measurementSettingsStruct.ReflexScreening.Auto);
            measurementSettingsStruct.ReflexScreening.Auto.StimOutput = settings.StimulusSide;

        }

        /// <summary>
        /// Any non-zero short reads as true; for example, a stored 2 gives true, and a later
        /// WriteData stores it back as 1. StimulusIntensity is initialised from the reflex
        /// screening Auto sub-structure.
        /// </summary>
        public void ReadData(ref TMTympMeasurementSettings settings)
        {
            settings.ProbeToneLevel = measurementSettingsStruct.Tymp.ProbeToneLevel;
            settings.ProbeFrequency = measurementSettingsStruct.Tymp.ProbeFrequency;
            settings.StopWhenResultsAreAvailable = (measurementSettingsStruct.Tymp.Auto.StopWhenResultsAvailable == 0 ? 0 : 1) == 0 ? false : true;
            settings.AutoNextCurve = (measurementSettingsStruct.Tymp.AutoIncr == 0 ? 0 : 1) == 0 ? false : true;
            settings.Pumpdirection = measurementSettingsStruct.Tymp.Auto.PumpDirection;
            // No need for casting here, values are not in a enum. Just int values.
            settings.PressureMin = measurementSettingsStruct.Tymp.Auto.PressureMin;
            settings.PressureMax = measurementSettingsStruct.Tymp.Auto.PressureMax;
            settings.PumpSpeed = measurementSettingsStruct.Tymp.Auto.PumpSpeed;
            settings.MaintainPressured = measurementSettingsStruct.Tymp.Manual.MaintainPressured;
            settings.UserPressureRange = measurementSettingsStruct.Tymp.Auto.UserPressureRange;
            settings.NormData = measurementSettingsStruct.Tymp.NormData;

            // From BLL
            settings.ReflexScreeningProbeFrequency = measurementSettingsStruct.ReflexScreening.ProbeFrequency;
            settings.ReflexScreeningTimePressure = measurementSettingsStruct.ReflexScreening.TimePressure;
            settings.ReflexCriterion = measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.ComplVal.ArgCompl1;
            settings.StimulusTypes.Values = measurementSettingsStruct.ReflexScreening.Auto.StimFreqOrder;
            settings.StimulusIntensity.Initialize(measurementSettingsStruct.ReflexScreening.Auto);
            settings.StimulusSide = measurementSettingsStruct.ReflexScreening.Auto.StimOutput;
        }

        /// <summary>
        /// PumpDuringStimulus becomes MaintainPressured as 1 or 0, and the intensity calculator
        /// writes its own fields into the Auto sub-structure by ref. The complex-unit pair is
        /// written to the ReflexScreening detection level, and ReadData reads it from that same
        /// place.
        /// </summary>
        public void WriteData(TMThresholdMeasurementSettings settings)
        {
            measurementSettingsStruct.ReflexThreshold.ProbeFrequency = settings.ProbeFrequency;
            measurementSettingsStruct.ReflexThreshold.TimePressure.MaintainPressured = (short)(settings.PumpDuringStimulus ? 1 : 0);
            measurementSettingsStruct.ReflexThreshold.TimePressure.TPPOffset = settings.CustomTPPOffset;
            measurementSettingsStruct.ReflexThreshold.TimePressure.UseTPPOffset = settings.UseTPOffset;

            measurementSettingsStruct.ReflexThreshold.ThresholdDetectionLevel.ComplVal.ArgCompl1 = settings.ReflexCriterion;

            measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.TComplUnit.ArgUnit1 = settings.ThresholdDetctionLevelComplexUnitReal;
            measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.TComplUnit.ArgUnit2 = settings.ThresholdDetctionLevelComplexUnitImg;

            measurementSettingsStruct.ReflexThreshold.TimePressure.PreTime = settings.PreStimulus;
            measurementSettingsStruct.ReflexThreshold.TimePressure.StimTime = settings.Stimulus;
            measurementSettingsStruct.ReflexThreshold.TimePressure.PostTime = settings.PostStimulus;

            measurementSettingsStruct.ReflexThreshold.Auto.InterStimulusDelay = settings.PauseStimulus;

            settings.ThresholdStimulusIntensityCalculator.Update(ref measurementSettingsStruct.ReflexThreshold.Auto);
            measurementSettingsStruct.ReflexThreshold.Auto.ThresholdVerification = settings.Verification;

            measurementSettingsStruct.ReflexThreshold.Auto.StimFreqOrder = settings.StimulusTypes.Values;

            measurementSettingsStruct.ReflexThreshold.Manual = settings.Manual;
        }

        /// <summary>
        /// Reads back the same fields that WriteData for threshold writes, from the same locations,
        /// so a write followed by a read returns the same values, with MaintainPressured normalised
        /// to true or false.
        /// </summary>
        public void ReadData(ref TMThresholdMeasurementSettings settings)
        {
            settings.ProbeFrequency = measurementSettingsStruct.ReflexThreshold.ProbeFrequency;
            settings.PumpDuringStimulus = (measurementSettingsStruct.ReflexThreshold.TimePressure.MaintainPressured == 0 ? 0 : 1) == 0 ? false : true;
            settings.CustomTPPOffset = measurementSettingsStruct.ReflexThreshold.TimePressure.TPPOffset;
            settings.UseTPOffset = measurementSettingsStruct.ReflexThreshold.TimePressure.UseTPPOffset;

            settings.ReflexCriterion = measurementSettingsStruct.ReflexThreshold.ThresholdDetectionLevel.ComplVal.ArgCompl1;

            settings.ThresholdDetctionLevelComplexUnitReal = measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.TComplUnit.ArgUnit1;
            settings.ThresholdDetctionLevelComplexUnitImg = measurementSettingsStruct.ReflexScreening.ThresholdDetectionLevel.TComplUnit.ArgUnit2;

            settings.PreStimulus = measurementSettingsStruct.ReflexThreshold.TimePressure.PreTime;
            settings.Stimulus = measurementSettingsStruct.ReflexThreshold.TimePressure.StimTime;
            settings.PostStimulus = measurementSettingsStruct.ReflexThreshold.TimePressure.PostTime;

            settings.PauseStimulus = measurementSettingsStruct.ReflexThreshold.Auto.InterStimulusDelay;

            settings.ThresholdStimulusIntensityCalculator.Initialize(measurementSettingsStruct.ReflexThreshold.Auto);
            settings.Verification = measurementSettingsStruct.ReflexThreshold.Auto.ThresholdVerification;

            settings.StimulusTypes.Values = measurementSettingsStruct.ReflexThreshold.Auto.StimFreqOrder;

            settings.Manual = measurementSettingsStruct.ReflexThreshold.Manual;
        }

        /// <summary>
        /// Decay uses the same time-pressure layout as threshold, but its inter-stimulus delay,
        /// stimulus output and stimulus order sit directly on ReflexDecay rather than in an Auto
        /// sub-structure.
        /// </summary>
        public void WriteData(TMDecayMeasurementSettings settings)
        {
            measurementSettingsStruct.ReflexDecay.TimePressure.MaintainPressured = (short)(settings.PumpDuringStimulus ? 1 : 0);
            measurementSettingsStruct.ReflexDecay.TimePressure.TPPOffset = settings.CustomTPPOffset;
            measurementSettingsStruct.ReflexDecay.TimePressure.UseTPPOffset = settings.UseTPOffset;

            measurementSettingsStruct.ReflexDecay.TimePressure.PreTime = settings.PreStimulus;
            measurementSettingsStruct.ReflexDecay.TimePressure.StimTime = settings.Stimulus;
            measurementSettingsStruct.ReflexDecay.TimePressure.PostTime = settings.PostStimulus;

            measurementSettingsStruct.ReflexDecay.InterStimulusDelay = settings.PauseStimulus;

            measurementSettingsStruct.ReflexDecay.ProbeFrequency = settings.ProbeFrequency;

            measurementSettingsStruct.ReflexDecay.Manual = settings.Manual;
            measurementSettingsStruct.ReflexDecay.StimOutput = settings.StimulusSide;
            measurementSettingsStruct.ReflexDecay.StimFreqOrder = settings.StimulusTypes.Values;
        }

        /// <summary>
        /// Reads exactly the set of fields that WriteData for decay writes, only in a different
        /// order; a non-zero MaintainPressured reads as true.
        /// </summary>
        public void ReadData(ref TMDecayMeasurementSettings settings)
        {
            settings.PumpDuringStimulus = (measurementSettingsStruct.ReflexDecay.TimePressure.MaintainPressured == 0 ? 0 : 1) == 0 ? false : true;
            settings.CustomTPPOffset = measurementSettingsStruct.ReflexDecay.TimePressure.TPPOffset;
            settings.PreStimulus = measurementSettingsStruct.ReflexDecay.TimePressure.PreTime;
            settings.Stimulus = measurementSettingsStruct.ReflexDecay.TimePressure.StimTime;
            settings.PostStimulus = measurementSettingsStruct.ReflexDecay.TimePressure.PostTime;

            settings.PauseStimulus = measurementSettingsStruct.ReflexDecay.InterStimulusDelay;

            settings.ProbeFrequency = measurementSettingsStruct.ReflexDecay.ProbeFrequency;


            settings.Manual = measurementSettingsStruct.ReflexDecay.Manual;
            settings.UseTPOffset = measurementSettingsStruct.ReflexDecay.TimePressure.UseTPPOffset;

            settings.StimulusSide = measurementSettingsStruct.ReflexDecay.StimOutput;
            settings.StimulusTypes.Values = measurementSettingsStruct.ReflexDecay.StimFreqOrder;
        }

        /// <summary>
        /// Copies only the four pump and pressure values; every other ETFP field in the structure
        /// is left as downloaded.
        /// </summary>
        public void WriteData(TMETFPMeasurementSettings settings)
        {
            measurementSettingsStruct.ETFP.PumpSpeed = settings.PumpSpeed;
            measurementSettingsStruct.ETFP.PressureMax = settings.PressureMax;
            measurementSettingsStruct.ETFP.PressureMin = settings.PressureMin;
            measurementSettingsStruct.ETFP.PumpDirection = settings.PumpDirection;
        }

        /// <summary>
        /// Reads the same four fields that WriteData for ETFP writes.
        /// </summary>
        public void ReadData(ref TMETFPMeasurementSettings settings)
        {
            settings.PumpSpeed = measurementSettingsStruct.ETFP.PumpSpeed;
            settings.PressureMax = measurementSettingsStruct.ETFP.PressureMax;
            settings.PressureMin = measurementSettingsStruct.ETFP.PressureMin;
            // No casting needed here, not an enum
            settings.PumpDirection = measurementSettingsStruct.ETFP.PumpDirection;
        }
        #endregion

        #region Construction Block for general settings
        /// <summary>
        /// AutoResumeOnSeal and IntensitySafety are stored as short 1 or 0; the remaining values,
        /// including the ReflexMonitoring sub-structure, are copied as they are.
        /// </summary>
        public void WriteData(TMGeneralMeasurementSettings settings)
        {
            measurementSettingsStruct.AutoResumeOnSeal = (short)(settings.AutoResumeOnSeal ? 1 : 0);
            measurementSettingsStruct.Autostart = settings.AutoStart;
            measurementSettingsStruct.CurrentSequence = settings.CurrentSequence;
            measurementSettingsStruct.DefaultEar = settings.FirstEarToTest;                 //Existed in ETFPMeasurementSetting. It is not used anywhere.
            measurementSettingsStruct.IntensitySafety = (short)(settings.IntensitySafety ? 1 : 0);  //Existed in ThresholdMeasurementSetting. It is not used anywhere so far
            measurementSettingsStruct.Name = settings.Name;
            measurementSettingsStruct.ReflexLatency = settings.ReflexLatency;       // ReflexMonitoringSettings
            measurementSettingsStruct.ReflexMonitoring.UseTPPOffset = settings.UseTPPOffset;
            measurementSettingsStruct.ReflexMonitoring.TPPOffset = settings.TPPOffset;
            measurementSettingsStruct.ReflexMonitoring.MaintainPressured = settings.MaintainPressured;
            measurementSettingsStruct.ReflexMonitoring.ProbeFrequency = settings.ProbeFrequency;
        }

        /// <summary>
        /// AutoResumeOnSeal and IntensitySafety read as true for any non-zero stored value; all
        /// other fields are copied back unchanged.
        /// </summary>
        public void ReadData(ref TMGeneralMeasurementSettings settings)
        {
            settings.AutoResumeOnSeal = (measurementSettingsStruct.AutoResumeOnSeal == 0 ? 0 : 1) == 0 ? false : true;
            settings.AutoStart = measurementSettingsStruct.Autostart;
            settings.CurrentSequence = measurementSettingsStruct.CurrentSequence;
            settings.FirstEarToTest = measurementSettingsStruct.DefaultEar;
            settings.IntensitySafety = (measurementSettingsStruct.IntensitySafety == 0 ? 0 : 1) == 0 ? false : true;
            settings.Name = measurementSettingsStruct.Name;
            settings.ReflexLatency = measurementSettingsStruct.ReflexLatency;
            settings.UseTPPOffset = measurementSettingsStruct.ReflexMonitoring.UseTPPOffset;
            settings.TPPOffset = measurementSettingsStruct.ReflexMonitoring.TPPOffset;
            settings.MaintainPressured = measurementSettingsStruct.ReflexMonitoring.MaintainPressured;
            settings.ProbeFrequency = measurementSettingsStruct.ReflexMonitoring.ProbeFrequency;
        }
        #endregion
        /// <summary>
        /// Its signature matches MeasurementSettingsChangedEventHandler, so it can be subscribed to
        /// a settings object's MeasurementSettingsChanged event.
        /// </summary>
        public void MeasurementSettingsChanged(Object sender, MeasurementSettingsChangedEventArgs args)
        {
            ReportChanges();
        }
        #region DeviceupOrDown-load
        
        /// <summary>
        /// When not connected this returns without error and the values stay only in the local
        /// structure. The flag set around the upload keeps RefreshSettingsFromDevice from
        /// downloading during this call.
        /// </summary>
        public void WriteDataToDevice()
        {
            if (ConnectionState == ConnectionStates.eConnected)
            {
                thisIsOurChange = true;
                FrameWorkFacadeAdapter.FrameWorkFacadeAdapter.Instance().UploadMeasurementSettingsToDevice(measurementSettingsStruct);
                thisIsOurChange = false;
            }
        }

        #endregion

        #region Observer pattern, protected member
        protected void ReportChanges()
        {
        }
        #endregion
    }
}
