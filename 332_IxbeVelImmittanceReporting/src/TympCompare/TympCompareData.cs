/*
 * Builds the display data for one tympanogram in a compare report. It produces a graph view model
 * holding the curve and y-axis ticks, an ECV bar on the ear's side, and a table row with formatted
 * values. A null test is replaced by a default TympTest, which gives a graph built from that
 * default and a row whose ear text is the "-" placeholder. All values are computed once in the
 * constructor. After that, only SetEar and the settable brush, date and probe tone properties
 * change it.
 */
using System;
using System.Windows;
using System.Windows.Media;
using NorsaVel.GraphLibrary.Shape;
using NorsaVel.WpfMvvm;
using IxbeVel.Immittance.DataModel.Interface.Tymp;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.Interface.Tymp;
using IxbeVel.Immittance.UIElements;
using IxbeVel.Immittance.UIElements.Tymp;
using IxbeVel.Immittance.Utility;

namespace IxbeVel.Immittance.Reporting.TympCompare
{
    public sealed class TympCompareData : ViewModelBase 
    {
        private const string NoInfo = "-";

        public TympCompareData(ITympTest test, LineShape shape, Size currentGraphSize, DoubleCollection ticks, Brush background, DateTime actionDate)
        {
            // A null test is swapped for a default TympTest so the code below can read its values
            // without null checks, and wasNull keeps that fact for the ear text.
            ITympTest testUsed = test ?? new TympTest();
            var wasNull = test == null;

            BackgroundBrushTc = background;
            ActionDateTc = actionDate;
            ProbeToneTc = testUsed.ProbeToneFrequency;

            TympGraphTc = new TympReportGraphVM(true, false, false, "TympCompare - Report");
            TympGraphTc.AddShapeSimple(shape);
            TympGraphTc.UpdateYAxis(ticks);
            TympGraphTc.ShowEcvLabel = true;
            TympGraphTc.ShowUnitToTheRightOfGraph = true;

            // Right ear is the "red" case; every other Ear value goes to the left ECV bar and the
            // "L" label.
            var isRed = testUsed.Ear == Ear.Right;
            if(isRed)
            {
                TympGraphTc.RightECVBarGraphVm.ECVValue = testUsed.OriginalDerivedValues.ECV;
            }
            else
            {
                TympGraphTc.LeftECVBarGraphVm.ECVValue = testUsed.OriginalDerivedValues.ECV;
            }

            // Flags ECV above 1.5: for example, 1.6 sets it and 1.5 does not.
            TympGraphTc.EcvBarOverflowVisibility = testUsed.OriginalDerivedValues.ECV > 1.5;

            var twString = GetTwString(testUsed);
            var tympType = GetTympTypeString(testUsed);

            RowTc = new TympCompareRowEntry(null, testUsed.TestId, testUsed.ProbeToneFrequency, testUsed.OriginalDerivedValues.Tpp, testUsed.OriginalDerivedValues.ECV,
                testUsed.OriginalDerivedValues.StaticAdmittance, twString, tympType, GetEarText(wasNull, isRed), isRed, false, false);
            RowTc.TwOrGradientHeaderTextTc = StringResources.TympanicWidth;
            RowTc.TwOrGradientUnitTc = StringResources.DecaPascal;
            RowTc.SaHeaderTc = StringResources.StaticAdmittance;
            RowTc.SaUnitTc = StringResources.Mmho;
            RowTc.EcvUnitTc = StringResources.Ml;

            // Axis converters are updated last, after the shape and ticks are in place, using the
            // size passed in by the caller.
            TympGraphTc.UpdateAxisConverters(currentGraphSize);
        }

        /// <summary>
        /// Returns "-" for a substituted null test before looking at the ear, so a default test
        /// never shows "L" or "R".
        /// </summary>
        private static string GetEarText(bool testWasNull, bool isRed)
        {
            if (testWasNull)
            {
                return NoInfo;
            }

            if (!isRed)
            {
                return "L";
            }

            return "R";
        }

        /// <summary>
        /// Formats the tympanic width with no decimals, so 123.6 gives "124"; NaN gives the "-"
        /// placeholder.
        /// </summary>
        private static string GetTwString(ITympTest test)
        {
            if (double.IsNaN(test.OriginalDerivedValues.Tw))
            {
                return NoInfo;
            }
            return String.Format("{0:F0}", test.OriginalDerivedValues.Tw);
        }
        
        /// <summary>
        /// A user-set type overrides the derived one, and when the result is TympType.None the
        /// placeholder is shown instead of the formatter's text.
        /// </summary>
        private string GetTympTypeString(ITympTest test)
        {
            var tympType = test.TympTypeUser ?? test.OriginalDerivedValues.TympType;
            return tympType == TympType.None ? NoInfo : TympTypeFormatter.GetString(tympType);
        }

        public TympReportGraphVM TympGraphTc
        {
            get { return GetValue<TympReportGraphVM>("TympGraphTc"); }
            private set { SetValue("TympGraphTc", value); }
        }

        public TympCompareRowEntry RowTc
        {
            get { return GetValue<TympCompareRowEntry>("RowTc"); }
            private set { SetValue("RowTc", value); }
        }

        /// <summary>
        /// Forwards the ear choice to the row when one exists.
        /// </summary>
        public void SetEar(bool isLeft)
        {
            if (RowTc != null)
            {
                RowTc.SetEar(isLeft);
            }
        }

        public Brush BackgroundBrushTc
        {
            get { return GetValue<Brush>("BackgroundBrushTc"); }
            set { SetValue("BackgroundBrushTc", value); }
        }
        
        public DateTime ActionDateTc
        {
            get { return GetValue<DateTime>("ActionDateTc"); }
            set { SetValue("ActionDateTc", value); }
        }

        public int ProbeToneTc
        {
            get { return GetValue<int>("ProbeToneTc"); }
            set { SetValue("ProbeToneTc", value); }
        }
    }
}
