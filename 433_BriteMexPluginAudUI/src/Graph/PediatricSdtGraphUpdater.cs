/*
 * Feeds the speech threshold graph. Speech measurements go to the base updater first. Each
 * response cluster then becomes one UiPediatricResponse in the graph's response series, which is
 * cleared and refilled on every Update before a refresh. The object overload unpacks a Tuple
 * holding both sequences.
 */
using System.Collections.Generic;
using BriteMex.Plugin;
using BriteMex.Plugin.Aud.UILibrary;
using System.Windows.Media;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    public class PediatricSdtGraphUpdater : UpdaterUsingSpeechSdt, IUpdater
    {
        private readonly SdtGraph updatedGraph;

        public PediatricSdtGraphUpdater(SdtGraph graph)
            : base(graph)
        {
            updatedGraph = graph;
            graph.MyUpdater = this;
        }

        public void Update(IEnumerable<ISpeechMeasurement> speechMeasurements, IEnumerable<PediatricSpeechResponseCluster> clusters)
        {
            // The base prefix runs the inherited implementation directly instead of this class's
            // override, which expects a Tuple.
            base.Update(speechMeasurements);

            updatedGraph.UiResponseDataSeries.Clear();
            foreach (var c in clusters)
            {
                updatedGraph.UiResponseDataSeries.Add(ConvertToUIResponse(c));
            }
            updatedGraph.Refresh();
        }

        public override void Update(object updatingObject)
        {
            var v = (System.Tuple<IEnumerable<ISpeechMeasurement>, IEnumerable<PediatricSpeechResponseCluster>>)updatingObject;
            Update(v.Item1, v.Item2);
        }


        private static UiPediatricResponse.ResponseType ToUiResponseType(PediatricResponseType type)
        {
            // Converts by underlying numeric value, so the members of both enums must keep
            // matching values.
            return (UiPediatricResponse.ResponseType)type;
        }

        /// <summary>
        /// An instance method because it reads updatedGraph. Every cluster is placed at the graph's
        /// PseudoFrequency, so all responses share one x position and differ only in level.
        /// </summary>
        private UiPediatricResponse ConvertToUIResponse(PediatricSpeechResponseCluster cluster)
        {
            var pData = cluster.Level_dB;
            var responses = cluster.Responses;

            var uiResponse = new UiPediatricResponse
            {
                Frequency = (int)updatedGraph.PseudoFrequency,
                Intensity = (int)pData,
                DataRef = cluster
            };

            uiResponse.Background = uiResponse.Intensity % 10 != 0 ? new SolidColorBrush(Colors.LightGray) { Opacity = 0.5 } : new SolidColorBrush(Colors.LightGreen) { Opacity = 0.5 };

            foreach (var resp in responses)
            {
                // Each response adds one description; a positive Masking_dB marks it masked, while
                // zero or less leaves it unmasked.
                uiResponse.Responses.Add(new UiPediatricResponse.Desc
                {
                    Type = ToUiResponseType(resp.Response),
                    Masked = resp.Masking_dB > 0,
                    Brush = WpfUtil.ToBrush(resp.Routing)
                });
            }
            return uiResponse;
        }
    }
}
