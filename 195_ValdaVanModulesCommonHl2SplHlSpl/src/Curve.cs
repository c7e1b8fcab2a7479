/*
 * Curve is a list of IPoint that satisfies ICurve, created either empty or filled from a given
 * sequence of points.
 */
using System.Collections.Generic;
using ValdaVan.Modules.Common.Hl2Spl.TargetRuleTypes.Interface;

namespace ValdaVan.Modules.Common.Hl2Spl.HlSplConverter
{
    public class Curve : List<IPoint>, ICurve
    {
        public Curve()
        { }

        public Curve(IEnumerable<IPoint> source)
        {
            this.AddRange(source);
        }
    }
}
