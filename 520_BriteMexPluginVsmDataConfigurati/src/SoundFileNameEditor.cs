/*
 * Property-grid file picker used by CommonMeasurement.FileSelection through its Editor attribute;
 * it opens the standard open-file dialog with a filter read from the localized resources.
 */
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriteMex.Diagnostics;

namespace BriteMex.Plugin.Vsm.Data.Configuration
{
	/// <summary>
	/// Summary description for SoundFileNameEditor.
	/// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1055:UriReturnValuesShouldNotBeStrings", Justification = "Should only be a string.")]
    public class SoundFileNameEditor : FileNameEditor
    {
        #region Methods
        /// <summary>
        /// Initializes the dialog box.
        /// </summary>
        /// <param name="openFileDialog"></param>
        protected override void InitializeDialog(OpenFileDialog openFileDialog)
        {
            base.InitializeDialog(openFileDialog);
            // Set after the base call so this filter replaces whatever filter the base assigns.
            openFileDialog.Filter = OdsResourceManager.Instance.GetString("strSoundFileFilter");
        }
        #endregion
    }
}
