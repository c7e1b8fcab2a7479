/*
 * Value carrying a GUI selection action; default instances hold the enum's zero value.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public struct TympSelectionArgs
    {
        public readonly TympSelectionGuiAction Action;
        public TympSelectionArgs(TympSelectionGuiAction action)
        {
            Action = action;
        }
    }
}
