/*
 * Builds Bekesy MeasurementConditions from raw signal settings. The ear comes from the first
 * signal output through ParserHelper.GetEar, and the transducer comes from that output and the
 * first transducer type. The intensity unit is passed through unchanged, and the frequency update
 * method is mapped value by value. Unexpected enum values are reported through IDebug and replaced
 * by a fallback, so a result is still produced.
 */
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.Audiometry.BekesyModel.Interface;
using ValdaVan.Modules.Common.EnvironmentServices.Interface;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;
using Intensity = IxbeVel.Audiometry.Interface;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    internal static class BekesyMeasurementConditionsHelper
    {
        public static MeasurementConditions ParseBekesyConditions(BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod frequencyUpdateMethod,
            Intensity.Intensity.IntensityUnit intensityUnit,
            TSignalType signalType1,
            TSignalOutput signalOutput1,
            TTransType transType1,
            bool pulsedStimulus,
            IDebug debug)
        {
            return new MeasurementConditions(
                ParseEar(signalOutput1, debug),
                ParserHelper.GetTransducer(signalOutput1, transType1),
                intensityUnit,
                ParseFrequencyUpdateMethod(frequencyUpdateMethod, debug),
                pulsedStimulus == true ? BekesyModel.Interface.SignalType.Pulsed : BekesyModel.Interface.SignalType.Continuous);
        }

        static FrequencyUpdateMethod ParseFrequencyUpdateMethod(BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod frequencyUpdateMethod, IDebug debug)
        {
            switch (frequencyUpdateMethod)
            {
                case BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.Bekesy:
                    return FrequencyUpdateMethod.Bekesy;
                case BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.DualTone:
                    return FrequencyUpdateMethod.DualTone;
                case BriteMex.Data.Audiogram.Aud200_8.FrequencyUpdateMethod.Pip:
                    return FrequencyUpdateMethod.Pip;
                // Any value other than the three known methods is reported and becomes Unknown.
                default:
                    debug.Fail("Unexpected value of frequencyUpdateMethod");
                    return FrequencyUpdateMethod.Unknown;
            }
        }

        static Interface.Ear ParseEar(BriteMex.Data.Audiogram.AudCommon.TSignalOutput signalOutput, IDebug debug)
        {
            switch (ParserHelper.GetEar(signalOutput))
            {
                case Interface.Ears.Right:
                    return Interface.Ear.Right;
                case Interface.Ears.Left:
                    return Interface.Ear.Left;
                case Interface.Ears.None:
                case Interface.Ears.Both:
                // None, Both or an unknown value is reported and mapped to Left, the same fallback
                // AblbParser uses.
                default:
                    debug.Fail("Unexpected value of signalOutput");
                    return Interface.Ear.Left;
            }
        }
    }
}
