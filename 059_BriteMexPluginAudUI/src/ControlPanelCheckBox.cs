using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    #region ControlPanelCheckBox
    /// <summary>
    /// Class to ensure that checkbox is not checked by click, but by program logic only.
    /// </summary>
    public class ControlPanelCheckBox : CheckBoxNoDlgKeys
    {
        /// <summary>
        /// With AutoCheck off, a user click raises Click but leaves Checked unchanged. Code has to
        /// set Checked itself.
        /// </summary>
        public ControlPanelCheckBox()
        {
            AutoCheck = false;
        }
    }
    #endregion
}
