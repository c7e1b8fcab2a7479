/*
 * Overlay display settings, which every implementation must make cloneable through ICloneable.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface
{
    using System;

    public interface ISeOverlay : ICloneable
    {
        bool ShadedSpectralResponseCurves { get; }
    }
}
