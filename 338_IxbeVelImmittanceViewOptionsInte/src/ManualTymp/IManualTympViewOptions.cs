/*
 * Read-only manual tymp display settings: whether the binaural view is on and how the tymp curves
 * are presented.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;

namespace IxbeVel.Immittance.ViewOptions.Interface.ManualTymp
{
    public interface IManualTympViewOptions : ISettings
    {
        Boolean UseBinauralView { get; }
        TympCurvePresentation TympCurvePresentation { get; }
    }
}
