namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;

    /// <summary>
    /// The colour of each curve; a copy is taken with Clone.
    /// </summary>
    public interface IDpIoCurveColors : IDictionary<DpIoCurve, Color>, ICloneable
    {
    }
}
