#region Using Directives

using System;
using System.Windows.Forms;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using NorsaVel.BinarySerializer;

#endregion Using Directives

namespace BriteMex.Plugin.Aud.UI
{
    public partial class BSABox : UserViewBox
    {
        #region Construction and destruction

        private bool connected_ = false;
        private bool frequencySupported_ = true;

        /// <summary>
        /// Default class constructor 
        /// </summary>
        public BSABox()
        {
            InitializeComponent();

            type_ = BoxType.AudUIControl;
            priority_ = 6; // Fallback priority                        

        }
                
        #endregion Construction and destruction

        #region Public methods

        /// <summary>
        /// Updates control according to new measurement data
        /// </summary>
        /// <param name="measData">Measurement data</param>
        public override void UpdateControl(IAudioMeasurement measData)
        {
        }


        /// <summary>
        /// Only a frequency change re-evaluates the button. Other setting changes leave its state
        /// as it was.
        /// </summary>
        public override void UpdateControl(IMeasurementSettings measSettings, IDeltaMeasurementSettings deltaMeasSettings)
        {
            if (MeasurementSettingsHelper.NewValueFrequency(deltaMeasSettings))            
            {
                // Enabled only when connected and the tone frequency is one of
                // MaskingTableFrequencies.FullValues. IndexOf gives -1 when it is absent.
                frequencySupported_ = System.Array.IndexOf<short>(MaskingTableFrequencies.FullValues, measSettings.TonePoint.Freq1) >= 0;
                this.BSAButton.Enabled = connected_ && frequencySupported_;
            }

        }

        /// <summary>
        /// Updates the manager view according to configuration settings changes
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            // Enabled only when connected and the last known tone frequency is supported.
            connected_ = (config.RuntimeState.ConnectionState == ConnectionState.Connected);
            this.BSAButton.Enabled = connected_ && frequencySupported_;
        }
                
        #endregion Public methods

        #region Event handling

        private void bsaBoxButton_Click(object sender, EventArgs e)
        {            
            this.OnCommand(this.Tag);
        }        

        #endregion Event handling

    }


}
