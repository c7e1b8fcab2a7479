/*
 * Design-time contra reflex calibration report page. It sets the page header fields, builds the
 * reflex level list, fills device details from a soft contra phone and loads one sample row per
 * reflex signal.
 */
using System.Collections.Generic;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration;
using IxbeVel.Immittance.Zodiac.Presentation.Calibration.Report;
using NorsaVel.FeatureLicense.Util;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Presentation;
using EnumUtil = IxbeVel.Immittance.Presentation.EnumUtil;
using IxbeVel.Immittance.TestModel.Interface;
using System;

namespace IxbeVel.Immittance.Zodiac.Presentation.DesignData
{
    public class ReflexContraCalibrationVMDD : ReflexContraCalibrationVM
    {
        public ReflexContraCalibrationVMDD()
        {
            this.Page = 1;
            this.Pages = 6;
            this.Serial = "27272772727272";
            this.HeadLine = StringResource.CYROTIAZodiac + " " + StringResource.QuickCheckProbe;
            this.DateString = DateTime.Now.ToShortDateString();

            // The date argument is now minus 100 days, 100 hours, 100 minutes and 100 seconds,
            // that is 104 days, 5 hours, 41 minutes and 40 seconds back.
            ContraPhone contraPhone = new ContraPhone("23838833", DateTime.Now.Subtract(new TimeSpan(100, 100, 100, 100)), ContraPhoneType.Soft) { CalibrationStandard = CalibrationStandard.Licensed };

            // Unlike the probe page, this page passes true for all three delete flags.
            this.ConstructReflexLevelsVM(/* deleteReflexLevels */ true, /* deleteSigLevels */ true, /* deleteContraLevels */ true);

            this.FillDeviceDetails(contraPhone);

            var reflexValues = new List<MultiPropertyListEntryVM>();
            foreach (ReflexSignalType signalType in Utils.ReflexSignals)
            {
                // Each row has six cells: the signal label, then five fixed sample values.
                reflexValues.Add(new MultiPropertyListEntryVM(
                    new string[] { EnumUtil.ReflexSignalTypeToString(signalType), "100", "5", "134,4", "1.2", "85,2" }));
            }
            this.ReflexLevelsVM.InitializeTable(reflexValues);
        }
    }
}
