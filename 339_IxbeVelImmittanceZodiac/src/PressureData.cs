/*
 * Holds one set of pump, probe and ADC readings copied from a pressure command and an ADC command,
 * and combines such sets in place. Add sums each field and Mulitply scales each field, so n Add
 * calls on a parameterless (all-zero) instance followed by Mulitply(1.0 / n) give per-field means.
 * CollectMaxDifference keeps, per field, the largest absolute difference seen between pairs of
 * samples, which also needs a zeroed instance to start from.
 */
using System;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Zodiac.Commands;

namespace IxbeVel.Immittance.Zodiac
{    
    internal class PressureData
    {
        public PressureData(
           READPRESSURE_Command pCmd,
           READADC_Command adcCmd )
        {
            PPump = pCmd.DevicePressure;
            PDiagProbe = pCmd.DiagPressure;
            PScrProbe = pCmd.ScrPressure;

            ADC0 = adcCmd.ADC0;
            ADC1 = adcCmd.ADC1;
            ADC2 = adcCmd.ADC2;
        }

        public PressureData()
        {
        }

        public double Pressure(ProbeType type)
        {
            // Every probe type other than Distortion returns the screening-probe pressure.
            return (type == ProbeType.Distortion) ? PDiagProbe : PScrProbe;
        }

        public double PPump { get; private set; }
        public double PDiagProbe { get; private set; }
        public double PScrProbe { get; private set; }

        public double ADC0 { get; private set; }
        public double ADC1 { get; private set; }
        public double ADC2 { get; private set; }

        public void Add(PressureData a)
        {
            PPump += a.PPump;
            PDiagProbe += a.PDiagProbe;
            PScrProbe += a.PScrProbe;

            ADC0 += a.ADC0;
            ADC1 += a.ADC1;
            ADC2 += a.ADC2;
        }

        public  void Mulitply(double a)
        {
            PPump *= a;
            PDiagProbe *= a;
            PScrProbe *= a;

            ADC0 *= a;
            ADC1 *= a;
            ADC2 *= a;
        }


        private static void GetMaxDifference(ref double e, double a, double b)
        {
            double d = Math.Abs(a - b); 
            if ( d > e)
            {
                e = d; 
            }
        }

        /// <summary>
        /// Each field acts as a running maximum that is only ever raised. For example, with PPump
        /// at 0.5, a.PPump 3 and b.PPump 2, the difference 1 exceeds 0.5, so PPump becomes 1; a
        /// later pair differing by 0.8 leaves it at 1.
        /// </summary>
        public void CollectMaxDifference(PressureData a, PressureData b)
        {
            if (Math.Abs(a.PPump - b.PPump) > PPump)
            {
                PPump = Math.Abs(a.PPump - b.PPump);
            }

            if (Math.Abs(a.PDiagProbe - b.PDiagProbe) > PDiagProbe)
            {
                PDiagProbe = Math.Abs(a.PDiagProbe - b.PDiagProbe);
            }

            if (Math.Abs(a.PScrProbe - b.PScrProbe) > PScrProbe)
            {
                PScrProbe = Math.Abs(a.PScrProbe - b.PScrProbe);
            }

            if (Math.Abs(a.ADC0 - b.ADC0) > ADC0)
            {
                ADC0 = Math.Abs(a.ADC0 - b.ADC0);
            }

            if (Math.Abs(a.ADC1 - b.ADC1) > ADC1)
            {
                ADC1 = Math.Abs(a.ADC1 - b.ADC1);
            }

            if (Math.Abs(a.ADC2 - b.ADC2) > ADC2)
            {
                ADC2 = Math.Abs(a.ADC2 - b.ADC2);
            }
        }



    }
}
