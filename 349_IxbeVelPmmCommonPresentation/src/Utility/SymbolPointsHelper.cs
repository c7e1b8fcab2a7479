/*
 * A list of SymbolPoint items exposed through ISymbolPoints; Clone fills a new instance with the
 * same elements in the same order.
 */
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Pmm.CommonPresentation.Utility
{
    class SymbolPointsHelper : List<SymbolPoint>, ISymbolPoints
    {
        public object Clone()
        {
            var clone = new SymbolPointsHelper();
            clone.AddRange(this);
            return clone;
        }
    }
}
