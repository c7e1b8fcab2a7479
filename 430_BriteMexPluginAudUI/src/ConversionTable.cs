/*
 * Shows the ERA type and conversion table of the tone measurement as read-only text, or a notice
 * label instead when the audiogram is a standard one. Measurement updates set dataAvailable, fill
 * the texts and then choose the visible labels from HasStandardAudiogram. Configuration updates
 * record the connection state, which keeps the box enabled while it has no data.
 */
#region Using Directives

using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_2;
using BriteMex.Data.Audiogram.Aud200_5;

#endregion Using Directives

namespace BriteMex.Plugin.Aud.UI
{
    public partial class ConversionTable : UserViewBox
    {
        /// <summary>
        /// Set true whenever the audiogram is not standard; setting it true hides the notice and
        /// data labels.
        /// </summary>
        bool editable = false;
        bool dataAvailable = false;
        bool connected = false;

        public ConversionTable()
        {
            this.Enabled = true; // Ensure that we have event calls, so we can enable disable

            InitializeComponent();
            type_ = BoxType.IndependentLayoutControl;
            priority_ = 6; // Fallback priority

            this.Enabled = true; // Ensure that we have event calls, so we can enable disable
        }
        
        /// <summary>
        /// Updates control according to new measurement data
        /// </summary>
        public override void UpdateControl(IAudioMeasurement measData)
        {
            // A null or empty audiogram list counts as no data; the box is then disabled only if
            // it is also disconnected.
            if (measData.Tone.AudiogramList != null && measData.Tone.AudiogramList.Count > 0)
            {
                this.dataAvailable = true;
                eraTypeReadOnlyLabel.Text = new Aud200_2EnumTypeConverter().ConvertToString(typeof(ERAType), measData.Tone.EraType);
                conversionTableReadOnlyLabel.Text = new Aud200_2EnumTypeConverter().ConvertToString(typeof(ERAConversionSelection), measData.Tone.ERAConversionSelection);
                this.Enabled = true;
                ShowData(true);
            }
            else
            {
                this.dataAvailable = false;
                ShowData(false);                
                if (!connected)
                {
                    this.Enabled = false;
                }
            }

            // Runs after the data branch and overrides its visibility, so the final layout depends
            // only on this check.
            if (measData.Tone.HasStandardAudiogram)
            {
                Editable = false;
                ShowNotAbrAudiogram(true);
            }
            else
            {
                // The setter hides the data labels, but the next call shows them again, even with
                // empty texts when no data is available.
                if (!Editable) Editable = true;
                ShowNotAbrAudiogram(false);
            }
        }

        public bool Editable
        {
            get
            {
                return editable;
            }
            set
            {
                editable = value;
                if (editable)
                {
                    audiogramNotEraTypeLabel.Visible = false;
                    ShowData(false);
                }
            }
        }



        private void ShowNotAbrAudiogram(bool show)
        {
            audiogramNotEraTypeLabel.Visible = show;
            ShowData(!show);
        }

        /// <summary>
        /// Texts are blanked when no data is available, so visible labels never show values from an
        /// earlier measurement.
        /// </summary>
        private void ShowData(bool show)
        {
            label1.Visible = show;
            conversionTableReadOnlyLabel.Visible = show;
            if (!dataAvailable)
                conversionTableReadOnlyLabel.Text = string.Empty;
            label2.Visible = show;
            eraTypeReadOnlyLabel.Visible = show;
            if (!dataAvailable)
                eraTypeReadOnlyLabel.Text = string.Empty;
        }


        /// <summary>
        /// Updates the manager view according to configuration settings changes
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            // A connection can only enable the box here; disabling happens in the measurement
            // update when there is no data.
            connected = (config.RuntimeState.ConnectionState == ConnectionState.Connected);
            if (config.RuntimeState.ConnectionState == ConnectionState.Connected)
                this.Enabled = true;
        }
   }
}
