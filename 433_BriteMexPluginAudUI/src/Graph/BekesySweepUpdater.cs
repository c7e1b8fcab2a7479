/*
 * Redraws a Bekesy sweep graph by replacing the BekesyShape series with one series per curve,
 * limited to the transformer's XMin to XMax, and then refreshing the graph.
 */
using System.Linq.Expressions;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_8;
using BriteMex.Plugin.Aud.UILibrary;

namespace BriteMex.Plugin.Aud.UI.Graph
{
	public class BekesySweepUpdater : IUpdater
	{
		readonly BekesySymbolGraph updatedGraph;

		internal BekesySweepUpdater(BekesySymbolGraph graph)
		{
			updatedGraph = graph;
		}
		public static void SetAsTheUpdaterFor(BekesySymbolGraph graph)
		{
			graph.MyUpdater = new BekesySweepUpdater(graph);
		}

		public void Update(object updatingObject)
		{
			var bekesyTestData = (BekesyTestData)updatingObject;

			// Clearing first keeps series from earlier updates from piling up.
			updatedGraph.BekesyShape.GraphDataSeries.Clear();

			foreach (BekesyCurve curve in bekesyTestData.Curves)
			{
				var dataSeries = WpfUtil.GetDataSeries(curve, updatedGraph.PrimaryTransformer.XMin,
					updatedGraph.PrimaryTransformer.XMax);
				updatedGraph.BekesyShape.GraphDataSeries.Add(dataSeries);
			}
			updatedGraph.Refresh();
		}
	}
}
