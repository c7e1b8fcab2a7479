namespace BriteMex.Drivers.OTOcamJalvetro
{
    /// <summary>
    /// The OTOcam driver's texts (StringResource.resx beside this file).
    /// </summary>
    internal class StringResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriteMex.Drivers.OTOcamJalvetro.StringResource", typeof(StringResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string FwUploading
        {
            get { return ResourceManager.GetString("FwUploading"); }
        }

        internal static string FwClearingFlash
        {
            get { return ResourceManager.GetString("FwClearingFlash"); }
        }

        internal static string FwRebooting
        {
            get { return ResourceManager.GetString("FwRebooting"); }
        }

        internal static string FirmwareUpgradeWaitingForDriver
        {
            get { return ResourceManager.GetString("FirmwareUpgradeWaitingForDriver"); }
        }

        internal static string FirmwareUpgradeFailed
        {
            get { return ResourceManager.GetString("FirmwareUpgradeFailed"); }
        }
    }
}
