/*
 * Names the actions the GUI can take on tymp selection, with DoNothing as the zero default value.
 */
namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public enum TympSelectionGuiAction
    {
        DoNothing = 0,
        UpdateUsingModel = 1,
        // Members of the version the presentation (331) uses.
        AutoSelectTymp = 36864,
        ClearSelection = 36865,
        SelectionChanged = 36866,
        SelectionChangedForceUiUpdateAndAnnounce = 36867,
        SetSelected = 36868
    }
}
