/*
 * Feeds a pediatric audiogram graph in two layers. Tone audiograms go to the base updater, which
 * redraws the symbol series. Each response cluster then becomes one UiPediatricResponse in the
 * graph's response series, which is cleared and rebuilt on every call before a refresh. The
 * constructor also registers this updater on the graph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using BriteMex.Plugin.Aud.UILibrary;
using BriteMex.Plugin.Aud;

namespace BriteMex.Plugin.Aud.UI.Graph
{
    public class PediatricAudiogramGraphUpdater : UpdaterUsingToneAudiograms, IUpdater
    {
        private readonly PediatricAudiogramGraphWResponses updatedGraph;

        public PediatricAudiogramGraphUpdater(PediatricAudiogramGraphWResponses graph)
            : base(graph)
        {
            updatedGraph = graph;
            graph.MyUpdater = this;
        }

        public void Update(IEnumerable<IToneAudiogram> audiograms, IEnumerable<PediatricAudiogramResponseCluster> audClusters)
        {
            // The explicit base call runs the inherited audiogram drawing; a plain
            // Update(audiograms) would bind to this class's override, which casts to a Tuple and
            // would fail.
            base.Update(audiograms);

            updatedGraph.UiResponseDataSeries.Clear();
            updatedGraph.UiResponseDataSeries.AddRange(audClusters.Select(c => ConvertToUIResponse(c)));

            updatedGraph.Refresh();
        }

        public override void Update(object updatingObject)
        {
            // Any other argument type throws InvalidCastException here.
            var v = (System.Tuple <IEnumerable<IToneAudiogram>, IEnumerable<PediatricAudiogramResponseCluster>>) updatingObject;
            Update(v.Item1, v.Item2);
        }

        private static UiPediatricResponse.ResponseType ToUiResponseType(PediatricResponseType type)
        {
            return (UiPediatricResponse.ResponseType)type;
        }

        private static UiPediatricResponse ConvertToUIResponse(PediatricAudiogramResponseCluster cluster)
        {
            var pData = cluster.Point;
            var responses = cluster.Responses;

            var uiResponse = new UiPediatricResponse
            {
                Frequency = (int)pData.Frequency,
                Intensity = (int)pData.Level_dB,
                DataRef = cluster
            };

            // Whole tens get a light green background and anything else light gray: 40 dB is
            // green, 35 dB gray, and 42.7 dB, truncated to 42 above, is gray.
            uiResponse.Background = uiResponse.Intensity % 10 != 0 ? new SolidColorBrush(Colors.LightGray) { Opacity = 0.5 } : new SolidColorBrush(Colors.LightGreen) { Opacity = 0.5 };

            foreach (var resp in responses)
            {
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
