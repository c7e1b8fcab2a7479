using System.Collections.Generic;
using BriteMex.Plugin.Aud.Logic;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud.UILibrary.Graph;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    /// <summary>
    /// Draws the adaptive runs of one speech point method (SPIN: in noise, SPIQ: in quiet) on a
    /// SpinqGraph: one curve per speech point of that method, its presentations in order on x
    /// (1, 2, 3 ...) and the level of each (AdaptivePointList, tenths of a dB) on y, with the
    /// point's speech symbol. It takes the stored speech measurements, or the current measurement
    /// settings (the run being played).
    /// </summary>
    public class SpinqUpdater : IUpdater
    {
        private readonly SpinqGraph _updatedGraph;
        private readonly SpeechPointMethod _method;

        internal SpinqUpdater(SpinqGraph graph, SpeechPointMethod method)
        {
            _updatedGraph = graph;
            _method = method;
        }

        /// <summary>
        /// The font size is that of the other speech updaters' labels; these graphs draw no labels.
        /// </summary>
        public static SpinqUpdater SetAsTheUpdaterFor(SpinqGraph graph, SpeechPointMethod method, int fontSize = 13)
        {
            var updater = new SpinqUpdater(graph, method);
            graph.MyUpdater = updater;
            return updater;
        }

        public void Update(object updatingObject)
        {
            _updatedGraph.ClearPrimaryShapeSeries();

            foreach (var measCondAndPoint in GetPoints(updatingObject))
            {
                var speechPoint = measCondAndPoint.Value;
                if (speechPoint.Method != _method || speechPoint.AdaptivePointList == null)
                {
                    continue;
                }

                var symbolPoint = WpfUtil.GetWpfSymbolPoint(measCondAndPoint.Key, speechPoint, ToneShape.PointStatus.Normal);
                var series = new WpfSymbolDataSeries();
                for (int i = 0; i < speechPoint.AdaptivePointList.Count; i++)
                {
                    series.AddToPoints(new WpfSymbolPoint(i + 1, speechPoint.AdaptivePointList[i] * .1D,
                        symbolPoint.Pen, symbolPoint.Symbol, symbolPoint.Offset));
                }

                _updatedGraph.AddToPrimaryShapeSeries(series);
            }

            _updatedGraph.Refresh();
        }

        private static IEnumerable<KeyValuePair<IMeasCond, ISpeechPoint>> GetPoints(object updatingObject)
        {
            var measurementSettings = updatingObject as IMeasurementSettings;
            if (measurementSettings != null)
            {
                if (measurementSettings.SpeechPoint != null)
                {
                    yield return new KeyValuePair<IMeasCond, ISpeechPoint>(measurementSettings.MeasCond, measurementSettings.SpeechPoint);
                }

                yield break;
            }

            var speechMeasurements = updatingObject as IEnumerable<ISpeechMeasurement>;
            if (speechMeasurements == null)
            {
                yield break;
            }

            foreach (var speechMeasurement in speechMeasurements)
            {
                foreach (var speechPoint in speechMeasurement.Curve)
                {
                    yield return new KeyValuePair<IMeasCond, ISpeechPoint>(speechMeasurement.MeasCond, speechPoint);
                }
            }
        }
    }
}
