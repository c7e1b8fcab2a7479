namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// The colour of each curve; a copy is taken with Clone.
    /// </summary>
    public interface IDpCurveColors : IDictionary<DpCurve, Color>, ICloneable
    {
    }
}
