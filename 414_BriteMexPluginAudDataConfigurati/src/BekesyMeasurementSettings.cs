/*
 * Gathers the Bekesy measurement options into one singleton: pulsed tone, averaged HL audiogram
 * mode, frequency control, automatic ear switching, reversal count, two channel groups, a
 * frequency range and a frequency selection. Scalar settings notify through SetAndNotify with
 * their own IDs. The constructor relays OptionsChanged from both channel groups and from the
 * range, so listeners on this object also hear those nested changes. The nested objects are
 * created once and kept, and their property setters copy incoming values into them with
 * Initialize.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System.ComponentModel;
using System.Windows;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    public class BekesyMeasurementSettings : BaseOptionsSingleton<AudNotificationID, BekesyMeasurementSettings>, IBekesyMeasurementSettings
    {
        #region Pulsed
        private const bool PulsedDefault = true;
        private bool pulsed = BekesyMeasurementSettings.PulsedDefault;
        [DefaultValue(PulsedDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Pulsed", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Pulsed
        {
            get { return pulsed; }
            set { SetAndNotify(ref pulsed, value, AudNotificationID.Pulsed); }
        }
        /// <summary>
        /// Interface view of Pulsed. The setter goes through the public property, so the
        /// AudNotificationID.Pulsed notification is raised.
        /// </summary>
        bool IBekesyMeasurementSettings.Pulsed
        {
            get { return pulsed; }
            set { Pulsed = value; }
        }
        #endregion

        #region AvgHlAudiogram
        private const FixedFrequencySteadyPulsed AvgHlAudiogramDefault = FixedFrequencySteadyPulsed.Pulsed;
        private FixedFrequencySteadyPulsed avgHlAudiogram = BekesyMeasurementSettings.AvgHlAudiogramDefault;
        [DefaultValue(AvgHlAudiogramDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("AvgHlAudiogram", Table= "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public FixedFrequencySteadyPulsed AvgHlAudiogram
        {
            get{ return avgHlAudiogram; }
            set{ SetAndNotify(ref avgHlAudiogram, value, AudNotificationID.AvgHLAudiogram); }
        }
        #endregion

        #region FreqControl
        private const BekesyFreqControl FreqControlDefault = BekesyFreqControl.Manual;
        private BekesyFreqControl freqControl = BekesyMeasurementSettings.FreqControlDefault;
        [DefaultValue(FreqControlDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("FreqControl", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public BekesyFreqControl FreqControl
        {
            get{ return freqControl; }
            set{ SetAndNotify(ref freqControl, value, AudNotificationID.FreqControl); }
        }
        /// <summary>
        /// Like the Pulsed view, the setter goes through FreqControl, so
        /// AudNotificationID.FreqControl is raised.
        /// </summary>
        BekesyFreqControl IBekesyMeasurementSettings.FreqControl
        {
            get{ return freqControl; }
            set{ FreqControl = value; }
        }
        #endregion

        #region SwitchEarsAutomatically
        private const bool SwitchEarsAutomaticallyDefault = true;
        private bool switchEarsAutomatically = BekesyMeasurementSettings.SwitchEarsAutomaticallyDefault;
        [DefaultValue(SwitchEarsAutomaticallyDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("SwitchEarsAutomatically", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "AutomaticActionsCategory")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool SwitchEarsAutomatically
        {
            get { return switchEarsAutomatically; }
            set { SetAndNotify(ref switchEarsAutomatically, value, AudNotificationID.SwitchEarsAutomatically); }
        }
        bool IBekesyMeasurementSettings.SwitchEarsAutomatically
        {
            get { return switchEarsAutomatically; }
            set { SwitchEarsAutomatically = value; }
        }
        #endregion

        #region Reversals
        /// <summary>
        /// The setter bounds Reversals to 1..40, and the default of 6 lies inside that range.
        /// </summary>
        private const int ReversalsMin = 1;
        private const int ReversalsMax = 40;
        private const int ReversalsDefault = 6;
        /// <summary>
        /// The literal 6 equals ReversalsDefault, so the attribute default and the starting value
        /// agree.
        /// </summary>
        private int reversals = 6;
        [DefaultValue(ReversalsDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Reversals", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public int Reversals
        {
            get { return reversals; }
            set { SetAndNotify(ref reversals, value, ReversalsMin, ReversalsMax, AudNotificationID.Reversals); }
        }
        #endregion

        #region BekesyMeasurementSettings
        public BekesyMeasurementSettings()
            : base(AudNotificationID.None)
        {
            // Field initializers run before the constructor body, so the readonly child objects
            // already exist when these handlers are attached. Each handler passes the child's
            // event arguments on unchanged through Notify. A listener therefore sees the child's
            // own notification ID, for example InverseCh2 from the second channel or FreqRange
            // from the range.
            this.bekesyChannel.OptionsChanged += (sender, e) => Notify(e);
            this.bekesyChannel2.OptionsChanged += (sender, e) => Notify(e);
            this.bekesyFreqRange.OptionsChanged += (sender, e) => Notify(e);
        }
        #endregion

        #region BekesyChannel
        /// <summary>
        /// Built for Channel.One, so its setters raise the Ch1 notification IDs. It is readonly, so
        /// the instance the constructor subscribed to is the one that stays in use.
        /// </summary>
        private readonly BekesyChannel bekesyChannel = new BekesyChannel(Channel.One);
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public BekesyChannel BekesyChannel
        {
            get{ return bekesyChannel; }
            // Copies the incoming object's settings into the existing instance through Initialize
            // instead of swapping the instance. This keeps the subscription made in the
            // constructor in place.
            set{ bekesyChannel.Initialize(value); }
        }
        IBekesyChannel IBekesyMeasurementSettings.Channel1
        {
            get{ return bekesyChannel; }
        }
        #endregion

        #region BekesyChannel2
        /// <summary>
        /// Built for Channel.Two, so its setters raise the Ch2 notification IDs.
        /// </summary>
        private readonly BekesyChannel bekesyChannel2 = new BekesyChannel(Channel.Two);
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public BekesyChannel BekesyChannel2
        {
            get{ return bekesyChannel2; }
            set{ bekesyChannel2.Initialize(value); }
        }
        IBekesyChannel IBekesyMeasurementSettings.Channel2
        {
            get{ return bekesyChannel2; }
        }
        #endregion

        #region BekesyFreqRange
        private readonly BekesyFrequencyRangeSelection bekesyFreqRange = new BekesyFrequencyRangeSelection();
        /// <summary>
        /// The default text states the same 125 Hz and 20000 Hz limits that
        /// BekesyFrequencyRangeSelection starts with.
        /// </summary>
        [DefaultValue(typeof(FrequencyRangeSelection),"125 .. 20000 Hz")]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("BekesyFreqRange", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public BekesyFrequencyRangeSelection BekesyFreqRange
        {
            get { return bekesyFreqRange; }
            // As with the channels, Initialize updates the subscribed instance rather than
            // replacing it.
            set { bekesyFreqRange.Initialize(value); }
        }
        /// <summary>
        /// The view is read-only; callers change the range through the returned object's own
        /// setters.
        /// </summary>
        IRange IBekesyMeasurementSettings.FrequencyRangeSelection
        {
            get { return bekesyFreqRange; }
        }
        #endregion

        #region BekesyFreqSelections
        private readonly BekesyFreqSelections bekesyFreqSelections = new BekesyFreqSelections();
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("BekesyFreqSelections", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public BekesyFreqSelections BekesyFreqSelections
        {
            get{ return bekesyFreqSelections; }
            // Initialize here is the field-by-field copy in BekesyFreqSelections, which raises no
            // FrequencySelection notification, and this setter raises none either.
            set{ bekesyFreqSelections.Initialize(value); }
        }
        IBekesyFreqSelections IBekesyMeasurementSettings.FreqSelections
        {
            get{ return bekesyFreqSelections; }
        }
        #endregion

    }
}
