using System;
using System.Collections;
using System.Xml.Serialization;
using BriteMex.License;
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System.ComponentModel;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Contains the TM 'channel' settings shared by both patient and control channels
    /// </summary>
    [XmlInclude(typeof(TMToneChannel1))]
    [XmlInclude(typeof(TMToneChannel2))]
    [XmlInclude(typeof(TMSpeechChannel1))]
    [XmlInclude(typeof(TMSpeechChannel2))]
    [TypeConverter(typeof(ExpandableObjectConverter<TMChannel, TMChannel.TMLocalNotificationID>))]
    public class TMChannel : ExpandableOption<TMChannel.TMLocalNotificationID>, ITMChannel
    {
        /// <summary>
        /// Different kinds of events which can take place in this part tree.
        /// </summary>
        public enum TMLocalNotificationID
        {
            /// <summary>
            /// No specific local notification
            /// </summary>
            Unspecified = 0,

            /// <summary>
            /// The signal has changed
            /// </summary>
            Signal = 1,

            /// <summary>
            /// The Inverse value has changed
            /// </summary>
            Inverse = 2,
        }

        #region Protected Constructor

        /// <summary>
        /// Initializes a new instance of the TMChannel class.
        /// </summary>
        public TMChannel()
            : base(TMLocalNotificationID.Unspecified)
        {
        }

        #endregion

        #region ITMChannel Members

        /// <summary>
        /// Protected, field/buffer for the inverse configuration property
        /// </summary>
        private bool inverse;

        /// <summary>
        /// Gets or sets a value indicating whether this TM 'channel' contains inverse phase material.
        /// <para><c>true</c> if contains inverse; otherwise, <c>false</c>.</para>
        /// </summary>
        [TypeConverter(typeof(OnOffConverter))]
        [GlobalizedProperty("Inverse", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public virtual bool Inverse
        {
            get
            {
                return this.inverse;
            }

            set
            {
                this.SetAndNotify(ref this.inverse, value, TMLocalNotificationID.Inverse);
            }
        }

        /// <summary>
        /// Updates the license.
        /// </summary>
        public virtual void UpdateLicense()
        {
        }

        /// <summary>
        /// Signal accepts only values in this list, and the list starts empty, so a subtype must
        /// fill it before Signal can be set.
        /// </summary>
        protected internal ArrayList LegalSignalValues = new ArrayList();

        /// <summary>
        /// Protected, field/buffer for the signal type configuration property
        /// </summary>
        private Signal signal;

        /// <summary>
        /// Gets or sets the replaying signal type ( tone or speech )
        /// </summary>
        [GlobalizedProperty("Signal", Table = "BriteMex.Plugin.Aud.Data.Configuration.MeasurementSettings")]
        public virtual Signal Signal
        {
            get
            {
                return this.signal;
            }

            set
            {
                // Contains uses Equals, so a boxed enum value matches a stored entry with the same
                // value.
                if (this.LegalSignalValues.Contains(value))
                {
                    this.SetAndNotify(ref this.signal, value, TMLocalNotificationID.Signal);
                }
                else
                {
                    String message = String.Format(
                        StringResource.IllegalValueString,
                        NorsaVel.BinarySerializer.EnumTypeConverter.ConvertToString(value));
                    // The message names the rejected value, formatted through the localized
                    // IllegalValueString template.
                    throw new ArgumentOutOfRangeException(null, message);
                }
            }
        }

        #endregion

        #region Cloneable Members

        /// <summary>
        /// Clones as the base TMChannel type, so a copy of a derived channel is created as
        /// TMChannel.
        /// </summary>
        public override object Clone()
        {
            return this.Clone<TMChannel>(this);
        }

        #endregion
    }
}
