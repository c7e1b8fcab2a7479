/*
 * Settings for one channel of the special test: inverse, routing, transducer and step size. The
 * channel fixed at construction decides which notification ID the inverse, routing and transducer
 * changes report. This lets a Left and a Right instance sit in the same parent and still be told
 * apart by listeners. Fields without an initializer start at false or 0, which equals their
 * declared defaults.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System.ComponentModel;
namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<SISIChannel, AudNotificationID>))]    
    public class SISIChannel : ExpandableOption<AudNotificationID>, ISpecialTestChannelSettings
    {
        /// <summary>
        /// The channel is stored once here and cannot change afterwards, because the field is
        /// readonly.
        /// </summary>
        public SISIChannel(Channel channel) : base((AudNotificationID)AudNotificationID.Unspecified)
        {
            this._channel = channel;
        }
        /// <summary>
        /// When constructed without an argument, the instance acts as the Left channel.
        /// </summary>
        public SISIChannel()
            : this(Channel.Left)
        {
        }

        private const bool inverseDefault = false;
        private bool inverse;
        [DefaultValue(inverseDefault)]
        [GlobalizedProperty(Table = MeasurementSettings.GlobalResourceFileName)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        [TypeConverter(typeof(OnOffConverter))] 
        public bool Inverse
        {
            get { return this.inverse; }
            // Any channel other than Left reports InverseRight. For example, an instance built
            // with Channel.Right and set to true reports InverseRight.
            set { SetAndNotify(ref this.inverse, value, this._channel == Channel.Left ? AudNotificationID.InverseLeft : AudNotificationID.InverseRight); }
        }

        private readonly Channel _channel;


        private const RoutingSelection routingDefault = 0;
        private RoutingSelection routing;
        [DefaultValue(routingDefault)]
        [TypeConverter(typeof(SpecialTestRoutingEnumConverter))]
        [GlobalizedProperty("RoutingSpecialTest", Table = MeasurementSettings.GlobalResourceFileName)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        public RoutingSelection Routing
        {
            get { return this.routing; }
            // Uses the same Left/Right choice as Inverse, yielding RoutingLeft or RoutingRight.
            set { SetAndNotify(ref this.routing, value, this._channel == Channel.Left ? AudNotificationID.RoutingLeft : AudNotificationID.RoutingRight); }
        }

        private const TransducerSelection transducerDefault = 0;
        private TransducerSelection transducer;
        /// <summary>
        /// Sets which transducer to use under test
        /// </summary>
        [DefaultValue(transducerDefault)]
        [TypeConverter(typeof(SpecialTestTransducerEnumConverter))]
        [GlobalizedProperty(Table = MeasurementSettings.GlobalResourceFileName)]
        public TransducerSelection Transducer
        {
            get { return this.transducer; }
            // Uses the same Left/Right choice, yielding TransducerLeft or TransducerRight.
            set { SetAndNotify(ref this.transducer, value, this._channel == Channel.Left ? AudNotificationID.TransducerLeft : AudNotificationID.TransducerRight); }
        }

        /// <summary>
        /// Unlike the other settings, this field has an initializer. Its change ID, StepSizeSISI,
        /// is the same for both channels, so listeners cannot tell from the ID which channel
        /// changed.
        /// </summary>
        private const StepSize stepSizeSpecialTestDefault = StepSize._5;
        private StepSize stepSizeSpecialTest = stepSizeSpecialTestDefault;
        [DefaultValue(stepSizeSpecialTestDefault)]
        [GlobalizedProperty("StepSizeSISI", Table = MeasurementSettings.GlobalResourceFileName)]
        public StepSize StepSizeSpecialTest
        {
            get { return this.stepSizeSpecialTest; }
            set { SetAndNotify(ref this.stepSizeSpecialTest, value, AudNotificationID.StepSizeSISI); }
        }


        /// <summary>
        /// Delegates to the base Clone overload with this instance as the source.
        /// </summary>
        public override object Clone()
        {
            return this.Clone(this);
        }
    }
}
