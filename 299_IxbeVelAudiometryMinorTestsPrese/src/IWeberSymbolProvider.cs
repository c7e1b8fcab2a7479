/*
 * Maps a WeberType value to a symbol string and exposes a SymbolsUpdated event for subscribers.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Audiometry.MinorTestsModel.Interface.Enums;
using System;

namespace IxbeVel.Audiometry.MinorTestsPresentation
{
    public interface IWeberSymbolProvider : IDependency
    {
        string GetSymbol(WeberType weber);
        event EventHandler SymbolsUpdated;
    }
}
