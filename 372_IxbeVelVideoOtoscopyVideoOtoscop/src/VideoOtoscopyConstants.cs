/*
 * Holds the string keys under which video otoscopy settings are stored and read back, covering
 * ear, marker, child and display options plus per-side date and formatting entries. Because they
 * are const, callers compile in the values themselves.
 */
namespace IxbeVel.VideoOtoscopy.VideoOtoscopyPresentation
{
    public class VideoOtoscopyConstants
    {
        public const string EAR_STATE_SETTING_KEY = "EarState";
        public const string MARKER_SIZE_SETTING_KEY = "MakerSizeSettingKey";
        public const string CHILDREN_COUNT_SETTING_KEY = "ChildrenCountSettingKey";
        public const string SHOWIFCONTENT_KEY = "ShowIfContentKey";

        public const string LeftDateTimeSettingKey = "LeftDateTimeSettingKey";
        public const string RightDateTimeSettingKey = "RightDateTimeSettingKey";

        public const string LeftFormattingTypeKey = "LeftFormattingTypeKey";
        public const string RightFormattingTypeKey = "RightFormattingTypeKey";
    }
}
