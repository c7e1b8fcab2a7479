namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Whether each curve is shown; a copy is taken with Clone.
    /// </summary>
    public interface IDpCurveVisibility : IDictionary<DpCurve, bool>, ICloneable
    {
    }
}
