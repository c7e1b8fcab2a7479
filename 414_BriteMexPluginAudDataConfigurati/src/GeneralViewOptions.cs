/*
 * Holds the view settings as one shared instance: symbol size, on-screen controls, speaker names,
 * required-measurement options, the pure-tone average method with its AC and BC frequency
 * multipliers, a dialog position and a masking table placement. Contained option objects are
 * created with the instance and their OptionsChanged events are hooked in the constructor. Setters
 * copy into those objects with Initialize, so the hooks stay in place. Changes that go through the
 * overridden Notify methods are raised twice: once through the base notification and once through
 * IdentifiedOptionChanged, which carries a GeneralViewOptionsNotificationID and falls back to
 * Unspecified when none is known.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;
using AudCommon = BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Utility;
using BriteMex.Plugin.Aud;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class GeneralViewOptions : BaseOptions<GeneralViewOptionsNotificationID>, IGeneralViewOptions
    {
        #region Singleton instance

        private static GeneralViewOptions _generalViewOptions;

        public static GeneralViewOptions Instance
        {
            // Creates the instance lazily on first read, so the getter never returns null.
            get { return _generalViewOptions ?? (_generalViewOptions = new GeneralViewOptions()); }
            set
            {
                // A first assignment or an explicit null replaces the reference. Otherwise the new
                // values are copied into the existing object, so code that holds the old Instance,
                // and handlers subscribed to it, keep seeing current values. Setting null and then
                // reading Instance yields a fresh default object.
                if (_generalViewOptions == null || value == null)
                {
                    _generalViewOptions = value;
                }
                else
                {
                    _generalViewOptions.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Tests the field directly, so it can check for an instance without creating one through
        /// the getter.
        /// </summary>
        public static bool IsInstantiated { get { return _generalViewOptions != null; } }


        #endregion
        
		public GeneralViewOptions()
			:
			base(GeneralViewOptionsNotificationID.Unspecified)
		{
			// Initialized fields exist before this body runs, and the setters keep these same
			// objects in place. The required-measurement options share the SpeakerNames handler,
			// so their changes are also reported as Unspecified.
			_ptaFrequencyMultipliersAc.OptionsChanged += ptaFrequencyMultipliersAC_OptionsChanged;
			_ptaFrequencyMultipliersBc.OptionsChanged += ptaFrequencyMultipliersBC_OptionsChanged;
			SpeakerNames.OptionsChanged += SpeakerNames_OptionsChanged;
			OnScreenControls.OptionsChanged += OnScreenControls_OptionsChanged;
			_requiredMeasurementOptions.OptionsChanged += SpeakerNames_OptionsChanged;
		}

		/// <summary>
		/// A typed event raised by the Notify overrides below, alongside the base notification.
		/// </summary>
		public override event System.EventHandler<Plugin.EventArgs<GeneralViewOptionsNotificationID>> IdentifiedOptionChanged;

		/// <summary>
		/// Does nothing while nobody subscribes or while suppressEvents is set. A null argument is
		/// replaced by an Unspecified args object, so subscribers never receive null.
		/// </summary>
		private void IdentifiedNotify(Plugin.EventArgs<GeneralViewOptionsNotificationID> notif)
		{
			if (IdentifiedOptionChanged != null && !suppressEvents)
			{
				IdentifiedOptionChanged(this, notif ?? new Plugin.EventArgs<GeneralViewOptionsNotificationID>(GeneralViewOptionsNotificationID.Unspecified));
			}
		}

		/// <summary>
		/// Raises the base notification first, then the typed event with the same ID.
		/// </summary>
		protected override void Notify(GeneralViewOptionsNotificationID notificationId)
		{
			base.Notify(notificationId);
			IdentifiedNotify(new Plugin.EventArgs<GeneralViewOptionsNotificationID>(notificationId));
		}

		/// <summary>
		/// Args that are already of the typed kind are passed through as they are; any other
		/// EventArgs becomes Unspecified.
		/// </summary>
		protected override void Notify(System.EventArgs notificationId)
		{
			base.Notify(notificationId);

			if (notificationId is Plugin.EventArgs<GeneralViewOptionsNotificationID>)
			{
				IdentifiedNotify(notificationId as Plugin.EventArgs<GeneralViewOptionsNotificationID>);
			}
			else
			{
				IdentifiedNotify(new Plugin.EventArgs<GeneralViewOptionsNotificationID>(GeneralViewOptionsNotificationID.Unspecified));
			}
		}


        /// <summary>
        /// Symbol size is a percentage: 100 by default, allowed from 25 to 400.
        /// </summary>
        private const int RelativeSymbolSizeDefault = 100;
        private const int RelativeSymbolSizeMin = 25;
        private const int RelativeSymbolSizeMax = 400;
        private int _relativeSymbolSize = RelativeSymbolSizeDefault;
        [DefaultValue(RelativeSymbolSizeDefault), TypeConverter(typeof(PercentConverter))]
        [GlobalizedProperty("RelativeSymbolSize", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public int RelativeSymbolSize
        {
            get { return _relativeSymbolSize; }
            set
            {
                // A value such as 500 or 10 fails CheckRange and is passed to ThrowRangeException
                // together with the limits.
                if (!CheckRange(value, RelativeSymbolSizeMin, RelativeSymbolSizeMax))
                {
                    ThrowRangeException("RelativeSymbolSize", value, RelativeSymbolSizeMin, RelativeSymbolSizeMax);
                }
                SetAndNotify(ref _relativeSymbolSize, value);
            }
        }

        /// <summary>
        /// The field is readonly, so the object hooked in the constructor is kept for the lifetime
        /// of the options; the setter copies into it.
        /// </summary>
        private readonly OnScreenControls _onScreenControls = new OnScreenControls();
        [TypeConverter(typeof (ExpandableConverter<OnScreenControls, GeneralViewOptionsNotificationID>))]
        [GlobalizedProperty("OnScreenControls", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public OnScreenControls OnScreenControls
        {
            get { return _onScreenControls; }
            set { _onScreenControls.Initialize(value); }
        }

        IOnScreenControls IGeneralViewOptions.OnScreenControls
        {
            get { return _onScreenControls; }
        }

        /// <summary>
        /// Reports child changes as Unspecified; the child's own args are not passed on.
        /// </summary>
        private void OnScreenControls_OptionsChanged(object sender, System.EventArgs e)
        {
            Notify(GeneralViewOptionsNotificationID.Unspecified);
        }

        private readonly SpeakerNames _speakerNames = new SpeakerNames();
        [TypeConverter(typeof (ExpandableConverter<SpeakerNames, GeneralViewOptionsNotificationID>))]
        [GlobalizedProperty("SpeakerNames", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithItera, VisibleWithXeta>))]
        public SpeakerNames SpeakerNames
        {
            get { return _speakerNames; }
            set { _speakerNames.Initialize(value); }
        }

        ISpeakerNames IGeneralViewOptions.SpeakerNames
        {
            get { return _speakerNames; }
        }

        private void SpeakerNames_OptionsChanged(object sender, System.EventArgs e)
        {
            Notify(GeneralViewOptionsNotificationID.Unspecified);
        }

        private readonly RequiredMeasurementOptions _requiredMeasurementOptions = new RequiredMeasurementOptions();
        [GlobalizedProperty("RequiredMeasurementOptions", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public RequiredMeasurementOptions RequiredMeasurementOptions
        {
            get { return _requiredMeasurementOptions; }
            set { _requiredMeasurementOptions.Initialize(value); }
        }

        IRequiredMeasurementOptions IGeneralViewOptions.RequiredMeasurementOptions
        {
            get { return _requiredMeasurementOptions; }
        }

        private System.Collections.Generic.IDictionary<string, BriteMex.Kernel.RequiredMeasurements.Interface.ZalrivioRequiredMeasurements> _availableRequiredMeasurementConfigs =
            new System.Collections.Generic.Dictionary<string, BriteMex.Kernel.RequiredMeasurements.Interface.ZalrivioRequiredMeasurements>();
        /// <summary>
        /// The installation's required-measurement configurations, keyed by file path; filled by
        /// the plug-in from its configuration loader, not stored with the options.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public System.Collections.Generic.IDictionary<string, BriteMex.Kernel.RequiredMeasurements.Interface.ZalrivioRequiredMeasurements> AvailableRequiredMeasurementConfigs
        {
            get { return _availableRequiredMeasurementConfigs; }
            // Null is replaced by an empty dictionary, so readers never need a null check. This
            // setter replaces the reference and raises no notification.
            set { _availableRequiredMeasurementConfigs = value ?? new System.Collections.Generic.Dictionary<string, BriteMex.Kernel.RequiredMeasurements.Interface.ZalrivioRequiredMeasurements>(); }
        }

        private PtaMethod _ptaMethod = PtaMethod.Average;
        /// <summary>
        /// How the pure-tone average is worked out: from the configured frequencies, or by Fletcher.
        /// </summary>
        [DefaultValue(PtaMethod.Average)]
        [GlobalizedProperty("PTAMethod", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public PtaMethod PTAMethod
        {
            get { return _ptaMethod; }
            // Reported with its own PTAMethod ID, unlike the symbol size and dialog position
            // setters, which pass no ID.
            set { SetAndNotify(ref _ptaMethod, value, GeneralViewOptionsNotificationID.PTAMethod); }
        }

        /// <summary>
        /// Declared as PtaFrequencyMultipliers but created as the AC subtype; the BC field further
        /// down mirrors this with the BC subtype.
        /// </summary>
        private PtaFrequencyMultipliers _ptaFrequencyMultipliersAc = new PtaFrequencyMultipliersAC();

        [GlobalizedProperty("PtaFrequencyMultipliersOptionsAC", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public PtaFrequencyMultipliers PtaFrequencyMultipliersOptions
        {
            get { return _ptaFrequencyMultipliersAc; }
            set
            {
                // The field is set when the object is created, so the usual path is Initialize,
                // which copies the assigned values into the already hooked instance.
                if (_ptaFrequencyMultipliersAc == null)
                {
                    _ptaFrequencyMultipliersAc = new PtaFrequencyMultipliersAC();
                }
                else
                {
                    _ptaFrequencyMultipliersAc.Initialize(value);
                }
            }
        }

        /// <summary>
        /// A read-only view of the AC multipliers that is neither serialized nor shown. The data
        /// itself is written through PtaFrequencyMultipliersOptions, which has no XmlIgnore.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public System.Collections.Generic.IDictionary<int, IReadOnlyValue<int>> PtaFrequencyMultipliersAC
        {
            get { return _ptaFrequencyMultipliersAc.List; }
        }

        [Browsable(false)]
        public AudCommon.TToneAvg ToneAverageCalculationValues1AC
        {
            get { return _ptaFrequencyMultipliersAc.ToneAverageCalculationValues1; }
        }

        [Browsable(false)]
        public AudCommon.TToneAvg ToneAverageCalculationValues2AC
        {
            get { return _ptaFrequencyMultipliersAc.ToneAverageCalculationValues2; }
        }

        /// <summary>
        /// Uses the parameterless Notify, whereas the SpeakerNames and OnScreenControls handlers
        /// pass an ID through the overridden Notify.
        /// </summary>
        private void ptaFrequencyMultipliersAC_OptionsChanged(object sender, System.EventArgs e)
        {
            Notify();
        }

        private PtaFrequencyMultipliers _ptaFrequencyMultipliersBc = new PtaFrequencyMultipliersBC();

        [GlobalizedProperty("PtaFrequencyMultipliersOptionsBC", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public PtaFrequencyMultipliers PtaFrequencyMultipliersOptionsBC
        {
            get { return _ptaFrequencyMultipliersBc; }
            set
            {
                if (_ptaFrequencyMultipliersBc == null)
                {
                    _ptaFrequencyMultipliersBc = new PtaFrequencyMultipliersBC();
                }
                else
                {
                    _ptaFrequencyMultipliersBc.Initialize(value);
                }
            }
        }

        [XmlIgnore]
        [Browsable(false)]
        public System.Collections.Generic.IDictionary<int, IReadOnlyValue<int>> PtaFrequencyMultipliersBC
        {
            get { return _ptaFrequencyMultipliersBc.List; }
        }

        [Browsable(false)]
        public AudCommon.TToneAvg ToneAverageCalculationValues1BC
        {
            get { return _ptaFrequencyMultipliersBc.ToneAverageCalculationValues1; }
        }

        [Browsable(false)]
        public AudCommon.TToneAvg ToneAverageCalculationValues2BC
        {
            get { return _ptaFrequencyMultipliersBc.ToneAverageCalculationValues2; }
        }

        private void ptaFrequencyMultipliersBC_OptionsChanged(object sender, System.EventArgs e)
        {
            Notify();
        }

        [Browsable(false)]
        public Point TalkForwardDialogPosition
        {
            get { return _talkForwardDialogPosition; }
            set { SetAndNotify(ref _talkForwardDialogPosition, value); }
        }

        /// <summary>
        /// XmlSerializer and designers find ShouldSerialize methods by property name. A position of
        /// (0, 0), the default Point, is not written; any other position is.
        /// </summary>
        public bool ShouldSerializeTalkForwardDialogPosition()
        {
            return _talkForwardDialogPosition.X != 0 || _talkForwardDialogPosition.Y != 0;
        }
        private Point _talkForwardDialogPosition;


        #region MaskingTablePlacement

        private const MaskingTablePlacement maskingTablePlacementDefault = MaskingTablePlacement.Right;

        private MaskingTablePlacement maskingTablePlacement;
        [DefaultValue(maskingTablePlacementDefault)]
        [GlobalizedProperty("MaskingTablePlacement", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
		[PropertyVisible(typeof(Invisible))]
        public MaskingTablePlacement MaskingTablePlacement
        {
            get { return maskingTablePlacement; }
            set
            {
                SetAndNotify(ref maskingTablePlacement, value);
            }
        }

        #endregion

        // ICloneable

        public override object Clone()
        {
            return Clone(this);
        }

    } // GeneralViewOptions
} // namespace
