/*
 * Implements IMldSymbolProvider as an abstract class excluded from code coverage whose members do
 * nothing: the event ignores subscriptions and GetSymbol returns null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.MldPresentation.Interface
{
    [ExcludeFromCodeCoverage]
    abstract class IMldSymbolProviderContract : IMldSymbolProvider, IGlobalSingletonDependency
    {
        /// <summary>
        /// Both accessors are empty, so any handler added here is never stored or invoked.
        /// </summary>
        event EventHandler IMldSymbolProvider.SymbolsUpdated
        {
            add
            {
            }

            remove
            {
            }
        }

        ISymbol IMldSymbolProvider.GetSymbol(double frequency, double intensity, double symbolHeight, double symbolWidth)
        {
            return null;
        }
    }
}
