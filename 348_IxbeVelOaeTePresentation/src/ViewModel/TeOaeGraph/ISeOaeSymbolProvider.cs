using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Oae.TePresentation.ViewModel.TeOaeGraph
{
    /// <summary>
    /// Provider will provide symbols for events
    /// </summary>
    public interface ISeOaeSymbolProvider:IDependency
    {
        /// <summary>
        /// Gets the peak symbol.
        /// </summary>
        /// <param name="frequency">Frequency.</param>
        /// <param name="intensity">Intensity.</param>
        /// <returns>The peak symbol.</returns>
        ISymbol GetPeakSymbol(double frequency, double intensity);
    }
}
