/*
 * Serializable point of a reflex curve: a time with a deflection magnitude and phase, either given
 * directly or derived from an admittance sample, in which case phase comes out in degrees.
 */
using System.Runtime.Serialization;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DataModel.Interface.Reflex
{
    [DataContract]
    public class DeflectionTimePoint
    {
        /// <summary>
        /// Radians-to-degrees factor of about 57.2958; for example, π/2 radians becomes 90.
        /// </summary>
        const double _radToDeg = 180 / System.Math.PI;

        [System.Obsolete]
        public DeflectionTimePoint()
        {
        }

        public DeflectionTimePoint(double time, double deflectionMagnitude, double deflectionPhase)
        {
            this.Time = time;
            this.Deflection = deflectionMagnitude;
            this.DeflectionPhase = deflectionPhase;
        }

        // creates time point from admittancetimepoint
        public DeflectionTimePoint(AdmittanceTimePoint atp)
        {
            this.Time = atp.Time;
            if (atp.Baseline.HasValue)
            {
                // With a baseline, both parts are differences of magnitudes and of phases, not of
                // complex values: magnitudes 1.2 against 1.0 give 0.2, and phases 0.5 against 0.4
                // radians give about 5.73 degrees.
                this.Deflection = atp.Admittance.Magnitude - atp.Baseline.Value.Magnitude;
                this.DeflectionPhase = (atp.Admittance.Phase * _radToDeg) - (atp.Baseline.Value.Phase * _radToDeg);
            }
            else
            {
                // Without a baseline, magnitude is the raw admittance and phase is converted
                // to degrees.
                this.Deflection = atp.Admittance.Magnitude;
                this.DeflectionPhase = atp.Admittance.Phase * _radToDeg;
            }
        }

        [DataMember]
        public double Time { get; private set; }

        [DataMember]
        public double Deflection { get; private set; }

        [DataMember]
        public double DeflectionPhase { get; private set; }
    }
}
