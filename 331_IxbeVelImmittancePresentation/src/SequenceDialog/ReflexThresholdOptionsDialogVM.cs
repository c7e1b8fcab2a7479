/*
 * Backs the reflex threshold options dialog by loading values from the threshold and general
 * measurement settings into named bindable properties. As the user toggles options, it keeps the
 * checkbox enable states consistent. On UpdateSettings it sends one command carrying only the
 * values that differ from the stored settings. The property-changed handler notifies the general
 * selection when IncludeRt changes, and it recomputes the ipsi/contra and stimulus enable states.
 * The view model is also the IReflexAutoStimulus sent with that command, answering from its own
 * checkbox properties.
 */
namespace IxbeVel.Immittance.Presentation.SequenceDialog
{
	using System.Collections.Generic;
	using System.Linq;
	using NorsaVel.WpfMvvm;
	using IxbeVel.Immittance.Interface;
	using IxbeVel.Immittance.MeasurementSettings.Interface;
	using ValdaVan.Modules.Common.EventProcessing.Interface;
	using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

	/// <summary>
	/// IReflexAutoStimulus is implemented explicitly so that UpdateSettings can pass the dialog
	/// itself as the AutoStimulus setting value.
	/// </summary>
	internal class ReflexThresholdOptionsDialogVM : ViewModelBase, IReflexAutoStimulus
	{
		private readonly IGeneralSelection _generalSelection;
		private readonly IReflexThresholdMeasurementSettings _rtMeasurementSettings;
		private readonly IGeneralMeasurementSettings _generalMeasurementSettings;
		private readonly IMessenger _messenger;

		#region Variables

		/// <summary>
		/// Fixed choice lists exposed to the dialog for the criterion, start level and max level
		/// pickers.
		/// </summary>
		private IList<double> _criterionValues = new List<double>
		                                         {
		                                         	0.01,
		                                         	0.02,
		                                         	0.03,
		                                         	0.04,
		                                         	0.05
		                                         };
		/// <summary>
		/// Start level choices run from 50 to 95 in steps of 5.
		/// </summary>
		private IList<double> _startLevels = new List<double>
		                                     {
		                                     	50,
		                                     	55,
		                                     	60,
		                                     	65,
		                                     	70,
		                                     	75,
		                                     	80,
		                                     	85,
		                                     	90,
		                                     	95
		                                     };
		/// <summary>
		/// Max level choices run from 95 to 120 in steps of 5, so the lowest max equals the highest
		/// start level.
		/// </summary>
		private IList<double> _maxLevels = new List<double>
		                                   {
		                                   	95,
		                                   	100,
		                                   	105,
		                                   	110,
		                                   	115,
		                                   	120
		                                   };

		#endregion

		/// <summary>
		/// Initialize runs before the PropertyChanged subscription, so loading stored values cannot
		/// fire SelectionChanged or enable recomputation through the handler. That is why both
		/// enable methods are called explicitly once afterwards.
		/// </summary>
		public ReflexThresholdOptionsDialogVM(
			IMessenger messenger,
			IGeneralSelection generalSelection,
			IGeneralMeasurementSettings generalMeasurementSettings,
			IReflexThresholdMeasurementSettings rtMeasurementSettings)
		{
			_messenger = messenger;
			_generalSelection = generalSelection;
			_generalMeasurementSettings = generalMeasurementSettings;
			_rtMeasurementSettings = rtMeasurementSettings;

			Initialize();

			SetIfIpsiContraCheckBoxesAreEnabled();
			SetIfStimulusTypesCheckBoxesAreEnabled();

			PropertyChanged += ReflexDecayOptionsDialogVM_PropertyChanged;
		}

		/// <summary>
		/// Copies stored values into the bindable properties. The same GetStimulusStartLevel and
		/// GetStimulusMaxLevel argument combinations are used again in UpdateSettings to detect
		/// changes, so the two places must stay in step.
		/// </summary>
		private void Initialize()
		{
			Criterion = _rtMeasurementSettings.ThresholdCriterion;
			IncludeRt = _generalMeasurementSettings.IncludeThresholdInAutoSequence;
			IncludeRtContra = _rtMeasurementSettings.IncludeContraThresholdInAutoSequence;
			IncludeRtIpsi = _rtMeasurementSettings.IncludeIpsiThresholdInAutoSequence;
			MaxLevelRt = _rtMeasurementSettings.GetStimulusMaxLevel(false);
			StartLevelRt = _rtMeasurementSettings.GetStimulusStartLevel(false, false);
			StartLevelNoiseRt = _rtMeasurementSettings.GetStimulusStartLevel(false, true);
			Use1000HzRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus1000Hz;
			Use2000HzRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus2000Hz;
			Use4000HzRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus4000Hz;
			Use500HzRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus500Hz;
			UseBbnRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusBbn;
			UseHpnRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusHpn;
			UseLpnRt = _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusLpn;
			Verification = _rtMeasurementSettings.ThresholdVerification;
		}

		/// <summary>
		/// Dispatches on property name strings, so each case must match the string that property
		/// passes to GetValue and SetValue. Renaming one side alone silently stops the reaction.
		/// </summary>
		private void ReflexDecayOptionsDialogVM_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				// Only the inclusion flag is pushed to the general selection at once; other edits
				// stay local until UpdateSettings.
				case "IncludeRt":
					_generalSelection.SelectionChanged();
					break;
				case "IncludeRtContra":
				case "IncludeRtIpsi":
					SetIfIpsiContraCheckBoxesAreEnabled();
					break;
				case "Use500HzRt":
				case "Use1000HzRt":
				case "Use2000HzRt":
				case "Use4000HzRt":
				case "UseBbnRt":
				case "UseLpnRt":
				case "UseHpnRt":
					SetIfStimulusTypesCheckBoxesAreEnabled();
					break;
			}
		}

		/// <summary>
		/// Values are kept by the base class under these name strings, which the handler switches
		/// on.
		/// </summary>
		public bool IncludeRt
		{
			get { return GetValue<bool>("IncludeRt"); }
			set { SetValue("IncludeRt", value); }
		}

		public bool ThresholdCheckBoxIsEnabled
		{
			get { return GetValue<bool>("ThresholdCheckBoxIsEnabled"); }
			set { SetValue("ThresholdCheckBoxIsEnabled", value); }
		}

		public bool IncludeRtIpsi
		{
			get { return GetValue<bool>("IncludeRtIpsi"); }
			set { SetValue("IncludeRtIpsi", value); }
		}

		public bool IpsiCheckBoxIsEnabled
		{
			get { return GetValue<bool>("IpsiCheckBoxIsEnabled"); }
			set { SetValue("IpsiCheckBoxIsEnabled", value); }
		}

		public bool IncludeRtContra
		{
			get { return GetValue<bool>("IncludeRtContra"); }
			set { SetValue("IncludeRtContra", value); }
		}
		/// <summary>
		/// Keeps at least one of ipsi and contra selected. With both checked, both can be toggled,
		/// while a sole checked box is disabled so it cannot be cleared. For example, ipsi on and
		/// contra off gives ipsi disabled and contra enabled; with both off, both stay enabled.
		/// </summary>
		private void SetIfIpsiContraCheckBoxesAreEnabled()
		{
			if (IncludeRtIpsi && IncludeRtContra)
			{
				IpsiCheckBoxIsEnabled = true;
				ContraCheckBoxIsEnabled = true;
			}
			else
			{
				IpsiCheckBoxIsEnabled = !IncludeRtIpsi;
				ContraCheckBoxIsEnabled = !IncludeRtContra;
			}
		}

		public bool ContraCheckBoxIsEnabled
		{
			get { return GetValue<bool>("ContraCheckBoxIsEnabled"); }
			set { SetValue("ContraCheckBoxIsEnabled", value); }
		}

		public double Criterion
		{
			get { return GetValue<double>("Criterion"); }
			set { SetValue("Criterion", value); }
		}

		public IList<double> CriterionValues { get { return _criterionValues; } }

		public ThresholdVerification Verification
		{
			get { return GetValue<ThresholdVerification>("Verification"); }
			set { SetValue("Verification", value); }
		}

		public double StartLevelRt
		{
			get { return GetValue<double>("StartLevelRt"); }
			set { SetValue("StartLevelRt", value); }
		}

		public double StartLevelNoiseRt
		{
			get { return GetValue<double>("StartLevelNoiseRt"); }
			set { SetValue("StartLevelNoiseRt", value); }
		}

		public IList<double> StartLevels { get { return _startLevels; } }

		public double MaxLevelRt
		{
			get { return GetValue<double>("MaxLevelRt"); }
			set { SetValue("MaxLevelRt", value); }
		}

		public IList<double> MaxLevels { get { return _maxLevels; } }

		public bool Use500HzRt
		{
			get { return GetValue<bool>("Use500HzRt"); }
			set { SetValue("Use500HzRt", value); }
		}

		public bool Use500HzRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("Use500HzRtCheckboxIsEnabled"); }
			set { SetValue("Use500HzRtCheckboxIsEnabled", value); }
		}

		public bool Use1000HzRt
		{
			get { return GetValue<bool>("Use1000HzRt"); }
			set { SetValue("Use1000HzRt", value); }
		}

		public bool Use1000HzRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("Use1000HzRtCheckboxIsEnabled"); }
			set { SetValue("Use1000HzRtCheckboxIsEnabled", value); }
		}

		public bool Use2000HzRt
		{
			get { return GetValue<bool>("Use2000HzRt"); }
			set { SetValue("Use2000HzRt", value); }
		}

		public bool Use2000HzRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("Use2000HzRtCheckboxIsEnabled"); }
			set { SetValue("Use2000HzRtCheckboxIsEnabled", value); }
		}

		public bool Use4000HzRt
		{
			get { return GetValue<bool>("Use4000HzRt"); }
			set { SetValue("Use4000HzRt", value); }
		}

		public bool Use4000HzRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("Use4000HzRtCheckboxIsEnabled"); }
			set { SetValue("Use4000HzRtCheckboxIsEnabled", value); }
		}

		public bool UseBbnRt
		{
			get { return GetValue<bool>("UseBbnRt"); }
			set { SetValue("UseBbnRt", value); }
		}

		public bool UseBbnRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("UseBbnRtCheckboxIsEnabled"); }
			set { SetValue("UseBbnRtCheckboxIsEnabled", value); }
		}

		public bool UseLpnRt
		{
			get { return GetValue<bool>("UseLpnRt"); }
			set { SetValue("UseLpnRt", value); }
		}

		public bool UseLpnRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("UseLpnRtCheckboxIsEnabled"); }
			set { SetValue("UseLpnRtCheckboxIsEnabled", value); }
		}

		public bool UseHpnRt
		{
			get { return GetValue<bool>("UseHpnRt"); }
			set { SetValue("UseHpnRt", value); }
		}

		public bool UseHpnRtCheckboxIsEnabled
		{
			get { return GetValue<bool>("UseHpnRtCheckboxIsEnabled"); }
			set { SetValue("UseHpnRtCheckboxIsEnabled", value); }
		}

		/// <summary>
		/// Explicit interface members answer straight from the current checkbox properties, so a
		/// reader always sees the dialog's live state.
		/// </summary>
		bool IReflexAutoStimulus.AutoStimulus1000Hz
		{
			get { return Use1000HzRt; }
		}

		bool IReflexAutoStimulus.AutoStimulus2000Hz
		{
			get { return Use2000HzRt; }
		}

		bool IReflexAutoStimulus.AutoStimulus4000Hz
		{
			get { return Use4000HzRt; }
		}

		bool IReflexAutoStimulus.AutoStimulus500Hz
		{
			get { return Use500HzRt; }
		}

		bool IReflexAutoStimulus.AutoStimulusBbn
		{
			get { return UseBbnRt; }
		}

		bool IReflexAutoStimulus.AutoStimulusHpn
		{
			get { return UseHpnRt; }
		}

		bool IReflexAutoStimulus.AutoStimulusLpn
		{
			get { return UseLpnRt; }
		}

		/// <summary>
		/// Order is fixed as Tone500, Tone1000, Tone2000, Tone4000, SpecialNoiseBroadband, HiBand,
		/// LoBand, whatever order the boxes were clicked. Unchecked types are omitted, and none
		/// checked gives an empty array.
		/// </summary>
		ReflexSignalType[] IReflexAutoStimulus.SignalTypes
		{
			get
			{
				var result = new List<ReflexSignalType>();
				if (Use500HzRt)
					result.Add(ReflexSignalType.Tone500);
				if (Use1000HzRt)
					result.Add(ReflexSignalType.Tone1000);
				if (Use2000HzRt)
					result.Add(ReflexSignalType.Tone2000);
				if (Use4000HzRt)
					result.Add(ReflexSignalType.Tone4000);
				if (UseBbnRt)
					result.Add(ReflexSignalType.SpecialNoiseBroadband);
				if (UseHpnRt)
					result.Add(ReflexSignalType.HiBand);
				if (UseLpnRt)
					result.Add(ReflexSignalType.LoBand);
				return result.ToArray();
			}
		}

		/// <summary>
		/// Applies the ipsi/contra rule to the seven stimulus boxes. With two or more checked, all
		/// are enabled; otherwise checked boxes are disabled and unchecked ones enabled, so the
		/// last remaining stimulus cannot be cleared. With none checked, all are enabled.
		/// </summary>
		void SetIfStimulusTypesCheckBoxesAreEnabled()
		{
			var checkCount = GetCheckCount();
			if (checkCount > 1)
			{
				Use500HzRtCheckboxIsEnabled = Use1000HzRtCheckboxIsEnabled = Use2000HzRtCheckboxIsEnabled = Use4000HzRtCheckboxIsEnabled = UseBbnRtCheckboxIsEnabled = UseLpnRtCheckboxIsEnabled = UseHpnRtCheckboxIsEnabled = true;
			}
			else
			{
				Use500HzRtCheckboxIsEnabled = !Use500HzRt;
				Use1000HzRtCheckboxIsEnabled = !Use1000HzRt;
				Use2000HzRtCheckboxIsEnabled = !Use2000HzRt;
				Use4000HzRtCheckboxIsEnabled = !Use4000HzRt;
				UseBbnRtCheckboxIsEnabled = !UseBbnRt;
				UseLpnRtCheckboxIsEnabled = !UseLpnRt;
				UseHpnRtCheckboxIsEnabled = !UseHpnRt;
			}
		}

		/// <summary>
		/// Counts checked stimulus types. It must cover the same seven flags as SignalTypes and the
		/// enable method, or the enable rule drifts.
		/// </summary>
		private int GetCheckCount()
		{
			var checkCount = 0;
			if (Use500HzRt)
				checkCount++;
			if (Use1000HzRt)
				checkCount++;
			if (Use2000HzRt)
				checkCount++;
			if (Use4000HzRt)
				checkCount++;
			if (UseBbnRt)
				checkCount++;
			if (UseLpnRt)
				checkCount++;
			if (UseHpnRt)
				checkCount++;
			return checkCount;
		}

		#region Update properties

		/// <summary>
		/// Compares each dialog value with the stored setting, read as in Initialize, and records
		/// only the differences, keyed by setting id.
		/// </summary>
		internal void UpdateSettings()
		{
			var ids = new Dictionary<ReflexThresholdMeasurementSettingId, object>();
			if (IncludeRtContra != _rtMeasurementSettings.IncludeContraThresholdInAutoSequence)
				ids.Add(ReflexThresholdMeasurementSettingId.IncludeContraThresholdInAutoSequence, IncludeRtContra);
			if (IncludeRtIpsi != _rtMeasurementSettings.IncludeIpsiThresholdInAutoSequence)
				ids.Add(ReflexThresholdMeasurementSettingId.IncludeIpsiThresholdInAutoSequence, IncludeRtIpsi);
			if (Criterion != _rtMeasurementSettings.ThresholdCriterion)
				ids.Add(ReflexThresholdMeasurementSettingId.ThresholdCriterion, Criterion);
			if (Verification != _rtMeasurementSettings.ThresholdVerification)
				ids.Add(ReflexThresholdMeasurementSettingId.ThresholdVerification, Verification);
			if (StartLevelRt != _rtMeasurementSettings.GetStimulusStartLevel(false, false))
				ids.Add(ReflexThresholdMeasurementSettingId.StimulusStartLevelRt, StartLevelRt);
			if (StartLevelNoiseRt != _rtMeasurementSettings.GetStimulusStartLevel(false, true))
				ids.Add(ReflexThresholdMeasurementSettingId.StimulusStartLevelRtNoise, StartLevelNoiseRt);
			if (MaxLevelRt != _rtMeasurementSettings.GetStimulusMaxLevel(false))
				ids.Add(ReflexThresholdMeasurementSettingId.StimulusMaxLevelRt, MaxLevelRt);
			// All seven stimulus flags travel as one AutoStimulus entry whose value is this view
			// model, read through its IReflexAutoStimulus members. A single differing flag is
			// enough to include it.
			if (Use500HzRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus500Hz
				|| Use1000HzRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus1000Hz
				|| Use2000HzRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus2000Hz
				|| Use4000HzRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulus4000Hz
				|| UseBbnRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusBbn
				|| UseHpnRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusHpn
				|| UseLpnRt != _rtMeasurementSettings.ReflexThresholdAutoStimulus.AutoStimulusLpn)
				ids.Add(ReflexThresholdMeasurementSettingId.AutoStimulus, this);

			// Nothing is sent when no value differs. Otherwise one command with a new
			// TransactionId carries every change together.
			if (ids.Count > 0)
			{
				var thresholdSettingCommand = new SetReflexThresholdMeasurementSettingsCommand(new TransactionId(), ids);
				_messenger.Send(thresholdSettingCommand);
			}
		}

		#endregion
	}
}
