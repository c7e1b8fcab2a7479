using System;
using System.Drawing;
using System.Windows.Forms;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// The single (simple) Weber result, shown when the Weber option asks for one box instead of
    /// the per-frequency Weber row. 423 keeps a simple Weber result as the 500 Hz point of the Weber
    /// curve (AudioMeasurement's load), so the cell shows that point and a click sends
    /// "WeberCommand" with 500, which 432's WeberCommand cycles one step, as a click on the
    /// 500 Hz box of the Weber row does.
    /// </summary>
    public class WeberBox : UserViewBox
    {
        private const short SimpleWeberFrequency = 500;

        private UserViewBoxButton weberButton;
        private GroupBox groupBoxWeber;

        public WeberBox()
        {
            InitializeComponent();
            this.type_ = BoxType.Left;
            this.priority_ = 2;
        }

        public override void UpdateControl(IAudioMeasurement measData)
        {
            var weber = measData.WeberAudiogram;
            if (weber == null)
                return;
            WeberPoint point;
            weberButton.Text = weber.Curve.TryGetValue(SimpleWeberFrequency, out point) && point.Result.HasValue
                ? MultiWeberControl.ResultText(point.Result.Value)
                : string.Empty;
        }

        /// <summary>
        /// The cell can be changed while the audiometer is connected, as the Rinne box's.
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            weberButton.Enabled = config.RuntimeState.ConnectionState == ConnectionState.OK;
        }

        private void weberButton_Click(object sender, EventArgs e)
        {
            this.OnCommand(this.Tag, SimpleWeberFrequency);
        }

        private void InitializeComponent()
        {
            this.groupBoxWeber = new GroupBox();
            this.weberButton = new UserViewBoxButton();
            this.SuspendLayout();
            this.groupBoxWeber.Text = "Weber";
            this.groupBoxWeber.BackColor = Color.Transparent;
            this.groupBoxWeber.Dock = DockStyle.Fill;
            this.weberButton.Location = new Point(24, 22);
            this.weberButton.Size = new Size(54, 24);
            this.weberButton.UseVisualStyleBackColor = true;
            this.weberButton.FlatAppearance.BorderColor = SystemColors.Control;
            this.weberButton.Click += weberButton_Click;
            this.weberButton.MouseEnter += this.onMouseEntering;
            this.weberButton.MouseLeave += this.onMouseLeaving;
            this.groupBoxWeber.Controls.Add(this.weberButton);
            this.Controls.Add(this.groupBoxWeber);
            this.Name = "WeberBox";
            this.Tag = "WeberCommand";
            this.Size = new Size(104, 56);
            this.ResumeLayout(false);
        }
    }
}
