/*
 * Names the lip-read video display modes; each later name is an alias that shares the underlying
 * value of an earlier one.
 */
namespace IxbeVel.Audiometry.LipReadModel.Interface.Enums
{
    public enum LipReadDisplayMode
    {
        VideoWithStandardMessage,
        VideoWithCategory,
        VideoWithoutTrailer,
        NoVideo,

        // The names the sentence test presentation (302) uses
        FullScreen = VideoWithStandardMessage,
        PictureInPicture = VideoWithCategory,
        SideBySide = VideoWithoutTrailer,
        None = NoVideo
    }
}
