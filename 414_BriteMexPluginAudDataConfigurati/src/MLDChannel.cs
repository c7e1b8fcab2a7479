/*
 * Holds two settings for one channel, an inverse on/off flag and a transducer selection. Each
 * change goes through SetAndNotify, tagged with an ID from the class's own nested enum rather than
 * the shared AudNotificationID set. The constructor seeds both fields from the same constants the
 * DefaultValue attributes use, so a new instance starts at its declared defaults.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    [TypeConverter(typeof(ExpandableObjectConverter<MLDChannel, MLDChannel.MLDLocalNotificationID>))]
    public class MLDChannel : ExpandableOption<MLDChannel.MLDLocalNotificationID>, IMLDChannelSettings
    {
        /// <summary>
        /// Unspecified is passed to the base as the initial ID. The other two members tag changes
        /// to Inverse and Transducer.
        /// </summary>
        public enum MLDLocalNotificationID { Unspecified, Inverse, Transducer };
        public MLDChannel()
            : base(MLDLocalNotificationID.Unspecified)
        {
            this.inverse = inverseDefault;
            this.transducer = transducerDefault;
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
            set { SetAndNotify(ref this.inverse, value, MLDLocalNotificationID.Inverse); }
        }

        /// <summary>
        /// Zero is cast to the enum, so the default is whichever TransducerSelection member has the
        /// value 0.
        /// </summary>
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
            set { SetAndNotify(ref this.transducer, value, MLDLocalNotificationID.Transducer); }
        }
        /// <summary>
        /// Delegates to the base Clone overload, passing this instance as the source.
        /// </summary>
        public override object Clone()
        {
            return this.Clone(this);
        }
    }
}
