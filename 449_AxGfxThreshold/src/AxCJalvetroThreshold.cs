// Stand-in for the aximp wrapper of the native Jalvetro threshold graph ActiveX control (the control cannot be hosted here): a plain control in its place.
namespace AxGfxThreshold
{
    /// <summary>
    /// Takes the place of the threshold graph control.
    /// </summary>
    public class AxCJalvetroThreshold : System.Windows.Forms.Control
    {
    }
}
