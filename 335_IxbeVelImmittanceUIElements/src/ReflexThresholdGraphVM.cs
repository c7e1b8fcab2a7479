/*
 * Reflex graph view model that passes the given DoubleCollection to UpdateYAxis when constructed.
 */
namespace IxbeVel.Immittance.UIElements
{
    using System.Windows.Media;

    public class ReflexThresholdGraphVM : ReflexGraphVM
    {
        public ReflexThresholdGraphVM(DoubleCollection doubles) : base("ReflexThresholdGraphVM")
        {
            UpdateYAxis(doubles);
        }
    }
}
