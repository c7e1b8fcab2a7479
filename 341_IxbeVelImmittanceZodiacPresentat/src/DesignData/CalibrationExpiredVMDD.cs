/*
 * Builds a design-time calibration-expired view model from a HardwareInfo that holds a screener
 * probe and a diagnostic probe with its contra phone. The helper methods set calibration dates
 * relative to DateTime.Now, so the ages shown stay the same whenever the designer renders. The
 * static helpers run inside the base(...) call, before the constructor body, and the base gets
 * null as its second argument.
 */
using System;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    internal class CalibrationExpiredVMDD : CalibrationExpiredVM
    {
        private static ContraPhone GetContraPhone()
        {
            ContraPhone probe = new ContraPhone("dndnd", new DateTime(2015, 1, 20), ContraPhoneType.Hard);
            probe.CalibrationDate = DateTime.Now.AddYears(-1);

            return probe;
        }

        private static Probe GetScreenerProbe()
        {
            Probe probe = new Probe(ProbeType.Screener, "1234241", null);

            // The screener's admittance calibration is 40 days old and its general calibration
            // about 4 months old.
            probe.AdmittanceCalibrationDate = DateTime.Now.AddDays(-40);
            probe.CalibrationDate = DateTime.Now.AddMonths(-4);
            return probe;
        }

        private static Probe GetDiagProbe()
        {
            Probe probe = new Probe(ProbeType.Diagnostic, "133hjhdff", GetContraPhone());

            // The diagnostic probe gets dates more than a year back, for example one year plus 30
            // days for admittance, so they are older than the screener's.
            probe.AdmittanceCalibrationDate = DateTime.Now.AddYears(-1).AddDays(-30);
            probe.CalibrationDate = DateTime.Now.AddYears(-1).AddDays(-35);

            return probe;
        }

        public CalibrationExpiredVMDD()
            : base(new HardwareInfo(GetScreenerProbe(), GetDiagProbe(), null, null, default(DateTime), "", "", 0) { PressureCalibrationDate = DateTime.Now }, null)
        {
        }
    }
}
