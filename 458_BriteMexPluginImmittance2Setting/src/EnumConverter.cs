/*
 * Static lookup tables that convert setting values between the plugin's configuration enums, the
 * immittance interface enums and plain numbers. Most methods come in pairs that map the same table
 * in opposite directions, and overloads are chosen by the argument's static type. The pairs treat
 * values outside their tables differently. Ear, reflex signal, ETFP pressure, ETFP sweep speed and
 * pressure scale conversions throw ArgumentOutOfRangeException. The tymp sweep speed and the
 * minimum and maximum pressure conversions fall back to a fixed default instead. The ETFP
 * overloads that take a double truncate it to int before matching.
 */
using System;
using IxbeVel.Immittance.Interface;
using BriteMex.Diagnostics;
using Tymp = IxbeVel.Immittance.Interface.Tymp;
using cq = BriteMex.Plugin.Immittance2.Configuration;
using et = BriteMex.Plugin.Immittance2.Configuration.ETFP;
using ETFPMso = IxbeVel.Immittance.ViewOptions.Interface.ETFP;

namespace BriteMex.Plugin.Immittance2.SettingsAdapters
{
    /// <summary>
    /// Static class for converting between settings enumeration types.
    /// </summary>
    public static class EnumConverter
    {
        #region PresetConverter
        /// <summary>
        /// Maps the three interface ears one-to-one onto kernel ear states. GetImmittanceEar is its
        /// exact inverse, so a round trip returns the input.
        /// </summary>
        public static EarStates GetKernelEar(this Ear immittanceEar)
        {
            switch (immittanceEar)
            {
                case Ear.UnknownEar:
                    return EarStates.EI_EM_UNKNOWN;
                case Ear.Right:
                    return EarStates.EI_EM_RIGHTEAR;
                case Ear.Left:
                    return EarStates.EI_EM_LEFTEAR;
                default:
                    // The single-string ArgumentOutOfRangeException constructor treats its
                    // argument as a parameter name, so this text ends up in the exception's
                    // ParamName. Any integer cast to Ear beyond the three members throws here.
                    throw new ArgumentOutOfRangeException("Unknown Immittance Ear: " + immittanceEar);
            }
        }

        /// <summary>
        /// Converts an EarStates value to an Ear value.
        /// </summary>
        /// <param name="kernelEar">The EarStates value to convert.</param>
        /// <returns>Return an Ear.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when an unknown EarStates is passed.</exception>
        public static Ear GetImmittanceEar(this EarStates kernelEar)
        {
            // Like GetKernelEar, an EarStates value with no case throws instead of falling back to
            // UnknownEar.
            switch (kernelEar)
            {
                case EarStates.EI_EM_RIGHTEAR:
                    return Ear.Right;
                case EarStates.EI_EM_LEFTEAR:
                    return Ear.Left;
                case EarStates.EI_EM_UNKNOWN:
                    return Ear.UnknownEar;
                default:
                    throw new ArgumentOutOfRangeException("I can't handle this Kernel Ear: " + kernelEar);
            }
        }

        /// <summary>
        /// Converts a <see cref="Tymp.TympSweepSpeed"/> enumeration value to an integer value.
        /// </summary>
        /// <param name="sweepSpeed">The <see cref="Tymp.TympSweepSpeed"/> value to convert.</param>
        /// <returns>An integer value corresponding to the input sweep speed.</returns>
        public static int ConvertSweepSpeed(Tymp.TympSweepSpeed sweepSpeed)
        {
            // Maps each listed speed enum to its number. AutomaticSetting has no case, so it
            // reaches the default.
            switch (sweepSpeed)
            {
                case Tymp.TympSweepSpeed.FiftyDaPS:
                    return 50;
                case Tymp.TympSweepSpeed.HundredDaPS:
                    return 100;
                case Tymp.TympSweepSpeed.TwoHundredDaPS:
                    return 200;
                case Tymp.TympSweepSpeed.FourHundredDaPS:
                    return 400;
                case Tymp.TympSweepSpeed.SixHundredDaPS:
                    return 600;
                // The default also gives 600. Example: AutomaticSetting becomes 600 here, and
                // ConvertSweepSpeed(int) turns 600 into SixHundredDaPS, so AutomaticSetting does
                // not survive a round trip.
                default:
                    return 600;
            }
        }
        
        /// <summary>
        /// Only the exact values 50, 100, 200, 400 and 600 match.
        /// </summary>
        public static Tymp.TympSweepSpeed ConvertSweepSpeed(int sweepSpeed)
        {
            switch (sweepSpeed)
            {
                case 50:
                    return Tymp.TympSweepSpeed.FiftyDaPS;
                case 100:
                    return Tymp.TympSweepSpeed.HundredDaPS;
                case 200:
                    return Tymp.TympSweepSpeed.TwoHundredDaPS;
                case 400:
                    return Tymp.TympSweepSpeed.FourHundredDaPS;
                case 600:
                    return Tymp.TympSweepSpeed.SixHundredDaPS;
                default:
                    // Any other number, such as 0 or 300, becomes AutomaticSetting instead of
                    // throwing.
                    return Tymp.TympSweepSpeed.AutomaticSetting;
            }
        }

        /// <summary>
        /// Maps the eleven configuration steps from n600 to n100 onto negative ints, 50 apart.
        /// </summary>
        public static int ConvertMinimumPressure(cq.MinimumPressure minimumPressure)
        {
            switch (minimumPressure)
            {
                case cq.MinimumPressure.n600:
                    return -600;
                case cq.MinimumPressure.n550:
                    return -550;
                case cq.MinimumPressure.n500:
                    return -500;
                case cq.MinimumPressure.n450:
                    return -450;
                case cq.MinimumPressure.n400:
                    return -400;
                case cq.MinimumPressure.n350:
                    return -350;
                case cq.MinimumPressure.n300:
                    return -300;
                case cq.MinimumPressure.n250:
                    return -250;
                case cq.MinimumPressure.n200:
                    return -200;
                case cq.MinimumPressure.n150:
                    return -150;
                case cq.MinimumPressure.n100:
                    return -100;
                default:
                    // An unlisted enum value, such as an integer cast to MinimumPressure, falls
                    // back to -600, the lowest value in the table, and does not throw.
                    return -600;
            }
        }

        /// <summary>
        /// This is the reverse table, and it needs an exact match. For example, -575, 0 or any
        /// positive number falls back to n600.
        /// </summary>
        public static cq.MinimumPressure ConvertMinimumPressure(int minimumPressure)
        {
            switch (minimumPressure)
            {
                case -600:
                    return cq.MinimumPressure.n600;
                case -550:
                    return cq.MinimumPressure.n550;
                case -500:
                    return cq.MinimumPressure.n500;
                case -450:
                    return cq.MinimumPressure.n450;
                case -400:
                    return cq.MinimumPressure.n400;
                case -350:
                    return cq.MinimumPressure.n350;
                case -300:
                    return cq.MinimumPressure.n300;
                case -250:
                    return cq.MinimumPressure.n250;
                case -200:
                    return cq.MinimumPressure.n200;
                case -150:
                    return cq.MinimumPressure.n150;
                case -100:
                    return cq.MinimumPressure.n100;
                default:
                    // Because of this fallback, int to enum to int returns the input only for the
                    // eleven listed values; -575 comes back as -600.
                    return cq.MinimumPressure.n600;
            }
        }

        /// <summary>
        /// Maps the seven steps from p100 to p400, 50 apart, onto positive ints.
        /// </summary>
        public static int ConvertMaximumPressure(cq.MaximumPressure maximumPressure)
        {
            switch (maximumPressure)
            {
                case cq.MaximumPressure.p100:
                    return 100;
                case cq.MaximumPressure.p150:
                    return 150;
                case cq.MaximumPressure.p200:
                    return 200;
                case cq.MaximumPressure.p250:
                    return 250;
                case cq.MaximumPressure.p300:
                    return 300;
                case cq.MaximumPressure.p350:
                    return 350;
                case cq.MaximumPressure.p400:
                    return 400;
                default:
                    // An unlisted enum value reads as 400, the top of the table; this matches the
                    // -600 fallback of the minimum pair.
                    return 400;
            }
        }

        /// <summary>
        /// Only the seven exact values match. For example, 120 or 500 becomes p400, so 500 comes
        /// back from a round trip as 400.
        /// </summary>
        public static cq.MaximumPressure ConvertMaximumPressure(int maximumPressure)
        {
            switch (maximumPressure)
            {
                case 100:
                    return cq.MaximumPressure.p100;
                case 150:
                    return cq.MaximumPressure.p150;
                case 200:
                    return cq.MaximumPressure.p200;
                case 250:
                    return cq.MaximumPressure.p250;
                case 300:
                    return cq.MaximumPressure.p300;
                case 350:
                    return cq.MaximumPressure.p350;
                case 400:
                    return cq.MaximumPressure.p400;
                default:
                    return cq.MaximumPressure.p400;
            }
        }

        /// <summary>
        /// The tones and noises the options offer, and the device signal codes. Unknown and any
        /// other value throw; callers must filter them out before converting.
        /// </summary>
        public static cq.ReflexSignalType ConvertReflexSignalTypeToLocal(ReflexSignalType reflexSignalType)
        {
            // The frequency and noise band members have the same names on both sides. The other
            // ten device codes take an EI_RST_ prefix on the local side. The mapping is one-to-one
            // over twenty members.
            switch (reflexSignalType)
            {
                case ReflexSignalType.Freq250Hz:
                    return cq.ReflexSignalType.Freq250Hz;
                case ReflexSignalType.Freq500Hz:
                    return cq.ReflexSignalType.Freq500Hz;
                case ReflexSignalType.Freq1kHz:
                    return cq.ReflexSignalType.Freq1kHz;
                case ReflexSignalType.Freq2kHz:
                    return cq.ReflexSignalType.Freq2kHz;
                case ReflexSignalType.Freq3kHz:
                    return cq.ReflexSignalType.Freq3kHz;
                case ReflexSignalType.Freq4kHz:
                    return cq.ReflexSignalType.Freq4kHz;
                case ReflexSignalType.Freq6kHz:
                    return cq.ReflexSignalType.Freq6kHz;
                case ReflexSignalType.BBN:
                    return cq.ReflexSignalType.BBN;
                case ReflexSignalType.LBN:
                    return cq.ReflexSignalType.LBN;
                case ReflexSignalType.HBN:
                    return cq.ReflexSignalType.HBN;
                // From here to SINXSINX, each interface member X maps to local EI_RST_X.
                case ReflexSignalType.INS:
                    return cq.ReflexSignalType.EI_RST_INS;
                case ReflexSignalType.PUL:
                    return cq.ReflexSignalType.EI_RST_PUL;
                case ReflexSignalType.NW1:
                    return cq.ReflexSignalType.EI_RST_NW1;
                case ReflexSignalType.NW2:
                    return cq.ReflexSignalType.EI_RST_NW2;
                case ReflexSignalType.SW1:
                    return cq.ReflexSignalType.EI_RST_SW1;
                case ReflexSignalType.SW2:
                    return cq.ReflexSignalType.EI_RST_SW2;
                case ReflexSignalType.PW1:
                    return cq.ReflexSignalType.EI_RST_PW1;
                case ReflexSignalType.PW2:
                    return cq.ReflexSignalType.EI_RST_PW2;
                case ReflexSignalType.SN:
                    return cq.ReflexSignalType.EI_RST_SN;
                case ReflexSignalType.SINXSINX:
                    return cq.ReflexSignalType.EI_RST_SINXSINX;
                case ReflexSignalType.Unknown:
                default:
                    throw new ArgumentOutOfRangeException("Unknown Reflex Signal Type: " + reflexSignalType);
            }
        }

        /// <summary>
        /// Inverse of ConvertReflexSignalTypeToLocal. Any local value outside those listed throws
        /// instead of being read as Unknown.
        /// </summary>
        public static ReflexSignalType ConvertReflexSignalTypeToDestination(cq.ReflexSignalType reflexSignalType)
        {
            // Mirrors the twenty cases above, so converting to local and back returns the original
            // value for every listed member, and the reverse direction does too.
            switch (reflexSignalType)
            {
                case cq.ReflexSignalType.Freq250Hz:
                    return ReflexSignalType.Freq250Hz;
                case cq.ReflexSignalType.Freq500Hz:
                    return ReflexSignalType.Freq500Hz;
                case cq.ReflexSignalType.Freq1kHz:
                    return ReflexSignalType.Freq1kHz;
                case cq.ReflexSignalType.Freq2kHz:
                    return ReflexSignalType.Freq2kHz;
                case cq.ReflexSignalType.Freq3kHz:
                    return ReflexSignalType.Freq3kHz;
                case cq.ReflexSignalType.Freq4kHz:
                    return ReflexSignalType.Freq4kHz;
                case cq.ReflexSignalType.Freq6kHz:
                    return ReflexSignalType.Freq6kHz;
                case cq.ReflexSignalType.BBN:
                    return ReflexSignalType.BBN;
                case cq.ReflexSignalType.LBN:
                    return ReflexSignalType.LBN;
                case cq.ReflexSignalType.HBN:
                    return ReflexSignalType.HBN;
                case cq.ReflexSignalType.EI_RST_INS:
                    return ReflexSignalType.INS;
                case cq.ReflexSignalType.EI_RST_PUL:
                    return ReflexSignalType.PUL;
                case cq.ReflexSignalType.EI_RST_NW1:
                    return ReflexSignalType.NW1;
                case cq.ReflexSignalType.EI_RST_NW2:
                    return ReflexSignalType.NW2;
                case cq.ReflexSignalType.EI_RST_SW1:
                    return ReflexSignalType.SW1;
                case cq.ReflexSignalType.EI_RST_SW2:
                    return ReflexSignalType.SW2;
                case cq.ReflexSignalType.EI_RST_PW1:
                    return ReflexSignalType.PW1;
                case cq.ReflexSignalType.EI_RST_PW2:
                    return ReflexSignalType.PW2;
                case cq.ReflexSignalType.EI_RST_SN:
                    return ReflexSignalType.SN;
                case cq.ReflexSignalType.EI_RST_SINXSINX:
                    return ReflexSignalType.SINXSINX;
                default:
                    throw new ArgumentOutOfRangeException("Unknown Reflex Signal Type: " + reflexSignalType);

            }
        }

        #endregion

        #region ETFPConverter

        /// <summary>
        /// Converts an instance of <see cref="cq.EtfpNegativePressure"/> to a double value.
        /// </summary>
        /// <param name="pressure">The instance of <see cref="cq.EtfpNegativePressure"/> to convert.</param>
        /// <returns>The double value representing the converted negative pressure.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified pressure value is not recognized or is not handled.</exception>
        public static double ConvertEftpNegativePressure(cq.EtfpNegativePressure pressure)
        {
            // Eight settings from n450 to n100, 50 apart, returned as negative doubles. Unlike
            // ConvertMinimumPressure there is no fallback, and the table stops at -450 rather than
            // -600.
            switch (pressure)
            {
                case cq.EtfpNegativePressure.n450:
                    return -450;
                case cq.EtfpNegativePressure.n400:
                    return -400;
                case cq.EtfpNegativePressure.n350:
                    return -350;
                case cq.EtfpNegativePressure.n300:
                    return -300;
                case cq.EtfpNegativePressure.n250:
                    return -250;
                case cq.EtfpNegativePressure.n200:
                    return -200;
                case cq.EtfpNegativePressure.n150:
                    return -150;
                case cq.EtfpNegativePressure.n100:
                    return -100;
                default:
                    // Only the parameter name "pressure" is recorded; the value that failed does
                    // not appear in the exception.
                    throw new ArgumentOutOfRangeException("pressure");
            }
        }

        /// <summary>
        /// Converts a double value to an instance of de EFTP pressure scale.
        /// </summary>
        /// <param name="pressureDouble">The double value to convert.</param>
        /// <returns>The corresponding EtfpNegativePressure instance.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified double value cannot be handled.</exception>
        public static cq.EtfpNegativePressure ConvertEftpNegativePressure(double pressureDouble)
        {
            // The cast truncates toward zero before matching. Example: -450.9 becomes -450 and
            // maps to n450, while -99.5 becomes -99 and throws.
            switch ((int)pressureDouble)
            {
                case -450:
                    return cq.EtfpNegativePressure.n450;
                case -400:
                    return cq.EtfpNegativePressure.n400;
                case -350:
                    return cq.EtfpNegativePressure.n350;
                case -300:
                    return cq.EtfpNegativePressure.n300;
                case -250:
                    return cq.EtfpNegativePressure.n250;
                case -200:
                    return cq.EtfpNegativePressure.n200;
                case -150:
                    return cq.EtfpNegativePressure.n150;
                case -100:
                    return cq.EtfpNegativePressure.n100;
                default:
                    // Here the value is part of the ParamName text, so -475 appears in the
                    // exception even though it lies inside the table's range.
                    throw new ArgumentOutOfRangeException("I cannot handle this double: " + pressureDouble);
            }
        }

        /// <summary>
        /// Converts an instance of <see cref="cq.EtfpPositivePressure"/> to a double value.
        /// </summary>
        /// <param name="pressure">The instance of <see cref="cq.EtfpPositivePressure"/> to convert.</param>
        /// <returns>The double value representing the converted positive pressure.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified pressure value is not recognized or is not handled.</exception>
        public static double ConvertEftpPositivePressure(cq.EtfpPositivePressure pressure)
        {
            // The same eight-step table as the negative pressure, from p100 to p450, with positive
            // doubles. It has no default branch, and every case returns.
            switch (pressure)
            {
                case cq.EtfpPositivePressure.p450:
                    return 450;
                case cq.EtfpPositivePressure.p400:
                    return 400;
                case cq.EtfpPositivePressure.p350:
                    return 350;
                case cq.EtfpPositivePressure.p300:
                    return 300;
                case cq.EtfpPositivePressure.p250:
                    return 250;
                case cq.EtfpPositivePressure.p200:
                    return 200;
                case cq.EtfpPositivePressure.p150:
                    return 150;
                case cq.EtfpPositivePressure.p100:
                    return 100;
            }
            // Reached only when no case matched, so it works like a default branch for any integer
            // cast to EtfpPositivePressure outside the eight members.
            throw new ArgumentOutOfRangeException("pressure");
        }

        /// <summary>
        /// Converts a double value to an instance of <see cref="cq.EtfpPositivePressure"/>.
        /// </summary>
        /// <param name="pressureDouble">The double value to convert.</param>
        /// <returns>The corresponding <see cref="cq.EtfpPositivePressure"/> instance.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified double value cannot be handled.</exception>
        public static cq.EtfpPositivePressure ConvertEftpPositivePressure(double pressureDouble)
        {
            // Truncation toward zero applies here too. Example: 450.7 becomes 450 and maps to
            // p450, while 99.9 becomes 99 and throws.
            switch ((int)pressureDouble)
            {
                case 450:
                    return cq.EtfpPositivePressure.p450;
                case 400:
                    return cq.EtfpPositivePressure.p400;
                case 350:
                    return cq.EtfpPositivePressure.p350;
                case 300:
                    return cq.EtfpPositivePressure.p300;
                case 250:
                    return cq.EtfpPositivePressure.p250;
                case 200:
                    return cq.EtfpPositivePressure.p200;
                case 150:
                    return cq.EtfpPositivePressure.p150;
                case 100:
                    return cq.EtfpPositivePressure.p100;
                default:
                    // No fallback value exists, so callers reading device numbers must be ready
                    // for this exception; for example, 500 throws even though the tymp maximum
                    // table also stops short of it.
                    throw new ArgumentOutOfRangeException("I cannot handle this double: " + pressureDouble);
            }
        }

        /// <summary>
        /// Converts an instance of <see cref="int"/> into an instance of <see cref="cq.EtfpSweepSpeed"/>.
        /// </summary>
        /// <param name="speed">The int to convert.</param>
        /// <returns>An instance of <see cref="cq.EtfpSweepSpeed"/>.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified int speed value is not recognized or is not handled.</exception>
        public static cq.EtfpSweepSpeed ConvertEtfpSweepSpeed(int speed)
        {
            // Only five speeds exist and there is no automatic member. Unlike
            // ConvertSweepSpeed(int), an unmatched number such as 300 throws rather than becoming
            // a default.
            switch (speed)
            {
                case 50:
                    return cq.EtfpSweepSpeed.fiftyDaPS;
                case 100:
                    return cq.EtfpSweepSpeed.HundredDaPS;
                case 200:
                    return cq.EtfpSweepSpeed.TwoHundredDaPS;
                case 400:
                    return cq.EtfpSweepSpeed.FourHundredDaPS;
                case 600:
                    return cq.EtfpSweepSpeed.SixHundredDaPS;
                default:
                    throw new ArgumentOutOfRangeException("I cannot handle this int: " + speed);
            }
        }
        
        /// <summary>
        /// Converts a <see cref="cq.EtfpSweepSpeed"/> enumeration value to an integer representing the sweep speed in dPa/s.
        /// </summary>
        /// <param name="speed">The <see cref="cq.EtfpSweepSpeed"/> value representing the sweep speed.</param>
        /// <returns>An integer representing the converted sweep speed in dPa/s.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the specified sweep speed is not handled or is not recognized.</exception>
        public static int ConvertEtfpSweepSpeed(cq.EtfpSweepSpeed speed)
        {
            // This is the exact inverse of the int overload, so int to enum to int returns the
            // input for 50, 100, 200, 400 and 600. The adapter's cast to cq.EtfpSweepSpeed chooses
            // this overload, so sweep speed is sent as an int.
            switch (speed)
            {
                case cq.EtfpSweepSpeed.fiftyDaPS:
                    return 50;
                case cq.EtfpSweepSpeed.HundredDaPS:
                    return 100;
                case cq.EtfpSweepSpeed.TwoHundredDaPS:
                    return 200;
                case cq.EtfpSweepSpeed.FourHundredDaPS:
                    return 400;
                case cq.EtfpSweepSpeed.SixHundredDaPS:
                    return 600;
                default:
                    // Any integer cast to EtfpSweepSpeed outside the five members throws with
                    // ParamName "speed".
                    throw new ArgumentOutOfRangeException("speed");
            }
        }

        /// <summary>
        /// Converts an ETFPPressureScale from the source format to the destination format.
        /// </summary>
        /// <param name="scale">The ETFPPressureScale to convert.</param>
        /// <returns>Returns the converted ETFPPressureScale in the destination format.</returns>
        public static et.ETFPPressureScale ConvertPressureScaleToLocale(ETFPMso.ETFPPressureScale scale)
        {
            // The eight scales map one-to-one. The four sign and range scales take an ETFP prefix
            // on the local side, and Automatic and the three Manual ones keep their names.
            switch (scale)
            {
                case ETFPMso.ETFPPressureScale.Positive:
                    return et.ETFPPressureScale.ETFPPositive;
                case ETFPMso.ETFPPressureScale.Negative:
                    return et.ETFPPressureScale.ETFPNegative;
                case ETFPMso.ETFPPressureScale.PositiveAndNegativeScale:
                    return et.ETFPPressureScale.ETFPPositiveAndNegativeScale;
                case ETFPMso.ETFPPressureScale.ExtendedScale:
                    return et.ETFPPressureScale.ETFPExtendedScale;
                case ETFPMso.ETFPPressureScale.Automatic:
                    return et.ETFPPressureScale.Automatic;
                case ETFPMso.ETFPPressureScale.Manual300Dapa:
                    return et.ETFPPressureScale.Manual300Dapa;
                case ETFPMso.ETFPPressureScale.Manual500Dapa:
                    return et.ETFPPressureScale.Manual500Dapa;
                case ETFPMso.ETFPPressureScale.Manual800Dapa:
                    return et.ETFPPressureScale.Manual800Dapa;
            }
            // Reached only when no case matched, such as an integer cast outside the eight
            // members; ParamName is then "ETFPPressureScale".
            throw new ArgumentOutOfRangeException("ETFPPressureScale");
        }


        /// <summary>
        /// Converts an ETFPPressureScale enumeration value from one type to another.
        /// </summary>
        /// <param name="scale">The ETFPPressureScale enumeration value to convert.</param>
        /// <returns>The converted ETFPPressureScale enumeration value.</returns>
        public static ETFPMso.ETFPPressureScale ConvertPressureScaleToDestination(et.ETFPPressureScale scale)
        {
            // Mirror of ConvertPressureScaleToLocale. Both directions cover the same scales (the
            // option grid's four and the four of 458's version), so a round trip keeps the value.
            switch (scale)
            {
                // Each case returns the view-options member paired with it in
                // ConvertPressureScaleToLocale.
                case et.ETFPPressureScale.ETFPPositive:
                    return ETFPMso.ETFPPressureScale.Positive;
                case et.ETFPPressureScale.ETFPNegative:
                    return ETFPMso.ETFPPressureScale.Negative;
                case et.ETFPPressureScale.ETFPPositiveAndNegativeScale:
                    return ETFPMso.ETFPPressureScale.PositiveAndNegativeScale;
                case et.ETFPPressureScale.ETFPExtendedScale:
                    return ETFPMso.ETFPPressureScale.ExtendedScale;
                case et.ETFPPressureScale.Automatic:
                    return ETFPMso.ETFPPressureScale.Automatic;
                case et.ETFPPressureScale.Manual300Dapa:
                    return ETFPMso.ETFPPressureScale.Manual300Dapa;
                case et.ETFPPressureScale.Manual500Dapa:
                    return ETFPMso.ETFPPressureScale.Manual500Dapa;
                case et.ETFPPressureScale.Manual800Dapa:
                    return ETFPMso.ETFPPressureScale.Manual800Dapa;
            }
            // Any local value outside the eight cases throws with the same ParamName as the other
            // direction, so an exception does not show which of the two methods failed.
            throw new ArgumentOutOfRangeException("ETFPPressureScale");
        }

        #endregion
    }
}
