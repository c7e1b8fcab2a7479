using BriteMex.GuiTools;

namespace BriteMex.Plugin.Aud.UI
{
    /// <summary>
    /// This class represents the user view box button, that works like toolbar buttons. No dialog keys are processed.
    /// </summary>
    public class UserViewBoxButton : ButtonNoDlgKeys
    {
        /// <summary>
        /// Ctor. Sets the ControlStyles.Selectable to false, for the button. 
        /// </summary>
        public UserViewBoxButton()
        {
            // Not selectable, so clicking it does not take focus from other controls, as with a
            // toolbar button.
            SetStyle(System.Windows.Forms.ControlStyles.Selectable, false);
        }
    }
}
