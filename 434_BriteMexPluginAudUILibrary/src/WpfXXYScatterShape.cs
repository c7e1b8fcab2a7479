/*
 * Draws every series handed to the graph as a scatter element on the canvas, converting points
 * with the transformer given at construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using BriteMex.WpfGraph;

namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfXXYScatterShape : WpfShape
    {
        private readonly WpfXXYTransformer transformer;
        private XXYScatterElement xxyScatterElement;
        private readonly List<WpfXXYDataSeries> seriesList;

        public WpfXXYScatterShape(WpfXXYTransformer primaryTransformer)
        {
            seriesList = new List<WpfXXYDataSeries>();
            transformer = primaryTransformer;
        }

        public void ClearSeriesList()
        {
            if (seriesList != null)
                seriesList.Clear();
        }

        public void Add(WpfXXYDataSeries series)
        {
            seriesList.Add(series);
        }

        /// <summary>
        /// isReadyForSetup uses this so that setup can proceed while no series exist.
        /// </summary>
        public bool IsEmpty => seriesList == null || !seriesList.Any();

        /// <summary>
        /// Each call adds a new XXYScatterElement for every non-null series and removes none. The
        /// element is added to the canvas before Render draws into it.
        /// </summary>
        public override void Render(Canvas canvas)
        {
            foreach (var series in seriesList)
            {
                if (series != null)
                {
                    xxyScatterElement = new XXYScatterElement(series);
                    canvas.Children.Add(xxyScatterElement);
                    xxyScatterElement.Render(series, transformer);
                }
            }
        }
    }
}
