/*
 * Keeps a list of unusable-area series and renders them onto a canvas through
 * LsContourUnusableAreaElement instances. Every element is drawn with the transformer passed at
 * construction, so it maps data with the same scales as the graph that owns it.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using BriteMex.WpfGraph;


namespace BriteMex.Plugin.Aud.UILibrary.Graph
{
    public class LsContourUnUsableAreaShape : WpfShapeBase
    {        
        private readonly WpfXYTransformer transformer;

        public LsContourUnUsableAreaShape(WpfXYTransformer transformer):base()
        {
            this.transformer = transformer;
            this.UnusableAreaDataSeries = new  List<WpfUnusableAreaDataSeries>();
            
        }

        /// <summary>
        /// The list is public and replaceable. AddSeries, ClearSeries and Render all work on
        /// whatever list is assigned here.
        /// </summary>
        public List<WpfUnusableAreaDataSeries> UnusableAreaDataSeries { get; set; }
        public void AddSeries(WpfUnusableAreaDataSeries series)
        {
            UnusableAreaDataSeries.Add(series);
        }
        public void ClearSeries()
        {
            UnusableAreaDataSeries.Clear();
        }

        #region Render
        private LsContourUnusableAreaElement agE;
        private bool firstTime = true;
        public override void Render(System.Windows.Controls.Canvas canvas)
        {
            // An empty list adds and draws nothing.
            foreach (var unSeries in UnusableAreaDataSeries)
            {
                // add to canvas first
                if (firstTime)
                {
                    agE = new LsContourUnusableAreaElement();
                    canvas.Children.Add(agE);
                }
                // The series is drawn by the element agE currently refers to, using the shared
                // transformer for data-to-canvas mapping.
                agE.Render(unSeries, transformer);
            }            
        }
        #endregion


    }
}
