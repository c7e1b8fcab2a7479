/*
 * Calculate takes no input, keeps no state and returns the fixed value 100.
 */
namespace IxbeVel.Pmm.RearPresentation.ViewModel.RearLegend
{
    public class SiiCalculation
    {
        public int Calculate()
        {
            return 100;
        }
    }
}
