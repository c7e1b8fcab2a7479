using System;
using System.Collections.Generic;
using IxbeVel.Common.GlobalConfigurationModel.Interface;

namespace IxbeVel.Common.GlobalConfigurationModel
{
    /// <summary>
    /// A fixed outline of nine points, filled by the constructor.
    /// </summary>
    class SpeechBananaDefinition : List<HlPoint>, IHlPoints, ICloneable
    {
        public SpeechBananaDefinition()
            : base()
        {
            // The first and last points are both (250, 10), so the outline closes on itself.
            Add(new HlPoint(250, 10));
            Add(new HlPoint(250, 40));
            Add(new HlPoint(500, 50));
            Add(new HlPoint(3600, 50));
            Add(new HlPoint(6000, 40));
            Add(new HlPoint(6000, 10));
            Add(new HlPoint(3600, 20));
            Add(new HlPoint(500, 20));
            Add(new HlPoint(250, 10));
            
        }

        public object Clone()
        {
            // Clone returns a new default outline, so points added to or removed from this list
            // after construction are not copied.
            return new SpeechBananaDefinition();
        }
    }
}
