/*
 * A box with separate left and right buttons that show Rinne test results. A click on either
 * button forwards a command naming the side that was pressed. Measurement updates map each side's
 * RinneResult to text, and configuration updates enable both buttons together. Both buttons share
 * the base class's mouse enter and leave handling.
 */
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using System;

namespace BriteMex.Plugin.Aud.UI
{
    public partial class RinneBox : UserViewBox
    {

        public RinneBox()
        {
            InitializeComponent();
            this.type_ = BoxType.Left;
            this.priority_ = 2;
        }
        public override void UpdateControl(IAudioMeasurement measData)
        {
            // Left and right are mapped independently. NOTREADY clears the text, and PLUS and
            // MINUS show the localized strings. Because the switch has no default, any other value
            // leaves the previous text unchanged.
            switch (measData.Rinne.Left)
            {
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.NOTREADY:
                    this.rinneButtonL.Text = "";
                    break;
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.PLUS:
                    this.rinneButtonL.Text = StringResource.Plus;
                    break;
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.MINUS:
                    this.rinneButtonL.Text = StringResource.Minus;
                    break;
            }
            switch (measData.Rinne.Right)
            {
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.NOTREADY:
                    this.rinneButtonR.Text = "";
                    break;
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.PLUS:
                    this.rinneButtonR.Text = StringResource.Plus;
                    break;
                case global::BriteMex.Data.Audiogram.Aud200_2.RinneResult.MINUS:
                    this.rinneButtonR.Text = StringResource.Minus;
                    break;
            }
        }
        public override void UpdateControl(IConfiguration config)
        {
            // The chained assignment gives both buttons the same enabled state, which is true only
            // when the connection state is OK.
            this.rinneButtonL.Enabled = this.rinneButtonR.Enabled = (config.RuntimeState.ConnectionState == ConnectionState.OK);
        }
        private void rinneButtonL_Click(object sender, EventArgs e)
        {
            // Sends the box Tag ("RinneCommand") together with the button Tag ("RinneCommandL"),
            // so the receiver can tell which side was clicked.
            this.OnCommand(this.Tag, this.rinneButtonL.Tag);
        }

        private void rinneButtonR_Click(object sender, EventArgs e)
        {
            this.OnCommand(this.Tag, this.rinneButtonR.Tag);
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
