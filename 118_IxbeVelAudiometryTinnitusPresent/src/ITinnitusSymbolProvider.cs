namespace IxbeVel.Audiometry.TinnitusPresentation.Interface
{
    using System;
    using Jalvetro.Framework.DI.Interface.Register;
    using NorsaVel.GraphLibrary.Layers.Series;
    using IxbeVel.Audiometry.Interface;

    /// <summary>
    /// Providing an interface for creating symbols for the tinnitus category graph
    /// </summary>
    public interface ITinnitusSymbolProvider : IGlobalSingletonDependency
    {
        /// <summary>
        /// Occurs when Symbols get updated.
        /// </summary>
        event EventHandler SymbolsUpdated;

        /// <summary>
        /// Gets a symbol for the Date separator.
        /// </summary>
        /// <param name="frequency">The frequency where the symbol should be placed.</param>
        /// <param name="level">The level where the symbol should be placed.</param>
        /// <param name="text">The text for the date separator.</param>
        /// <returns>The symbol.</returns>
        ISymbol GetDateSymbol(double frequency, double level, string text);

        /// <summary>
        /// Gets the symbol of the specified type.
        /// </summary>
        /// <param name="frequency">The frequency where the symbol should be placed.</param>
        /// <param name="level">The level where the symbol should be placed.</param>
        /// <param name="tinnitusSymbolType">Type of symbol to place.</param>
        /// <param name="ear">The measuring ear.</param>
        /// <returns>A symbol.</returns>
        ISymbol GetSymbol(double frequency, double level, TinnitusSymbolType tinnitusSymbolType, Ears ear);
    }
}
