/*
 * Draws labelled contour curves and an unusable-area overlay on an audiogram-style graph.
 * UpdateFrom turns each dictionary entry into one symbol series on CurveShape, and every point in
 * that series is labelled with the entry's key. SetupGraph creates the overlay shape only after
 * base setup has run. AddUnusableAreaDataSeries and ClearUnusableAreaDataSeries need a completed
 * setup, because until then UnUseableAreaShape is null and the call throws.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BriteMex.WpfGraph;


namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    public class LsContourGraph: WpfStimulusAudiogramGraph
    {

        public LsContourGraph()
            : base()
        {
            this.OnlyShowCrossIfStim = false;
        }

        public void SetLabel(string text, Brush foreground)
        {
            // A null text hides the secondary unit label and clears its offset and string. Any
            // other text, including an empty one, shows the label in bold with the given brush and
            // a zero offset.
            if (text == null)
            {
                Y2Offset = null;
                Y2UnitString = null;
                Y2UnitLabel.Visibility = Visibility.Hidden;
            }
            else
            {
                Y2Offset = 0;
                Y2UnitString = text;
                Y2UnitLabel.Visibility = Visibility.Visible;
                Y2UnitLabel.Foreground = foreground;
                Y2UnitLabel.FontWeight = System.Windows.FontWeights.Bold;
            }   
        }


        LsContourUnUsableAreaShape unUseableAreaShape;
        public LsContourUnUsableAreaShape UnUseableAreaShape
        {
            get { return unUseableAreaShape; }
            protected set
            {
                unUseableAreaShape = value;
            }
        }

        #region Show and Update
        public void AddUnusableAreaDataSeries(WpfUnusableAreaDataSeries series)
        {
            UnUseableAreaShape.AddSeries(series);
        }

        public void ClearUnusableAreaDataSeries()
        {
            UnUseableAreaShape.ClearSeries();
        }

        protected override void SetupGraph()
        {
            //check if we are ready first
            if (!isReadyForSetup())
            { return; }

            base.SetupGraph();

            // Each setup that gets past the readiness check builds a fresh shape with an empty
            // series list. Series added to an earlier shape are not carried over, so they must be
            // added again after setup.
            unUseableAreaShape = new LsContourUnUsableAreaShape(this.PrimaryTransformer);
            GraphLayer.AddToShapes(unUseableAreaShape);

        }
        #endregion

        #region Update

        public void ClearAllSeriesPoints(List<WpfSymbolDataSeries> series)
        {
            // Only the points are emptied. The series objects themselves stay in the list.
            foreach (var contourcurvepoint in series)
            {
                contourcurvepoint.ClearPoints();
            }
        }
        public void UpdateFrom(System.Collections.Generic.Dictionary<int, List<Point>> contourCurves, System.Windows.Media.Brush brush)
        {
            // Existing curves are dropped first, so each call fully replaces the drawn set rather
            // than adding to it.
            CurveShape.ClearSeriesCollection();
            Point point = new Point(0, 0);
            foreach (int int_key in contourCurves.Keys)
            {
                List<Point> DataPoint = contourCurves[int_key];
                WpfSymbolDataSeries curveSeries = new WpfSymbolDataSeries();
                // One Label instance is shared by every point of the series. For example, {1:
                // [(250,10),(500,20)]} yields one series with two points, both labelled 1.
                Label label = new Label()
                {
                    Content = int_key,
                    FontSize = 15
                };
                foreach (var p in DataPoint)
                {
                    // Each point gets its own 1-wide pen in the given brush, along with the shared
                    // label and a zero point.
                    curveSeries.Points.Add(new WpfSymbolPoint(p.X, p.Y, new Pen(brush, 1), label, point));
                }
                
                CurveShape.AddToSeriesCollection(curveSeries);
            }
        }
        #endregion
    }
}
