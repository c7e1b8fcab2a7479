/*
 * A ReflexShapeVM whose debug string is always "Threshold"; nothing else differs.
 */
namespace IxbeVel.Immittance.UIElements
{
    public class ReflexThesholdShapeVM : ReflexShapeVM
    {
        public ReflexThesholdShapeVM():base("Threshold")
        {
        }
    }
}
