namespace BriteMex.Plugin.Rem.Data.Configuration
{
    using BriteMex.Plugin.Shared.Vsm.Types;

    /// <summary>Descriptor for a available overlays selection state at Recd windows</summary>
    public interface IRecdOverlaySelection : IRemOverlaySelection, IOverlaySelection
    {
        /// <summary>Gets or sets a value indicating whether the coupler response shall be shown as overlay</summary>
        bool CouplerResponse { get; set; }

        /// <summary>Gets or sets the value indicating whether the average recd results are shown on windows that use it</summary>
        bool CustomAverageRecd { get; set; }

        /// <summary>Gets or sets the value indicating whether the rule predicted recd are shown on windows that use it</summary>
        bool FittingRulePredictedRecd { get; set; }
    }
}
