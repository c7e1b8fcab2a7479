/*
 * Shows one button that raises the base class command when clicked; the command name comes from
 * the button's Tag, set in the designer.
 */
#region Using Directives
using System;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
#endregion Using Directives

namespace BriteMex.Plugin.Aud.UI
{
    public partial class AudiometricPropertiesBox : UserViewBox
    {
        #region Construction and destruction

        /// <summary>
        /// Default class constructor 
        /// </summary>
        public AudiometricPropertiesBox()
        {
            InitializeComponent();
            
            type_ = BoxType.AudUIControl;
            priority_ = 7; // Fallback priority

        }
        #endregion Construction and destruction

        #region Event handling

        private void stengerButton_Click(object sender, EventArgs e)
        {
            this.OnCommand(this.Tag);
        }

        private void buttonAudProperties_Click(object sender, EventArgs e)
        {
            // The button's Tag is sent rather than the box's own Tag, which the designer sets to
            // an empty string.
            OnCommand(((System.Windows.Forms.Button)sender).Tag);
        }
        #endregion Event handling
    }
}
