/*
 * Declares a singleton-registered provider that returns a graph symbol for a frequency and
 * intensity point at a requested height and width, and raises a change notification.
 */
using System;
using System.Windows;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.GraphLibrary.Layers.Series;

namespace IxbeVel.Audiometry.MldPresentation.Interface
{
    public interface IMldSymbolProvider : IGlobalSingletonDependency
    {
        ISymbol GetSymbol(double frequency, double intensity, double symbolHeight, double symbolWidth);
        event EventHandler SymbolsUpdated;
    }
}
