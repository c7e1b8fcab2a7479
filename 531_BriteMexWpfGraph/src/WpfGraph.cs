using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// A WPF graph: a background canvas (axes) and layer canvases above it, each drawn from its
    /// WpfGraphLayer; transformers map data to canvas coordinates.
    /// </summary>
    public class WpfGraph : Grid
    {
        private readonly Canvas backGroundCanvas = new Canvas();
        private readonly List<Canvas> layerCanvases = new List<Canvas>();

        public WpfGraph()
        {
            Layers = new List<WpfGraphLayer>();
            Transformers = new List<IWpfTransformer>();
            AxisThickness = new Thickness(0);
            Children.Add(backGroundCanvas);
        }

        /// <summary>The canvas of the axes, below all layer canvases.</summary>
        public Canvas BackGroundCanvas
        {
            get { return backGroundCanvas; }
        }

        /// <summary>The layers, drawn in this order.</summary>
        public List<WpfGraphLayer> Layers { get; private set; }

        public List<IWpfTransformer> Transformers { get; private set; }

        /// <summary>The space between the graph's border and the plot area (axis labels).</summary>
        public Thickness AxisThickness { get; set; }

        /// <summary>
        /// A new canvas above the background; a higher zOrder lies above a lower one.
        /// </summary>
        public Canvas CreateLayerCanvas(int zOrder = 0)
        {
            var canvas = new Canvas();
            Panel.SetZIndex(canvas, zOrder + 1);
            layerCanvases.Add(canvas);
            Children.Add(canvas);
            return canvas;
        }

        /// <summary>Draws every layer again.</summary>
        public void Refresh()
        {
            Refresh(0);
        }

        /// <summary>Draws every layer again; updateLayout also lays the canvases out at once.</summary>
        public void Refresh(bool updateLayout)
        {
            foreach (WpfGraphLayer layer in Layers)
                layer.Render(updateLayout);
        }

        /// <summary>The point lies in a transformer's plot area.</summary>
        protected bool InsideCurveRect(Point point)
        {
            return Transformers.Any(t => t.CurveRect.Contains(point));
        }

        /// <summary>Draws the layers from index fromLayer on again.</summary>
        public void Refresh(int fromLayer)
        {
            for (int i = Math.Max(0, fromLayer); i < Layers.Count; i++)
                Layers[i].Render(false);
            UpdateLayout();
        }

        /// <summary>Adds a layer on top of the others.</summary>
        public void Add(WpfGraphLayer layer)
        {
            Layers.Add(layer);
        }

        /// <summary>Adds a transformer (data to canvas mapping).</summary>
        public void Add(IWpfTransformer transformer)
        {
            Transformers.Add(transformer);
        }

        /// <summary>Removes the shapes of all layers.</summary>
        public void Clear()
        {
            foreach (WpfGraphLayer layer in Layers)
            {
                layer.Shapes.Clear();
                layer.LayerCanvas.Children.Clear();
            }
        }

        public void RemoveAllLayers()
        {
            Layers.Clear();
        }

        public void RemoveAllLayerCanvases()
        {
            foreach (Canvas canvas in layerCanvases)
                Children.Remove(canvas);
            layerCanvases.Clear();
        }

        /// <summary>Adds an element that is no shape to the top layer.</summary>
        public void AddForeignElement(UIElement element)
        {
            TopLayer.AddForeignElement(element);
        }

        /// <summary>The element added with AddForeignElement that matches; null when none does.</summary>
        public UIElement GetForeignElementWhere(Func<UIElement, bool> predicate)
        {
            foreach (WpfGraphLayer layer in Layers)
            {
                UIElement element = layer.GetForeignElementWhere(predicate);
                if (element != null)
                    return element;
            }
            return null;
        }

        private WpfGraphLayer TopLayer
        {
            get
            {
                if (Layers.Count == 0)
                    Layers.Add(new WpfGraphLayer(CreateLayerCanvas()));
                return Layers[Layers.Count - 1];
            }
        }

        private WpfGraphLayer AxisLayer
        {
            get { return Layers.First(l => l.Shapes.Any(s => s is WpfXYAxisShape)); }
        }

        /// <summary>Canvas x of the x-axis ticks.</summary>
        public List<double> XtickCoordinates
        {
            get { return AxisLayer.XtickCoordinates; }
        }

        /// <summary>Canvas y of the y-axis ticks.</summary>
        public List<double> YtickCoordinates
        {
            get { return AxisLayer.YtickCoordinates; }
        }

        public double MaxXtickCoordinate
        {
            get { return XtickCoordinates.Count == 0 ? 0 : XtickCoordinates.Max(); }
        }

        public double MaxYtickCoordinate
        {
            get { return YtickCoordinates.Count == 0 ? 0 : YtickCoordinates.Max(); }
        }

        /// <summary>
        /// The largest size within available whose plot area (without AxisThickness) has the
        /// aspect ratio (width / height).
        /// </summary>
        public Size GetSizeForFixedAspectRatio(double aspectRatio, Size available)
        {
            double horizontal = AxisThickness.Left + AxisThickness.Right;
            double vertical = AxisThickness.Top + AxisThickness.Bottom;
            double plotWidth = Math.Max(0, available.Width - horizontal);
            double plotHeight = Math.Max(0, available.Height - vertical);
            if (double.IsInfinity(plotWidth) && double.IsInfinity(plotHeight))
                return available;
            if (double.IsInfinity(plotWidth) || plotWidth > plotHeight * aspectRatio)
                plotWidth = plotHeight * aspectRatio;
            else
                plotHeight = plotWidth / aspectRatio;
            return new Size(plotWidth + horizontal, plotHeight + vertical);
        }

        /// <summary>
        /// The desired size within constraint with the aspect ratio; desired when the constraint
        /// does not limit the graph.
        /// </summary>
        public Size GetDesiredSizeForFixedAspectRatio(double aspectRatio, Size constraint, Size desired)
        {
            var available = new Size(Math.Min(constraint.Width, desired.Width), Math.Min(constraint.Height, desired.Height));
            return GetSizeForFixedAspectRatio(aspectRatio, available);
        }
    }

    /// <summary>
    /// Converts between data values and canvas coordinates.
    /// </summary>
    public interface IWpfTransformer
    {
        Rect CurveRect { get; }
        Point Data2Canvas(Point datapoint);
        Point Canvas2Data(Point canvaspoint);
    }

    /// <summary>
    /// A transformer the graph can zoom and pan.
    /// </summary>
    public interface IZoomable
    {
        void Zoom(double zoomFactor, Point cursorPosition);
        void Pan(Point panLength);
        void ResetZoom();
    }

    /// <summary>
    /// The mark drawn at a data point: an element (a UIElement) placed on the canvas, as the OAE
    /// symbols (SymbolBase controls) are.
    /// </summary>
    public interface ISymbol
    {
        /// <summary>The fill of the mark.</summary>
        System.Windows.Media.Brush Brush { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        /// <summary>The outline width of the mark.</summary>
        double StrokeThickness { get; set; }

        /// <summary>Marked as a point of the selected curve.</summary>
        bool Highlighted { get; set; }

        /// <summary>Marked as the selected point.</summary>
        bool Selected { get; set; }

        /// <summary>The outline of the mark drawn at center, widened by margin.</summary>
        System.Windows.Media.Geometry GetEncirclement(Point center, double margin);
    }

    public enum HorizontalPlacements
    {
        Left,
        Center,
        Right
    }

    public enum VerticalPlacements
    {
        Top,
        Center,
        Bottom
    }
}
