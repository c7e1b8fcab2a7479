using BriteMex.LowLevelUtility;
using BriteMex.Plugin.Cam.WebCamControls;
using BriteMex.Utility;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace BriteMex.Plugin.Cam.WebCamTm
{
    /// <summary>
    /// This class draws the Side Panels
    /// </summary>
    public static class ImagePresenter
    {
        
        /// <summary>
        /// True only while one of the modal dialogs below is open, so other code can check for it.
        /// </summary>
        internal static bool ShowingDialog { get; private set; }

        /// <summary>
        /// Update left and right pictures.
        /// </summary>
        /// <param name="leftPictureControls">The left picture controls.</param>
        /// <param name="rightPictureControls">The right picture controls.</param>
        /// <param name="bluePanel">The blue panel.</param>
        /// <param name="redPanel">The red panel.</param>
        internal static void UpdateLeftAndRightPictures(
            IEnumerable<UIElement> leftPictureControls,
            IEnumerable<UIElement> rightPictureControls,
            SidePanel bluePanel, SidePanel redPanel)
        {
            // Each panel is cleared before refilling so earlier pictures do not pile up.
            bluePanel.Clear();
            bluePanel.Add(leftPictureControls);

            redPanel.Clear();
            redPanel.Add(rightPictureControls);
        }

        /// <summary>
        /// Gets the user feedback_ new action.
        /// </summary>
        /// <returns></returns>
        public static YesNoCancel GetUserFeedback_NewAction()
        {
            NewActionDialog nad = new NewActionDialog();

            // Set just around the blocking dialog call; if that call throws, the flag stays true.
            ShowingDialog = true;
            nad.JalvetroShowDialog(null);
            ShowingDialog = false;

            // IsChecked is a nullable bool, so each check tests for null first.
            if (nad.yesButton.IsChecked != null && nad.yesButton.IsChecked.Value == true)
            {
                return YesNoCancel.Yes;
            }
            if (nad.noButton.IsChecked != null && nad.noButton.IsChecked.Value == true)
            {
                return YesNoCancel.No;
            }

            // Cancel is returned when neither Yes nor No is checked, which covers closing the
            // dialog without choosing.
            return YesNoCancel.Cancel;
        }

        public static void ShowNoEditingMessageBox()
        {
            var screen = new NoEditingMessageBox();

            ShowingDialog = true;
            screen.JalvetroShowDialog(null);
            ShowingDialog = false;
        }
    }
}
