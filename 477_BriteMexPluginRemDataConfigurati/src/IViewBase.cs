namespace BriteMex.Plugin.Rem.Data.Configuration
{
    /// <summary>Descriptor for easy access to CurentOverlaySelection</summary>
    public interface IViewBase
    {
        /// <summary>Gets the overlays to draw in the plot.</summary>
        IRemOverlaySelection CurrentOverlaySelection { get; }
    }
}
