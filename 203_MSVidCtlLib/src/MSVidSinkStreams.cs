/*
 * Stream kinds, each given its own bit (1, 2, 4), so they can be combined.
 */
namespace MSVidCtlLib
{
    public enum MSVidSinkStreams
    {
        Video = 0x1,
        Audio = 0x2,
        Other = 0x4
    }
}
