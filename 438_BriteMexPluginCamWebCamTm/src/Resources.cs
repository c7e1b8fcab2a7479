namespace BriteMex.Plugin.Cam.WebCamTm
{
    /// <summary>
    /// Texts of the video otoscopy test modalities.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Plugin.Cam.WebCamTm.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static string LiveTm
        {
            get { return ResourceManager.GetString("LiveTm"); }
        }

        public static string LiveTmDescription
        {
            get { return ResourceManager.GetString("LiveTmDescription"); }
        }

        public static string EditTm
        {
            get { return ResourceManager.GetString("EditTm"); }
        }

        public static string EditTmDescription
        {
            get { return ResourceManager.GetString("EditTmDescription"); }
        }

        public static string UpgradeFwTitle
        {
            get { return ResourceManager.GetString("UpgradeFwTitle"); }
        }

        public static string PleaseRemoveOtocam
        {
            get { return ResourceManager.GetString("PleaseRemoveOtocam"); }
        }
    }
}
