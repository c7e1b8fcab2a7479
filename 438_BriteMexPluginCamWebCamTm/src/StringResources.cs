/*
 * Supplies the texts of the video otoscopy toolbar and menu by key from this assembly's embedded
 * resources, through one ResourceManager made on first use. CamToolbarAndMenu takes its menu
 * title, the new and delete-all commands and the about entry from here, and the live view adds its
 * capture, freeze and full-screen labels. Each command text serves as both button label and menu
 * entry, because AddCommand uses one string for both.
 */
namespace BriteMex.Plugin.Cam.WebCamTm
{
    /// <summary>
    /// Texts of the video otoscopy views and their toolbars.
    /// </summary>
    internal class StringResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // Has to name this assembly's resources. The WebCamControls table is a
                    // separate one with its own keys.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.WebCamTm.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string TakePicture
        {
            get { return ResourceManager.GetString("TakePicture"); }
        }

        internal static string UpdateComments
        {
            get { return ResourceManager.GetString("UpdateComments"); }
        }

        internal static string CaptureLeft
        {
            get { return ResourceManager.GetString("CaptureLeft"); }
        }

        internal static string CaptureRight
        {
            get { return ResourceManager.GetString("CaptureRight"); }
        }

        internal static string Freeze
        {
            get { return ResourceManager.GetString("Freeze"); }
        }

        internal static string FullScreen
        {
            get { return ResourceManager.GetString("FullScreen"); }
        }

        internal static string NewPictures
        {
            get { return ResourceManager.GetString("NewPictures"); }
        }

        internal static string DeleteAllPictures
        {
            get { return ResourceManager.GetString("DeleteAllPictures"); }
        }

        /// <summary>
        /// Text of the about menu entry, which is hidden until HelpAboutOTOcamVisible is set, and
        /// caption of the message box it opens.
        /// </summary>
        internal static string AboutOTOcam
        {
            get { return ResourceManager.GetString("AboutOTOcam"); }
        }

        /// <summary>
        /// Title of the single menu that AddCommand fills alongside the toolbar.
        /// </summary>
        internal static string OTOcamMenu
        {
            get { return ResourceManager.GetString("OTOcamMenu"); }
        }

        internal static string NewActionQuestion
        {
            get { return ResourceManager.GetString("NewActionQuestion"); }
        }

        internal static string NewActionEmpty
        {
            get { return ResourceManager.GetString("NewActionEmpty"); }
        }

        internal static string NewActionKeep
        {
            get { return ResourceManager.GetString("NewActionKeep"); }
        }

        internal static string NoEditing
        {
            get { return ResourceManager.GetString("NoEditing"); }
        }

        internal static string Ok
        {
            get { return ResourceManager.GetString("Ok"); }
        }

        internal static string Cancel
        {
            get { return ResourceManager.GetString("Cancel"); }
        }

        /// <summary>
        /// A format string: ShowAbout fills its {0} with the OTOcam connection state. Without {0}
        /// the state is not shown, and an unmatched brace or a {1} makes string.Format throw
        /// FormatException.
        /// </summary>
        internal static string CameraState
        {
            get { return ResourceManager.GetString("CameraState"); }
        }
    }
}
