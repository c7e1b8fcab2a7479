using IxbeVel.Immittance.UIElements.Tymp;

namespace IxbeVel.Immittance.Presentation.TympCompare
{
    /// <summary>
    /// The tymp graph of one compared test: the default pressure scale, no cursor, not manual and
    /// not a reflex graph.
    /// </summary>
    public class CompareTympGraphVM : TympGraphVm
    {
        public CompareTympGraphVM()
            : base(true, false, false, false, "CompareTympGraphVM")
        {
        }
    }
}
