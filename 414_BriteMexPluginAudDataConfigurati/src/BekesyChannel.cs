/*
 * Holds the per-channel Bekesy settings, an inverse on/off flag and a transducer choice, for one
 * of two channels that is fixed at construction. Each setter reports its change through
 * SetAndNotify with a notification ID chosen from the stored channel, so listeners can tell
 * channel 1 from channel 2 even though both instances are built from this class.
 */
using System.ComponentModel;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<BekesyChannel, AudNotificationID>))]
    public class BekesyChannel : ExpandableOption<AudNotificationID>, IBekesyChannel
    {
        /// <summary>
        /// Set only by the constructor. The setters compare it with zero and send the Ch1 ID when
        /// it is equal, and the Ch2 ID for any other channel.
        /// </summary>
        private readonly Channel _channel;

        #region Inverse
        private const bool InverseDefault = false;
        private bool inverse = InverseDefault;
        [DefaultValue(InverseDefault)]
        [PropertyVisible(typeof(VisibleWithAsteraOrDemo))]
        [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(OnOffConverter))]
        public bool Inverse
        {
            get { return inverse; }
            set { SetAndNotify(ref inverse, value, _channel == 0 ? AudNotificationID.InverseCh1 : AudNotificationID.InverseCh2); }
        }
        #endregion

        #region Transducer
        private const TransducerSelection TransducerDefault = TransducerSelection.TDH39;
        private TransducerSelection transducer = TransducerSelection.TDH39;
        [DefaultValue(TransducerDefault)]
        [GlobalizedProperty("Transducer", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        [TypeConverter(typeof(BekesyTransducerConverter))]
        public TransducerSelection Transducer
        {
            get { return transducer; }
            set { SetAndNotify(ref transducer, value, _channel == 0 ? AudNotificationID.TransducerCh1 : AudNotificationID.TransducerCh2); }
        }
        #endregion

        public BekesyChannel(Channel channel)
            : base(AudNotificationID.None)
        {
            _channel = channel;
        }

        /// <summary>
        /// The parameterless form builds a channel-one instance.
        /// </summary>
        public BekesyChannel() : this(Channel.One) {}

        public override object Clone()
        {
            return Clone<BekesyChannel>(this);
        }
    }
}
