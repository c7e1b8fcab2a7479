using System;
using System.Linq;
using System.Text;
using System.Windows;
using BriteMex.Plugin.Hit.Logic;
using BriteMex.Plugin.Hit.Logic.Configuration;
using BriteMex.Plugin.Hit.Logic.Data;

namespace BriteMex.Plugin.Hit.HitFreeStyle
{
    /// <summary>
    /// Helper class for copying a freestyle measurement to the clipboard 
    /// </summary>
    public static class ClipboardHelper
    {
        private const string sep = "\t";
        private const string csep = ":\t";
        /// <summary>
        /// copies the specified freestyle measurement to the clipboard
        /// </summary>
        /// <param name="meas">measurement</param>
        public static void Copy(EarStates earState, FreeStyleMeasurement meas)
        {
            // With no measurement nothing is placed on the clipboard, so any earlier clipboard
            // content stays.
            if (null == meas)
                return;
            var setup = meas.Setup;
            var sb = new StringBuilder();
            AppendCommonDetails(earState, sb);
            // append title specific items
            sb.AppendLine(StringResource.Type + csep + FreeStyleStringHelper.ToMyString(setup.HiTestType));
            sb.AppendLine(StringResource.Description + csep + setup.ParameterObject().ToLongString());
            sb.AppendLine(StringResource.Comment + csep + setup.Comment);
            // Add empty rows so that the result below starts same place as for standard measurement
            // by taking the number of lines we otherwise has minus the number of lines we have so far.
            const int StandardNumRows = 8;
            // Counts line breaks written so far; AppendLine ends each line with
            // Environment.NewLine, so each line adds one '\n'. The loop pads to nine lines, e.g.
            // five common lines plus three title lines give 8, so one empty row is added and the
            // response header lands on the same row every time.
            var rows = sb.ToString().Count(ch => ch == '\n');
            for (var n = rows; n < StandardNumRows + 1; n++)
                sb.AppendLine();
            // append response
            AppendResponse(meas, sb);
            // copy it to clipboard
            Clipboard.SetText(sb.ToString(), TextDataFormat.UnicodeText);
        }


        /// <summary>
        /// Short date and time follow the current culture, so the copied text differs between
        /// machines.
        /// </summary>
        private static string ToMyString(this DateTime dt)
        {
            return dt.ToShortDateString() + " " + dt.ToShortTimeString();
        }
        // Append details common to all
        private static void AppendCommonDetails(EarStates earState, StringBuilder sb)
        {
            var serialNo = DataHandler.Instance.QueryHitBoxSerialNumber(earState);
            var hitDate = DataHandler.Instance.QueryHitDate(earState);

            var earStr = earState == EarStates.Left ? StringResource.LeftEarHit : StringResource.RightEarHit;
            sb.AppendLine(StringResource.ZalriVioHITFreestyleMeas);
            // This line uses a tab-only separator because the label already ends with a colon
            // after the ear name.
            sb.AppendLine(StringResource.ActionID + " (" + earStr + "):" + sep + ToMyString(hitDate));
            sb.AppendLine(StringResource.CopyToClipboardTime + csep + ToMyString(System.DateTime.Now));
            sb.AppendLine(StringResource.ZalriVioVersion + csep + GetZalriVioVersionString());
            sb.AppendLine(StringResource.AURICAL_HIT + " " + StringResource.SerialNumber + csep + serialNo);
        }

        /// <summary>
        /// Gets the ZalriVio Version string
        /// </summary>
        /// <returns>version string</returns>
        private static string GetZalriVioVersionString()
        {
            return GetZalriVioCDImageString() + " (" + GetZalriVioSwVersionString() + ")";
        }

        /// <summary>
        /// Gets the ZalriVio software number string
        /// </summary>
        /// <returns>the software number</returns>
        private static string GetZalriVioSwVersionString()
        {
            return BriteMex.LowLevelUtility.ReleaseInfo.GetInstalledZalriVioVersion().ToString();
        }

        private static string GetZalriVioCDImageString()
        {
            return BriteMex.Utility.InstalledInfo.VersionInfo.CDImage.ToString();
        }

        /// <summary>
        /// Appends the response.
        /// </summary>
        /// <param name="meas">The measurement.</param>
        /// <param name="sb">The string builder to append the result to.</param>
        private static void AppendResponse(FreeStyleMeasurement meas, StringBuilder sb)
        {
            var mode = meas.Setup.HiTestType;
            switch (mode)
            {
                // I/O curves have no frequency column; gain is output minus input, e.g. input 60
                // and output 95 give 35.
                case Common.HiTestTypes.FreestyleIO:
                    sb.AppendLine(
                        StringResource.InputSPL + "\t" +
                        StringResource.OutputSPL + "\t" +
                        StringResource.GaindB);
                    foreach (var point in meas.IoCurve)
                        sb.AppendLine(point.Input + "\t" + point.Output + "\t" + (point.Output - point.Input));
                    break;
                // Every other test type is written as a frequency response; gain is coupler SPL
                // minus reference SPL.
                default:
                    sb.AppendLine(
                        StringResource.FrequencyHz + "\t" +
                        StringResource.ReferenceSpl + "\t" +
                        StringResource.CouplerSpl + "\t" +
                        StringResource.GaindB);
                    foreach (var point in meas.FrequencyCurve)
                        sb.AppendLine(point.Freq + "\t" + point.Input + "\t" + point.Output + "\t" + (point.Output - point.Input));
                    break;
            }
        }
    }
}
