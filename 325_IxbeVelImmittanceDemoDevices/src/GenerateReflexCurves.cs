/*
 * Produces the real part of the simulated admittance for one sample, with the shape chosen by
 * reflex type. Threshold types step toward a deflection and back, decay types follow a piecewise
 * curve taken from DecayInfo, and monitoring types pulse every 1.5 s. Decay keeps its progress in
 * _decayInfo across calls, while the threshold and monitoring shapes rely on the caller passing
 * back the previous value.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.DemoDevices
{
    internal class GenerateReflexCurves
    {
        private DecayInfo _decayInfo = new DecayInfo(false);

        internal double GetAdmittanceRealPart(
            ReflexType reflexType,
            double deflection,
            double oldAdmittanceRealPart,
            double preTime,
            double stimTime,
            double time,
            double noise)
        {
            switch (reflexType)
            {
                case ReflexType.Screening:
                case ReflexType.Threshold:
                case ReflexType.ThresholdIpsi:
                case ReflexType.ThresholdContra:
                    return GenerateThresholdSignal(deflection, oldAdmittanceRealPart, preTime, stimTime, time, noise);
                case ReflexType.Decay:
                case ReflexType.DecayIpsi:
                case ReflexType.DecayContra:
                    return GenerateDecaySignal(preTime, time);
                case ReflexType.YMonitoring:
                case ReflexType.MonitoringYIpsi:
                    return GenerateYMonitoringSignal(oldAdmittanceRealPart, time, noise);
                default:
                    throw new ArgumentOutOfRangeException("reflexType");
            }
        }

        private double GenerateDecaySignal(double preTime, double time)
        {
            // Time zero starts a new run, so the curve restarts from its first segment; a caller
            // that never passes exactly 0.0 keeps whichever segment the last run reached.
            if (time == 0.0)
                _decayInfo = new DecayInfo(true);

            double timeFromStart = time - preTime;

            if (timeFromStart <= 0)
                return 0.0;

            // Advances through segments until the time falls inside one or the last segment is
            // reached; later times stay on the last segment.
            while (timeFromStart > _decayInfo.GetDecayPBelow_X())
            {
                if (_decayInfo.IsLastDecayInfo())
                    break;

                _decayInfo = DecayInfo.GetNextDecayInfo(_decayInfo);
            }

            return _decayInfo.GetY(timeFromStart);
        }

        private double GenerateThresholdSignal(
            double maxDeflection,
            double admittanceRe,
            double preTime,
            double stimTime,
            double time,
            double noise)
        {
            // After the stimulus, a negative value climbs 0.005 per call, and any result above
            // zero is replaced by noise in the same call. For example, -0.012 gives -0.007, then
            // -0.002, then noise, because -0.002 + 0.005 = 0.003 is above zero.
            if (time > preTime + stimTime)
            {
                if (admittanceRe < 0.0)
                    admittanceRe += 0.005;

                if (admittanceRe > 0.0)
                    admittanceRe = noise;
            }
            else if (time > preTime && admittanceRe > maxDeflection)
                admittanceRe -= 0.005;
            return admittanceRe;
        }

        private double GenerateYMonitoringSignal(double oldAdmittanceRealPart, double time, double noise)
        {
            // After the first 1.5 s, each 1.5 s period opens with a 0.15 s window that rises by
            // 0.05 per call, then a 0.15 s window that falls by 0.05 but never below 10 × noise.
            // At time 3.1 the remainder is 0.1, so the value rises; at 3.2 it is 0.2, so it falls.
            if (time > 1.5 && time%1.5 < 0.15)
                return oldAdmittanceRealPart + 0.05;
            if (time > 1.5 && time%1.5 < 0.3)
                return Math.Max(10.0*noise, oldAdmittanceRealPart - 0.05);

            return 10.0*noise;
        }
    }
}
