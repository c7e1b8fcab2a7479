using System.Windows.Forms.Design;

namespace BriteMex.Plugin.Immittance2.Configuration
{
    /// <summary>
    /// Defines an <see cref="FileNameEditor"/> used to retrieve a Tymp normative data file name from a user.
    /// </summary>
    public class TympNormDataFileNameEditor : FileNameEditor
    {
        /// <summary>
        /// Initialize the dialog.
        /// </summary>
        /// <param name="openFileDialog">Dialog to initialize.</param>
        protected override void InitializeDialog(System.Windows.Forms.OpenFileDialog openFileDialog)
        {
            // The base call runs first so the filter and starting folder set here replace whatever
            // defaults it puts on the dialog.
            base.InitializeDialog(openFileDialog);
            openFileDialog.Filter = ConfigurationResource.TympNormDataFileFilter;
            openFileDialog.InitialDirectory = NormAreas.NormDataDirectory;
        }
    }
}
