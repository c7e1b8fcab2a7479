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
                // Enabled only when the tone frequency is one of
                // MaskingTableFrequencies.FullValues. IndexOf gives -1 when it is absent.
                this.BSAButton.Enabled = System.Array.IndexOf<short>(MaskingTableFrequencies.FullValues, measSettings.TonePoint.Freq1) >= 0;
            }

        }

        /// <summary>
        /// Updates the manager view according to configuration settings changes
        /// </summary>
        public override void UpdateControl(IConfiguration config)
        {
            // Enables on connection alone. Whichever of the two updates runs last decides the
            // button state.
            this.BSAButton.Enabled = (config.RuntimeState.ConnectionState == ConnectionState.Connected);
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
