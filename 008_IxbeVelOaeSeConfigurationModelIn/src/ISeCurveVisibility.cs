namespace IxbeVel.Oae.SeConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Whether each curve is shown; a copy is taken with Clone.
    /// </summary>
    public interface ISeCurveVisibility : IDictionary<SeCurve, bool>, ICloneable
    {
    }
}
