/*
 * Builds the clipboard text for a DP curve: a test-info section of measurement setup values, then
 * a tab-style table of measured data. WriteTestInfo and WriteMeasurementData override hooks of the
 * generic base class for DpCurve, and both write into one shared StringBuilder. Each table row
 * puts three column blocks side by side: DP point values, the meatal response frequency spectrum
 * and its time spectrum. A block whose source has run out for that row is padded with empty cells,
 * so the later blocks stay in their columns. Subclasses supply the level, frequency and
 * measured-level cells through the three abstract Append methods.
 */
using System;
using System.Text;
using NorsaVel.BinarySerializer;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.UI.UiCommon;

namespace BriteMex.Plugin.Oae.UI.DpCommon
{
    /// <summary>
    /// Fixes the generic base to DpCurve and leaves the level and frequency cells to subclasses.
    /// </summary>
    public abstract class CopyToClipboardCommand : CopyToClipboardCommand<DpCurve>
    {
        /// <summary>
        /// Called from WriteTestInfo right after the setup heading line, before AppendFrequency.
        /// </summary>
        protected abstract void AppendLevel( CurveId curveId, StringBuilder clipboard, DpMeasurementSetup dpMeasurementSetup );
        protected abstract void AppendFrequency( CurveId curveId, StringBuilder clipboard, DpMeasurementSetup dpMeasurementSetup );
        /// <summary>
        /// Fills the cells between the Fdp2 and DP1 columns of point row pointIx.
        /// </summary>
        protected abstract void AppendMeasuredLevel( DpCurve curve, CurveId curveId, StringBuilder clipboard, int pointIx );

        public CopyToClipboardCommand( IBusinessLogic logic, IProcessProperties processProperties, CurveId curveId, Boolean allCurves, Boolean bothEars )
            : base( logic, processProperties, curveId, allCurves, bothEars )
        {
        }

        /// <summary>
        /// Writes the setup block and then the measurement-data block, each closed by a bare
        /// newline. Values come from the curve's DpMeasurementSetup and from its meatal response
        /// spectra.
        /// </summary>
        protected override void WriteTestInfo( ICurve curve, CurveId curveId, StringBuilder clipboard )
        {
            // Every later line dereferences dpMeasurementSetup, so the curve's MeasurementSetup
            // must be a DpMeasurementSetup for this method to work.
            DpMeasurementSetup dpMeasurementSetup = curve.MeasurementSetup as DpMeasurementSetup;

            // Every output line starts with WriteLinePreInfo; test info lines pass TestInfo and data
            // lines pass Data.
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            AppendHeaderLine( StringResources.strClipboardMeasurementSetup, "", clipboard );            
            // No WriteLinePreInfo precedes these two calls here, so the prefix of any line they
            // add is left to the subclass.
            AppendLevel( curveId, clipboard, dpMeasurementSetup );
            AppendFrequency( curveId, clipboard, dpMeasurementSetup );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            // The F2/F1 ratio is rounded to 2 digits through CheckAndRoundValue.
            AppendHeaderLine( StringResources.strClipboardF2F1Ratio, CheckAndRoundValue( dpMeasurementSetup.F2F1Ratio, 2 ), clipboard );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            // Unknown (no sweep) is written as an empty cell rather than its name.
            AppendHeaderLine( StringResources.strClipboardSweepDirection, ( dpMeasurementSetup.SweepDirection == SweepDirection.Unknown ) ? string.Empty : EnumTypeConverter.ConvertToString<SweepDirection>( dpMeasurementSetup.SweepDirection ), clipboard );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            // For Sweeps, Blocks and SweepsPerBlock, a value of -32767 is written as an empty
            // cell, and any other value is written with ToString.
            AppendHeaderLine( StringResources.strClipBoardSweeps, (dpMeasurementSetup.Sweeps == -32767) ? string.Empty : dpMeasurementSetup.Sweeps.ToString(), clipboard );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            AppendHeaderLine( StringResources.strClipboardBlocks, (dpMeasurementSetup.Blocks == -32767) ? string.Empty : dpMeasurementSetup.Blocks.ToString(), clipboard );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            AppendHeaderLine( StringResources.strClipboardSweepsPerBlock, ( dpMeasurementSetup.SweepsPerBlock == -32767) ? string.Empty : dpMeasurementSetup.SweepsPerBlock.ToString(), clipboard );
            // This blank line ends the setup section and gets no WriteLinePreInfo prefix.
            clipboard.Append( newline );

            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            AppendHeaderLine( StringResources.strClipboardMeasurementData, "", clipboard );
            WriteLinePreInfo( ClipboardDataType.TestInfo, curveId, clipboard );
            // Correlates the start and end-live time spectra over the index range they share.
            // Lengths of 256 and 250, for example, give the range 0 to 249. The result is
            // formatted with two decimals.
            AppendHeaderLine( StringResources.strClipboardProbeFitCorrelation, MathUtil.GetCorrelation( curve.MeatalResponse.TimeSpectrum, curve.MeatalResponse.TimeSpectrumEndLive, 0, Math.Min( curve.MeatalResponse.TimeSpectrum.Length, curve.MeatalResponse.TimeSpectrumEndLive.Length ) - 1 ).ToString( @"F2" ), clipboard );
            clipboard.Append( newline );
        }

        /// <summary>
        /// Writes the data header lines and then one row for each index up to the longest of the
        /// three sources. A block whose source is shorter than the row index is filled with empty
        /// cells.
        /// </summary>
        protected override void WriteMeasurementData( ICurve curve, CurveId curveId, StringBuilder clipboard )
        {
            DpCurve dpCurve = curve as DpCurve;            
            bool first = true;
            // The row count is the largest of the point count and the two spectrum lengths. For
            // example, 20 points, 256 frequency bins and 512 time samples give 512 rows. If all
            // three are empty, only the header lines are written.
            int maxSize = 0;
            if ( maxSize < dpCurve.DpPoints.Count ) 
                maxSize = dpCurve.DpPoints.Count;
            if ( maxSize < dpCurve.MeatalResponse.FrequencySpectrum.Length ) 
                maxSize = dpCurve.MeatalResponse.FrequencySpectrum.Length;
            if ( maxSize < dpCurve.MeatalResponse.TimeSpectrum.Length )
                maxSize = dpCurve.MeatalResponse.TimeSpectrum.Length;

            WriteLinePreInfo( ClipboardDataType.Data, curveId, clipboard );
            // The title line has 18 literal tabs, the same count as the delimiters in the DP
            // column block. This sets the probe-fit title above the spectrum columns.
            clipboard.Append( StringResources.strClipboardDpOaeData + "\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t\t" + StringResources.strClipboardProbeFitData + newline );
            WriteLinePreInfo( ClipboardDataType.Data, curveId, clipboard );
            // The DP header has 17 labels, each followed by a delimiter, plus one extra delimiter
            // for an empty column, so 18 delimiters in all. It has no newline, so the spectrum
            // header after it continues the same line.
            clipboard.Append(
                        "F1" + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + "F2" + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + "GM" + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + "Fdp1" + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + "Fdp2" + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + "L1" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "L2" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "A1" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "A2" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "DP1" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "DP2" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "NF1" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "NF2" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "SNR1" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "SNR2" + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + "Accepted Sweeps" + delimiter
                        + "Result" + delimiter 
                        + delimiter
            );
            // This header carries six spectrum labels and ends the header line. Frequency values
            // are in Hz and dB SPL, time values in microseconds and millipascals.
            clipboard.Append( 
                        StringResources.strClipboardFrequency + string.Format(" ({0})", StringResources.strHz) + delimiter
                        + StringResources.strClipboardFrequency + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardStart + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + StringResources.strClipboardFrequency + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardEnd + string.Format(" ({0})", StringResources.strDbSpl) + delimiter
                        + StringResources.strClipBoardTime + string.Format(" ({0})", StringResources.strMicroSeconds) + delimiter
                        + StringResources.strClipBoardTime + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardStart + string.Format(" ({0})", StringResources.strMiliPascal) + delimiter
                        + StringResources.strClipBoardTime + StringResources.strClipboardSpectrum + " " + StringResources.strClipboardEnd + string.Format(" ({0})", StringResources.strMiliPascal) 
                        + newline 
            );

            for ( int i = 0; i < maxSize; i++)
            {
                // The frequency axis is StartFrequency plus i steps of FrequencyResolution. For
                // example, a start of 500 and a resolution of 12.5 give 550 at row 4. The time
                // axis starts at zero with steps of TimeResolution.
                string frequency_x = CheckAndRoundValue( dpCurve.MeatalResponse.StartFrequency + i * dpCurve.MeatalResponse.FrequencyResolution, 1 );
                string timeSpectrum_x = CheckAndRoundValue( i * dpCurve.MeatalResponse.TimeResolution, 1 );
                
                WriteLinePreInfo( ClipboardDataType.Data, curveId, clipboard );

                // A point is written only when the row index is within DpPoints and its F1 is
                // above zero. A point with F1 at or below zero gets the blank or curve-result
                // branch instead.
                if ( dpCurve.DpPoints.Count > i && dpCurve.DpPoints[i].F1 > 0)
                {
                    // GM is the geometric mean of F1 and F2. For example, F1 1000 and F2 1220 give
                    // about 1104.5 before rounding to 0 digits.
                    clipboard.Append(
                                CheckAndRoundValue( dpCurve.DpPoints[i].F1, 0) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i].F2, 0) + delimiter
                                + CheckAndRoundValue( Math.Sqrt(dpCurve.DpPoints[i].F1 * dpCurve.DpPoints[i].F2), 0) + delimiter
                                // Fdp1/Fdp2, DP1/DP2, NF1/NF2, SNR1/SNR2: the first two distortion products (Dp1, Dp2).
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp1].Freq, 0 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp2].Freq, 0 ) + delimiter
                    );                    
                    // The header places L1, L2, A1 and A2 here, so these four cells keep this row
                    // aligned with the 18-delimiter filler.
                    AppendMeasuredLevel( dpCurve, curveId, clipboard, i );
                    // The Result cell is empty for Accepted and shows the enum name otherwise. The
                    // trailing extra delimiter fills the empty header column.
                    clipboard.Append(
                                CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp1].Dp, 1 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp2].Dp, 1 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp1].Noise, 1 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp2].Noise, 1 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp1].Snr, 1 ) + delimiter
                                + CheckAndRoundValue( dpCurve.DpPoints[i][DpType.Dp2].Snr, 1 ) + delimiter
                                + dpCurve.DpPoints[i].AcceptedSweeps.ToString() + delimiter
                                + ( ( dpCurve.DpPoints[i].DpPointResult == DpPointResult.Accepted) ? string.Empty : EnumTypeConverter.ConvertToString<DpPointResult>( dpCurve.DpPoints[i].DpPointResult ) ) + delimiter
                                + delimiter
                    );
                }
                else
                {
                    // The curve result is written once, on the first row without a valid point,
                    // and only for DPGram data. When every row holds a valid point, it is not
                    // written at all.
                    if ( first && curveId.DataType == OaeDataType.DPGram )
                    {
                        clipboard.Append(
                            StringResources.strClipboardCurveResult + CopyToClipboardCommand.delimiter
                            + ( ( dpCurve.DpResult == MeasurementResult.Pass) ? string.Empty : EnumTypeConverter.ConvertToString<MeasurementResult>( dpCurve.DpResult ) )
                        );
                        first = false;
                        // The label delimiter plus these 17 gives 18 delimiters, the same width as
                        // the blank DP filler.
                        clipboard.Append( CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter );
                    }
                    else
                        clipboard.Append( CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter );

                }

                // The end-live arrays are read with the same index, so each needs at least as many
                // entries as the start array it is checked against.
                if ( dpCurve.MeatalResponse.FrequencySpectrum.Length > i )
                {
                    clipboard.Append(
                                frequency_x + delimiter
                                + CheckAndRoundValue( dpCurve.MeatalResponse.FrequencySpectrum[i],0 ) + delimiter
                                + CheckAndRoundValue( dpCurve.MeatalResponse.FrequencySpectrumEndLive[i], 0 ) + delimiter
                    );                    
                }
                else
                    clipboard.Append( CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter );

                // Both branches write three delimiters and then the newline that ends the row.
                if ( dpCurve.MeatalResponse.TimeSpectrum.Length > i )
                {
                    clipboard.Append(
                                timeSpectrum_x + delimiter
                                + CheckAndRoundValue( dpCurve.MeatalResponse.TimeSpectrum[i], 0 ) + delimiter
                                + CheckAndRoundValue( dpCurve.MeatalResponse.TimeSpectrumEndLive[i], 0 ) + delimiter
                                + newline
                    );
                }
                else
                    clipboard.Append( CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.delimiter + CopyToClipboardCommand.newline );
            }
            // This blank line after the last row closes the data section.
            clipboard.Append( newline );
        }
    }
}
