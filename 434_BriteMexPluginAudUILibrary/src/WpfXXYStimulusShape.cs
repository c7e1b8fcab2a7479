/*
 * Draws a gold, black-outlined circle at the current stimulus point, on a graph whose x position
 * is a column value plus a sub-step. Nothing is drawn while StimulusPoint is null. The circle's
 * diameter scales with the transformer's y scale, and its centre is placed through the
 * transformer's column and y mappings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using BriteMex.WpfGraph;


namespace BriteMex.Plugin.Aud.UILibrary
{
    public class WpfXXYStimulusShape : WpfShape
    {
        #region Data
        private readonly WpfXXYTransformer transformer;

        private double symbolSize = 4.0;
        public double SymbolSize
        {
            get { return symbolSize; }
            set { symbolSize = value; }
        }
        private XXYPoint? stimulusPoint = null;
        public XXYPoint? StimulusPoint
        {
            get
            {
                return stimulusPoint;
            }
            set
            {
                 stimulusPoint = value;
            }
        }
        #endregion

        public WpfXXYStimulusShape(WpfXXYTransformer transformer)
        {
            this.transformer = transformer;
        }

        public  override void Render(System.Windows.Controls.Canvas canvas)
        {
            if (!StimulusPoint.HasValue) { return; }
            // The diameter is SymbolSize times YScale, so the default of 4 with a YScale of 5
            // gives 20 units.
            double ss = SymbolSize*transformer.YScale;           
            Ellipse stimEllipse = new Ellipse();
            stimEllipse.Stroke = Brushes.Black;
            stimEllipse.StrokeThickness = 2;
            stimEllipse.Fill = Brushes.Gold;
            stimEllipse.Height = ss;
            stimEllipse.Width = ss;
            canvas.Children.Add(stimEllipse);
                
            // Half the diameter is subtracted because Canvas.SetLeft and SetTop position the
            // top-left corner, not the centre.
            double cX = transformer.P1_2Canvas(StimulusPoint.Value.XX) - ss/2;
            double cY = transformer.P2_2Canvas(StimulusPoint.Value.Y) -ss/2;
            Canvas.SetLeft(stimEllipse, cX);
            Canvas.SetTop(stimEllipse, cY);
        }
            
    }
}
