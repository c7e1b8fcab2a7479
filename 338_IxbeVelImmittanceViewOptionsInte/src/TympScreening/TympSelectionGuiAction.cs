namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public enum TympSelectionGuiAction
    {
        /// <summary>
        /// Zero is the default, so an unset action does nothing.
        /// </summary>
        DoNothing = 0,
        UpdateUsingModel = 1
    }
}
