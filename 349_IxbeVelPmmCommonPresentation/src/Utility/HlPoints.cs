/*
 * A list of HlPoint items exposed through IHlPoints, whose Clone returns a new list holding the
 * same elements.
 */
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    class HlPoints : List<HlPoint>, IHlPoints
    {
        public object Clone()
        {
            var clone = new HlPoints();
            clone.AddRange(this);
            return clone;
        }
    }
}
