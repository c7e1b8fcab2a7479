/*
 * Groups four optional double values, left and right for each of Ac and Bc, any of which may be
 * null. The constructor sets all four in that order.
 */
namespace BriteMex.Plugin.Aud
{
    public struct PtaInfo
    {
        public PtaInfo(double? leftAc, double? rightAc, double? leftBc, double? rightBc)
        {
            this.LeftAc = leftAc;
            this.RightAc = rightAc;
            this.LeftBc = leftBc;
            this.RightBc = rightBc;
        }

        public double? LeftAc { get; set; }

        public double? RightAc { get; set; }

        public double? LeftBc { get; set; }

        public double? RightBc { get; set; }
    }
}
