using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.TestModel.Interface.ETFP;
using IxbeVel.Immittance.TestModel.Interface.Reflex;
using IxbeVel.Immittance.TestModel.Interface.Sequence;
using IxbeVel.Immittance.TestModel.Interface.Tymp;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;

namespace IxbeVel.Immittance.Zodiac.Interface
{
    /// <summary>Declares the IZodiacDevice interface</summary> 
    public interface IZodiacDevice : IImmittanceDevice, ITympDevice, IReflexDevice, ISequenceDevice, IETFPDevice, IDisposable
    {
	    /// <summary>Active measurement probe</summary>
	    ProbeType ActiveProbe { get; set; }

		/// <summary>Active measurement probe tone</summary>
		int ActiveProbeToneFrequency { get; }

	    /// <summary>Installs observer of key and probe events. Replaces albeit weakly any earlier observer.</summary>
	    void SetZodiacStatusSink(IZodiacDeviceStatusSink zodiacDeviceStatusSink);

		/// <summary>True/false if Zodiac is really controllable</summary>
		bool Controllable { get; }

		/// <summary>Starts request to 'gain control' of Zodiac</summary>
		void RequestControl();

        /// <summary>Gets and sets the mode in which Zodiac is requested to be. Must be accessed via RequestControl in order have any effect.</summary>
        ZodiacDeviceMode Mode { set; get; }

        /// <summary>Reads all data from device. Including tymp, reflex, reflex decay, calibration and pre/post parameters.</summary>
        void GetAllData();

		/// <summary>Deletes all test data and results from device. Equivalent to sending SEQ DEL command.</summary>
		void DeleteAllData();

		/// <summary>True if device has any test data</summary>
		bool HasData();

        /// <summary>Engages/disengages manual threshold mode by updating probetone frequency and/or pressure.</summary>
        void UpdateProbetoneFrequencyAndPressure(int probetoneFrequency, double pressure,
           StimulusOutput stimulusOutput, ThresholdSearch thresholdSearch);

        /// <summary>Updates patient to device.</summary>
        void UpdatePatient(PatientInfo patient);

        /// <summary>Sets/gets the measurement type to use in test</summary>
        MeasurementType MeasurementType { set; get; }

        /// <summary>
        /// Whether the device can start a measurement now.
        /// </summary>
        bool ReadyForMeasurement { get; }

        /// <summary>
        /// Captures the device screen while it runs in standalone mode.
        /// </summary>
        System.Windows.Media.Imaging.BitmapSource GetStandaloneScreendump();

		/// <summary>Imports manufactory and other fixed configuration items to Zodiac in standalone mode</summary>
	    void ImportConfiguration(string file);

		/// <summary>Exports manufactory and other fixed configuration items to Zodiac in standalone mode</summary>
	    void ExportConfiguration(string file);

	    /// <summary>
	    /// Calibration access for this device.
	    /// </summary>
	    IZodiacCalibration Calibration { get; }

		/// <summary>Enter manual threshold mode</summary>
        void EnableZodiacForManualThreshold(StimulusOutput simulusOutput, bool force);

		/// <summary>Exit manual threshold mode</summary>
	    void DisableZodiacForManualThreshold();

		/// <summary>
		/// Flags that the device heartbeat has lapsed.
		/// </summary>
		bool HeartBeatTimeout { get; set; }
    }
}
