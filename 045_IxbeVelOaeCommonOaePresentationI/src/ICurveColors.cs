namespace IxbeVel.Oae.CommonOaePresentation.Interface
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using IxbeVel.Oae.Interface;

    /// <summary>
    /// The colour of each meatal response curve; a copy is taken with Clone.
    /// </summary>
    public interface ICurveColors : IDictionary<MeatalCurve, Color>, ICloneable
    {
    }
}
