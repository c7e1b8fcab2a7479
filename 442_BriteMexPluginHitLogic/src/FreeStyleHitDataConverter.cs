/*
 * Converts free-style hit measurements in both directions between the plugin's model
 * (FreeStyleMeasurement, FreeStyleMeasSetup and the driver curve points) and the T-prefixed record
 * types. The internal ToNoah and FromNoah entry points convert the setup first and then copy each
 * curve point by point. Colour, test type and coupler type are handed to smaller overloads or to
 * HitDataConverter. Levels cross the boundary as integers in tenths. Each test type's settings are
 * packed into a positional integer Parameters list, so the write order in the setup ToNoah must
 * match the read order in the setup FromNoah.
 */
using System;
using System.Collections.Generic;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit.Hit200_2;
using BriteMex.Drivers.AuricalHit;
using BriteMex.Plugin.Hit.Common;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;
using FrequencyPoint = BriteMex.Drivers.AuricalHit.FrequencyPoint;
using InputOutputPoint = BriteMex.Drivers.AuricalHit.InputOutputPoint;

namespace BriteMex.Plugin.Hit.Logic
{
    public static class FreeStyleHitDataConverter
    {
        /// <summary>
        /// Builds the record. The setup is always converted, but each curve is copied only when the
        /// source list is non-null, so a null curve leaves the record's collection as its
        /// constructor made it.
        /// </summary>
        internal static TFreeStyleMeasurement ToNoah(FreeStyleMeasurement fm)
        {
            var noah = new TFreeStyleMeasurement();

            noah.Setup = ToNoah(fm.Setup);

            if (fm.FrequencyCurve != null)
            {
                foreach (var fp in fm.FrequencyCurve)
                {
                    noah.FrequencyCurve.Add(ToNoah(fp));
                }
            }
            
            if (fm.IoCurve != null)
            {
                foreach (var iopoint in fm.IoCurve)
                {
                    noah.IoCurve.Add(ToNoah(iopoint));
                }
            }

            return noah;
        }

        /// <summary>
        /// Freq passes through as a whole number, while Input and Output are stored in tenths. For
        /// example, Input 65.37 becomes 653.7, which Convert.ToInt16 rounds to 654. A value whose
        /// tenths fall outside the Int16 range, such as anything above 3276.7, makes Convert throw
        /// OverflowException.
        /// </summary>
        private static BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint ToNoah(FrequencyPoint p)
        {
            return new BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint
            {
                Freq = Convert.ToInt16(p.Freq),
                Input = Convert.ToInt16(p.Input*10),
                Output = Convert.ToInt16(p.Output*10)
            };
        }

        /// <summary>
        /// Uses the same tenths encoding as the frequency point, but carries no frequency.
        /// </summary>
        private static BriteMex.Data.RemHit.RemHit200.TIOMeasPoint ToNoah(InputOutputPoint p)
        {
            return new BriteMex.Data.RemHit.RemHit200.TIOMeasPoint
            {
                Input = Convert.ToInt16(p.Input*10),
                Output = Convert.ToInt16(p.Output*10)
            };
        }

        /// <summary>
        /// Copies the common fields, then appends the settings for the chosen test type to
        /// Parameters in a fixed order that the setup FromNoah reads back by index.
        /// </summary>
        private static TFreeStyleMeasSetup ToNoah(FreeStyleMeasSetup setup)
        {
            var noah = new TFreeStyleMeasSetup
            {
                CurveColor = ToNoah(setup.CurveColor),
                HiTestType = ToNoah(setup.HiTestType),
                CurveStyle = setup.CurveStyle,
                Comment = setup.Comment,
                CouplerType = HitDataConverter.ToTCouplerType(setup.CouplerType),
                ViewAsGain = setup.ViewAsGain,
                Parameters = new VarListByValue<int>()
            };
            
            // A test type with no case here, such as None, leaves Parameters empty.
            switch (setup.HiTestType)
            {
                case HiTestTypes.FftAvg:
                    // FftAvg writes the level in tenths, the transducer's enum value and the
                    // duration at positions 0 to 2, and keeps McfId apart as the first entry of
                    // Attributes.
                    noah.Parameters.Add(Convert.ToInt32(setup.FftAvg.LevelRms_dB*10));
                    noah.Parameters.Add(Convert.ToInt32(setup.FftAvg.Transducer));
                    noah.Parameters.Add(Convert.ToInt32(setup.FftAvg.Duration));
                    noah.Attributes.Add(setup.FftAvg.McfId);
                    break;

                case HiTestTypes.FreeStyleInputOutput:
                    // The frequency is stored in Hz through StandardIoFrequencyToHz, and FromNoah
                    // maps it back with ToStandardIo.
                    noah.Parameters.Add(
                        Convert.ToInt32(Common.Converter.StandardIoFrequencyToHz(setup.InputOutput.Frequency)));
                    // The start, stop and step levels are multiplied by 10 here and divided by 10
                    // when read back.
                    noah.Parameters.Add(setup.InputOutput.StartLevel*10);
                    noah.Parameters.Add(setup.InputOutput.StopLevel*10);
                    noah.Parameters.Add(setup.InputOutput.StepSize*10);
                    break;

                case HiTestTypes.Live:
                    noah.Parameters.Add(Convert.ToInt32(setup.Live.Duration));
                    break;

                case HiTestTypes.SingleTone:
                    noah.Parameters.Add(Convert.ToInt32(setup.SingleTone.Frequency));
                    noah.Parameters.Add(Convert.ToInt32(setup.SingleTone.LevelRms_dB*10));
                    noah.Parameters.Add(Convert.ToInt32(setup.SingleTone.Duration));
                    break;

                case HiTestTypes.StdSweep:
                    noah.Parameters.Add(Convert.ToInt32(setup.StdSweep.SignalLevel*10));
                    noah.Parameters.Add(Convert.ToInt32(setup.StdSweep.StartFrequency));
                    noah.Parameters.Add(Convert.ToInt32(setup.StdSweep.StopFrequency));
                    // Points per octave are stored as the number from Converter.ToValue and
                    // restored with ToPointsPerOctave.
                    noah.Parameters.Add(Common.Converter.ToValue(setup.StdSweep.FreqsPerOctave));
                    break;

                case HiTestTypes.TeleSweep:
                    noah.Parameters.Add(Convert.ToInt32(setup.TeleSweep.MagneticInputLevel*10));
                    noah.Parameters.Add(Convert.ToInt32(setup.TeleSweep.StartFrequency));
                    noah.Parameters.Add(Convert.ToInt32(setup.TeleSweep.StopFrequency));
                    noah.Parameters.Add(Common.Converter.ToValue(setup.TeleSweep.FreqsPerOctave));
                    break;
            }
            
            return noah;
        }

        /// <summary>
        /// Copies the alpha, red, green and blue channels one for one.
        /// </summary>
        private static TColor ToNoah(System.Windows.Media.Color c)
        {
            return new TColor
            {
                A = c.A,
                R = c.R,
                G = c.G,
                B = c.B
            };
        }

        /// <summary>
        /// Maps each known test type one to one. Any other value, including None, falls through to
        /// TimeSignal, which FromNoah maps back to None.
        /// </summary>
        private static THiTestType ToNoah(HiTestTypes type)
        {
            switch (type)
            {
                case HiTestTypes.StdSweep:
                    return THiTestType.StandardSweep;
                case HiTestTypes.TeleSweep:
                    return THiTestType.TeleSweep;
                case HiTestTypes.FftAvg:
                    return THiTestType.FftAvg;
                case HiTestTypes.SingleTone:
                    return THiTestType.SingleTone;
                case HiTestTypes.FreeStyleInputOutput:
                    return THiTestType.InputOutput;
                case HiTestTypes.Live:
                    return THiTestType.Live;
            }
            return THiTestType.TimeSignal; 
        }

        /// <summary>
        /// Mirrors the measurement ToNoah. Each curve list is created only when the record's curve
        /// is non-null, so a null curve keeps whatever the new FreeStyleMeasurement starts with.
        /// </summary>
        internal static FreeStyleMeasurement FromNoah(TFreeStyleMeasurement fm)
        {
            var x = new FreeStyleMeasurement();

            x.Setup = FromNoah(fm.Setup);

            if (fm.FrequencyCurve != null)
            {
                x.FrequencyCurve = new List<FrequencyPoint>();
                foreach (BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint fp in fm.FrequencyCurve)
                {
                    x.FrequencyCurve.Add(FromNoah(fp));
                }
            }

            if (fm.IoCurve != null)
            {
                x.IoCurve = new List<InputOutputPoint>();
                foreach (BriteMex.Data.RemHit.RemHit200.TIOMeasPoint iopoint in fm.IoCurve)
                {
                    x.IoCurve.Add(FromNoah(iopoint));
                }
            }

            return x;
        }

        private static FrequencyPoint FromNoah(BriteMex.Data.RemHit.RemHit200.TFreqMeasPoint p)
        {
            // Undoes the tenths encoding: a stored Input of 654 reads back as 65.4, so any
            // precision below 0.1 that was dropped on the way out is not recovered.
            return new FrequencyPoint(p.Freq, 0.1*p.Input, 0.1*p.Output);
        }

        private static InputOutputPoint FromNoah(BriteMex.Data.RemHit.RemHit200.TIOMeasPoint p)
        {
            return new InputOutputPoint(0.1*p.Input, 0.1*p.Output);
        }

        /// <summary>
        /// Restores the common fields, then reads Parameters by position according to the mapped
        /// test type.
        /// </summary>
        private static FreeStyleMeasSetup FromNoah(TFreeStyleMeasSetup ext)
        {
            var setup = new FreeStyleMeasSetup
            {
                CurveColor = FromNoah(ext.CurveColor),
                HiTestType = FromNoah(ext.HiTestType),
                CurveStyle = ext.CurveStyle,
                Comment = ext.Comment,
                CouplerType = HitDataConverter.FromTCouplerType(ext.CouplerType),
                ViewAsGain = ext.ViewAsGain
            };
            
            // For None, which comes from TimeSignal or any unmatched type, no case matches and the
            // type-specific settings keep their defaults.
            switch (setup.HiTestType)
            {
                case HiTestTypes.FftAvg:
                    // Each case reads only when the list holds at least as many entries as ToNoah
                    // writes for that type, three here. A shorter list leaves the setup's own
                    // defaults untouched instead of being read in part.
                    if (ext.Parameters.Count > 2)
                    {
                        setup.FftAvg.LevelRms_dB = 0.1*ext.Parameters[0];
                        setup.FftAvg.Transducer = (HitBoxTransducer) ext.Parameters[1];
                        setup.FftAvg.Duration = ext.Parameters[2];
                    }
                    // McfId is read separately from Parameters, so it is restored even when the
                    // parameter list is short.
                    if (ext.Attributes.Count > 0)
                    {
                        setup.FftAvg.McfId = ext.Attributes[0];
                    }
                    break;

                case HiTestTypes.FreeStyleInputOutput:
                    if (ext.Parameters.Count > 3)
                    {
                        setup.InputOutput.Frequency = Common.Converter.ToStandardIo(ext.Parameters[0], true);
                        // Parameters are ints, so this is integer division: a stored 650 gives
                        // back a StartLevel of 65.
                        setup.InputOutput.StartLevel = ext.Parameters[1]/10;
                        setup.InputOutput.StopLevel = ext.Parameters[2]/10;
                        setup.InputOutput.StepSize = ext.Parameters[3]/10;
                    }
                    break;

                case HiTestTypes.Live:
                    if (ext.Parameters.Count > 0)
                    {
                        setup.Live.Duration = ext.Parameters[0];
                    }
                    break;

                case HiTestTypes.SingleTone:
                    if (ext.Parameters.Count > 2)
                    {
                        setup.SingleTone.Frequency = ext.Parameters[0];
                        setup.SingleTone.LevelRms_dB = 0.1*ext.Parameters[1];
                        setup.SingleTone.Duration = ext.Parameters[2];
                    }
                    break;

                case HiTestTypes.StdSweep:
                    if (ext.Parameters.Count > 3)
                    {
                        setup.StdSweep.SignalLevel = ext.Parameters[0]/10;
                        setup.StdSweep.StartFrequency = ext.Parameters[1];
                        setup.StdSweep.StopFrequency = ext.Parameters[2];
                        // Converts the stored number back with ToPointsPerOctave, the counterpart
                        // of Converter.ToValue used when writing.
                        setup.StdSweep.FreqsPerOctave = Common.Converter.ToPointsPerOctave(ext.Parameters[3]);
                    }
                    break;

                case HiTestTypes.TeleSweep:
                    if (ext.Parameters.Count > 3)
                    {
                        setup.TeleSweep.MagneticInputLevel = 0.1*ext.Parameters[0];
                        setup.TeleSweep.StartFrequency = ext.Parameters[1];
                        setup.TeleSweep.StopFrequency = ext.Parameters[2];
                        setup.TeleSweep.FreqsPerOctave = Common.Converter.ToPointsPerOctave(ext.Parameters[3]);
                    }
                    break;
            }

            return setup;
        }

        private static System.Windows.Media.Color FromNoah(TColor c)
        {
            return new System.Windows.Media.Color
            {
                A = c.A,
                R = c.R,
                G = c.G,
                B = c.B
            };
        }

        /// <summary>
        /// Inverts the test-type ToNoah. TimeSignal and any unmatched value become None.
        /// </summary>
        private static HiTestTypes FromNoah(THiTestType type)
        {
            switch (type)
            {
                case THiTestType.StandardSweep:
                    return HiTestTypes.StdSweep;
                case THiTestType.TeleSweep:
                    return HiTestTypes.TeleSweep;
                case THiTestType.FftAvg:
                    return HiTestTypes.FftAvg;
                case THiTestType.SingleTone:
                    return HiTestTypes.SingleTone;
                case THiTestType.InputOutput:
                    return HiTestTypes.FreeStyleInputOutput;
                case THiTestType.Live:
                    return HiTestTypes.Live;
            }
            return HiTestTypes.None;
        }
    }
}
