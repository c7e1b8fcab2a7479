namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Whether each curve is shown; a copy is taken with Clone.
    /// </summary>
    public interface IDpIoCurveVisibility : IDictionary<DpIoCurve, bool>, ICloneable
    {
    }
}
