/*
 * Builds tab-separated text for one or more stored curves and puts it on the clipboard. Execute
 * picks the ears (both, or the ear of the given curve id) and the curves (indexes 0 to 5, or just
 * the given index). It fetches each from the business logic and returns a failed response if none
 * is found. The text is a header block, then for each curve a title and timestamp block followed
 * by rows that subclasses write through the two abstract methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using System.Reflection;
using BriteMex.Diagnostics;
using System.Windows;
using NorsaVel.BinarySerializer;

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    public abstract class CopyToClipboardCommand<TCurve> : ICommand where TCurve : class, ICurve, new()
    {
        /// <summary>
        /// Values for a row's first cell, turned into text with EnumTypeConverter.
        /// </summary>
        protected enum ClipboardDataType
        {
            ClipboardInfo,
            TestInfo,
            Data,
            ResponseData,
            ProbeFitdata
        }

        #region Members

        /// <summary>
        /// logic supplies the curves. processProperties supplies the data type named in tracking
        /// and the header, while curves are fetched by the data type in curveId.
        /// </summary>
        IBusinessLogic logic;
        IProcessProperties processProperties;

        CurveId curveId;
        bool bothEars;
        bool allCurves;

        /// <summary>
        /// Tab between cells and CR LF at each row end, available to subclasses for their own rows.
        /// </summary>
        protected const string delimiter = "\t";
        protected const string newline = "\r\n";
        #endregion

        #region Methods

        /// <summary>
        /// Called once per curve, test info before measurement data, both after the title and
        /// timestamp rows.
        /// </summary>
        protected abstract void WriteTestInfo(ICurve curve, CurveId curveId, StringBuilder clipboard);
        protected abstract void WriteMeasurementData(ICurve curve, CurveId curveId, StringBuilder clipboard);
        #endregion

		public CopyToClipboardCommand(IBusinessLogic logic, IProcessProperties processProperties, CurveId curveId, bool allCurves, bool bothEars)
        {
            this.logic = logic;
			this.processProperties = processProperties;

            this.curveId = curveId;
            this.allCurves = allCurves;
            this.bothEars = bothEars;
        }


        public CommandResponse Execute()
        {
            // Records a feature name of the form "OaeCopyToClipboard.<data type> all curves one
            // ear" before any data is read.
            TrackingAnalyst.Instance.TrackFeature(string.Format("OaeCopyToClipboard.{0} {1} {2}",
                this.processProperties.DataType,
                this.allCurves ? "all curves" : "one curve",
                this.bothEars ? "both ears" : "one ear"));

            List<Tuple<ICurve, CurveId>> curves = new List<Tuple<ICurve, CurveId>>();
            List<Ear> ears = new List<Ear>();
            if (this.bothEars)
            {
                ears.Add(Ear.Left);
                ears.Add(Ear.Right);
            }
            else
            {
                ears.Add(this.curveId.Ear);
            }

            foreach (Ear ear in ears)
            {
                if (this.allCurves)
                {
                    var tempData = this.logic.GetAllCurves(this.curveId.DataType, ear ,DateTime.MaxValue);
                    // The content must be a CurveContainer<TCurve>, else the casts throw; a null
                    // result, content or AllData adds nothing for this ear.
                    if (tempData != null && tempData.Content != null && ((CurveContainer<TCurve>)tempData.Content).AllData != null)
                    {
                        Dictionary<int, TCurve> allCurves = ((CurveContainer<TCurve>)tempData.Content).AllData;

                        // Only keys 0 to 5 are read; other keys are skipped, and missing or null
                        // entries leave gaps. For example, left-ear keys 0 and 2 give curves
                        // numbered 1 and 3.
                        for (int i = 0; i < 6; i++)
                        {
                            if (allCurves.ContainsKey(i) && allCurves[i] != null)
                            {
                                curves.Add(new Tuple<ICurve, CurveId>(allCurves[i], new CurveId(this.curveId.DataType, ear, i)));
                            }
                        }
                    }
                }
                else
                {
                    // Keeps the given curve index but uses the ear of this pass, so with bothEars
                    // the same index is read for left and right.
                    CurveId curveIdTemp = new CurveId(this.curveId.DataType, ear, this.curveId.CurveIx);
                    var tempData = this.logic.GetCurve(curveIdTemp);
                    if (tempData != null && tempData.Content != null)
                    {
                        curves.Add(new Tuple<ICurve, CurveId>((ICurve)tempData.Content, curveIdTemp));
                    }
                }
            }

            // Nothing found for any ear leaves the clipboard untouched and reports failure.
            if (curves.Count == 0)
            {
                return new CommandResponse(false);
            }

            StringBuilder clipboard = new StringBuilder();
            this.WriteHeader(processProperties, clipboard);
            // Two row ends after each curve leave a blank line between curve blocks.
            foreach (var curveAndData in curves)
            {
                this.WriteCompleteCurveInformation(curveAndData.Item1, curveAndData.Item2, clipboard);
                clipboard.Append(newline);
                clipboard.Append(newline);
            }

            CopyToClipBoard.CopyTextToClipboard(clipboard.ToString());
            
            return new CommandResponse(true);
        }
		
		/// <summary>
		/// The first row titles the type, ear and curve-number columns. Three rows follow, each
		/// with ClipboardInfo and two empty cells, then a title and a value: test type, local copy
		/// time in the current culture, and this assembly's version. A blank row closes the header.
		/// </summary>
		private void WriteHeader(IProcessProperties processProperties, StringBuilder clipboard)
        {
            clipboard.Append(StringResources.strClipboardDataType + "\t" + StringResources.strClipboardEar + "\t" + StringResources.strClipboardCurveNumber + newline);
            clipboard.Append(EnumTypeConverter.ConvertToString(ClipboardDataType.ClipboardInfo).ToString() + "\t" + "" + "\t" + "" + "\t");
            AppendHeaderLine(StringResources.strClipboardTest, EnumTypeConverter.ConvertToString(processProperties.DataType), clipboard);
			
            clipboard.Append(EnumTypeConverter.ConvertToString(ClipboardDataType.ClipboardInfo).ToString() + "\t" + "" + "\t" + "" + "\t");
			AppendHeaderLine(StringResources.strClipboardTimeCopied, DateTime.Now.ToString(), clipboard);
			
            clipboard.Append(EnumTypeConverter.ConvertToString(ClipboardDataType.ClipboardInfo).ToString() + "\t" + "" + "\t" + "" + "\t");
		    AppendHeaderLine(StringResources.strClipboardVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString(), clipboard);
            clipboard.Append(newline);
        }

        #region WriteCurveInformation

        /// <summary>
        /// Fixed order: shared title and timestamp rows, then the subclass's test info, then its
        /// measurement data.
        /// </summary>
        private void WriteCompleteCurveInformation(ICurve curve, CurveId curveId, StringBuilder clipboard)
        {
            this.WriteCurveInformation(curve, curveId, clipboard);
            this.WriteTestInfo(curve, curveId, clipboard);
            this.WriteMeasurementData(curve, curveId, clipboard);
        }


        private void WriteCurveInformation(ICurve curve, CurveId curveId, StringBuilder clipboard)
        {
            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);
            AppendHeaderLine(StringResources.strClipboardTitle, curve.MeasurementSetup.Title, clipboard);

            WriteLinePreInfo(ClipboardDataType.TestInfo, curveId, clipboard);

            AppendHeaderLine(StringResources.strClipboardCurveTimeStamp, curve.Timestamp.ToString(), clipboard);
            clipboard.Append(newline);
        }


        /// <summary>
        /// Writes the three leading cells of a row; the curve number is 1-based, so CurveIx 0 shows
        /// as 1. The caller appends the rest of the row.
        /// </summary>
        protected static void WriteLinePreInfo(ClipboardDataType dataType, CurveId curveId, StringBuilder clipboard)
        {
            clipboard.Append(EnumTypeConverter.ConvertToString(dataType).ToString() + "\t" +
                    EnumTypeConverter.ConvertToString(curveId.Ear).ToString() + "\t" +
                    (curveId.CurveIx + 1).ToString() + "\t");
        }

        protected static void AppendHeaderLine(string title, string value, StringBuilder clipboard)
        {
            clipboard.Append(title + "\t" + value + newline);
        }

        #endregion

        /// <summary>
        /// Cached format strings for 0 to 5 decimals, indexed by the count.
        /// </summary>
        private static string[] formatstrings = { "F0", "F1", "F2", "F3", "F4", "F5" };
        /// <summary>
        /// Rounds to the given number of decimals, for example 2.345 with 2 gives "2.35" in the
        /// current culture, or "2.34" when the binary value lies just below. NaN gives an empty
        /// cell. Counts above 5 build their format string each time. The TE/SE copy calls it without
        /// a count: one decimal.
        /// </summary>
        protected static string CheckAndRoundValue(double value, int numberOfDecimals = 1)
        {
            // A negative count fails on this lookup, and Math.Round below accepts at most 15
            // decimals.
            string format = (numberOfDecimals < formatstrings.Length) ? formatstrings[numberOfDecimals] : string.Format("F{0}", numberOfDecimals);
            return !double.IsNaN(value) ? Math.Round(value, numberOfDecimals).ToString(format) : string.Empty;
        }
    }
}
