/*
 * Holds the QuickSIN test options. The settings singleton owns two channel objects, built for the
 * first and second channel, and re-raises their change events as its own, so a listener on the
 * singleton sees every change. Each setter stores its value through SetAndNotify with a
 * notification ID, and a channel picks the channel-1 or channel-2 ID from the Channel it was built
 * with. A flag for the older stored layout is kept apart from the edited properties and is read
 * back by its getter and by AreSpeechAndNoiseSeparated.
 */
using System;
using System.ComponentModel;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration.QuickSin
{
    /// <summary>
    /// One QuickSIN output channel; the channel picks which notification IDs the setters raise.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<QuickSINChannel, AudNotificationID>))]
    public class QuickSINChannel : ExpandableOption<AudNotificationID>, IQuickSINChannel
    {
        /// <summary>
        /// Fixed at construction; it decides which ID of each pair the setters raise.
        /// </summary>
        private readonly Channel _channel;

        /// <summary>
        /// Each default is a constant, so the field's initial value and its DefaultValue attribute
        /// share one source.
        /// </summary>
        private const bool inverseDefault = false;
        private bool inverse = inverseDefault;

        private const TransducerSelection transducerDefault = TransducerSelection.InsertPhone;
        private TransducerSelection transducer = transducerDefault;

        public QuickSINChannel(Channel channel) : base(AudNotificationID._ID_NOTIFY_NONE)
        {
            _channel = channel;
        }

        /// <summary>
        /// Without an argument the channel is the first one, so such an instance raises the
        /// channel-1 IDs.
        /// </summary>
        public QuickSINChannel() : this(Channel.First)
        { }

        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(inverseDefault)]
        [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Inverse
        {
            get { return inverse; }
            // For example, on the object built with Channel.Second, setting Inverse raises
            // QuickSINInverseChannel2.
            set { SetAndNotify(ref inverse, value, _channel == Channel.First ? AudNotificationID.QuickSINInverseChannel1 : AudNotificationID.QuickSINInverseChannel2); }
        }

        [DefaultValue(transducerDefault)]
        [GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TransducerSelection Transducer
        {
            get { return transducer; }
            set { SetAndNotify(ref transducer, value, _channel == Channel.First ? AudNotificationID.QuickSINTransducer1 : AudNotificationID.QuickSINTransducer2); }
        }

        public override object Clone()
        {
            return Clone(this);
        }
    }

    /// <summary>
    /// QuickSIN settings singleton. Changes of both channels are forwarded through this object's
    /// own notification.
    /// </summary>
    public class QuickSINMeasurementSettings : BaseOptionsSingleton<AudNotificationID, QuickSINMeasurementSettings>, IQuickSINMeasurementSettings
    {
        private const string FileSelectionDefault = "";
        private string fileSelection = FileSelectionDefault;

        private const bool SeparateSpeechAndNoiseDefault = false;
        private bool separateSpeechAndNoise = SeparateSpeechAndNoiseDefault;

        private const bool ContPlaybackDefault = false;
        private bool contPlayback = ContPlaybackDefault;

        private const ArrowKeys StimulusLevelArrowKeysDefault = ArrowKeys.UpIncrease;
        private ArrowKeys stimulusLevelArrowKeys = StimulusLevelArrowKeysDefault;

        private const QuickSinTestType SelectedTestTypeDefault = QuickSinTestType.Standard;
        private QuickSinTestType selectedTestType = SelectedTestTypeDefault;

        /// <summary>
        /// It has no initializer or DefaultValue attribute, so it starts at its type's default and
        /// has no reset value in the grid.
        /// </summary>
        private TransducerGroupNoBC transducerGroup;

        /// <summary>
        /// Each settings object gets a fresh instance; replacing it through the setter raises
        /// QuickSINTestListSelectedIndex.
        /// </summary>
        private QuickSinSentenceSettings quickSinSentenceSettings = new QuickSinSentenceSettings();

        /// <summary>
        /// Set when the settings were read from the older QuickSIN layout, which always kept
        /// speech and noise apart.
        /// </summary>
        private bool isOldQuickSinConfiguration;

        /// <summary>
        /// These fields are readonly, so the two objects live as long as the settings and the
        /// constructor's event subscriptions stay attached to the objects callers read.
        /// </summary>
        private readonly QuickSINChannel _channel1 = new QuickSINChannel(Channel.First);
        private readonly QuickSINChannel _channel2 = new QuickSINChannel(Channel.Second);

        public QuickSINMeasurementSettings()
            : base(AudNotificationID._ID_NOTIFY_NONE)
        {
            // Each channel's event arguments are passed on unchanged, so listeners receive the
            // channel-specific ID, not one of this object's own.
            _channel1.OptionsChanged += (sender, e) => Notify(e);
            _channel2.OptionsChanged += (sender, e) => Notify(e);
        }

        [DefaultValue(FileSelectionDefault)]
        [GlobalizedProperty("FileSelection", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public string FileSelection
        {
            get { return fileSelection; }
            set { SetAndNotify(ref fileSelection, value, AudNotificationID.FileSelection); }
        }

        [DefaultValue(SeparateSpeechAndNoiseDefault)]
        [GlobalizedProperty("SeparateSpeechAndNoise", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool SeparateSpeechAndNoise
        {
            get { return separateSpeechAndNoise; }
            // The change is reported under the SignalLink ID, not under an ID named after this
            // property.
            set { SetAndNotify(ref separateSpeechAndNoise, value, AudNotificationID.SignalLink); }
        }

        [DefaultValue(ContPlaybackDefault)]
        [GlobalizedProperty("ContPlayback", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool ContPlayback
        {
            get { return contPlayback; }
            set { SetAndNotify(ref contPlayback, value, AudNotificationID.QuickSINContPlayback); }
        }

        [DefaultValue(StimulusLevelArrowKeysDefault)]
        [GlobalizedProperty("StimulusLevelArrowKeys", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public ArrowKeys StimulusLevelArrowKeys
        {
            get { return stimulusLevelArrowKeys; }
            set { SetAndNotify(ref stimulusLevelArrowKeys, value, AudNotificationID.StimulusLevelArrowKeys); }
        }

        [DefaultValue(SelectedTestTypeDefault)]
        [GlobalizedProperty("QuickSINTestItem", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public QuickSinTestType SelectedTestType
        {
            get { return selectedTestType; }
            set { SetAndNotify(ref selectedTestType, value, AudNotificationID.QuickSINTestItem); }
        }

        [GlobalizedProperty("TransducerGroup", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TransducerGroupNoBC TransducerGroup
        {
            get { return transducerGroup; }
            set { SetAndNotify(ref transducerGroup, value, AudNotificationID.TransducerGroup); }
        }

        /// <summary>
        /// Hidden from the property grid, yet it still raises a notification when replaced.
        /// </summary>
        [Browsable(false)]
        public QuickSinSentenceSettings QuickSinSentenceSettings
        {
            get { return quickSinSentenceSettings; }
            set { SetAndNotify(ref quickSinSentenceSettings, value, AudNotificationID.QuickSINTestListSelectedIndex); }
        }

        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public QuickSINChannel QuickSINChannel1
        {
            get { return _channel1; }
            // The new value is handed to Initialize on the existing object instead of replacing
            // it, which the readonly field requires.
            set { _channel1.Initialize(value); }
        }

        /// <summary>
        /// The interface view returns the same object as QuickSINChannel1, so a change made through
        /// either one is a change to both.
        /// </summary>
        IQuickSINChannel IQuickSINMeasurementSettings.Channel1
        {
            get { return _channel1; }
        }

        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public QuickSINChannel QuickSINChannel2
        {
            get { return _channel2; }
            set { _channel2.Initialize(value); }
        }

        IQuickSINChannel IQuickSINMeasurementSettings.Channel2
        {
            get { return _channel2; }
        }

        /// <summary>
        /// Changing this flag raises no notification and leaves SeparateSpeechAndNoise untouched.
        /// </summary>
        public void SetIsOldQuickSinConfiguration(Boolean value)
        {
            isOldQuickSinConfiguration = value;
        }

        public Boolean IsOldQuickSinConfiguration()
        {
            return isOldQuickSinConfiguration;
        }

        /// <summary>
        /// The older layout always played speech and noise apart; otherwise the setting decides.
        /// </summary>
        public Boolean AreSpeechAndNoiseSeparated()
        {
            // For example, a false flag with the setting true gives true and both false gives
            // false, while a true flag gives true whatever the setting holds.
            return isOldQuickSinConfiguration || separateSpeechAndNoise;
        }
    }
}
