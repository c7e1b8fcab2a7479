/*
 * Settable data for an X-axis tick: its value and two display objects.
 */
namespace NorsaVel.GraphLibrary
{
    public interface IXAxisDynamicTick
    {
        object DisplayValue { get; set; }
        object ExtendedDisplayValue { get; set; }
        double TickValue { get; set; }
    }
}
