/*
 * A panel box that shows the measured reliability result on one button and forwards clicks as a
 * command. Measurement updates set the button text, and configuration updates enable the button
 * only while the connection state is OK. A click passes the box's Tag, which the designer sets to
 * "ReliabilityCommand", to OnCommand.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ReliabilityBox : UserViewBox
    {

        public ReliabilityBox()
        {
            InitializeComponent();
            this.type_ = BoxType.Common;
            this.priority_ = 5;
        }
        public override void UpdateControl(IAudioMeasurement measData)
        {
            // The reliability enum value is turned into display text by the Aud200_2 enum type
            // converter, so the shown wording comes from that converter.
            this.ReliabilityButton.Text = new global::BriteMex.Data.Audiogram.Aud200_2.Aud200_2EnumTypeConverter().ConvertToString(typeof(global::BriteMex.Data.Audiogram.Aud200_2.ReliabilityResult), measData.Reliability);
        }
        public override void UpdateControl(IConfiguration config)
        {
            this.ReliabilityButton.Enabled = (config.RuntimeState.ConnectionState == ConnectionState.OK);
        }
        private void reliabilityButton_Click(object sender, EventArgs e)
        {
            this.OnCommand(this.Tag);
        }
        protected override void onMouseEntering(object sender, EventArgs e)
        {
            base.onMouseEntering(sender, e);
        }
        protected override void onMouseLeaving(object sender, EventArgs e)
        {
            base.onMouseLeaving(sender, e);
        }
    }
}
