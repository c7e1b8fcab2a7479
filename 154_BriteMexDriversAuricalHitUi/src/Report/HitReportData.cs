/*
 * Holds the contents of a hit report: title and subtitle, label/value information rows, test
 * result rows and two URL strings. HitReportData creates both lists empty, so rows can be added at
 * once. Both row types hide their parameterless constructors, so callers build rows through the
 * constructors that take every field.
 */
using System;
using System.Collections.Generic;
using BriteMex.GuiTools;
using BriteMex.Utility;
using BriteMex.WpfGraph;


namespace BriteMex.Drivers.AuricalHit.Ui.Report
{
    public class ReportTestResult
    {
        private ReportTestResult()
        {
        }

        /// <summary>
        /// The arguments come in the order desc, result, unit, range, measured. LegendColor starts
        /// as "Black", and the second description and second legend colour start empty rather than
        /// null.
        /// </summary>
        public ReportTestResult(string desc, string result, string unit, string range, string measured)
        {
            Description = desc;
            Unit = unit;
            Result = result;
            Range = range;
            Measured = measured;
            LegendColor = "Black";
            Description2 = "";
            LegendColor2 = "";
        }

        public string Description { get; set; }
        public string Description2 { get; set; }
        public string Unit { get; set; }
        public string Result { get; set; }
        public string Range { get; set; }
        public string Measured { get; set; }
        public string LegendColor { get; set; }
        public string LegendColor2 { get; set; }
    }

    public class ReportInformation
    {
        private ReportInformation()
        {
        }

        public ReportInformation(string desc, string value)
        {
            Description = desc;
            Value = value;
        }

        public string Description { get; set; }
        public string Value { get; set; }
    }

    public class HitReportData
    {
        public HitReportData()
        {
            TestResults = new List<ReportTestResult>();
            Informations = new List<ReportInformation>();
        }

        /// <summary>
        /// Title, SubTitle and both URL properties stay null until they are assigned, unlike the
        /// two lists.
        /// </summary>
        public string Title { get; set; }
        public string SubTitle { get; set; }

        public List<ReportInformation> Informations { get; set; }

        public List<ReportTestResult> TestResults { get; set; }

        public string FreqRespUrl { get; set; }
        public string IoGraphUrl { get; set; }
    }
}
