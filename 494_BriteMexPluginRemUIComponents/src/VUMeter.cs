/*
 * Configures an IndicatorTicks meter for one ear, with a scale from 200 to 900, fixed colours and
 * sizes, and four labelled tick marks. The meter keeps its ear and passes it when it registers
 * itself with a VUMeterPanel, which receives both the control and the ear.
 */
namespace BriteMex.Plugin.Rem.UI.Components
{
    using System.Drawing;

    #region Usings

    using BriteMex.Plugin.Rem.DataTypes;
    using BriteMex.Plugin.Shared.Vsm.UI.ComponentTools;

    #endregion

    /// <summary>
    /// Component that builds a VU-meter control.
    /// </summary>
    public class VUMeter : IndicatorTicks
    {
        /// <summary>
        /// Set only in the constructor and read only when the meter is added to a panel.
        /// </summary>
        private Ear selectedEar;
        /// <summary>
        /// Initializes a new instance of the VUMeter class.
        /// </summary>
        /// <param name="ear">
        /// The ear.
        /// </param>
        public VUMeter(Ear ear)
        {
            this.selectedEar = ear;

            // 
            // vuMeter
            //
            this.BackgroundColor = Color.White;
            this.BorderColor = Color.Black;
            this.BorderWidth = 1;
            this.LegendsVisible = true;
            this.Location = new Point(24, 0);
            this.MarginLeft = 0;
            this.MarginRight = 0;
            this.MarginTop = 20;
            // The scale runs from Minimum 200 to Maximum 900, and Value starts at the minimum.
            this.Maximum = 900F;
            this.MeanPeakColor = Color.Blue;
            this.MeanPeakOn = false;
            // The mean peak and warning threshold values are set, but both markers start switched
            // off.
            this.MeanPeakValue = 500F;
            this.MeanPeakWidth = 3;
            this.Minimum = 200F;
            this.Name = "vuMeter";
            this.NormalLevelColor = Color.LightGreen;
            this.Show3D = true;
            this.Size = new Size(312, 31);
            this.TabIndex = 0;
            this.TabStop = false;
            this.TickHeight = 5;
            this.Value = 200F;
            this.WarningLevelColor = Color.Red;
            this.WarningThresholdColor = Color.Gray;
            this.WarningThresholdOn = false;
            this.WarningThresholdValue = 650F;
            this.WarningThresholdWidth = 2;

            // Clears any existing ticks so that only the four below remain.
            this.TickMarks.Clear();
            float[] ticks = { 350F, 500F, 650F, 800F };

            for (int i = 0; i < 4; i++)
            {
                // Each label is the tick value divided by 10, so 350 is shown as "35" and 800 as
                // "80".
                BaseGraph.TickMark tick = new BaseGraph.TickMark(ticks[i], (ticks[i] / 10F).ToString());
                this.TickMarks.Add(tick);
            }
        }

        public void Show()
        {
            this.Visible = true;
        }

        /// <summary>
        /// Create a VU-meter for the Vu-meter Panel
        /// </summary>
        /// <param name="vuMetersPanel">
        /// The panel to add this VU-meter to.
        /// </param>
        public void AddVUMeter(VUMeterPanel vuMetersPanel)
        {
            // The panel, not the meter, decides where the meter goes based on the ear stored at
            // construction.
            vuMetersPanel.AddVUMeter(this, this.selectedEar);
        }
    }
}
