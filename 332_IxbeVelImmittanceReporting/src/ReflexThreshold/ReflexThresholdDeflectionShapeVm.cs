/*
 * Extends the reflex shape view model with an IsNoResponse flag held in the base class's keyed
 * value store, not a field.
 */
using System.Windows;
using IxbeVel.Immittance.UIElements;
namespace IxbeVel.Immittance.Reporting.ReflexThreshold
{
    public class ReflexThresholdDeflectionShapeVm : ReflexShapeVM
    {
        public bool IsNoResponse
        {
            get { return GetValue<bool>("IsNoResponse"); }
            set { SetValue("IsNoResponse", value); }
        }

        public ReflexThresholdDeflectionShapeVm() : base("No debug string")
        {
        }
    }
}
