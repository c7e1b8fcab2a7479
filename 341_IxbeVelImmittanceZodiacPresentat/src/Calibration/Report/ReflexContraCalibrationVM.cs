/*
 * Builds the report page view model for one contralateral reflex phone, insert or supra-aural,
 * from the calibration read model. The constructor picks the phone record and works out once
 * whether a microphone correction exists for that phone's type. It passes that flag to both the
 * header builder and the row builder, so each row's cells match the table's headers. It then fills
 * the phone details and the reflex level table. Teardown releases both tables before the base
 * page.
 */
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.DeviceValues.Interface;
using IxbeVel.Immittance.Presentation;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration.Model;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface;
using IxbeVel.ReportBuilder.ReportBuilderModel.Interface.MultiPage;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report
{
    /// <summary>
    /// Registered in the DI container as IReflexContraCalibrationVM, with the shared report
    /// resources.
    /// </summary>
    [RegisterType(typeof(IReflexContraCalibrationVM))]
    [RegisterResource("Calibration\\Report\\ReportResources.xaml")]
    public class ReflexContraCalibrationVM : ReportPageBaseVM, IReflexContraCalibrationVM
    {
        
        private readonly bool _insert;
        private readonly bool _miccorr;
        /// <summary>
        /// The microphone correction flag is stored so that FillReflexContraLevels uses exactly the
        /// value the headers were built with.
        /// </summary>
        private readonly ContraPhoneCalibration _cpc;

        /// <summary>
        /// Leaves the fields at their defaults and both tables null.
        /// </summary>
        public ReflexContraCalibrationVM()
        {
        }

        public ReflexContraCalibrationVM(ICalibrationReadModel readModel, IDeviceDetailsProvider deviceDetailsProvider, bool insert) : base(readModel, deviceDetailsProvider)
        {
            _insert = insert;
            // True picks the insert contra phone; false picks the supra-aural one.
            _cpc = insert ? readModel.InsertContraPhone : readModel.SupraContraPhone;
            // The argument comes from the chosen phone's Details.Type rather than from the insert
            // flag. FillDeviceDetails makes the same test.
            _miccorr = readModel.MicrophoneCorrection(_cpc.Details.Type == ContraPhoneType.InsertContraPhone) != null;
            // Must run before FillReflexContraLevels, which calls InitializeTable on the table
            // created here.
            ConstructReflexLevelsVM(_miccorr, ReadModel.Settings.ShowFinalReading, ReadModel.Settings.ShowFrequencyReading);
            FillDeviceDetails(_cpc.Details);
            FillReflexContraLevels(_cpc.Levels);
        }

        public override void Teardown()
        {
            PhoneDetailsVM.Teardown();
            ReflexLevelsVM.Teardown();
            base.Teardown();
        }

        /// <summary>
        /// Columns are signal, RETSPL, target, sensitivity, optional mic correction, correction,
        /// optional final reading and optional frequency reading. That is 5 to 8 columns, in the
        /// same order GetEntry adds cells.
        /// </summary>
        protected void ConstructReflexLevelsVM(bool miccorr, bool finalreading, bool frequencyReading)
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

            ReflexLevelsVM = new MultiPropertyListVM(headers.Count, 85, headers.ToArray())
            {
                MainHeader = StringResource.ReflexContraStimulsLevelCalibration
            };
        }

        /// <summary>
        /// Builds one reflex row in the header order. Sensitivity goes through To_dB_SPL_1V, and
        /// optional cells go through ToNiceNaNString.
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

        private void FillReflexContraLevels(CalibrationReflexLevels levels)
        {
            bool finalreading = ReadModel.Settings.ShowFinalReading;
            bool frequencyReading = ReadModel.Settings.ShowFrequencyReading;
            // The settings are read again here; they must agree with the values passed when the
            // headers were built, or cells shift columns.
            ReflexLevelsVM.InitializeTable(levels.Levels.Select(l => GetEntry(l, _miccorr, finalreading, frequencyReading)));
            ReflexLevelsVM.SubHeader = Utils.GetReportLevelSubHeader(levels.Target_dB, levels.HL_Calibration, levels.Coupler);
        }

        protected void FillDeviceDetails(ContraPhone phone)
        {
            // The headline and the type row both test phone.Type. InsertContraPhone gives the
            // insert labels, and any other type gives the supra-aural labels.
            HeadLine = StringResource.CYROTIAZodiac + " " + (phone.Type == ContraPhoneType.InsertContraPhone ? StringResource.InsertContraPhone : StringResource.SupraauralContraPhone);
            PhoneDetailsVM = new PropertyListVM
            {
                MainHeader = StringResource.PhoneDetails
            };

            Serial = phone.SerialNumber;

            var table = new List<PropertyListEntryVM>();
            table.Add(new PropertyListEntryVM(StringResource.SerialNumber, phone.SerialNumber));
            table.Add(new PropertyListEntryVM(StringResource.PhoneType, phone.Type == ContraPhoneType.InsertContraPhone ? StringResource.InsertPhone : StringResource.SupraAuralPhone));
            table.Add(new PropertyListEntryVM(StringResource.CalibrationDate, phone.CalibrationDate.ToShortDateString()));
            table.Add(new PropertyListEntryVM(StringResource.CalibrationStandard, Utils.ToMultiLineString(phone.CalibrationStandard)));
            table.Add(new PropertyListEntryVM(StringResource.CalibrationOperatorId, phone.CalibrationId));
            table.Add(new PropertyListEntryVM(StringResource.ProductionDate, phone.ProductionDate.ToShortDateString()));
            // Table is replaced by a new collection of the six fixed rows. The microphone
            // correction row may then be appended after them.
            PhoneDetailsVM.Table = new System.Collections.ObjectModel.ObservableCollection<PropertyListEntryVM>(table);

            // The lookup uses the same insert test as the constructor, so the row appears exactly
            // when the mic correction column does.
            var mc = ReadModel?.MicrophoneCorrection(phone.Type == ContraPhoneType.InsertContraPhone);
            if (mc != null)
            {
                PhoneDetailsVM.Table.Add(new PropertyListEntryVM(StringResource.SLMMicrophoneCorrection, mc.GetShortInfo()));
            }
        }
        public MultiPropertyListVM ReflexLevelsVM { get; set; }
        public PropertyListVM PhoneDetailsVM { get; set; }
    }
}
