/*
 * Reflex measurement settings with fixed values. Timing, dB step size and pressure offset can only
 * be read, and only manual stimulus output and signal type have setters. The monitor class adds
 * the monitoring interface but no members, so it reports the same values as its abstract base.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;

namespace IxbeVel.Immittance.TestModel
{
	/// <summary>
	/// The only class here that can be instantiated; the base is abstract.
	/// </summary>
	internal class ReflexMonitorMeasurementSettingsStub : ReflexMeasurementSettingsStub, IReflexMonitoringMeasurementSettings
	{
		public ReflexMonitorMeasurementSettingsStub()
		{
		}		
	}
	
	abstract internal class ReflexMeasurementSettingsStub : IReflexMeasurementSettings
	{
		/// <summary>
		/// The timing values have no unit given in the code and never change after construction.
		/// </summary>
		double _preTime = 0.7;
		double _stimTime = 0.8;
		double _postTime = 0.9;
		double _pauseTime = 1.0;
		Immittance.Interface.Reflex.StimulusOutput _manualStimulusOutput = Immittance.Interface.Reflex.StimulusOutput.SO2;
		DbStepSize _stimulusIncrementLevel = DbStepSize.TwoDb;
		double _pressureOffset = 0;
		ReflexSignalType _manualSignalType = ReflexSignalType.Sweep2k;

		public double PreTime { get { return _preTime; } }
		public double StimTime { get { return _stimTime; } }
		public double PostTime { get { return _postTime; } }
		public double PauseTime { get { return _pauseTime; } }

		/// <summary>
		/// The value is kept per instance and starts at SO2.
		/// </summary>
		public Immittance.Interface.Reflex.StimulusOutput ManualStimulusOutput { get { return _manualStimulusOutput; } set { _manualStimulusOutput = value; } }
		public DbStepSize StimulusIncrementLevel { get { return _stimulusIncrementLevel; } }
		public double PressureOffset { get { return _pressureOffset; } }
		/// <summary>
		/// The value is kept per instance and starts at Sweep2k.
		/// </summary>
		public ReflexSignalType ManualSignalType { get { return _manualSignalType; } set { _manualSignalType = value; } }
	}
}
