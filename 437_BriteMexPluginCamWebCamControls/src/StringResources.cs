/*
 * Gives the picture controls their texts by key from this assembly's embedded resources. Each
 * property asks one shared ResourceManager, made on first use, for the string stored under its own
 * name in the current UI culture, falling back to the neutral resources. A key with no entry
 * yields null. PictureState passes AddMarker, RemoveMarker and RemoveAllMarkers to the DataHandler
 * as descriptions of the change it stores.
 */
namespace BriteMex.Plugin.Cam.WebCamControls
{
    /// <summary>
    /// Texts of the video otoscopy picture controls.
    /// </summary>
    internal class StringResources
    {
        /// <summary>
        /// Null until the first read of ResourceManager, then kept for every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    // The base name must equal the embedded resources' name, namespace plus class,
                    // or each lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.WebCamControls.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string Right
        {
            get { return ResourceManager.GetString("Right"); }
        }

        internal static string Left
        {
            get { return ResourceManager.GetString("Left"); }
        }

        internal static string NoDate
        {
            get { return ResourceManager.GetString("NoDate"); }
        }

        internal static string NoTime
        {
            get { return ResourceManager.GetString("NoTime"); }
        }

        internal static string Comments
        {
            get { return ResourceManager.GetString("Comments"); }
        }

        internal static string CommentsReadOnly
        {
            get { return ResourceManager.GetString("CommentsReadOnly"); }
        }

        internal static string Undo
        {
            get { return ResourceManager.GetString("Undo"); }
        }

        internal static string Redo
        {
            get { return ResourceManager.GetString("Redo"); }
        }

        internal static string Cut
        {
            get { return ResourceManager.GetString("Cut"); }
        }

        internal static string Copy
        {
            get { return ResourceManager.GetString("Copy"); }
        }

        internal static string Paste
        {
            get { return ResourceManager.GetString("Paste"); }
        }

        internal static string Delete
        {
            get { return ResourceManager.GetString("Delete"); }
        }

        internal static string SelectAll
        {
            get { return ResourceManager.GetString("SelectAll"); }
        }

        internal static string JpegDescription
        {
            get { return ResourceManager.GetString("JpegDescription"); }
        }

        internal static string AddMarker
        {
            get { return ResourceManager.GetString("AddMarker"); }
        }

        /// <summary>
        /// DeleteMarker uses this only when a marker with that id was actually removed; an unknown
        /// id stores nothing.
        /// </summary>
        internal static string RemoveMarker
        {
            get { return ResourceManager.GetString("RemoveMarker"); }
        }

        /// <summary>
        /// Stored with the change when PossiblyDeleteAllMarkers clears every marker, and never when
        /// there were none or the data is old.
        /// </summary>
        internal static string RemoveAllMarkers
        {
            get { return ResourceManager.GetString("RemoveAllMarkers"); }
        }
        internal static string NoCamera
        {
            get { return ResourceManager.GetString("NoCamera"); }
        }

        /// <summary>
        /// Looked up in this assembly's table only. The WebCamTm class of the same name has its own
        /// FullScreen entry, so the two texts can differ.
        /// </summary>
        internal static string FullScreen
        {
            get { return ResourceManager.GetString("FullScreen"); }
        }
    }
}
