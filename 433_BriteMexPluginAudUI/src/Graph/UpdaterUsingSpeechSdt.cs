/*
 * Draws speech detection thresholds on an SDT graph as audiogram symbols. Update keeps only
 * measurements of that type, registers all their points with an overlap coordinator, and then
 * builds one symbol series per measurement. Each speech point is plotted as a tone point at the
 * graph's pseudo frequency with the same intensity. Each symbol is kept with its tone point in
 * AudiogramSymbolCurves.
 */
using System.Collections.Generic;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Graph
{
	public class UpdaterUsingSpeechSdt : IUpdater
	{
		protected readonly SdtGraph UpdatedGraph;

		readonly OverlappingContentsCordinator overlappingContentsCordinator = new OverlappingContentsCordinator();
		internal readonly List<AudiogramSymbolCurve> AudiogramSymbolCurves = new List<AudiogramSymbolCurve>();

		internal UpdaterUsingSpeechSdt(SdtGraph graph)
		{
			UpdatedGraph = graph;
		}

		public virtual void Update(object iSpeechMeasuremenEnumerableObj)
		{
			var speechToConvert = ((IEnumerable<ISpeechMeasurement>) iSpeechMeasuremenEnumerableObj);
			var speechList = new List<ISpeechMeasurement>();
			foreach (var measurementType in speechToConvert)
			{
				if (measurementType.MeasCond.SpeechMeasurementType == SpeechMeasurementType.SpeechDetectionThreshold)
				{
					speechList.Add(measurementType);
				}
			}
			// Registration runs first because the coordinator is passed to symbol creation, which
			// can then see every point of this update.
			RegisterPoints(speechList);
			UpdatePrimaryShapeSeries(speechList);
		}

		private void RegisterPoints(IEnumerable<ISpeechMeasurement> speechList)
		{
			overlappingContentsCordinator.ClearRegisteredPoints();
			foreach (var speechCurve in speechList)
			{
				foreach (var speechPoint in speechCurve.Curve)
				{
					// All points share the pseudo frequency as X, so points of equal intensity on
					// different curves meet at the same place.
					overlappingContentsCordinator.RegisterPoint(speechCurve.MeasCond, 
						(short) UpdatedGraph.PseudoFrequency, speechPoint.Intensity1, 0, null);
				}
			}
		}
		
		private void UpdatePrimaryShapeSeries(IEnumerable<ISpeechMeasurement> speechList)
		{
			UpdatedGraph.ClearPrimaryShapeSeries();
			AudiogramSymbolCurves.Clear();
			foreach (var speechCurve in speechList)
			{
				var audiogramSymbolCurve = new AudiogramSymbolCurve(speechCurve.MeasCond, true);
				var primaryShapeSeries = new WpfSymbolDataSeries();
				foreach (var point in speechCurve.Curve)
				{
					var tonepoint = new TonePoint();
					// Both frequency fields are set to the pseudo frequency, so the speech level
					// can go through the tone symbol path.
					tonepoint.Freq1 = tonepoint.Freq2 = (short) UpdatedGraph.PseudoFrequency;
					tonepoint.Intensity1 = point.Intensity1;
					var pointStatus = ToneShape.PointStatus.Normal;
					var wpfSymbolPoint = WpfUtil.GetWpfSymbolPoint(speechCurve.MeasCond, tonepoint,
						overlappingContentsCordinator, pointStatus);
					primaryShapeSeries.AddToPoints(wpfSymbolPoint);
					audiogramSymbolCurve.TonePoints.Add(new System.Tuple<WpfSymbolPoint, ITonePoint>(wpfSymbolPoint, tonepoint));
				}
				AudiogramSymbolCurves.Add(audiogramSymbolCurve);
				UpdatedGraph.AddToPrimaryShapeSeries(primaryShapeSeries);
			}

			UpdatedGraph.Refresh();
		}
	}
}
