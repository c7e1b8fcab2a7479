/*
 * Holds the lip-reading test settings: two channel sub-objects, a speech-in-noise SNR block, the
 * arrow-key behaviour for stimulus level, and the selected list and material. It also holds
 * separate view options for the video display and the trailer. The channel and SNR objects raise
 * OptionsChanged, and the measurement singleton forwards these through Notify using lambdas wired
 * in its constructor. Assigning a sub-object property passes the value to Initialize on the held
 * instance instead of replacing it, which keeps those subscriptions in place.
 */
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;


using BriteMex.Utility;
using BriteMex.Plugin.Aud.Data;
using LipReadTrailer = BriteMex.Data.Audiogram.AudCommon.LipReadTrailer;


namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// One lip-read channel. The channel given at construction picks the lip-read notification ID
    /// for Inverse and Transducer: Channel.First maps to the _1 IDs and any other value to the _2
    /// IDs.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<LipReadChannel, AudNotificationID>))]
    public class LipReadChannel : ExpandableOption<AudNotificationID> , ILipReadChannel
    {
        private readonly Channel _channel;

        private const bool inverseDefault = false;
        private bool inverse = inverseDefault;

        private const TransducerSelection transducerDefault = TransducerSelection._Ear_3A;
        private TransducerSelection transducer = transducerDefault;  

        public LipReadChannel(Channel channel) : base(AudNotificationID._ID_NOTIFY_NONE)
        {
            _channel = channel;
        }

        /// <summary>
        /// Parameterless construction yields a Channel.First instance.
        /// </summary>
        public LipReadChannel() : this(Channel.First)
        { }

        [TypeConverter(typeof(OnOffConverter))] 
        [DefaultValue(inverseDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Inverse
        {
            get
            {
                return inverse;
            }
            set
            {
                SetAndNotify(ref inverse, value, _channel == Channel.First ? AudNotificationID._ID_LIP_READ_INVERSE_1 : AudNotificationID._ID_LIP_READ_INVERSE_2);
            }
        }


        /// <summary>
        /// Uses a lip-read-specific converter for the grid; the default transducer is _Ear_3A.
        /// </summary>
        [TypeConverter(typeof(LipReadTransducerConverter))]
        [DefaultValue(transducerDefault)]
        [GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public TransducerSelection Transducer
        { 
            get
            {
                return transducer;
            }
            set
            {
                SetAndNotify(ref transducer, value, _channel == Channel.First ?  AudNotificationID._ID_LIP_READ_TRANSDUCER_1 : AudNotificationID._ID_LIP_READ_TRANSDUCER_2);
            }
        }


        public override object Clone()
        { 
            return Clone(this);  
        }
    }


    /// <summary>
    /// Singleton for the lip-read measurement settings; its two channels and its SNR block are
    /// created once and their changes are forwarded through Notify.
    /// </summary>
    public class LipReadMeasurementSettings : BaseOptionsSingleton<AudNotificationID, LipReadMeasurementSettings>, ILipReadMeasurementSettings
    {
        private const ArrowKeys stimulusLevelArrowKeysDefault = ArrowKeys.LevelKnob;
        private ArrowKeys stimulusLevelArrowKeys = stimulusLevelArrowKeysDefault;

        private const int SelectedListDefault = 0;
        private int selectedList = SelectedListDefault;

        /// <summary>
        /// No material is selected by default; null is also the DefaultValue, so the grid treats an
        /// unset material as the default.
        /// </summary>
        private const string SelectedMaterialDefault = null;
        private string selectedMaterial = SelectedMaterialDefault;
        

        private LipReadChannel _lipReadChannel1 = new LipReadChannel(Channel.First);
        private LipReadChannel _lipReadChannel2 = new LipReadChannel(Channel.Second);
        /// <summary>
        /// The setter only calls Initialize on this field, so the instance wired in the constructor
        /// is the one that is kept.
        /// </summary>
        private readonly MeasurementSNR measurementSNR = new MeasurementSNR();

        public LipReadMeasurementSettings()
            : base(AudNotificationID._ID_NOTIFY_NONE)
        {
            // Event args are passed through untouched, so the ID raised by the child, such as
            // _ID_LIP_READ_INVERSE_2, is what listeners receive.
            _lipReadChannel1.OptionsChanged += (sender, e) => Notify(e);
            _lipReadChannel2.OptionsChanged += (sender, e) => Notify(e);
            measurementSNR.OptionsChanged += (sender, e) => Notify(e);
        }



        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public LipReadChannel LipReadChannel1
        {
            get
            {
                return _lipReadChannel1;
            }
            set
            {
                // Initialize keeps the existing channel and its subscription rather than storing
                // value.
                _lipReadChannel1.Initialize(value);
            }
        }
        /// <summary>
        /// The interface views return the same field instances as the public properties.
        /// </summary>
        ILipReadChannel ILipReadMeasurementSettings.Channel1
        {
            get
            {
                return _lipReadChannel1;
            } 
        }


        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public LipReadChannel LipReadChannel2
        {
            get
            {
                return _lipReadChannel2;
            }
            set
            {
                _lipReadChannel2.Initialize(value);
            }
        }
        ILipReadChannel ILipReadMeasurementSettings.Channel2
        {
            get
            {
                return _lipReadChannel2;
            }
        }


        [DefaultValue(stimulusLevelArrowKeysDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("StimulusLevelArrowKeysLipRead", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings", Category = "BehaviorCategory")]
        public ArrowKeys StimulusLevelArrowKeys
        {
            get
            {
                return stimulusLevelArrowKeys;
            }
            set
            {
                SetAndNotify(ref stimulusLevelArrowKeys, value, AudNotificationID._ID_LIP_READ_LEVEL_KEYS);
            }
        }

        [DefaultValue(SelectedListDefault)]
        [PropertyVisible(typeof(PropertyVisibleAnd<VisibleWhenLipReadIsNotRunning, VisibleWithAsteraOrDemo>))]
        [GlobalizedProperty("LipReadSelectedList", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public int SelectedList
        {
            get
            {
                return selectedList;
            }
            set
            {
                // Returning early on an equal value means that reassigning the current list, for
                // example 3 over 3, raises no _ID_LIP_READ_SELECTED_LIST notification from this
                // setter.
                if (value == selectedList)
                {
                    return;
                }

                SetAndNotify(ref selectedList, value, AudNotificationID._ID_LIP_READ_SELECTED_LIST);
            }
        }

        [DefaultValue(SelectedMaterialDefault)]
        [PropertyVisible(typeof(PropertyVisibleAnd<VisibleWhenLipReadIsNotRunning, VisibleWithAsteraOrDemo>))]
        [GlobalizedProperty("LipReadSelectedMaterial", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public string SelectedMaterial
        {
            get
            {
                return selectedMaterial;
            }
            set
            {
                // String == compares by value, so assigning an equal string, or null over null,
                // returns without notifying.
                if (value == selectedMaterial)
                {
                    return;
                }

                SetAndNotify(ref selectedMaterial, value, AudNotificationID._ID_LIP_READ_SELECTED_MATERIAL);
            }
        }



        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("WrsSrsInNoise", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MeasurementSNR MeasurementSNR
        {
            get
            {
                return measurementSNR;
            }
            set
            {
                measurementSNR.Initialize(value);
            }
        }
        /// <summary>
        /// Exposed through the interface as ISpeechMeasurementSNR; it is the same object as the
        /// public MeasurementSNR property.
        /// </summary>
        ISpeechMeasurementSNR ILipReadMeasurementSettings.MeasurementSNR
        {
            get
            {
                return MeasurementSNR;
            }
        }
    }


    /// <summary>
    /// View options for the lip-read screen. The setters call the view-options base's SetAndNotify
    /// without an ID, unlike the measurement settings, which pass an AudNotificationID.
    /// </summary>
    public class LipReadViewOptions : BaseViewOptionsSingleton<LipReadViewOptions>, ILipReadViewOptions
    { 
        /// <summary>
        /// Video display defaults to on and the trailer to None; both constants also feed
        /// DefaultValue.
        /// </summary>
        private const bool DisplayVideoDefault = true;
        private bool displayVideo = DisplayVideoDefault; 

        private const LipReadTrailer TrailerDefault = LipReadTrailer.None;
        private LipReadTrailer trailer = TrailerDefault;

        [DefaultValue(DisplayVideoDefault)]
        [TypeConverter(typeof (YesNoConverter))]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("DisplayVideo", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public bool DisplayVideo
        {
            get
            {
                return displayVideo;
            }
            set
            {
                SetAndNotify(ref displayVideo, value);
            }
        }

        [DefaultValue(TrailerDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Trailer", Table = "BriteMex.Plugin.Aud.Data.Configuration.ViewOptions")]
        public LipReadTrailer Trailer
        {
            get
            {
                return trailer;
            }
            set
            {
                SetAndNotify(ref trailer, value);
            }
        }
    }
}
