/*
 * Builds the view model for a probe calibration report page from the calibration read model, using
 * the quick-check (screener) probe or the diagnostic probe as IsQuickCheck selects. The
 * constructor first creates the admittance, probe tone and ipsilateral reflex tables with their
 * headers. It then builds the pressure table, fills the three tables with rows, and ends with the
 * headline and probe details. In the probe tone and reflex tables, header columns and row cells
 * are added under the same three flags: microphone correction present, show final reading and show
 * frequency reading. This keeps each row's cell count equal to its table's header count.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Presentation;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using NorsaVel.NumLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
    /// <summary>
    /// Registered in the DI container as IProbeCalibrationVM, with its report resources.
    /// </summary>
    [RegisterType(typeof(IProbeCalibrationVM))]
    [RegisterResource("Calibration\\Report\\ReportResources.xaml")]
    public class ProbeCalibrationVM : ReportPageBaseVM, IProbeCalibrationVM
    {
        /// <summary>
        /// Leaves every table view model null and IsQuickCheck false.
        /// </summary>
        public ProbeCalibrationVM()
        {
        }

        public ProbeCalibrationVM(ICalibrationReadModel readModel, IDeviceDetailsProvider deviceDetailsProvider,
            bool isQuickCheck) : base(readModel, deviceDetailsProvider)
        {
            IsQuickCheck = isQuickCheck;
            // The flag picks the hardware record shown in the details table. Through
            // ProbeCalibrationData(IsQuickCheck), it also picks the data behind the admittance,
            // tone, reflex and pressure tables.
            var probe = IsQuickCheck ? DeviceDetails.HardwareInfo.ScreenerProbe : DeviceDetails.HardwareInfo.DiagnosticProbe;

            // The Construct calls must run before the matching Fill calls, because those call
            // InitializeTable on the tables created here. The pressure and details tables are
            // instead created inside their own Fill methods.
            ConstructProbeAdmittanceVM();
            ConstructProbeToneLevelsVM(ReadModel.MicrophoneCorrection(true) != null, ReadModel.Settings.ShowFinalReading, ReadModel.Settings.ShowFrequencyReading);
            ConstructReflexIpsiLevelsVM(ReadModel.MicrophoneCorrection(true) != null, ReadModel.Settings.ShowFinalReading, ReadModel.Settings.ShowFrequencyReading);

            FillProbePressureVM(ReadModel.ProbeCalibrationData(IsQuickCheck).PressureCalibration);

            FillAdmittanceCalibrationData();
            FillProbeToneLevels();
            FillReflexIpsiLevels();

            FillDeviceDetails(probe);
        }

        /// <summary>
        /// Tears down the details, pressure, admittance, probe tone and reflex tables, then the
        /// base page. It needs the data constructor to have run, since these properties are
        /// otherwise null.
        /// </summary>
        public override void Teardown()
        {
            ProbeDetailsVM.Teardown();
            ProbePressureVM.Teardown();
            ProbeAdmittanceVM.Teardown();
            ProbeToneLevelsVM.Teardown();
            ReflexIpsiLevelsVM.Teardown();
            base.Teardown();
        }

        /// <summary>
        /// Fills the admittance table with one row per calibration frequency, and the deviation
        /// table with one row of 226 Hz deviations.
        /// </summary>
        private void FillAdmittanceCalibrationData()
        {
            List<CalibrationAdmittanceData> admittanceData = ReadModel.ProbeCalibrationData(IsQuickCheck).AdmittanceCalibration;
            // Frequency is shown in whole Hz, and H0 and Y0 use ToStringIngineer with five
            // decimals. The gain/phase cell shows NotAvailable only when both are exactly 0. For
            // example, gain 1.02 and phase 0 still prints "1.02000  ∠0.00000".
            ProbeAdmittanceVM.InitializeTable(admittanceData.Select(d => new MultiPropertyListEntryVM(
                $"{d.Frequency:F0} Hz",
                StringHelper.ToStringIngineer(d.H0, "F5"),
                StringHelper.ToStringIngineer(d.Y0, "F5"),
                d.CorrectionGain == 0 && d.CorrectionPhase == 0 ? StringResource.NotAvailable : $"{d.CorrectionGain:F5}  ∠{d.CorrectionPhase:F5}")));

            // Each deviation is formatted to three decimals through ToNiceNaNString.
            List<string> deviations = ReadModel.ProbeCalibrationData(IsQuickCheck).GetAdmittanceDeviations_226Hz()
                .Select(d => Utils.ToNiceNaNString(d, "F3")).ToList();
            // The unit label becomes the first cell, so it sits under the CalibrationCavity
            // header, and the deviation values follow under the cavity columns.
            deviations.Insert(0, "mmho");
            ProbeAdmittanceDeviationVM.InitializeTable(new List<MultiPropertyListEntryVM>
            {
                new MultiPropertyListEntryVM(deviations.ToArray())
            });
        }

        protected void ConstructProbeAdmittanceVM()
        {
            var headers = new[]
            {
                StringResource.ProbetoneFrequency,
                "H₀",
                "Y₀ (mmho)",
                StringResource.AdmittanceCalibGainUnlinearity
            };
            // A four-column table whose headers are frequency, H₀, Y₀ and gain/phase, matching the
            // four values of each admittance row.
            ProbeAdmittanceVM = new MultiPropertyListVM(4, 110, headers)
            {
                ColWidth1 = new System.Windows.GridLength(85),
                MainHeader = StringResource.AdmittanceCalibrationData
            };
            // A five-column table holding the single row built in FillAdmittanceCalibrationData.
            // It shares MainHeader with the admittance table and adds the 226 Hz subheader.
            ProbeAdmittanceDeviationVM = new MultiPropertyListVM(5, 60, new[]
            {
                StringResource.CalibrationCavity,
                "0.5 cc",
                "2.0 cc",
                "5.0 cc",
                "H.F."
            })
            {
                ColWidth1 = new System.Windows.GridLength(80),
                MainHeader = StringResource.AdmittanceCalibrationData,
                SubHeader = StringResource.AdmittanceDeveationAt226Hz
            };
        }

        /// <summary>
        /// Column order must match GetEntry for CalibrationProbeToneSignalLevel: signal, target,
        /// sensitivity, optional mic correction, correction, optional final reading, optional
        /// frequency reading. With no options this gives 4 columns; with all three it gives 7.
        /// </summary>
        protected void ConstructProbeToneLevelsVM(bool miccorr, bool finalreading, bool frequencyReading)
        {
            var headers = new List<string>
            {
                StringResource.LevelSignal,
                StringResource.LevelTarget + Environment.NewLine + "(dB SPL)",
                StringResource.LevelSensitivity + Environment.NewLine + "(dB SPL @ 1 V)"
            };
            if (miccorr)
            {
                headers.Add(StringResource.MicrophoneCorrection + "(dB)");
            }
            headers.Add(StringResource.LevelCorrection + Environment.NewLine + "(dB)");
            if (finalreading)
            {
                headers.Add(StringResource.LevelFinalReading + Environment.NewLine + "(dB SPL)");
            }
            if (frequencyReading)
            {
                headers.Add(StringResource.FrequencyReading + " (Hz)");
            }

            // headers.Count sets the column count, so the table width follows the flags.
            ProbeToneLevelsVM = new MultiPropertyListVM(headers.Count, 85, headers.ToArray())
            {
                MainHeader = StringResource.ProbeToneLevelCalibration
            };
        }

        /// <summary>
        /// Same pattern as the probe tone headers, with RETSPL after the signal. This gives 5
        /// columns with no options and 8 with all three, in the order GetEntry for
        /// CalibrationReflexLevel adds cells.
        /// </summary>
        protected void ConstructReflexIpsiLevelsVM(bool miccorr, bool finalreading, bool frequencyReading)
        {
            var headers = new List<string>
            {
                StringResource.LevelSignal,
                StringResource.LevelRETSPL + Environment.NewLine + "(dB)",
                StringResource.LevelTarget + Environment.NewLine + "(dB SPL)",
                StringResource.LevelSensitivity + Environment.NewLine + "(dB SPL @ 1 V)"
            };
            if (miccorr)
            {
                headers.Add(StringResource.MicrophoneCorrection + "(dB)");
            }
            headers.Add(StringResource.LevelCorrection + Environment.NewLine + "(dB)");
            if (finalreading)
            {
                headers.Add(StringResource.LevelFinalReading + Environment.NewLine + "(dB SPL)");
            }
            if (frequencyReading)
            {
                headers.Add(StringResource.FrequencyReading + " (Hz)");
            }

            ReflexIpsiLevelsVM = new MultiPropertyListVM(headers.Count, 85, headers.ToArray())
            {
                MainHeader = StringResource.ReflexIpsiStimulsLevelCalibration
            };
        }

        /// <summary>
        /// Builds one probe tone row. The tone is shown in whole Hz and the other numbers to one
        /// decimal, with sensitivity first passed through To_dB_SPL_1V. Optional cells go through
        /// ToNiceNaNString.
        /// </summary>
        private MultiPropertyListEntryVM GetEntry(CalibrationProbeToneSignalLevel l, bool miccorr, bool finalreading, bool frequencyReading)
        {
            var x = new List<string>();

            x.Add(l.ProbeTone.ToString("F0") + " Hz");
            x.Add(l.TargetSPL.ToString("F1"));
            x.Add(Utils.To_dB_SPL_1V(l.Sensitivity).ToString("F1"));
            if (miccorr)
            {
                x.Add(Utils.ToNiceNaNString(l.MicCorr, "F1"));
            }
            x.Add(l.Correction_dB.ToString("F1"));
            if (finalreading)
            {
                x.Add(Utils.ToNiceNaNString(l.FinalReading, "F1"));
            }
            if (frequencyReading)
            {
                x.Add(Utils.ToNiceNaNString(l.FrequencyReading, "F1"));

            }
            return new MultiPropertyListEntryVM(x.ToArray());
        }

        /// <summary>
        /// Builds one reflex row: the signal name from EnumUtil, then RETSPL, then the same level
        /// cells as a probe tone row.
        /// </summary>
        private static MultiPropertyListEntryVM GetEntry(CalibrationReflexLevel l, bool miccorr, bool finalreading, bool frequencyReading)
        {
            var x = new List<string>();

            x.Add(EnumUtil.ReflexSignalTypeToString(l.Signal));
            x.Add(l.RETSPL.ToString("F1"));
            x.Add(l.TargetSPL.ToString("F1"));
            x.Add(Utils.To_dB_SPL_1V(l.Sensitivity).ToString("F1"));
            if (miccorr)
            {
                x.Add(Utils.ToNiceNaNString(l.MicCorr, "F1"));
            }
            x.Add(l.Correction_dB.ToString("F1"));
            if (finalreading)
            {
                x.Add(Utils.ToNiceNaNString(l.FinalReading, "F1"));
            }
            if (frequencyReading)
            {
                x.Add(Utils.ToNiceNaNString(l.FrequencyReading, "F1"));
            }
            return new MultiPropertyListEntryVM(x.ToArray());
        }

        private void FillProbeToneLevels()
        {
            CalibrationProbeToneSignalLevels x = ReadModel.ProbeCalibrationData(IsQuickCheck).ProbeToneSignalLevels;
            // The flags are recomputed from the same sources the constructor used for the headers,
            // so each row's cells line up with the columns built earlier.
            bool miccorr = ReadModel.MicrophoneCorrection(true) != null;
            bool finalreading = ReadModel.Settings.ShowFinalReading;
            bool frequencyReading = ReadModel.Settings.ShowFrequencyReading;
            ProbeToneLevelsVM.InitializeTable(x.Levels.Select(l => GetEntry(l, miccorr, finalreading, frequencyReading)));
            // This subheader is built from the coupler with fixed arguments 85 and false. The
            // reflex table instead passes its own Target_dB and HL_Calibration.
            ProbeToneLevelsVM.SubHeader = Utils.GetReportLevelSubHeader(85, false, x.Coupler);
        }

        private void FillReflexIpsiLevels()
        {
            CalibrationReflexLevels x = ReadModel.ProbeCalibrationData(IsQuickCheck).ReflexLevels;
            bool miccorr = ReadModel.MicrophoneCorrection(true) != null;
            bool finalreading = ReadModel.Settings.ShowFinalReading;
            bool frequencyReading = ReadModel.Settings.ShowFrequencyReading;
            ReflexIpsiLevelsVM.InitializeTable(x.Levels.Select(l => GetEntry(l, miccorr, finalreading, frequencyReading)));
            ReflexIpsiLevelsVM.SubHeader = Utils.GetReportLevelSubHeader(x.Target_dB, x.HL_Calibration, x.Coupler);
        }

        /// <summary>
        /// Sets the headline from the probe kind, copies the serial to the page, and builds the
        /// probe details table.
        /// </summary>
        protected void FillDeviceDetails(Probe probe)
        {
            HeadLine = StringResource.CYROTIAZodiac + " " +
                               (IsQuickCheck ? StringResource.QuickCheckProbe : StringResource.DiagnosticProbe);
            ProbeDetailsVM = new PropertyListVM
            {
                MainHeader = StringResource.ProbeDetails
            };
            

            Serial = probe.SerialNumber;

            ProbeDetailsVM.InitializeTable(
                new List<PropertyListEntryVM>
                {
                    new PropertyListEntryVM(StringResource.SerialNumber, probe.SerialNumber),
                    new PropertyListEntryVM(StringResource.HardwareVersion, probe.HardwareVersion),
                    new PropertyListEntryVM(StringResource.CalibrationDate, probe.CalibrationDate.ToShortDateString()),
                    new PropertyListEntryVM(StringResource.CalibrationStandard,
                        Utils.ToMultiLineString(probe.CalibrationStandard)),
                    new PropertyListEntryVM(StringResource.CalibrationOperatorId, probe.CalibrationId),
                    new PropertyListEntryVM(StringResource.AdmittanceCalDate,
                        probe.AdmittanceCalibrationDate.ToShortDateString()),
                    new PropertyListEntryVM(StringResource.ProductionDate, probe.ProductionDate.ToShortDateString())
                });

            // The SLM microphone correction row is appended after the seven fixed rows only when a
            // correction exists. If ReadModel were null, the null-conditional call yields null and
            // the row is skipped.
            var mc = ReadModel?.MicrophoneCorrection(true);
            if (mc != null)
            {
                ProbeDetailsVM.Table.Add(new PropertyListEntryVM(StringResource.SLMMicrophoneCorrection, mc.GetShortInfo()));
            }
        }

        /// <summary>
        /// The table and its headers are created before the null check. When points is null, the
        /// section still exists with an empty body.
        /// </summary>
        protected void FillProbePressureVM(IList<CalibrationPressurePoint> points)
        {
            ProbePressureVM = new MultiPropertyListVM(4, 60)
            { MainHeader = StringResource.PressureSensorCalibration, Header1 = StringResource.PressureTarget, Header2 = StringResource.PressureProbe, Header3 = StringResource.PressureCorrection, Header4 = StringResource.PressureGaugeReading };

            if (points == null)
            {
                return;
            }

            // Correction is Value minus Reading. For example, Value 200.0 and Reading 197.5 give
            // "2.5", while Target is printed as a whole number.
            ProbePressureVM.InitializeTable(points.Select(p => new MultiPropertyListEntryVM
            { Value1 = Utils.ToNiceNaNString(p.Target, "F0"), Value2 = Utils.ToNiceNaNString(p.Value, "F1"), Value3 = Utils.ToNiceNaNString(p.Value - p.Reading, "F1"), Value4 = Utils.ToNiceNaNString(p.Reading, "F1") }));
        }

        public PropertyListVM ProbeDetailsVM { get; set; }
        public MultiPropertyListVM ProbeAdmittanceVM { get; set; }
        public MultiPropertyListVM ProbeAdmittanceDeviationVM { get; set; }
        public MultiPropertyListVM ProbePressureVM { get; set; }
        public MultiPropertyListVM ProbeToneLevelsVM { get; set; }
        public MultiPropertyListVM ReflexIpsiLevelsVM { get; set; }
        /// <summary>
        /// Set only in the data constructor.
        /// </summary>
        public bool IsQuickCheck { get; private set; }

    }
}
