/*
 * Names of the report element settings that are looked up by key.
 */
namespace IxbeVel.Audiometry.SiSiPresentation
{
    class SiSiConstants
    {
        public const string SHOW_ONLY_IF_CONTENT_KEY = "ShowOnlyIfContent";
        public const string EAR_SETTING_KEY = "Ear";
        public const string HEADER_TEXT_KEY = "HeaderText";
    }
}
