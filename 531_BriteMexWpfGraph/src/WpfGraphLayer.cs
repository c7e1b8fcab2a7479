using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteMex.WpfGraph
{
    /// <summary>
    /// Class for storing layers within the graph.
    /// </summary>
    public class WpfGraphLayer
    {
        private readonly string name;
        private readonly Canvas canvas;
        private const string AxisLayer = "AxisLayer";
        private const string GraphLayer = "GraphLayer";
        private List<UIElement> foreignElements = new List<UIElement>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="canvas">canvas of the layer.</param>
        /// <param name="clip"> clip for the canvas, if true, and the area if any shape is rendered outside the visual range, it wont be drawn.</param>
        /// <param name="name">the layerName, null means, no layer name.</param>
        public WpfGraphLayer(Canvas canvas, bool clip = false, string name = null)
        {
            this.canvas = canvas;
            if (name != null)
            {
                this.canvas.Name = name;
            }
            else
            {
                // An unnamed layer gets an empty name, so it matches neither the axis name nor the
                // graph name.
                this.canvas.Name = String.Empty;
            }
            this.name = this.canvas.Name;
            ClipCurve = clip;
            this.Shapes = new List<WpfShapeBase>();
            Volatile = false;
        }

        public object Tag { get; set; }

        public static WpfGraphLayer GetAxisLayer(Canvas canvas)
        {
            return new WpfGraphLayer(canvas, false, AxisLayer);
        }

        public static WpfGraphLayer GetGraphLayer(Canvas canvas)
        {
            return new WpfGraphLayer(canvas, false, GraphLayer);
        }



        /// <summary>
        /// Is true if the layer is meant as the layer for the axis.
        /// </summary>
        public bool IsAxisLayer
        {
            get
            {
                return name == AxisLayer;
            }
        }

        /// <summary>
        /// Is true if the layer is meant as the default layer for the graphs.
        /// </summary>
        public bool IsGraphLayer
        {
            get
            {
                return name == GraphLayer;
            }
        }

        /// <summary>
        /// Throws if Tag is null.
        /// </summary>
        public override string ToString()
        {
            return Tag.ToString();
        }

        /// <summary>
        /// List of all the graph-shapes in the layer.
        /// </summary>
        public List<WpfShapeBase> Shapes { get; private set; }

        public void AddToShapes(WpfShapeBase shape)
        {
            this.Shapes.Add(shape);
        }

        public void InsertIntoShapes(int index, WpfShapeBase shape)
        {
            this.Shapes.Insert(index, shape);
        }

        /// <summary>
        /// If true, the shapes will be cleared before rendering, otherwise they are updated.
        /// </summary>
        public bool Volatile { get; set; }

        /// <summary>
        /// Returns the canvas of the layer.
        /// </summary>
        public Canvas LayerCanvas
        {
            get
            {
                return this.canvas;
            }
        }

        /// <summary>
        /// Foreign elements live outside Shapes but are re-added after every base Render, so they
        /// are drawn above the shapes.
        /// </summary>
        internal void AddForeignElement(UIElement element)
        {
            canvas.Children.Add(element);
            foreignElements.Add(element);
        }

        /// <summary>
        /// Returns null on no match and throws on more than one.
        /// </summary>
        internal UIElement GetForeignElementWhere(Func<UIElement, bool> predicate)
        {
            var elementQuery = foreignElements.Where(predicate).ToList();
            int elementCount = elementQuery.Count();
            if (elementCount == 0)
            {
                return null;
            }
            if (elementCount > 1)
            {
                throw new ArgumentException("GetForeignElementWhere says: I got " + elementCount + " matches");
            }
            return elementQuery.Single();
        }

        /// <summary>
        /// Requires at least one WpfXYAxisShape in Shapes; ElementAt(0) throws otherwise, and only
        /// the first is used.
        /// </summary>
        internal List<double> XtickCoordinates
        {
            get
            {
                var xAxisShapeQuery = Shapes.Where(shape => shape is WpfXYAxisShape).ToList();
                WpfXYAxisShape xyAxisShape = (WpfXYAxisShape)xAxisShapeQuery.ElementAt(0);
                return xyAxisShape.XtickCoordinates;
            }
        }

        internal List<double> YtickCoordinates
        {
            get
            {
                var xAxisShapeQuery = Shapes.Where(shape => shape is WpfXYAxisShape).ToList();
                WpfXYAxisShape xyAxisShape = (WpfXYAxisShape)xAxisShapeQuery.ElementAt(0);
                return xyAxisShape.YtickCoordinates;
            }
        }

        /// <summary>
        /// Clears the canvas and redraws all the shapes.
        /// </summary>
        public virtual void Render(bool updateLayout)
        {
            // The canvas is cleared on every render, so shapes must add fresh visuals each time.
            canvas.Children.Clear();

            foreach (WpfShapeBase shape in Shapes)
            {
                shape.Render(canvas);
            }

            foreach (UIElement element in foreignElements)
            {
                canvas.Children.Add(element);
            }

            if (updateLayout)
            {
                canvas.UpdateLayout(); //help for the system to redraw the graphs
            }
        }

        public bool ClipCurve { get; set; }

        public Geometry ClipGeometry
        {
            get
            {
                return canvas.Clip;
            }
            set
            {
                // When ClipCurve is false, setting the clip is ignored and the getter returns
                // whatever Clip the canvas already has.
                if (ClipCurve)
                {
                    canvas.Clip = value;
                }
            }
        }
    }
}
