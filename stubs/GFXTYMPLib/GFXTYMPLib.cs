// Stand-in for the native GFXTYMPLib type library: the event interface of the Jalvetro tympanogram graph control.
namespace GFXTYMPLib
{
    /// <summary>Events of the tympanogram graph: a mouse event at a screen position and its graph values.</summary>
    public interface _IJalvetroTympanogramEvents
    {
        void MouseEvent(int xpos, int ypos, int xval, int yval);
    }
}
