/*
 * Serves the texts of the video otoscopy logic from the assembly's embedded
 * "BriteMex.Plugin.Cam.Logic.StringResources" resources. One ResourceManager is created on the
 * first read of any text and kept, and each property looks up its own key on every read.
 */
namespace BriteMex.Plugin.Cam.Logic
{
    /// <summary>
    /// Texts of the video otoscopy logic: the descriptions of its changes to the data.
    /// </summary>
    public class StringResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.Logic.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        public static string DeletePicture
        {
            // GetString uses the current UI culture, so the text follows a culture change at run
            // time. A key missing from the resources gives null.
            get { return ResourceManager.GetString("DeletePicture"); }
        }

        public static string SwapEarSide
        {
            get { return ResourceManager.GetString("SwapEarSide"); }
        }

        public static string DeleteAllPictures
        {
            get { return ResourceManager.GetString("DeleteAllPictures"); }
        }
    }
}
