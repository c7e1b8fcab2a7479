/*
 * Holds the tone measurement settings and keeps the masking noise type and the signals of its two
 * channels in line with each other. The two TMChannel objects are created once as readonly fields,
 * and the constructor listens to their OptionsChanged events. A channel signal change becomes a
 * per-channel notification and may update MaskingNoiseType; setting MaskingNoiseType moves any
 * masking signal on either channel to the matching signal. Assigning Channel1, Channel2 or
 * FrequencyShift copies values into the existing objects through Initialize, and the shared
 * instance behind Instance is likewise updated in place when reassigned.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud;
using BriteMex.Plugin.Aud.Data;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class ToneMeasurementSettings: BaseMeasurementSettings, IToneMeasurementSettings
    {
        #region Static Implementation Code

        private static ToneMeasurementSettings _toneMeasurementSettings;

        /// <summary>
        /// The first read creates a default object. A null assignment, or one made before any
        /// instance exists, replaces the reference; any other assignment is copied into the
        /// existing object through Initialize, so earlier holders of Instance see the new values.
        /// </summary>
        public static ToneMeasurementSettings Instance
        {
            get
            {
                return _toneMeasurementSettings ?? (_toneMeasurementSettings = new ToneMeasurementSettings());
            }
            set
            {
                if (_toneMeasurementSettings == null || value == null)
                {
                    _toneMeasurementSettings = value;
                }
                else
                {
                    _toneMeasurementSettings.Initialize(value);
                }
            }
        }

        /// <summary>
        /// Reports whether an instance exists without creating one, which merely reading Instance
        /// would do.
        /// </summary>
        public static bool IsInstantiated
        {
            get
            {
                return _toneMeasurementSettings != null;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Field initializers have already created both channels before this body runs, so both
        /// subscriptions attach to real channel objects. The handlers stay attached because the
        /// fields are readonly and are only updated through Initialize.
        /// </summary>
        public ToneMeasurementSettings()
        {
            _channel1.OptionsChanged +=channel1_OptionsChanged;
            _channel2.OptionsChanged += channel2_OptionsChanged;
        }

        #endregion
        /// <summary>
        /// Tags the event with channel number 2, so the shared handler picks channel-2 ids and
        /// reads _channel2.
        /// </summary>
        private void channel2_OptionsChanged(object sender, EventArgs e)
        {
            channel_OptionsChanged(e, 2);
        }

        private void channel1_OptionsChanged(object sender, EventArgs e)
        {
            channel_OptionsChanged(e, 1);
        }

        /// <summary>
        /// Turns a channel event into a notification on this object. Arguments typed as
        /// EventArgs&lt;TMChannel.TMLocalNotificationID&gt; map to a channel-specific id; for
        /// example, Inverse from channel 2 becomes TMChannel2Inverse, and any other local id
        /// becomes Unspecified. Arguments of any other type are forwarded unchanged through
        /// Notify(e).
        /// </summary>
        private void channel_OptionsChanged(EventArgs e, int channelNo)
        {
            var pluginEventArgs = e as EventArgs<TMChannel.TMLocalNotificationID>;
            if (pluginEventArgs != null)
            {
                AudNotificationID id;
                switch (pluginEventArgs.Value)
                {
                    // A signal change also re-derives the masking noise type from the current type
                    // and the channel's new signal. MaskingNoiseType is assigned only when the
                    // result differs, and that setter can in turn rewrite masking signals on both
                    // channels.
                    case TMChannel.TMLocalNotificationID.Signal:
                        id = channelNo == 1 ? AudNotificationID.TMChannel1Signal : AudNotificationID.TMChannel2Signal;
                        var signal = channelNo == 1 ? _channel1.Signal : _channel2.Signal;
                        var mnt = SignalTypeUtil.GetMaskingNoiseTypeFrom(MaskingNoiseType, signal);
                        if (MaskingNoiseType != mnt)
                        {
                            MaskingNoiseType = mnt;
                        }
                        break;
                    case TMChannel.TMLocalNotificationID.Inverse:
                        id = channelNo == 1 ? AudNotificationID.TMChannel1Inverse : AudNotificationID.TMChannel2Inverse;
                        break;
                    default:
                        id = AudNotificationID.Unspecified;
                        break;
                }
                // Called for every typed event, including ones mapped to Unspecified, after any
                // MaskingNoiseType update has finished.
                Notify(id);
            }
            else
            {
                this.Notify(e);
            }
        }

        #region Settings
        private const ToneMeasurementType MeasurementTypeDefault = ToneMeasurementType.Threshold;
        [DefaultValue(ToneMeasurementType.Threshold)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithManual, VisibleWithSparc>))]
        [GlobalizedProperty("MeasurementType", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public ToneMeasurementType MeasurementType
        {
            get { return _measurementType; }
            set
            {
                SetAndNotify(ref _measurementType, value, AudNotificationID.TMMeasurementType);
            }
        }
        private ToneMeasurementType _measurementType = ToneMeasurementType.Threshold;

        public const StimulusDurationEnum StimulusDurationDefault = StimulusDurationEnum.Varies;
        [DefaultValue(StimulusDurationDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("StimulusDuration", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        [TypeConverter(typeof(StimulusDurationEnumTypeConverter))]
        public StimulusDurationEnum StimulusDuration
        {
            get { return _stimulusDuration; }
            set { SetAndNotify(ref _stimulusDuration, value, AudNotificationID.StimulusDuration); }
        }
        private StimulusDurationEnum _stimulusDuration;

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("FrequencyShift", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public FrequencyShift FrequencyShift
        {
            get { return _frequencyShift; }
            // Copies the given values into the readonly FrequencyShift through Initialize rather
            // than replacing it, so references taken from this property earlier stay valid.
            set { _frequencyShift.Initialize(value); }
        }
        private readonly FrequencyShift _frequencyShift = new FrequencyShift();

        /// <summary>
        /// Returns the same object as FrequencyShift, typed as the interface, with no setter.
        /// </summary>
        IFrequencyShift IToneMeasurementSettings.FrequencyShift
        {
            get
            {
                return FrequencyShift;
            }
        }

        private const bool PulsedDefault = false;
        /// <summary>
        /// When written with XmlSerializer, members whose value equals their DefaultValue are left
        /// out, so a false Pulsed is not written. The same holds for the other DefaultValue-marked
        /// settings in this class.
        /// </summary>
        [DefaultValue(PulsedDefault)]
        [TypeConverter(typeof(OnOffConverter))]
        [PropertyVisible(typeof(Invisible))]
        [GlobalizedProperty("Pulsed", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Pulsed
        {
            get { return _pulsed; }
            // Marked with the Invisible visibility type, yet it is still serialized and still
            // notifies with the Pulsed id when changed.
            set { SetAndNotify(ref _pulsed, value, AudNotificationID.Pulsed); }
        }
        private bool _pulsed;

        private const AidedCondition AidedConditionDefault = AidedCondition.Unaided;
        [DefaultValue(AidedConditionDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithManual, VisibleWithSparc>))]
        [GlobalizedProperty("AidedCondition", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public AidedCondition AidedCondition
        {
            get { return _aidedCondition; }
            set { SetAndNotify(ref _aidedCondition, value, AudNotificationID.AidedCondition); }
        }
        private AidedCondition _aidedCondition;

        private const MaskingNoiseType MaskingNoiseTypeDefault = MaskingNoiseType.NoMasking;
        [DefaultValue(MaskingNoiseTypeDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("MaskingNoiseType_Tone", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(ToneNoiseTypeEnumTypeConverter))]
        public MaskingNoiseType MaskingNoiseType
        {
            get { return _maskingNoiseType; }
            set
            {
                // The value goes through SetAndNotify before the channels are adjusted below. An
                // unhandled value therefore reaches SetAndNotify before the default branch throws.
                SetAndNotify(ref _maskingNoiseType, value, AudNotificationID.MaskingNoiseType);

                // Only a channel whose current signal reports IsMasking is touched, and only when
                // that signal differs from the target. For example, with Narrowband a channel
                // holding another masking signal becomes Narrowband, while a non-masking signal is
                // left as is. NoMasking maps to WarbleTone and Speechspectrum to SpeechSpectrum;
                // each channel is checked separately.
                switch (value)
                {
                    case MaskingNoiseType.NoMasking:
                        if (_channel1.Signal.IsMasking() && _channel1.Signal!=Signal.WarbleTone)
                        {
                            _channel1.Signal = Signal.WarbleTone;
                        }
                        if (_channel2.Signal.IsMasking() && _channel2.Signal != Signal.WarbleTone)
                        {
                            _channel2.Signal = Signal.WarbleTone;
                        }
                        break;
                    case MaskingNoiseType.Narrowband:
                        if (_channel1.Signal.IsMasking() && _channel1.Signal != Signal.Narrowband)
                        {
                            _channel1.Signal = Signal.Narrowband;
                        }
                        if (_channel2.Signal.IsMasking() && _channel2.Signal != Signal.Narrowband)
                        {
                            _channel2.Signal = Signal.Narrowband;
                        }
                        break;
                    case MaskingNoiseType.Speechspectrum:
                        if (_channel1.Signal.IsMasking() && _channel1.Signal != Signal.SpeechSpectrum)
                        {
                            _channel1.Signal = Signal.SpeechSpectrum;
                        }
                        if (_channel2.Signal.IsMasking() && _channel2.Signal != Signal.SpeechSpectrum)
                        {
                            _channel2.Signal = Signal.SpeechSpectrum;
                        }
                        break;
                    // WhiteNoise leaves both channel signals unchanged.
                    case MaskingNoiseType.WhiteNoise:
                        break;
                    default:
                        // Any enum value outside the four handled cases throws here, after the new
                        // value has already been passed to SetAndNotify above.
                        throw new ArgumentOutOfRangeException("Unknown MaskingNoiseType: " + value);
                }
            }
        }
        private MaskingNoiseType _maskingNoiseType;

        /// <summary>
        /// Forwards the license update to channel 1, then channel 2.
        /// </summary>
        public void UpdateLicense()
        {
            _channel1.UpdateLicense();
            _channel2.UpdateLicense();
        }
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel Channel1
        {
            get { return _channel1; }
            // Initialize copies into the readonly channel object, so the OptionsChanged handler
            // attached in the constructor stays on the object in use.
            set { _channel1.Initialize(value); }
        }
        /// <summary>
        /// Created as TMToneChannel1 and exposed as TMChannel; channel 2 below is a TMToneChannel2.
        /// </summary>
        private readonly TMChannel _channel1 = new TMToneChannel1();

        ITMChannel IToneMeasurementSettings.Channel1
        {
            get
            {
                return Channel1;
            }
        }

        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel Channel2
        {
            get { return _channel2; }
            // Same in-place copy as Channel1, keeping the channel-2 handler attached.
            set { _channel2.Initialize(value); }
        }
        private readonly TMChannel _channel2 = new TMToneChannel2();

        ITMChannel IToneMeasurementSettings.Channel2
        {
            get
            {
                return Channel2;
            }
        }

        /// <summary>
        /// Not serialized; it returns the same object as Channel1, giving a second view of channel
        /// 1 without writing it twice to XML, and it has no setter.
        /// </summary>
        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("StimulusChannel", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel StimulusChannel
        {
            get { return _channel1; }
        }

        /// <summary>
        /// Not serialized; it returns the same object as Channel2 under another name, with no
        /// setter.
        /// </summary>
        [XmlIgnore]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [GlobalizedProperty("MaskingStimulus2Channel", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TMChannel MaskingChannel
        {
            get { return _channel2; }
        }

        public const bool StoreSeparateMaskedAndUnmaskedThresholdsDefault = false;
        [DefaultValue(StoreSeparateMaskedAndUnmaskedThresholdsDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithManual, VisibleWithSparc>))]
        [GlobalizedProperty("StoreSeparateMaskedAndUnmaskedThresholds", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool StoreSeparateMaskedAndUnmaskedThresholds
        {
            get { return _storeSeparateMaskedAndUnmaskedThresholds; }
            // Notifies with the StoreSeparateMaskedAndUnmaskedTHR id, whose name differs from the
            // property name.
            set { SetAndNotify(ref _storeSeparateMaskedAndUnmaskedThresholds, value,
                AudNotificationID.StoreSeparateMaskedAndUnmaskedTHR); }
        }
        private bool _storeSeparateMaskedAndUnmaskedThresholds;

        private const ERAConversionSelection EraConversionSelectionDefault = ERAConversionSelection.Clinical;
        [DefaultValue(EraConversionSelectionDefault)]
        [PropertyVisible(typeof(VisibleWithManual))]
        [GlobalizedProperty("EraConversionSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public ERAConversionSelection ERAConversionSelection
        {
            get { return _eraConversionSelection; }
            set { SetAndNotify(ref _eraConversionSelection, value, AudNotificationID.ERAConversion); }
        }
        /// <summary>
        /// Starts at Clinical, matching its DefaultValue, and is shown only with VisibleWithManual.
        /// </summary>
        private ERAConversionSelection _eraConversionSelection = ERAConversionSelection.Clinical;

        private const bool goTo1000Hz20dBonEarChangeDefault = false;
		[DefaultValue(goTo1000Hz20dBonEarChangeDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithManual, VisibleWithSparc>))]
        [GlobalizedProperty("GoTo1000Hz20dBonEarChange", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public bool GoTo1000Hz20dBonEarChange
        {
            get { return goTo1000Hz20dBonEarChange; }
            set { SetAndNotify(ref goTo1000Hz20dBonEarChange, value, AudNotificationID.GoTo1000Hz20dBonEarChange); }
        }
        private bool goTo1000Hz20dBonEarChange;

        public const bool TurnMaskingOffOnStoreDefault = false;
        [DefaultValue(TurnMaskingOffOnStoreDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("TurnMaskingOffOnStore", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        public bool TurnMaskingOffOnStore
        {
            get { return _turnMaskingOffOnStore; }
            set { SetAndNotify(ref _turnMaskingOffOnStore, value, AudNotificationID.TurnMaskingOffOnStore); }
        }
        private bool _turnMaskingOffOnStore;

        private const bool FiveUpTenDownDefault = false;
        [DefaultValue(FiveUpTenDownDefault)]
        [TypeConverter(typeof(YesNoConverter))]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("FiveUpTenDownTone", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public bool FiveUpTenDown
        {
            get { return fiveUpTenDown; }
            set { SetAndNotify(ref fiveUpTenDown, value, AudNotificationID.FiveUpTenDownTone); }
        }
        private bool fiveUpTenDown;

        #endregion

        /// <summary>
        /// Delegates to the base Clone helper, passing this instance.
        /// </summary>
        public override object Clone()
        {
            return Clone(this);
        }
    }
}
