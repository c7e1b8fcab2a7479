using System;

namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// Extra AMTAS (automated audiometry) session data; the AMTAS audiograms themselves are kept
    /// with the tone audiograms. Nothing is read from or written to the stored session.
    /// </summary>
    public class AmtasTestData : ICloneable
    {
        public void Clear()
        {
        }

        public object Clone()
        {
            return new AmtasTestData();
        }
    }
}
