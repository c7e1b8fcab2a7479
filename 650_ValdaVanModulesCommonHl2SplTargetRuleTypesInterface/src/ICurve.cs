using System.Collections.Generic;

namespace ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface
{
    /// <summary>
    /// A curve as a list of points, in the order they were added.
    /// </summary>
    public interface ICurve : IList<IPoint>
    {
    }
}
