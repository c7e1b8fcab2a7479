/*
 * Turns speech measurements into a speech graph. Discrimination and recognition score tests become
 * symbol series. Detection, comfortable and uncomfortable levels, and the recognition threshold
 * calculated from a score curve, become labelled level lines. Update first registers
 * discrimination points with an overlap coordinator and then rebuilds all series, pairing each
 * symbol with its source point in MeasurementSymbolCurves. NormCurveOffsetdB, when set, shifts the
 * level printed in recognition threshold labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Plugin.Aud.Data.Configuration;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;

namespace BriteMex.Plugin.Aud.UI.Graph
{
	public class SpeechUpdater : IUpdater
	{
		protected readonly WpfSpeechGraph UpdatedGraph;
		/// <summary>
		/// Rebuilt on every update, each entry pairs the symbols of one curve with the points they
		/// came from.
		/// </summary>
		public readonly List<MeasurementSymbolCurve> MeasurementSymbolCurves = new List<MeasurementSymbolCurve>();

		readonly OverlappingContentsCordinator overlappingContentsCordinator = new OverlappingContentsCordinator();

		/// <summary>
		/// Indexed by the integer value of SpeechMeasurementType, so the enum order must match this
		/// array. A value of 6 or more throws.
		/// </summary>
		string[] MeasTypeText = new[] { WpfStringResource.SDT, WpfStringResource.SRT, WpfStringResource.MCL, WpfStringResource.UCL, WpfStringResource.WRS, "" };
		
		private int fontSize;

		internal SpeechUpdater(WpfSpeechGraph graph, int fontSize)
		{
			UpdatedGraph = graph;
			this.fontSize = fontSize;
		}

		/// <summary>
		/// Returns the installed updater so the caller can set NormCurveOffsetdB afterwards. It
		/// starts as null, which leaves labels unshifted.
		/// </summary>
		public static SpeechUpdater SetAsTheUpdaterFor(WpfSpeechGraph graph, int fontSize = 13)
		{
			var sdtUpdater = new SpeechUpdater(graph, fontSize);
			graph.MyUpdater = sdtUpdater;
			sdtUpdater.NormCurveOffsetdB = null;
			return sdtUpdater;
		}

		public double? NormCurveOffsetdB { get; set; }

		public virtual void Update(object updatingObject)
		{
			// ToList makes the input enumerated once, because it is walked twice below.
			var speechList = ((IEnumerable<ISpeechMeasurement>) updatingObject).ToList();
			RegisterPoints(speechList);
			UpdatePrimaryShapeSeries(speechList);
		}

		private void RegisterPoints(IEnumerable<ISpeechMeasurement> speechMeasurements)
		{
			overlappingContentsCordinator.ClearRegisteredPoints();
			// Only discrimination test points are registered, using their level and score
			// percentage as coordinates.
			foreach (var speechCurve in speechMeasurements
				.Where(s => s.MeasCond.SpeechMeasurementType == SpeechMeasurementType.SpeechDiscTest))
			{
				foreach (var speechPoint in speechCurve.Curve)
				{
					var isOffset = WpfSpeechSymbolProvider.Instance.IsOffset(speechCurve.MeasCond, speechPoint);
					overlappingContentsCordinator.RegisterPoint(speechCurve.MeasCond, speechPoint.Intensity1,
						speechPoint.ScorePercentage, 0, isOffset);
				}
			}
		}
		
		private void UpdatePrimaryShapeSeries(IEnumerable<ISpeechMeasurement> speechMeasurements)
		{
			// All three collections are cleared so that each update replaces the previous drawing
			// instead of adding to it.
			UpdatedGraph.ClearPrimaryShapeSeries();
			MeasurementSymbolCurves.Clear();
			UpdatedGraph.LevelLineShape.Series.Clear();

			foreach (var speechCurve in speechMeasurements)
			{
				if (speechCurve.Type == SpeechMeasurementType.SpeechDiscTest || speechCurve.Type == SpeechMeasurementType.SpeechRecognitionScoreTest)
				{
					var ambStatus = new Dictionary<EarStates, bool>();
					ambStatus.Add(EarStates.Left, false);
					ambStatus.Add(EarStates.Right, false);
					var ambigousPoint = new Dictionary<EarStates, bool>();
					ambigousPoint.Add(EarStates.Left, true);
					ambigousPoint.Add(EarStates.Right, true);
					var side = MeasCondHelper.GetSide(speechCurve.MeasCond);
					foreach (var speechPoint in speechCurve.Curve)
					{
						if (speechPoint.Intensity1 != -32767 &&
						    speechCurve.MeasCond.IsSpeech)
						{
							if (speechPoint.AmbientNoiseStatus.Status != Status.Pass) ambStatus[side] = true;
							if (speechPoint.AmbientNoiseStatus.Status != Status.Fail) ambigousPoint[side] = false;
						}
					}


					WpfSymbolDataSeries primaryShapeSeries = new WpfSymbolDataSeries();
					var measurementSymbolCurve = new MeasurementSymbolCurve(speechCurve.MeasCond);
					foreach (var point in speechCurve.Curve)
					{
						var pointStatus = ToneShape.PointStatus.Normal;
						var wpfSymbolPoint = WpfUtil.GetWpfSymbolPoint(speechCurve.MeasCond, point, pointStatus);
						primaryShapeSeries.AddToPoints(wpfSymbolPoint);
						measurementSymbolCurve.SpeechPoints.Add(new Tuple<WpfSymbolPoint, ISpeechPoint>(wpfSymbolPoint, point));
					}
					MeasurementSymbolCurves.Add(measurementSymbolCurve);
					UpdatedGraph.AddToPrimaryShapeSeries(primaryShapeSeries);
				}

				if (speechCurve.Type == SpeechMeasurementType.SpeechRecognitionScoreTest)
				{
					// The recognition threshold is calculated from the score curve and drawn as
					// one level line, in addition to the symbols added above.
					var speechPoint = SrtCalculation.Calculate(speechCurve.Curve, false, false);
					AddLevelLine(speechCurve.MeasCond, speechPoint);
				}
				if (speechCurve.Type == SpeechMeasurementType.SpeechDetectionThreshold ||
				    speechCurve.Type == SpeechMeasurementType.MostComfortableLevel ||
				    speechCurve.Type == SpeechMeasurementType.UncomfortableLevel)
				{
					// Each point of these curves becomes its own level line.
					foreach (var speechPoint in speechCurve.Curve)
					{
						AddLevelLine(speechCurve.MeasCond, speechPoint);
					}
				}
				
			}

			UpdatedGraph.Refresh(true);
		}

		private void AddLevelLine(IMeasCond mc, ISpeechPoint speechPoint)
		{
			// Points whose Intensity1 is -32767 get no line.
			if (speechPoint.Intensity1 == -32767)
			{
				return;
			}
			var symbol = WpfSpeechSymbolProvider.Convert(mc, speechPoint);
			// The Undefined flag is cleared before the colour lookup and the AuxiliaryInterno
			// test.
			symbol = symbol &~ Symbols.Undefined;
			symbol = symbol;
			var color1 = WpfSpeechSymbolProvider.Instance.getDefColor(symbol);
			// AuxiliaryInterno puts the label at the right side and in row 1, apart from labels in
			// row 0.
			var above = symbol.HasFlag(Symbols.AuxiliaryInterno);
			var status = WpfUtil.GetWpfSymbolPoint(mc, speechPoint, ToneShape.PointStatus.Normal);
			// Intensity1 is divided by 10 for the level, so 455 gives a line at 45.5.
			var ll = new LevelLine()
			{
				Level = speechPoint.Intensity1/10d,
				Stroke = new SolidColorBrush(color1),
				Contents = MeasTypeText[(int)mc.SpeechMeasurementType],
				StrokeThickness = 1,
				TextAtRightSide = above,
				Row = above ? 1 : 0,
				FontSize = fontSize
			};
			if (mc.SpeechMeasurementType == SpeechMeasurementType.SpeechRecognitionScoreTest)
			{
				var txt = WpfStringResource.SRT;
				txt += speechPoint.Method == SpeechPointMethod.Quick ? "(Q): " : (speechPoint.Method == SpeechPointMethod.Narrow ? "(N): " : ": ");
				// With Intensity1 at 450 and an offset of 20, the label shows the SRT text
				// followed by 25 dB.
				if (NormCurveOffsetdB != null)
				{
					ll.Contents = txt + (speechPoint.Intensity1/10 - NormCurveOffsetdB.Value).ToString("F0") + " dB";
				}
				else
				{
					ll.Contents = txt + speechPoint.Intensity1/10 + " dB";
				}
				
			}
			UpdatedGraph.LevelLineShape.Series.Add(ll);
		}

		static bool ShowInGraph(ISpeechPoint speechPoint)
		{
			return speechPoint.Intensity1 != -32767;
		}

		public class MeasurementSymbolCurve
		{
			/// <summary>
			/// By default it keeps a new MeasCond built from the given one instead of the passed
			/// reference.
			/// </summary>
			public MeasurementSymbolCurve(IMeasCond meascond, bool clone = true)
			{
				MeasCond = clone ? new MeasCond(meascond) : meascond;
				SpeechPoints = new List<Tuple<WpfSymbolPoint, ISpeechPoint>>();
			}
			public IMeasCond MeasCond { get; private set; }
			public List<Tuple<WpfSymbolPoint, ISpeechPoint>> SpeechPoints { get; private set; }
		}
	}
}
