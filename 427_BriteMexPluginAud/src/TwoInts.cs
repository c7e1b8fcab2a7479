namespace BriteMex.Plugin.Aud
{
    /// <summary>
    /// A pair of integers (e.g. warble depth and rate), serializable to XML.
    /// </summary>
    public class TwoInts
    {
        public TwoInts()
        {
        }

        public TwoInts(int int1, int int2)
        {
            Int1 = int1;
            Int2 = int2;
        }

        public int Int1 { get; set; }

        public int Int2 { get; set; }

        public TwoInts Clone()
        {
            return new TwoInts(Int1, Int2);
        }
    }
}
