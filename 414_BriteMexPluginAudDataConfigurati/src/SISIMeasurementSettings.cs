/*
 * Settings for the SISI test, holding a Left and a Right SISIChannel plus a test-ear routing
 * value. The constructor subscribes to both channels' OptionsChanged events and forwards their
 * event args through Notify. Listeners on this object therefore see channel-level changes. The
 * channel properties expose the same two instances for the object's whole lifetime, which keeps
 * those subscriptions attached.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Utility;
using System;
using System.ComponentModel;
namespace BriteMex.Plugin.Aud.Data.Configuration
{    
    public class SISIMeasurementSettings : BaseOptionsSingleton<AudNotificationID, SISIMeasurementSettings>, ISISIMeasurementSettings
    {

        #region Constructor

        public SISIMeasurementSettings() : base((AudNotificationID)AudNotificationID.Unspecified)
        {
            // Field initializers have already run before this body, so both channel objects exist
            // when the handlers are attached.
            sisiChannel.OptionsChanged += new EventHandler(sisiChannel_OptionsChanged);
            sisiChannel2.OptionsChanged += new EventHandler(sisiChannel_OptionsChanged);
        }

        /// <summary>
        /// Passes the channel's event args on unchanged, so whatever the channel reported reaches
        /// listeners as is.
        /// </summary>
        private void sisiChannel_OptionsChanged(object sender, EventArgs e)
        {
            Notify(e);
        }
        #endregion

        #region SISI Settings
        private SISIChannel sisiChannel = new SISIChannel(Channel.Left);
        [GlobalizedProperty("Channel1", Table = MeasurementSettings.GlobalResourceFileName)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public SISIChannel SISIChannel
        {
            get { return this.sisiChannel; }
            // Copies the incoming values into the existing instance via Initialize instead of
            // replacing the field. This keeps the constructor's handler on the object that is
            // exposed.
            set { this.sisiChannel.Initialize(value); }
        }

        /// <summary>
        /// Explicit interface members return the same objects as the public properties.
        /// </summary>
        ISpecialTestChannelSettings ISISIMeasurementSettings.Channel1
        {
            get { return this.SISIChannel; }
        }

        private SISIChannel sisiChannel2 = new SISIChannel(Channel.Right);
        [GlobalizedProperty("Channel2", Table = MeasurementSettings.GlobalResourceFileName)]
        [PropertyVisible(typeof(PropertyVisible<VisibleWithAsteraOrDemo, VisibleWithSparc>))]
        public SISIChannel SISIChannel2
        {
            get { return this.sisiChannel2; }
            set { this.sisiChannel2.Initialize(value); }
        }


        ISpecialTestChannelSettings ISISIMeasurementSettings.Channel2
        {
            get { return this.SISIChannel2; }
        }
        /// <summary>
        /// This field is declared before its default constant but is still valid, since a const is
        /// a compile-time value.
        /// </summary>
        private RoutingSelection testEarRouting = TestEarRoutingDefault;
        private const RoutingSelection TestEarRoutingDefault = RoutingSelection.Right;
        [DefaultValue(TestEarRoutingDefault)]
        [GlobalizedProperty("TestEarRouting", Table = MeasurementSettings.GlobalResourceFileName)]
        [PropertyVisible(typeof(VisibleWithSparc))]
        [TypeConverter(typeof(SpecialTestRoutingEnumConverter))]
        public RoutingSelection TestEarRouting
        {
            get { return this.testEarRouting; }
            // The new value is stored here and also copied to the first channel's Routing; the
            // second channel is left untouched. The field write raises no notification of its own.
            // Only the channel's Routing setter calls SetAndNotify, with RoutingLeft.
            set
            {
                if (this.testEarRouting != value)
                    this.testEarRouting = value;

                if (this.sisiChannel.Routing != value)
                    this.sisiChannel.Routing = value;
            }
        }
        #endregion

    }
}
