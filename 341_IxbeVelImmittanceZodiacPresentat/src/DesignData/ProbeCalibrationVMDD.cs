/*
 * Design-time probe calibration report page. It fills device details from a screener probe, builds
 * pressure rows for five points, and constructs the admittance, probe-tone and ipsi reflex level
 * lists. It then loads sample rows into ProbeAdmittanceVM, ProbeAdmittanceDeviationVM,
 * ProbeToneLevelsVM and ReflexIpsiLevelsVM. The Construct calls run before any of these tables are
 * loaded.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.Presentation;
using EnumUtil = IxbeVel.Immittance.Presentation.EnumUtil;
using IxbeVel.Immittance.TestModel.Interface;
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    public class ProbeCalibrationVMDD : ProbeCalibrationVM
    {
        public ProbeCalibrationVMDD()
        {
            SinglePage = true;
            this.Page = 1;
            this.Pages = 6;
            this.Serial = "27272772727272";
            this.HeadLine = StringResource.CYROTIAZodiac + " " + StringResource.QuickCheckProbe;
            this.DateString = DateTime.Now.ToShortDateString();

            // The sample probe carries a licensed calibration standard, which is set before its
            // details are filled in.
            Probe probe = new Probe(ProbeType.Screener, "37u7737373", null) { CalibrationStandard = CalibrationStandard.Licensed};

            this.FillDeviceDetails(probe);
            // The five points are the same 0, -600, -300, 200 and 400 that the pressure
            // calibration sample uses.
            this.FillProbePressureVM(CalibrationPressurePoint.CreateList(new int[] { 0, -600, -300, 200, 400 }));

            this.ConstructProbeAdmittanceVM();
            // Named locals label the three flags; all are false, and both level constructors
            // receive them in reflex, signal, contra order.
            bool deleteSigLevels = false;
            bool deleteContraLevels = false;
            bool deleteReflexLevels = false;
            this.ConstructProbeToneLevelsVM(deleteReflexLevels, deleteSigLevels, deleteContraLevels);
            this.ConstructReflexIpsiLevelsVM(deleteReflexLevels, deleteSigLevels, deleteContraLevels);

            var admittanceValues = new List<MultiPropertyListEntryVM>();
            // Each of the values 226, 678, 800 and 1000 becomes one admittance row and one tone
            // row, with the number as text in the first cell, for example "226".
            List<int> clicks_nbc_pressure = new List<int>() { 226, 678, 800, 1000 };
            foreach (int click in clicks_nbc_pressure)
            {
                // Every row repeats the same complex admittance sample, once as real plus
                // imaginary part and once in angle form.
                admittanceValues.Add(new MultiPropertyListEntryVM(new string[] { click.ToString(), "3.3333 + j2.9292", "3.3333 + j2.9292", "3.3333, ∠2.9292"}));
            }
            this.ProbeAdmittanceVM.InitializeTable(admittanceValues);

            // The deviation table has a single row: a unit label followed by four values.
            this.ProbeAdmittanceDeviationVM.InitializeTable(
                new List<MultiPropertyListEntryVM>() { new MultiPropertyListEntryVM(new string[] { "mmho", "0.002", "0.001", "0.001", "0.02" }) });

            var tonalValues = new List<MultiPropertyListEntryVM>();
            foreach (int click in clicks_nbc_pressure)
            {
                // The values are plain strings that mix comma and point decimals, such as "134,4"
                // and "1.2", so no number formatting is applied.
                tonalValues.Add(new MultiPropertyListEntryVM(new string[] { click.ToString(), "85", "134,4", "1.2", "85,2" }));
            }
            this.ProbeToneLevelsVM.InitializeTable(tonalValues);
            // The tone subheader is built from 85, false and coupler 1; the reflex subheader at
            // the end uses 95, true and coupler 2.
            this.ProbeToneLevelsVM.SubHeader = Utils.GetReportLevelSubHeader(85, false, CalibrationCoupler.Coupler1);

            var reflexValues = new List<MultiPropertyListEntryVM>();
            // Adds one row per signal in Utils.ReflexSignals, labelled through
            // EnumUtil.ReflexSignalTypeToString.
            foreach (ReflexSignalType signalType in Utils.ReflexSignals)
            {
                reflexValues.Add(new MultiPropertyListEntryVM(
                    new string[] { EnumUtil.ReflexSignalTypeToString(signalType), "100", "5", "134,4","1.2", "85,2" }));
            }
            this.ReflexIpsiLevelsVM.InitializeTable(reflexValues);
            this.ReflexIpsiLevelsVM.SubHeader = Utils.GetReportLevelSubHeader(95, true, CalibrationCoupler.Coupler2);
        }
    }
}
