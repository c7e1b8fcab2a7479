namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>
    /// The curve slots of an OAE screen: six curves per ear.
    /// </summary>
    public enum Curves
    {
        NrOfCurves = 6
    }
}
