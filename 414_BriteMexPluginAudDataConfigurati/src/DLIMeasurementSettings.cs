/*
 * Holds the user-editable settings for the DLI and MLD special tests as option singletons, each
 * owning two channel sub-objects. A channel object raises OptionsChanged when one of its settings
 * changes. The owning singleton subscribes in its constructor and re-raises the change through its
 * own Notify, so listeners on the singleton see edits made inside either channel. Assigning a
 * channel property never replaces the held instance: the incoming object is handed to Initialize
 * on the existing one, which keeps those subscriptions attached. Attributes supply each property's
 * grid converter, default value, localized name from the MeasurementSettings table and visibility
 * rule.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;

using BriteMex.Data.Audiogram;  
using BriteMex.Plugin.Aud.Data; 
using BriteMex.Utility;
using MldPresentationMode = BriteMex.Data.Audiogram.AudCommon.MldPresentationMode;

namespace BriteMex.Plugin.Aud.Data.Configuration		
{
    /// <summary>
    /// One DLI channel's settings, shown as an expandable node in the property grid. The channel
    /// given at construction only selects which notification ID each setter reports; for example,
    /// setting Inverse on a Channel.Second instance reports _ID_INVERSE_2.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter<DLIChannel, AudNotificationID>))]
    public class DLIChannel : ExpandableOption<AudNotificationID>, IDLIChannelSettings, ISpecialTestChannel
    {
        /// <summary>
        /// Fixed at construction; it decides between the _1 and _2 notification IDs in the setters
        /// below.
        /// </summary>
        private readonly Channel _channel;

        /// <summary>
        /// Each field starts at the constant that is also named in its DefaultValue attribute, so
        /// the grid treats the starting value as the default; the two have to change together.
        /// </summary>
        private const bool inverseDefault = false;
        private bool inverse = inverseDefault;

        private const RoutingSelection routingDefault = RoutingSelection._SpecialTest;
        private RoutingSelection routing = routingDefault;

        private const TransducerSelection transducerDefault = TransducerSelection._Ear_3A;
        private TransducerSelection transducer = transducerDefault;


        private const DLIModSize stepSizeSpecialTestDefault = DLIModSize.Nine;
        private DLIModSize stepSizeSpecialTest = stepSizeSpecialTestDefault;
	

        public DLIChannel(Channel channel) : base (AudNotificationID._ID_NOTIFY_NONE) 
        {
            _channel = channel;
        }

        /// <summary>
        /// Defaults to Channel.First, so an instance built this way reports channel-1 IDs if edited
        /// directly. The DLIMeasurementSettings setters only pass such an object to Initialize and
        /// keep their own channel-aware instances.
        /// </summary>
        public DLIChannel()  : this(Channel.First) { }

        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(inverseDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Inverse
        {
            get
            {
                return inverse;
            }
            set
            {
                // Channel.First reports _ID_INVERSE_1, and every other channel value reports
                // _ID_INVERSE_2, because the ternary tests only for First.
                SetAndNotify(ref inverse, value, _channel == Channel.First ? AudNotificationID._ID_INVERSE_1 : AudNotificationID._ID_INVERSE_2);
            }
        }


        /// <summary>
        /// Routing and Transducer use special-test converters that control how their values are
        /// shown and picked in the grid; routing starts at _SpecialTest.
        /// </summary>
        [TypeConverter(typeof(SpecialTestRoutingEnumConverter))]
        [DefaultValue(routingDefault)]
        [GlobalizedProperty("RoutingSpecialTest", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public RoutingSelection Routing
        {
            get
            {
                return routing;
            }
            set
            {
                SetAndNotify(ref routing, value, _channel == Channel.First ? AudNotificationID._ID_SPECIAL_TEST_ROUTING_1 : AudNotificationID._ID_SPECIAL_TEST_ROUTING_2);
            }
        }

        [TypeConverter(typeof(SpecialTestTransducerEnumConverter))]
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
                SetAndNotify(ref transducer, value, _channel == Channel.First ? AudNotificationID._ID_TRANSDUCER_1 : AudNotificationID._ID_TRANSDUCER_2);
            }
        }


        [DefaultValue(stepSizeSpecialTestDefault)]
        [GlobalizedProperty("ModSizeDLI", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public DLIModSize StepSizeSpecialTest
        {
            get
            {
                return stepSizeSpecialTest;
            }
            set
            {
                // Unlike the other setters, this one reports the same _ID_SPECIAL_TEST_STEP_SIZE
                // for both channels, so the ID alone does not tell a listener which channel's step
                // size changed.
                SetAndNotify(ref stepSizeSpecialTest, value, AudNotificationID._ID_SPECIAL_TEST_STEP_SIZE);
            }
        }



        /// <summary>
        /// Satisfies the base Clone override by handing this instance to the base class's Clone
        /// helper.
        /// </summary>
        public override object Clone()
        { 
            return Clone(this);
        }
    }
  
    /// <summary>
    /// Two-channel DLI settings singleton; both channels are created with their fixed channel
    /// identity when the singleton is constructed and are held for its lifetime.
    /// </summary>
    public class DLIMeasurementSettings : BaseOptionsSingleton<AudNotificationID, DLIMeasurementSettings>, IDLIMeasurementSettings
    {
        private DLIChannel dliChannel = new DLIChannel(Channel.First);
        private DLIChannel dliChannel2 = new DLIChannel(Channel.Second);

        /// <summary>
        /// Both channels share one handler, because each channel already encodes its identity in
        /// the notification ID it raises.
        /// </summary>
        public DLIMeasurementSettings() : base(AudNotificationID._ID_NOTIFY_NONE)
        {
            dliChannel.OptionsChanged += new EventHandler(dliChannel_OptionsChanged);
            dliChannel2.OptionsChanged += new EventHandler(dliChannel_OptionsChanged);
        }

        void dliChannel_OptionsChanged(object sender, EventArgs e)
        {
            // Forwards the channel's event arguments unchanged, so the channel-specific
            // notification reaches subscribers of this singleton.
            Notify(e);
            return;
        }

 
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public DLIChannel DLIChannel
        {
            get
            {
                return dliChannel;
            }
            set
            {
                // Hands value to Initialize on the existing channel instead of replacing the
                // field, so the constructor's OptionsChanged subscription and the Channel.First
                // identity are kept.
                dliChannel.Initialize(value);
            }
        }


        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public DLIChannel DLIChannel2
        {
            get
            {
                return dliChannel2;
            }
            set
            {
                dliChannel2.Initialize(value);
            }
        }


        /// <summary>
        /// Interface access returns the same live channel objects as the public properties, typed
        /// as IDLIChannelSettings.
        /// </summary>
        IDLIChannelSettings IDLIMeasurementSettings.Channel1
        {
            get
            {
                return DLIChannel;
            }
        }


        IDLIChannelSettings IDLIMeasurementSettings.Channel2
        {
            get { return DLIChannel2; }
        }
    }

    /// <summary>
    /// Two-channel MLD settings singleton. Besides its per-channel settings it holds pulsed mode,
    /// presentation mode, a fixed routing and a step size.
    /// </summary>
    public class MLDMeasurementSettings : BaseOptionsSingleton<AudNotificationID, MLDMeasurementSettings>, IMLDMeasurementSettings
    {

        private const bool pulsedDefault = false;
        private bool pulsed = pulsedDefault;

        private const MldPresentationMode mldPresentationModeDefault = MldPresentationMode.Magnitude;
        private MldPresentationMode mldPresentationMode = mldPresentationModeDefault;

        private const RoutingSelection routingDefault = RoutingSelection._HA_2;
        private RoutingSelection routing = routingDefault;

        private const StepSize stepSizeSpecialTestDefault = StepSize.Five;
        private StepSize stepSizeSpecialTest = stepSizeSpecialTestDefault;

        /// <summary>
        /// MLDChannel is built without a channel argument, so each channel is identified here only
        /// by which handler it is wired to.
        /// </summary>
        private MLDChannel mldChannel1 = new MLDChannel();
        private MLDChannel mldChannel2 = new MLDChannel();

        public MLDMeasurementSettings() : base(AudNotificationID._ID_NOTIFY_NONE) 
        {
            // Each channel gets its own handler, which tags the event with its channel before it
            // is translated.
            mldChannel1.OptionsChanged += new EventHandler(mldChannel1_OptionsChanged); 
            mldChannel2.OptionsChanged += new EventHandler(mldChannel2_OptionsChanged);
        }

        private void mldChannel1_OptionsChanged(object sender, EventArgs e)
        { 
            mldChannel_OptionsChanged(sender, e, Channel.First); 
        }


        private void mldChannel2_OptionsChanged(object sender, EventArgs e)
        { 
            mldChannel_OptionsChanged(sender, e, Channel.Second); 
        }

        /// <summary>
        /// Expects e to be EventArgs&lt;MLDChannel.MLDLocalNotificationID&gt; and translates the
        /// channel-local ID into the global per-channel one; for example, Transducer from the
        /// second channel becomes _ID_MLD_TRANSDUCER_2. Local IDs other than Inverse and Transducer
        /// raise nothing at this level.
        /// </summary>
        private void mldChannel_OptionsChanged(object sender, EventArgs e, Channel channel)
        {
            var ea = e as EventArgs<MLDChannel.MLDLocalNotificationID>; 
            if (ea.Value == MLDChannel.MLDLocalNotificationID.Inverse)
            {
                if (channel == Channel.First)
                {
                    Notify(AudNotificationID._ID_MLD_INVERSE_1); 
                    return;
                }

                if (channel == Channel.Second)
                {
                    Notify(AudNotificationID._ID_MLD_INVERSE_2); 
                    return; 
                }
            }

            if (ea.Value == MLDChannel.MLDLocalNotificationID.Transducer)
            {
                if (channel == Channel.First)
                {
                    Notify(AudNotificationID._ID_MLD_TRANSDUCER_1); 
                    return;
                }

                if (channel == Channel.Second)
                {
                    Notify(AudNotificationID._ID_MLD_TRANSDUCER_2); 
                    return; 
                } 
            }
        }

        /// <summary>
        /// Pulsed and MldPresentationMode each report one ID for the whole MLD test rather than one
        /// per channel.
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [DefaultValue(pulsedDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Pulsed", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public bool Pulsed
        {
            get
            {
                return pulsed;
            }
            set
            {
                SetAndNotify(ref pulsed, value, AudNotificationID._ID_MLD_PULSED);
            }
        }

        #region MLD Settings
 

        [DefaultValue(mldPresentationModeDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("PresentationMode", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MldPresentationMode MldPresentationMode
        {
            get
            {
                return mldPresentationMode;
            }
            set
            {
                SetAndNotify(ref mldPresentationMode, value, AudNotificationID._ID_SPECIAL_TEST_MLD_PRESENTATION_MODE);
            }
        }

        /// <summary>
        /// Read-only and hidden from the grid by Browsable(false). Nothing in this class assigns
        /// routing after its initializer, so it reports _HA_2.
        /// </summary>
        [DefaultValue(routingDefault)] 
        [GlobalizedProperty("RoutingSpecialTest", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [Browsable(false)]
        public RoutingSelection Routing
        {
            get
            {
                return routing;
            }
        }

        [DefaultValue(stepSizeSpecialTestDefault)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("StepSizeMLDNoise", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public StepSize StepSizeSpecialTest
        {
            get
            {
                return stepSizeSpecialTest;
            }
            set
            {
                // Uses the MLD step-size ID, separate from the DLI one, so the step sizes of the
                // two tests are reported apart.
                SetAndNotify(ref stepSizeSpecialTest, value, AudNotificationID._ID_SPECIAL_TEST_MLD_STEP_SIZE);
            }
        }

        #endregion MLD Settings
   

        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Channel1", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MLDChannel MLDChannel1
        {
            get
            {
                return mldChannel1;
            }
            set
            {
                // Same Initialize pattern as the DLI channels: the live channel and its handler
                // subscription are kept.
                mldChannel1.Initialize(value);
            }
        }
        IMLDChannelSettings IMLDMeasurementSettings.Channel1
        {
            get
            {
                return this.MLDChannel1;
            }
        }


        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [GlobalizedProperty("Channel2", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public MLDChannel MLDChannel2
        {
            get
            {
                return mldChannel2;
            }
            set
            {
                mldChannel2.Initialize(value);
            }
        }          
        IMLDChannelSettings IMLDMeasurementSettings.Channel2
        {
            get
            {
                return MLDChannel2;
            }
        }
    }

}
