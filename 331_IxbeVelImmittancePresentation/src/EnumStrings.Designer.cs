namespace IxbeVel.Immittance.Presentation
{
    /// <summary>
    /// The texts of the screens, looked up by key in EnumStrings.resx (culture of the UI thread).
    /// </summary>
    internal class EnumStrings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("IxbeVel.Immittance.Presentation.EnumStrings", typeof(EnumStrings).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string B => ResourceManager.GetString("B", Culture);

        internal static string BBN => ResourceManager.GetString("BBN", Culture);

        internal static string Cc => ResourceManager.GetString("Cc", Culture);

        internal static string Cm3 => ResourceManager.GetString("Cm3", Culture);

        internal static string ComponentCompensated => ResourceManager.GetString("ComponentCompensated", Culture);

        internal static string Contra => ResourceManager.GetString("Contra", Culture);

        internal static string Freq1kHz => ResourceManager.GetString("Freq1kHz", Culture);

        internal static string Freq250Hz => ResourceManager.GetString("Freq250Hz", Culture);

        internal static string Freq2kHz => ResourceManager.GetString("Freq2kHz", Culture);

        internal static string Freq3kHz => ResourceManager.GetString("Freq3kHz", Culture);

        internal static string Freq4kHz => ResourceManager.GetString("Freq4kHz", Culture);

        internal static string Freq500Hz => ResourceManager.GetString("Freq500Hz", Culture);

        internal static string Freq6kHz => ResourceManager.GetString("Freq6kHz", Culture);

        internal static string G => ResourceManager.GetString("G", Culture);

        internal static string HBN => ResourceManager.GetString("HBN", Culture);

        internal static string Ipsi => ResourceManager.GetString("Ipsi", Culture);

        internal static string LBN => ResourceManager.GetString("LBN", Culture);

        internal static string MagCompensated => ResourceManager.GetString("MagCompensated", Culture);

        internal static string Ml => ResourceManager.GetString("Ml", Culture);

        internal static string Mmho => ResourceManager.GetString("Mmho", Culture);

        internal static string None => ResourceManager.GetString("None", Culture);

        internal static string Y => ResourceManager.GetString("Y", Culture);
    }
}
