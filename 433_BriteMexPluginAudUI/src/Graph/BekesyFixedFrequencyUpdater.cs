/*
 * Redraws a fixed-frequency Bekesy graph from test data: each curve becomes an XXY series of its
 * points, grouped by frequency and clipped to the graph's X range. On a
 * WpfXXYScatterGraphWithStimPos the current stimulus is also shown, as an extra point on the
 * matching curve and as the graph's StimulusPoint. Update drives the flow, carrying a marker index
 * from curve to curve and clamping it before placing the stimulus.
 */
using System;
using System.Linq;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Graph
{
	public sealed class BekesyFixedFrequencyUpdater : IUpdater
	{
		readonly WpfXXYScatterGraph updatedGraph;

		internal BekesyFixedFrequencyUpdater(WpfXXYScatterGraph graph)
		{
			updatedGraph = graph;
		}
		public static void SetAsTheUpdaterFor(WpfXXYScatterGraph graph)
		{
			graph.MyUpdater = new BekesyFixedFrequencyUpdater(graph);
		}

		public void Update(object updatingObject)
		{
			BekesyTestData bekesyTestData;
			StimulusInfo stimulusInfo;
			// Graphs with stimulus position expect a Tuple of test data and StimulusInfo, and
			// other graphs expect the test data alone. Any other object makes the cast throw.
			ParseInput(updatingObject, out bekesyTestData, out stimulusInfo);

			updatedGraph.ClearCurveShapeSeriesList();
			
			var minXValue = updatedGraph.PrimaryTransformer.XColumns.Min();
			var maxXValue = updatedGraph.PrimaryTransformer.XColumns.Max();

			var stimulusMarkerIndex = 0;
			var numOfPoints = (int)updatedGraph.PrimaryTransformer.X2ColCnt;
			foreach (BekesyCurve curve in bekesyTestData.Curves)
			{
				// A curve that does not match the stimulus keeps the index found for an earlier
				// curve, so the index left after the loop belongs to the last matching curve.
				stimulusMarkerIndex = GetStimulusMarkerIndex(curve, stimulusInfo, stimulusMarkerIndex);
				var makeMarker = stimulusMarkerIndex < numOfPoints;
				var marker = makeMarker ? stimulusMarkerIndex : -1;
				var xxyCurve = WpfXXYDataSeries.GetFilteredFrequencies(GetDataSeries(curve, stimulusInfo, marker), minXValue, maxXValue);
				if (xxyCurve.Count > 0)
				{
					updatedGraph.Add(xxyCurve);
				}
				// The clamp comes after the series is built, so this curve gets no extra point,
				// but the stimulus marker still sits in the last column. For example, with 8
				// columns an index of 9 becomes 7.
				if (stimulusMarkerIndex >= numOfPoints)
				{
					stimulusMarkerIndex = numOfPoints - 1;
				}
			}

			UpdateStimulusPositionIfDefined(stimulusInfo, stimulusMarkerIndex);
			updatedGraph.Refresh(true);
		}

		private void ParseInput(object input, out BekesyTestData bekesyTestData, out StimulusInfo stimulusInfo)
		{
			if (updatedGraph is WpfXXYScatterGraphWithStimPos)
			{
				var inputTuple = (Tuple<BekesyTestData, StimulusInfo>) input;
				bekesyTestData = inputTuple.Item1;
				stimulusInfo = inputTuple.Item2;
			}
			else
			{
				bekesyTestData = (BekesyTestData) input;
				stimulusInfo = default(StimulusInfo);
			}
		}

		private WpfXXYDataSeries GetDataSeries(BekesyCurve curve, StimulusInfo stimulusInfo, int stimulusMarkerIndex)
		{
			var dataSeries = WpfUtil.GetEmptyXXYDataSeries(curve);

			var stimulusPosSupported = updatedGraph is WpfXXYScatterGraphWithStimPos;
			var curveIsSideLeft = MeasCondHelper.IsLeft(curve.SignalOutput1);

			var freq = 0;
			var pointCount = 0;
			// pointCount is the position within a run of consecutive points at one frequency and
			// restarts at 0 when the frequency changes, so frequencies 1000, 1000, 2000 get
			// columns 0, 1, 0.
			foreach (BekesyPoint pt in curve.Curve)
			{
				if (pt.Freq == freq)
				{
					pointCount = pointCount + 1;
				}
				else
				{
					freq = pt.Freq;
					pointCount = 0;
				}
				var point = new XXYPoint(freq, pointCount, pt.Intensity1 / 10);
				dataSeries.Add(point);
				
				// The marker index is the number of points at the stimulus frequency, so the extra
				// point follows the last of them. With three points at 1000 Hz the index is 3, and
				// the point is added when pointCount is 2, at column 3 with the stimulus level.
				if (stimulusPosSupported
					&& BekesyTestHandler.Instance.IsTestRunning
					&& pointCount + 1 == stimulusMarkerIndex
					&& freq > 0
					&& freq == stimulusInfo.Frequency
					&& curveIsSideLeft == stimulusInfo.IsLeft
					&& curve.PresentType == stimulusInfo.PresentType)
				{
					var point2 = new XXYPoint(freq, pointCount + 1, stimulusInfo.Level);
					dataSeries.Add(point2);
				}
			}
			return dataSeries;
		}
			
		private int GetStimulusMarkerIndex(BekesyCurve curve, StimulusInfo stimulusInfo, int oldStimulusMarkerIndex)
		{
			// The value -42 only marks graphs without stimulus position. GetDataSeries checks the
			// graph type itself and ignores it.
			if (!(updatedGraph is WpfXXYScatterGraphWithStimPos)) return -42;
			var curveIsSideLeft = MeasCondHelper.IsLeft(curve.SignalOutput1);

			if (stimulusInfo.Frequency > 0 && curveIsSideLeft == stimulusInfo.IsLeft &&
				curve.PresentType == stimulusInfo.PresentType)
			{
				return curve.Curve.Count(x => x.Freq == stimulusInfo.Frequency);
			}

			return oldStimulusMarkerIndex;
		}
		
		private void UpdateStimulusPositionIfDefined(StimulusInfo stimulusInfo, int stimulusIndex)
		{
			var stimulusPosSupportedGraph = updatedGraph as WpfXXYScatterGraphWithStimPos;
			if (stimulusPosSupportedGraph != null)
			{
				UpdateStimulusPosition(stimulusPosSupportedGraph, stimulusInfo, stimulusIndex);
			}
		}

		private void UpdateStimulusPosition(WpfXXYScatterGraphWithStimPos graph, StimulusInfo stimulusInfo, int stimulusIndex)
		{
			var audiometerIsConnected = AudService.Instance.Audiometer.Connected;
			if (!audiometerIsConnected)
			{
				graph.StimulusPoint = null;
				return;
			}

			var markerIndex = BekesyTestHandler.Instance.IsTestRunning ? stimulusIndex : 0;
			var stimulusPos = new XXYPoint(stimulusInfo.Frequency, markerIndex, stimulusInfo.Level);
			var minXValue = graph.PrimaryTransformer.XColumns.Min();
			var maxXValue = graph.PrimaryTransformer.XColumns.Max();
			// A stimulus frequency outside the graph's X columns clears the marker instead of
			// placing it.
			graph.StimulusPoint = minXValue <= stimulusPos.XX.X && stimulusPos.XX.X <= maxXValue ? (XXYPoint?)stimulusPos : null;
		}
	}
}
