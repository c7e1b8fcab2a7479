/*
 * Fixed picture symbol points, each an HlPoint paired with a label.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    class SymbolPointDefinition : List<SymbolPoint>, ISymbolPoints, ICloneable
    {
        public SymbolPointDefinition()
            : base()
        {
        	// The constructor always adds these six points in this order.
        	Add(new SymbolPoint(new HlPoint(4000, 30) , "birds"));
            Add(new SymbolPoint(new HlPoint(1000, 40) , "speak"));
            Add(new SymbolPoint(new HlPoint(750, 65) , "handmixer"));
            Add(new SymbolPoint(new HlPoint(250, 75), "bas"));
            Add(new SymbolPoint(new HlPoint(2500, 80), "baby"));
            Add(new SymbolPoint(new HlPoint(4000, 100), "airplane"));
        }

        public object Clone()
        {
            // Clone returns a new default set, so changes made to this list after construction are
            // not carried into the copy.
            return new SymbolPointDefinition();
        }
    }
}
