using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram_100
{
    /// <summary>
    /// The lip-reading display mode stored with a test and given to the video window, from the
    /// view options (WpfLipReadView names the class by this namespace): no video when the video is
    /// not shown, else the video with the chosen trailer (standard message, category or none).
    /// </summary>
    public static class EnumUtil
    {
        public static LipReadDisplayMode GetDisplayModeFrom(bool displayVideo, LipReadTrailer trailer)
        {
            if (!displayVideo)
            {
                return LipReadDisplayMode.NoVideo;
            }

            switch (trailer)
            {
                case LipReadTrailer.ShowStandardMessage:
                    return LipReadDisplayMode.VideoWithStandardMessage;
                case LipReadTrailer.ShowCategory:
                    return LipReadDisplayMode.VideoWithCategory;
                default:
                    return LipReadDisplayMode.VideoWithoutTrailer;
            }
        }
    }
}
