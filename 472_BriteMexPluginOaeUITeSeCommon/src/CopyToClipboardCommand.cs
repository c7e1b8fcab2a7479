/*
 * Builds tab-separated clipboard text for a TeSe curve in two parts: a test-info block with the
 * measurement setup and a probe-fit correlation, and a data table with spectral, temporal and
 * probe-fit columns. Every written line starts with WriteLinePreInfo, tagged with the data type
 * and curve id, and then adds its own content. Derived commands can add a linear-mode line through
 * AppendLinearMode, which is empty here. Table rows run to the longest of four source arrays, and
 * shorter arrays are padded with tabs so the columns stay aligned.
 */
using System.Text;
using BriteMex.Plugin.Oae.UI.UiCommon;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.Common.OaeConfiguration;
using System;

namespace BriteMex.Plugin.Oae.UI.TeSeCommon
{
    /// <summary>
    /// Implements the copy to clipboard command for TeOae and TeSoae
    /// </summary>
    public abstract class CopyToClipboardCommand : Oae.UI.UiCommon.CopyToClipboardCommand<TeSeOaeData>
    {
        /// <summary>
        /// Creates the command
        /// </summary>
        /// <param name="logic"></param>
        /// <param name="processProperties"></param>
        public CopyToClipboardCommand(IBusinessLogic logic, Oae.UI.UiCommon.IProcessProperties processProperties, CurveId curveId, bool allCurves, bool bothEars)
            : base(logic, processProperties, curveId, allCurves, bothEars)
        {
        }

        /// <summary>
        /// Writes a setup block (level, sweep rate, optional linear mode, artifact rejection level)
        /// and then a measurement-data block with the correlation, each block closed by a blank
        /// line. The curve's setup is expected to be a TeSeMeasurementSetupCommon, because its
        /// properties are read without a check.
        /// </summary>
        protected override void WriteTestInfo(ICurve curve, CurveId curveId, StringBuilder clipboard)
        {
            var teSeMeasurementSetup = curve.MeasurementSetup as TeSeMeasurementSetupCommon;

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardMeasurementSetup, "", clipboard);

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardLevel, CheckAndRoundValue(teSeMeasurementSetup.StimulusLevel), clipboard);

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardSampleRate, CheckAndRoundValue(teSeMeasurementSetup.SweepRate), clipboard);

            AppendLinearMode(teSeMeasurementSetup, curveId, clipboard);

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            // Unlike the level and sweep rate, this value passes 0 as the second argument of
            // CheckAndRoundValue.
            AppendHeaderLine(StringResources.strClipboardArtifactRejectionLevel, CheckAndRoundValue(teSeMeasurementSetup.ArtifactRejectLevel, 0), clipboard);

            clipboard.Append("\r\n");

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardMeasurementData, "", clipboard);
            // This prefix belongs to the correlation line written below, so the correlation sits
            // under the measurement-data heading.
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);

            // Compares the meatal time spectrum with TimeSpectrumEndLive over indices 0 up to the
            // last index both arrays have. For example, lengths 512 and 500 give the range 0..499.
            // The result is printed with two decimals.
            var correlation = MathUtil.GetCorrelation(curve.MeatalResponse.TimeSpectrum, curve.MeatalResponse.TimeSpectrumEndLive,
               0, Math.Min(curve.MeatalResponse.TimeSpectrum.Length, curve.MeatalResponse.TimeSpectrumEndLive.Length) - 1);

            AppendHeaderLine(StringResources.strClipboardProbeFitCorrelation, correlation.ToString("F2"), clipboard);

            clipboard.Append("\r\n");
        }

        /// <summary>
        /// Hook called between the sweep-rate and artifact-rejection lines. The other lines each
        /// begin with WriteLinePreInfo, so an override follows that pattern to keep the per-line
        /// layout.
        /// </summary>
        protected virtual void AppendLinearMode(TeSeMeasurementSetupCommon teSeMeasurementSetup, CurveId curveId, StringBuilder clipboard)
        { }

        /// <summary>
        /// Writes a row of group titles, a row of column titles, and then one row per index up to
        /// the longest array.
        /// </summary>
        protected override void WriteMeasurementData(ICurve curve, CurveId curveId, StringBuilder clipboard)
        {
            var teSeOaeData = curve as TeSeOaeData;
            // max ends as the longest of the signal spectrum, buffer A, meatal frequency spectrum
            // and meatal time spectrum. For example, lengths 256, 1024, 128 and 512 give 1024
            // rows. NoiseSpectrum, BufferB and the EndLive arrays are indexed under their
            // partner's length check, so each is used as if it were at least that long.
            int max = 0;
            if (max < teSeOaeData.SignalSpectrum.Length)
            {
                max = teSeOaeData.SignalSpectrum.Length;
            }
            if (max < teSeOaeData.BufferA.Length)
            {
                max = teSeOaeData.BufferA.Length;
            }
            if (max < teSeOaeData.MeatalResponse.FrequencySpectrum.Length)
            {
                max = teSeOaeData.MeatalResponse.FrequencySpectrum.Length;
            }
            if (max < teSeOaeData.MeatalResponse.TimeSpectrum.Length)
            {
                max = teSeOaeData.MeatalResponse.TimeSpectrum.Length;
            }

            WriteLinePreInfo(ClipboardDataType.Data, curveId, clipboard);
            // The tab runs match the column counts below: 5 tabs cover the four spectral columns
            // plus a spacer, and 4 tabs cover the three temporal columns plus a spacer, so each
            // title sits over its group.
            clipboard.Append(StringResources.strClipboardSpectralResponseData + "\t\t\t\t\t" + StringResources.strClipboardTemporalResponseData + "\t\t\t\t" + StringResources.strClipboardProbeFitData + "\r\n");

            WriteLinePreInfo(ClipboardDataType.Data, curveId, clipboard);
            // Spectral group: frequency, signal, noise and response, then an empty spacer column.
            clipboard.Append(StringResources.strClipboardFrequency + String.Format(" ({0})", StringResources.strHz) + "\t" + StringResources.strClipboardSignal + String.Format(" ({0})", StringResources.strDbSpl) + "\t" + StringResources.strClipboardNoise + String.Format(" ({0})", StringResources.strDbSpl) + "\t" + StringResources.strClipboardResponse + String.Format(" ({0})", StringResources.strDbSpl) + "\t\t");
            // Temporal group: time, buffer A and buffer B, then a spacer column.
            clipboard.Append(StringResources.strClipBoardTime + String.Format(" ({0})", StringResources.strMicroSeconds) + "\t" + StringResources.strClipboardBufferA + String.Format(" ({0})", StringResources.strMicroPascal) + "\t" + StringResources.strClipboardBufferB + String.Format(" ({0})", StringResources.strMicroPascal) + "\t\t");
            // Probe-fit group: frequency with start and end spectrum values, then time with start
            // and end time values. This is the last group, so the header row ends here.
            clipboard.Append(
                StringResources.strClipboardFrequency + String.Format(" ({0})", StringResources.strHz) + "\t"
                + StringResources.strClipboardFrequency + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardStart + String.Format(" ({0})", StringResources.strDbSpl) + "\t"
                + StringResources.strClipboardFrequency + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardEnd + String.Format(" ({0})", StringResources.strDbSpl) + "\t"
                + StringResources.strClipBoardTime + String.Format(" ({0})", StringResources.strMicroSeconds) + "\t"
                + StringResources.strClipBoardTime + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardStart + String.Format(" ({0})", StringResources.strMiliPascal) + "\t"
                + StringResources.strClipBoardTime + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardEnd + String.Format(" ({0})", StringResources.strMiliPascal)
                + "\r\n"
                );

            for (int i = 0; i < max; i++)
            {
                var spectrumFrequency = string.Empty;
                // Spectral frequency is StartFrequency + i * FrequencyResolution; for example,
                // start 500, resolution 12.5 and i = 4 give 550. The cell stays empty when the
                // resolution is NaN or -32767.
                if (!Double.IsNaN(teSeOaeData.FrequencyResolution) && teSeOaeData.FrequencyResolution != -32767)
                {
                    spectrumFrequency = CheckAndRoundValue(teSeOaeData.StartFrequency + i * teSeOaeData.FrequencyResolution);
                }
                // Time columns start at zero and step by their own resolution per row.
                string temporalTime = CheckAndRoundValue(i * teSeOaeData.TimeResolution);
                var probeFitFrequency = CheckAndRoundValue(teSeOaeData.MeatalResponse.StartFrequency + i * teSeOaeData.MeatalResponse.FrequencyResolution);
                var probeFitTime = CheckAndRoundValue(i * teSeOaeData.MeatalResponse.TimeResolution); ;

                WriteLinePreInfo(ClipboardDataType.Data, curveId, clipboard);
                // Each group writes its cells when i is inside its array, and otherwise writes the
                // same number of tabs (5, 4, 3, and 3 plus line end), so the later groups keep
                // their columns.
                if (teSeOaeData.SignalSpectrum.Length > i)
                {
                    clipboard.Append(spectrumFrequency + "\t");
                    if (teSeOaeData.SignalSpectrum != null)
                    {
                        clipboard.Append(CheckAndRoundValue(teSeOaeData.SignalSpectrum[i]) + "\t");
                    }
                    else
                    {
                        clipboard.Append("\t");
                    }
                    if (teSeOaeData.NoiseSpectrum != null)
                    {
                        clipboard.Append(CheckAndRoundValue(teSeOaeData.NoiseSpectrum[i]) + "\t");
                    }
                    else
                    {
                        clipboard.Append("\t");
                    }
                    if (teSeOaeData.SignalSpectrum != null && teSeOaeData.NoiseSpectrum != null)
                    {
                        // The response is signal minus noise in the same row, followed by the
                        // spacer column.
                        clipboard.Append(CheckAndRoundValue(teSeOaeData.SignalSpectrum[i] - teSeOaeData.NoiseSpectrum[i]) + "\t\t");
                    }
                    else
                    {
                        clipboard.Append("\t\t");
                    }

                }
                else
                {
                    clipboard.Append("\t\t\t\t\t");
                }

                if (teSeOaeData.BufferA.Length > i)
                {

                    // Buffer values are multiplied by 1000 before rounding and are written under
                    // the micropascal headers.
                    clipboard.Append(
                        temporalTime + "\t"
                        + CheckAndRoundValue(teSeOaeData.BufferA[i] * Math.Pow(10, 3)) + "\t" + CheckAndRoundValue(teSeOaeData.BufferB[i] * Math.Pow(10, 3)) + "\t\t"
                        );
                }
                else
                {
                    clipboard.Append("\t\t\t\t");
                }

                if (teSeOaeData.MeatalResponse.FrequencySpectrum.Length > i)
                {
                    // The start and end probe-fit values are rounded with 0 as the second
                    // argument.
                    clipboard.Append(
                        probeFitFrequency + "\t"
                        + CheckAndRoundValue(teSeOaeData.MeatalResponse.FrequencySpectrum[i], 0) + "\t" + CheckAndRoundValue(teSeOaeData.MeatalResponse.FrequencySpectrumEndLive[i], 0) + "\t"
                        );
                }
                else
                {
                    clipboard.Append("\t\t\t");
                }

                if (teSeOaeData.MeatalResponse.TimeSpectrum.Length > i)
                {
                    // Both branches of this last group end the line, so every row is closed
                    // exactly once whichever arrays have run out.
                    clipboard.Append(
                        probeFitTime + "\t"
                        + CheckAndRoundValue(teSeOaeData.MeatalResponse.TimeSpectrum[i], 0) + "\t" + CheckAndRoundValue(teSeOaeData.MeatalResponse.TimeSpectrumEndLive[i], 0) + "\t\r\n"
                        );
                }
                else
                {
                    clipboard.Append("\t\t\t\r\n");
                }
            }
            // A blank line closes the table.
            clipboard.Append("\r\n");
        }
    }
}
