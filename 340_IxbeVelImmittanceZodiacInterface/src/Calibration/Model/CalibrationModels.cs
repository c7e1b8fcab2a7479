/*
 * Defines the commands and events that carry calibration changes, along with the data records they
 * hold and that persisted calibration data is built from. Every command here passes a new
 * TransactionId and the static CalibrationId.UniqueId to its base, so callers never pick the
 * target aggregate. Every event instead takes the model id from its caller. Commands and events
 * expose their values only through private setters. The data classes are plain settable objects,
 * marked with XmlAttribute and XmlIgnore to control XML serialization. PersistedCalibrationData
 * groups results per probe and per contra phone, and its CurrentContraPhone setter also files the
 * value into the insert or supra slot.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Numerics;
using System.Xml.Serialization;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using IxbeVel.Immittance.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration.Model
{
	/// <summary>
	/// Carries a microphone correction set and two flags, IsInsert and InUse, which this class only
	/// stores.
	/// </summary>
	public class CalibrationMicrophoneCorrectionCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
	{
		public MicrophoneCorrections Correction { get; private set; }
		public bool InUse { get; private set; }
		public bool IsInsert { get; private set; }
		public CalibrationMicrophoneCorrectionCmd(bool isInsert, MicrophoneCorrections data, bool inuse)
			: base(new TransactionId(), CalibrationId.UniqueId)
		{
			IsInsert = isInsert;
			InUse = inuse;
			Correction = data;
		}
	}

	/// <summary>
	/// Derives from the ValdaVan EventBase, while CalibrationDataUpdatedEvent and the pressure and
	/// probe status events derive from the IxbeVel EventBase. Both kinds take the model id through
	/// their base constructor.
	/// </summary>
	public class CalibrationMicrophoneCorrectionUpdatedEvent : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<CalibrationId>
	{
		public MicrophoneCorrections Correction { get; private set; }
		public bool InUse { get; private set; }
		public bool IsInsert { get; private set; }
		public CalibrationMicrophoneCorrectionUpdatedEvent(CalibrationId modelId, bool isInsert, MicrophoneCorrections data, bool inuse)
			: base(modelId)
		{
			IsInsert = isInsert;
			InUse = inuse;
			Correction = data;
		}
	}

	/// <summary>
	/// Holds only three flags (HL, quick-check probe and Contra); no level values travel with this
	/// command.
	/// </summary>
	public class CalibrationReflexLevelsHLCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
	{
		public bool Contra { get; private set; }
		public bool IsQuickCheck { get; private set; }
		public bool HL { get; private set; }
		public CalibrationReflexLevelsHLCmd(bool hl, bool isQuickCheck, bool contra)
		 : base(new TransactionId(), CalibrationId.UniqueId)
		{
			IsQuickCheck = isQuickCheck;
			HL = hl;
			Contra = contra;
		}
	}

	public class CalibrationProbeToneLevelsCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
	{
		public CalibrationProbeToneSignalLevels Levels { get; private set; }
		public bool IsQuickCheck { get; private set; }
		public CalibrationProbeToneLevelsCmd(CalibrationProbeToneSignalLevels levels, bool isQuickCheck)
			: base(new TransactionId(), CalibrationId.UniqueId)
		{
			IsQuickCheck = isQuickCheck;
			Levels = levels;
		}
	}

	/// <summary>
	/// The two lists are stored as references, not copies, so later changes made by the caller show
	/// through this command.
	/// </summary>
	public class CalibrationAdmittanceDataCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
	{
		public IList<CalibrationAdmittanceData> Data { get; private set; }
		public IList<double> Deviations_226Hz { get; private set; }
		public bool IsQuickCheck { get; private set; }
		public CalibrationAdmittanceDataCmd(IList<CalibrationAdmittanceData> data, IList<double> deviations_226Hz, bool isQuickCheck)
			: base(new TransactionId(), CalibrationId.UniqueId)
		{
			IsQuickCheck = isQuickCheck;
			Data = data;
			Deviations_226Hz = deviations_226Hz;
		}
	}

	public class CalibrationAdmittanceDataUpdatedEvent : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<CalibrationId>
	{
		public IList<CalibrationAdmittanceData> Data { get; private set; }
		public IList<double> Deviations_226Hz { get; private set; }
		public bool IsQuickCheck { get; private set; }
		public CalibrationAdmittanceDataUpdatedEvent(CalibrationId modelId, IList<CalibrationAdmittanceData> data, IList<double> deviations_226Hz, bool isQuickCheck)
				: base(modelId)
		{
			IsQuickCheck = isQuickCheck;
			Data = data;
			Deviations_226Hz = deviations_226Hz;
		}
	}

	/// <summary>
	/// Generic event holding one value of any type T, the counterpart of
	/// CalibrationDataCmd&lt;T&gt;.
	/// </summary>
	public class CalibrationDataUpdatedEvent<T> : IxbeVel.Immittance.Interface.EventBase<CalibrationId> 
	{
		public T Field { get; private set; }
		public CalibrationDataUpdatedEvent(CalibrationId modelId, T field)
			: base(modelId)
		{
			Field = field;
		}
	}

	public class CalibrationDataCmd<T> : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
    {
		public T Field { get; private set; }
        /// <summary>
        /// The constructor
        /// </summary>
        public CalibrationDataCmd(T field)
			: base(new TransactionId(), CalibrationId.UniqueId)
        {
	        Field = field;
        }
    }

	/// <summary>
	/// Every instance passes the same fixed GUID to its base, so all CalibrationId objects built
	/// this way name one aggregate.
	/// </summary>
	public class CalibrationId : UniqueAggregateId<CalibrationId>
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CalibrationId() : base(Guid.Parse("FB05FE5E-B2B1-49E1-B348-F89C43ECB59B"))
		{
		}
	}

    /// <summary>
	/// The command
	/// </summary>
    public class CalibrationPressureCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
    {
		public IList<CalibrationPressurePoint> Value { get; private set; }
	    /// <summary>
	    /// The constructor
	    /// </summary>
	    public CalibrationPressureCmd(CalibrationPressureSensor sensor, IList<CalibrationPressurePoint> value) 
			: base(new TransactionId(), CalibrationId.UniqueId)
	    {
	        Value = value;
		    Sensor = sensor;
	    }

	    public CalibrationPressureSensor Sensor { get; private set; }
    }

    /// <summary>
	/// The event
	/// </summary>
	public class CalibrationPressureUpdatedEvent : IxbeVel.Immittance.Interface.EventBase<CalibrationId>
    {
		public IList<CalibrationPressurePoint> Value { get; private set; }
		/// <summary>
		/// The constructor
		/// </summary>
		public CalibrationPressureUpdatedEvent(CalibrationId modelId, CalibrationPressureSensor sensor, IList<CalibrationPressurePoint> value)
			: base(modelId)
		{
			Value = value;
			Sensor = sensor;
		}
		public CalibrationPressureSensor Sensor { get; private set; }
    }

	public class CalibrationProbeStatusCmd : IxbeVel.Immittance.Interface.CommandBase<CalibrationId>
	{
		public CalStatusEnum Status { get; private set; }
		public CalibrationProbeStatusField StatusField { get; private set; }

		public bool IsQuickCheck { get; private set; }
		public CalibrationProbeStatusCmd(CalStatusEnum status, ProbeType probe, CalibrationProbeStatusField field) :
			base(new TransactionId(), CalibrationId.UniqueId)
		{
			// The probe itself is not kept; ProbeType.QuickCheck gives true and any other probe
			// type gives false.
			IsQuickCheck = probe == ProbeType.QuickCheck;
			Status = status;
			StatusField = field;
		}
	}

	public class CalibrationProbeStatusUpdatedEvent : IxbeVel.Immittance.Interface.EventBase<CalibrationId>
	{
		public CalStatusEnum Status { get; private set; }
		public bool IsQuickCheck { get; private set; }
		public CalibrationProbeStatusField StatusField { get; private set; }

		public CalibrationProbeStatusUpdatedEvent(CalibrationId modelId, CalStatusEnum status, bool isQuickCheck, CalibrationProbeStatusField field)
			: base(modelId)
		{
			IsQuickCheck = isQuickCheck;
			Status = status;
			StatusField = field;
		}
	}

	public class CalibrationReflexLevelsHLEvent : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<CalibrationId>
	{
		public bool Contra { get; private set; }

		public bool IsQuickCheck { get; private set; }
		public bool HL { get; private set; }
		public CalibrationReflexLevelsHLEvent(CalibrationId modelId, bool hl, bool isQuickCheck, bool contra)
			: base(modelId)
		{
			IsQuickCheck = isQuickCheck;
			HL = hl;
			Contra = contra;
		}
	}

	public class CalibrationProbeToneLevelsUpdatedEvent : ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.EventBase<CalibrationId>
	{
		public CalibrationProbeToneSignalLevels Levels { get; private set; }

		public bool IsQuickCheck { get; private set; }
		public CalibrationProbeToneLevelsUpdatedEvent(CalibrationId modelId, CalibrationProbeToneSignalLevels levels, bool isQuickCheck)
			: base(modelId)
		{
			IsQuickCheck = isQuickCheck;
			Levels = levels;
		}
	}

	/// <summary>
	/// Only Status is created up front; every other member stays null until it is set or
	/// deserialized.
	/// </summary>
	public class ProbeCalibrationData
	{
		public ProbeCalibrationData()
		{
			Status = new CalibrationProbeStatus();
		}
		public CalibrationProbeStatus Status { get; set; }
		public string Serial { get; set; }
		public CalibrationReflexLevels ReflexLevels { get; set; }
		public CalibrationProbeToneSignalLevels ProbeToneSignalLevels { get; set; }
		public List<CalibrationPressurePoint> PressureCalibration { get; set; }
		public List<double> AdmittanceDeviations_226Hz { get; set; }
		/// <summary>
		/// Returns the stored list only when it has exactly four entries. A null list, or one with
		/// 3 or 5 entries, yields a new list of four NaN values, so callers can always index 0 to
		/// 3. A valid list is returned by reference, so edits to it change this object.
		/// </summary>
		public List<double> GetAdmittanceDeviations_226Hz()
		{
			if (AdmittanceDeviations_226Hz != null && AdmittanceDeviations_226Hz.Count == 4)
				return AdmittanceDeviations_226Hz;
			return new List<double>() { Double.NaN, Double.NaN, Double.NaN, Double.NaN };
		}

		/// <summary>
		/// Excluded from XML, so after deserialization this list is null because the constructor
		/// never sets it.
		/// </summary>
		[XmlIgnore]
		public List<CalibrationAdmittanceData> AdmittanceCalibration { get; set; }
	}

	public class CalibrationPressurePoint
	{
		/// <summary>
		/// XmlSerializer needs this public parameterless constructor to create instances.
		/// </summary>
		public CalibrationPressurePoint() { }
		public CalibrationPressurePoint(double target, double value = double.NaN, double reading = double.NaN)
		{
			Target = target;
			Value = value;
			Reading = reading;
		}
		[XmlAttribute]
		public double Target { get; set; }
		[XmlAttribute]
		public double Value { get; set; }
		[XmlAttribute]
		public double Reading { get; set; }

		/// <summary>
		/// For example, CreateList(-200, 0, 200) gives three points with targets -200.0, 0.0 and
		/// 200.0, each with NaN Value and Reading. Calling it with no arguments gives an empty
		/// list.
		/// </summary>
		public static List<CalibrationPressurePoint> CreateList(params int[] targets)
		{
			var ret = new List<CalibrationPressurePoint>();
			foreach (var val in targets)
			{
				ret.Add(new CalibrationPressurePoint(val, Double.NaN, Double.NaN));
			}
			return ret;
		}
	}

	public class CalibrationAdmittanceData
	{
		public CalibrationAdmittanceData() { }
		/// <summary>
		/// Tuple items map by position: Item1 is Frequency, Item2 is H0, Item3 is Y0, Item4 is
		/// CorrectionGain and Item5 is CorrectionPhase. This differs from the order in which the
		/// two correction properties are declared.
		/// </summary>
		public CalibrationAdmittanceData(Tuple<int, Complex, Complex, double, double> data)
		{
			Frequency = data.Item1;
			H0 = data.Item2;
			Y0 = data.Item3;
			CorrectionGain = data.Item4;
			CorrectionPhase = data.Item5;
		}

		public int Frequency { get; set; }
		public System.Numerics.Complex H0 { get; set; }
		public System.Numerics.Complex Y0 { get; set; }
		public double CorrectionPhase { get; set; }
		public double CorrectionGain { get; set; }
	}


	public class CalibrationProbeToneSignalLevels
	{
		public const double Target_dBSPL = 85.0;
		[XmlAttribute]
		public CalibrationCoupler Coupler { get; set; }

		public List<CalibrationProbeToneSignalLevel> Levels { get; set; }

		/// <summary>
		/// Returns the first level whose ProbeTone matches, or null if none does. Levels must be
		/// non-null, because Where throws on a null source.
		/// </summary>
		public CalibrationProbeToneSignalLevel GetLevel(int probetone)
		{
			return Levels.Where(l => l.ProbeTone == probetone).FirstOrDefault();
		}
	
		/// <summary>
		/// For each own level with a matching probe tone in o, copies five measured or derived
		/// values: correction, pre-offset sensitivity, final reading, Played and frequency reading.
		/// TargetSPL, Sensitivity, MicCorr and ProbeTone keep their own values. Levels with no
		/// match stay unchanged, entries found only in o are ignored, and a null o does nothing.
		/// </summary>
		public void UseValuesNotReadFromProbe(CalibrationProbeToneSignalLevels o)
		{
			if (o == null)
				return;

			foreach (var item in Levels)
			{
				CalibrationProbeToneSignalLevel source = o.GetLevel(item.ProbeTone);
				if (source != null)
				{
					item.Correction_dB = source.Correction_dB;
					item.SensitivityPreOffset = source.SensitivityPreOffset;
					item.FinalReading = source.FinalReading;
					item.Played = source.Played;
					item.FrequencyReading = source.FrequencyReading;
				}
			}
		}
	}

	public class CalibrationReflexLevels
	{
		public const double Target_dBHL = 95.0;
		public const double Target_dBSPL = 100.0;
		public CalibrationReflexLevels() { HL_Calibration = false; }

		public CalibrationCoupler Coupler { get; set; }
		public bool HL_Calibration { get; set; }
		public List<CalibrationReflexLevel> Levels { get; set; }

		public CalibrationReflexLevel GetLevel(ReflexSignalType signal) 
		{
			return Levels.Where(l => l.Signal == signal).FirstOrDefault();
		}
		/// <summary>
		/// With HL calibration, each target is 95 + RETSPL + mic correction. For example, RETSPL
		/// 10.5 with MicCorr NaN gives 105.5, and with MicCorr 1.2 gives 106.7. Without HL
		/// calibration, every target is 100.
		/// </summary>
		public void UpdateTargetSPL()
		{
			foreach (var l in Levels)
			{
				l.TargetSPL = HL_Calibration ?
						Target_dBHL + l.RETSPL + GetMicCorr(l.MicCorr) :
						Target_dBSPL;
			}
		}
		/// <summary>
		/// Not serialized, because it is always derived from HL_Calibration.
		/// </summary>
		[XmlIgnore]
		public double Target_dB { get { return HL_Calibration ? Target_dBHL : Target_dBSPL; } }

		/// <summary>
		/// A NaN mic correction, the value the levels start with, counts as zero so it cannot turn
		/// the target SPL into NaN.
		/// </summary>
		private static double GetMicCorr(double value)
		{
			return Double.IsNaN(value) ? 0.0 : value;
		}
		
		/// <summary>
		/// Works like the probe tone version, but matches levels by Signal instead of by probe
		/// tone. RETSPL, TargetSPL and Sensitivity stay as they are.
		/// </summary>
		public void UseValuesNotReadFromProbe(CalibrationReflexLevels o)
		{
			if (o == null)
				return;

			foreach (var item in Levels)
			{
				CalibrationReflexLevel source = o.GetLevel(item.Signal);
				if (source != null)
				{
					item.Correction_dB = source.Correction_dB;
					item.SensitivityPreOffset = source.SensitivityPreOffset;
					item.FinalReading = source.FinalReading;
					item.FrequencyReading = source.FrequencyReading;
					item.Played = source.Played;
				}
			}
		}
	}

	public class CalibrationSignalLevel
	{
		public CalibrationSignalLevel()
		{
			// The chained assignment sets all six measured or derived values to NaN until real
			// data arrives.
			MicCorr = FrequencyReading = FinalReading = SensitivityPreOffset = Sensitivity = TargetSPL =  Double.NaN;
			Correction_dB = 0.0;
			Played = false;
		}

		[XmlAttribute]
		public bool Played { get; set; }
		[XmlAttribute]
		public double TargetSPL { get; set; }
		[XmlAttribute]
		public double Sensitivity { get; set; }
		[XmlAttribute]
		public double SensitivityPreOffset { get; set; }
		[XmlAttribute]
		// The calibration correction (in decibels) that was calculated in the received 
		// calibration data packet.
		public double Correction_dB { get; set; }
		[XmlAttribute]
		// The SPL in dB as measured with ICS for the current calibration point in the 
		// last requested calibration.
		public double FinalReading { get; set; }
		[XmlAttribute]
		// The signal frequency [Hz] measured with ICS for the current calibration
		// point in the last requested calibration
		public double FrequencyReading { get; set; }
		[XmlAttribute]
		// The mic correction
		public double MicCorr { get; set; }
	}

	public class CalibrationProbeToneSignalLevel : CalibrationSignalLevel
	{
		public CalibrationProbeToneSignalLevel() { }
		/// <summary>
		/// Runs after the base constructor, so repeating the NaN values is harmless.
		/// SensitivityPreOffset starts equal to the given sensitivity.
		/// </summary>
		public CalibrationProbeToneSignalLevel(int probetone, double target, double sensitivity)
		{
			ProbeTone = probetone;
			TargetSPL = target;
			Sensitivity = sensitivity;
			SensitivityPreOffset = sensitivity;
			Correction_dB = 0.0;
			FinalReading = Double.NaN;
			FrequencyReading = Double.NaN;
			MicCorr = Double.NaN;
		}

		[XmlAttribute]
		public int ProbeTone { get; set; }
	}

	public class CalibrationReflexLevel : CalibrationSignalLevel
	{
        public CalibrationReflexLevel() { }
        /// <summary>
        /// FrequencyReading is not set here, so it keeps the NaN from the base constructor.
        /// </summary>
        public CalibrationReflexLevel(ReflexSignalType signal, double target, double sensitivity, double retspl)
		{
			Signal = signal;
			TargetSPL = target;
			Sensitivity = sensitivity;
			SensitivityPreOffset = sensitivity;
			Correction_dB = 0.0;
			FinalReading = Double.NaN;
			MicCorr = Double.NaN;
			RETSPL = retspl;
		}

		[XmlAttribute]
		public ReflexSignalType Signal { get; set; }
		[XmlAttribute]
		public double RETSPL { get; set; }
	}

	public class ContraPhoneCalibration
	{
		public TestModel.Interface.ContraPhone Details { get; set; }
		public CalibrationReflexLevels Levels { get; set; }
		public CalStatusEnum Status { get; set; }
	}

	/// <summary>
	/// Both constructors run InitDefault last, so PrintAll is true and the other print flags are
	/// false, whatever settings a holds.
	/// </summary>
	public class CalibrationSettings : PersistedCalibrationSettings
	{
		public CalibrationSettings() { InitDefault(); }
		public CalibrationSettings(PersistedCalibrationSettings a) : base(a) {; InitDefault(); }
		private void InitDefault()
		{
			PrintDiagProbe = PrintQuickCheck = PrintInsertContra = PrintSupraContra = PrintDevice = false;
			PrintAll = true;
		}

		public bool PrintAll { get; set; }
		public bool PrintDevice { get; set; }
		public bool PrintQuickCheck { get; set; }
		public bool PrintDiagProbe { get; set; }
		public bool PrintInsertContra { get; set; }
		public bool PrintSupraContra { get; set; }
	}

	public class CalibrationProbeStatus
	{
		public CalibrationProbeStatus() { }
		/// <summary>
		/// Sets all four probe check statuses to the same value.
		/// </summary>
		private void Reset(CalStatusEnum status)
		{
			Pressure = Probetone = IpsiReflex = Admittance = status;
		}
		public void ResetAvailable(bool available) { Reset(available ? CalStatusEnum.Available : CalStatusEnum.Unavailable); }
		public CalStatusEnum Pressure { get; set; }
		public CalStatusEnum Probetone { get; set; }
		public CalStatusEnum IpsiReflex { get; set; }
	    public CalStatusEnum Admittance { get; set; }
	}

	public class PersistedCalibrationData
	{
		private ContraPhoneCalibration _currentContraPhone = null;
		/// <summary>
		/// Constructor
		/// </summary>
		public PersistedCalibrationData()
		{
			QuickCheckProbe = null;
			DiagnosticProbe = null;
			InsertContraPhone = null;
			SupraContraPhone = null;
		}
		[XmlAttribute]
		public DateTime Date { get; set; }
		public string DeviceSerial { get; set; }
		public List<CalibrationPressurePoint> DevicePressure { get; set; }

		public ProbeCalibrationData QuickCheckProbe { get; set; }
		public ProbeCalibrationData DiagnosticProbe { get; set; }
		/// <summary>
		/// Returns QuickCheckProbe for true and DiagnosticProbe for false. Either one may be null,
		/// since the constructor leaves both unset.
		/// </summary>
		public ProbeCalibrationData ProbeCalibrationData(bool isQuickCheck)
		{
			return isQuickCheck ? QuickCheckProbe : DiagnosticProbe;
		}

		public ContraPhoneCalibration InsertContraPhone { get; set; }
		public ContraPhoneCalibration SupraContraPhone { get; set; }
		/// <summary>
		/// Not serialized, so it is null after loading. Setting a non-null value also stores it in
		/// InsertContraPhone when Details.Type is Insert, and in SupraContraPhone for any other
		/// type. Details must therefore be non-null. Setting null clears only this property and
		/// leaves both slots as they are.
		/// </summary>
		[XmlIgnore]
		public ContraPhoneCalibration CurrentContraPhone
		{
			get { return _currentContraPhone; }
			set
			{
				_currentContraPhone = value;
				if (_currentContraPhone != null)
				{
					if (_currentContraPhone.Details.Type == TestModel.Interface.ContraPhoneType.Insert)
						InsertContraPhone = _currentContraPhone;
					else
						SupraContraPhone = _currentContraPhone;
				}
			}
		}
	}

}
