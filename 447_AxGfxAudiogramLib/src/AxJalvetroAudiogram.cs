// Stand-in for the aximp wrapper of the native Jalvetro audiogram graph ActiveX control (the control cannot be hosted here): a plain control in its place.
namespace AxGfxAudiogramLib
{
    /// <summary>
    /// Takes the place of the audiogram graph control.
    /// </summary>
    public class AxJalvetroAudiogram : System.Windows.Forms.Control
    {
    }
}
