/*
 * Helpers for presenting calibration data: fixed lists of probe tones and reflex signal types,
 * display text for couplers and calibration standards, a formatted report subheader, conversion of
 * a sensitivity to decibels, NaN-aware number formatting, pairing each coupler with its
 * alternative, and loading a logo bitmap with a built-in fallback. GetReportLevelSubHeader relies
 * on the coupler ToString helper to fill its format string, and ToNiceNaNString shows the NaN that
 * To_dB_SPL_1V returns for invalid input as a dash.
 */
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using IxbeVel.Immittance.Zodiac.Interface.Calibration;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.IO;
using IxbeVel.Immittance.UIElements;
using System.Drawing.Imaging;

namespace IxbeVel.Immittance.Zodiac.Presentation
{
    public static class Utils
    {
        /// <summary>
        /// These are public static mutable lists, so any caller that adds or removes entries
        /// changes them for every other user.
        /// </summary>
        public static IList<int> ProbeTones = new List<int>() { 226, 678, 800, 1000 };
        public static IList<ReflexSignalType> ReflexSignals = new List<ReflexSignalType>()
        {
            ReflexSignalType.AIFastRise,
            ReflexSignalType.AIIFastRise,
            ReflexSignalType.BBArial,
            ReflexSignalType.CCBroadBandNoiseChirp,
            ReflexSignalType.AIBLipTalkSlowRise,
            ReflexSignalType.AIISlowRise,
            ReflexSignalType.BBSlowRise,
            ReflexSignalType.BBFastRise,
        };

        /// <summary>
        /// Each listed coupler maps to a display label; None and any unlisted value both give "-".
        /// </summary>
        public static String ToString(this CalibrationCoupler coupler)
        {
            switch (coupler)
            {
                case CalibrationCoupler.None:
                    return "-";
                case CalibrationCoupler.HA1:
                    return "HA-1 (2 cc)";
                case CalibrationCoupler.HA2:
                    return "HA-2 (2 cc)";
                case CalibrationCoupler.ANSIAndIEC:
                    return "ANSI NBS 9A / IEC 60318-3";
                case CalibrationCoupler.IECEarCanalSimulator:
                    return "IEC 60318-1 EAS";
                default:
                    return "-";
            }
        }

        /// <summary>
        /// Each " &amp; " in the standard's text becomes a line break, so "A &amp; B" becomes "A"
        /// and "B" on separate lines; the null-conditional passes a null text through as null.
        /// </summary>
        public static String ToMultiLineString(TestModel.Interface.CalibrationStandard std)
        {
            return CalibrationStandardString.ToStandardString(std)?.Replace(" & ", Environment.NewLine);
        }

        /// <summary>
        /// hl picks the HL or the SPL resource format; both receive level as argument {0} and the
        /// coupler label as argument {1}.
        /// </summary>
        public static String GetReportLevelSubHeader(double level, Boolean hl, CalibrationCoupler coupler)
        {
            return hl
                    ? string.Format(StringResource.ConstantHLcalibrationlevel0dBHL_InA1Coupler, level, ToString(coupler))
                    : string.Format(StringResource.ConstantSPLcalibrationlevel0dBSPL_InA1Coupler, level, ToString(coupler));
        }

        /// <summary>
        /// Decibels relative to 20e-6: 20·log10(s / 20e-6); for example 0.02 gives a ratio of 1000,
        /// which is 60 dB. Zero, negative or NaN input gives NaN because the logarithm is undefined
        /// there.
        /// </summary>
        public static Double To_dB_SPL_1V(this Double sensitivity)
        {
            if (sensitivity <= 0 || double.IsNaN(sensitivity)) return double.NaN;
            return 20 * Math.Log10(sensitivity / 20e-6);
        }

        /// <summary>
        /// NaN shows as "-" instead of the framework's "NaN" text; any other value uses the given
        /// format.
        /// </summary>
        public static String ToNiceNaNString(this Double d, String format)
        {
            if (!double.IsNaN(d))
                return d.ToString(format);

            return "-";
        }

        /// <summary>
        /// Swaps within the pairs HA1/HA2 and ANSIAndIEC/IECEarCanalSimulator; None or any other
        /// value gives None.
        /// </summary>
        public static CalibrationCoupler GetAlternativeCoupler(CalibrationCoupler coupler)
        {
            switch (coupler)
            {
                case CalibrationCoupler.HA1:
                    return CalibrationCoupler.HA2;
                case CalibrationCoupler.HA2:
                    return CalibrationCoupler.HA1;
                case CalibrationCoupler.ANSIAndIEC:
                    return CalibrationCoupler.IECEarCanalSimulator;
                case CalibrationCoupler.IECEarCanalSimulator:
                    return CalibrationCoupler.ANSIAndIEC;
                default:
                    return CalibrationCoupler.None;
            }
        }

        /// <summary>
        /// If the file exists it is decoded as the logo; any exception while opening or decoding it
        /// is swallowed and the embedded logo resource is used instead, as it is for a missing
        /// file.
        /// </summary>
        public static BitmapSource GetLogoBitmap(string filePath)
        {
            if (File.Exists(filePath))
            {
                try
                {
                    var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                    var image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = stream;
                    image.EndInit();
                    return image;
                }
                catch
                { }
            }

            // Fallback path: the embedded image is encoded as BMP into memory and decoded as a
            // BitmapImage.
            MemoryStream ms = new MemoryStream();
            ImageResource.JaltatecLogo.Save(ms, ImageFormat.Bmp);
            var logo = new BitmapImage();
            logo.BeginInit();
            // Save leaves the position at the end of the stream; without rewinding, the decoder
            // would find no data to read.
            ms.Seek(0, SeekOrigin.Begin);
            logo.StreamSource = ms;
            logo.EndInit();
            return logo;
        }
    }
}
