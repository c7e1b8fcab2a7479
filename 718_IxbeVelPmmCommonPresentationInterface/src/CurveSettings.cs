using System.Collections.Generic;
using System.Windows.Media;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Interface
{
    /// <summary>
    /// Curve colours read from a report element's settings.
    /// </summary>
    public class CurveColors : Dictionary<Curves, Color>, ICurveColors
    {
    }

    /// <summary>
    /// Curve visibilities read from a report element's settings.
    /// </summary>
    public class CurveVisibility : Dictionary<Curves, bool>, ICurveVisibility
    {
    }
}
