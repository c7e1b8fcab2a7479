/*
 * Declares the handler signature for measurement data change events.
 */
namespace BriteMex.Kernel.Logic.ActionHandler
{
    public delegate void MeasurementDataChangedEventHandler(object sender, MeasurementDataChangedEventArgs e);
}
