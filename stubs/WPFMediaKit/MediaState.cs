// Stands in for WPFMediaKit.DirectShow.MediaPlayers.MediaState of the WPF MediaKit library: what a media element does when it is loaded or unloaded.
namespace WPFMediaKit.DirectShow.MediaPlayers
{
    public enum MediaState
    {
        Manual,
        Play,
        Stop,
        Close,
        Pause
    }
}
