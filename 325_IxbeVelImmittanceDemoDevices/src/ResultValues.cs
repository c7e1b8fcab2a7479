/*
 * Holds the tympanogram values derived by ValueCalculator; every field becomes NaN or Unknown when
 * the curve has no point at pressure 200.
 */
using IxbeVel.Immittance.Interface.Tymp;
using System.Numerics;

namespace IxbeVel.Immittance.DemoDevices
{
    public class ResultValues
    {
        public double Tpp { get; set; }
        public Complex Ecv { get; set; }
        public Complex Sa { get; set; }
        public double Tw { get; set; }
        public double Gradient { get; set; }
        public TympType TympType { get; set; }
    }
}
