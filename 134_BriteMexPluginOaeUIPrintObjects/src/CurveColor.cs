namespace BriteMex.Plugin.Oae.UI.PrintObjects
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Shapes;

    using NorsaVel.BinarySerializer;
    using BriteMex.MeasureControl;
    using BriteMex.Utility;
    using Common.OaeConfiguration;
    using Common.Types;
    using UI.UiCommon;

    /// <summary>
    /// Print element that fills its whole area with the colour of one test curve, chosen by the
    /// CurveIndex print attribute.
    /// </summary>
    public class CurveColor : MeasureControl, IGraphWpf, IViewOptionEx
    {
        /// <summary>
        /// Local variable for the number of used curves in the OAE part of the plugin.
        /// </summary>
        private int numberOfCurves = 6;

        /// <summary>
        /// A local variable containing information of the curve color
        /// </summary>
        private readonly Dictionary<int, SerializableColor> localColorCollection = new Dictionary<int, SerializableColor>();

        /// <summary>
        /// Zero-based key into the colour table; it stays 0 if the attribute is absent or does not
        /// parse.
        /// </summary>
        private int curveIndex;

        /// <summary>
        /// A variable that will hold information of the specific view options for the OAE plugin
        /// </summary>
        private object oaeViewOptions;

        /// <summary>
        /// Gets or sets the ViewOptions for this plugin
        /// </summary>
        /// <value>An object containing ViewOptions for this plugin.</value>
        public object ViewOptions
        {
            set
            {
                if (value == null)
                {
                    return;
                }

                // A cloneable object is cloned, so later changes by the caller do not reach the
                // print.
                if (value is ICloneable)
                {
                    var toClone = (ICloneable) value;
                    this.oaeViewOptions = toClone.Clone();
                    return;
                }

                // The object doesn't implement ICloneable so it is assigned directly (not cloned)
                this.oaeViewOptions = value;
            }

            // Never returns null: without assigned options, default OAE view options are created
            // once and kept.
            get
            {
                if (this.oaeViewOptions == null)
                {
                    this.oaeViewOptions = new OaeViewOptions();
                }

                return this.oaeViewOptions;
            }
        }

        /// <summary>
        /// Gets a list of the supported view option types.
        /// </summary>
        /// <value>The listo of the supported view option types./.</value>
        public string[] OptionTypes
        {
            get
            {
                return this.optionTypes;
            }
        }

        /// <summary>
        /// Local variable with the supported types.
        /// </summary>
        private string[] optionTypes = {string.Empty};

        /// <summary>
        /// The set values function.
        /// </summary>
        /// <param name="attributes" > The attributes. </param>
        private void SetValue(string[,] attributes) 
        {
            var strVal = string.Empty;

            // Each row is a key/value pair: column 0 holds the key and column 1 the value; unknown
            // keys are ignored.
            for (var index = 0; index < attributes.GetLength(0); index++) 
            {
                strVal = attributes[index, 1];
                var strKey = attributes[index, 0];

                switch (strKey) 
                {
                    case "CurveIndex":
                        // The value is fetched again by key rather than from this row; if it does
                        // not parse, TryParse sets the index to 0.
                        int.TryParse(KeyValueProviderUtility.GetAttribute("CurveIndex", attributes), out this.curveIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// Draw color.
        /// </summary>
        private void DrawColor() 
        {
            // Measure, Arrange and UpdateLayout below run at this size so the swatch is laid out
            // before it is printed, without waiting for a layout pass.
            var controlSize = new Size(this.Width, this.Height);

            Canvas displayCurveCanvas = new Canvas();
            displayCurveCanvas.Width = this.Width;
            displayCurveCanvas.Height = this.Height;

            Rectangle line = new Rectangle();
            line.Width = this.Width;
            line.Height = this.Height;
            // Stroke and fill share one brush, so the whole rectangle shows a single solid colour
            // at full opacity.
            Brush lineBrush = ColorUtility.GetBrushFromCurveColors(this.curveIndex, this.localColorCollection, 1.0);
            line.Stroke = lineBrush;
            line.StrokeThickness = 4;
            line.Fill = lineBrush;

            displayCurveCanvas.Children.Insert(0, line);

            // Add the content to this control - a bit redundant, but used to from the code from DPMeasure
            this.Content = displayCurveCanvas;

            this.Measure(controlSize);
            this.Arrange(new Rect(controlSize));
            this.UpdateLayout();
        }

        #region Constructor
        /// <summary>
        /// To be applied.
        /// </summary>
        public CurveColor() 
        {
        }
        #endregion

        #region IGraphWpf Members
        /// <summary>
        /// Initializes the control.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        public void InitializeControl(double width, double height) 
        {
            this.Width = width;
            this.Height = height;

            // The table is filled only on the first call; later calls keep the colours already
            // read, even if the view options change.
            if (this.localColorCollection.Count <= 0) 
            {
                for (var index = 0; index < this.numberOfCurves; index++) 
                {
                    // Needs at least numberOfCurves entries in CurveColors, otherwise the indexer
                    // throws.
                    this.localColorCollection.Add(index, this.OaeViewOptions.CurveColors[index]);
                }
            }

            // Now we need to display the curve-color
            this.DrawColor();
        }

        /// <summary>
        /// Gets the print view.
        /// </summary>
        /// <value>The print view.</value>
        public Control PrintView
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Sets the attributes.
        /// </summary>
        /// <param name="attributes">The attributes.</param>
        public void SetAttributes(string[,] attributes) 
        {
            this.SetValue(attributes);
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        /// <exception cref="NotImplementedException"></exception>
        public IEnumerable<IAction> Data
        {
            get
            {
                throw new NotImplementedException();
            }

            set
            {
                // Not implemented
            }
        }
        #endregion

        #region IViewOptions Members

        /// <summary>
        /// Gets the type of the options.
        /// </summary>
        /// <value>The type of the options.</value>
        public string OptionsType
        {
            get
            {
                return "BriteMex.Plugin.Oae.UI.KernelAdapter.PluginAdapter";
            }
        }
        #endregion

        #region IViewOptioneEx Members

        /// <summary>
        /// The specific OAE view options
        /// </summary>
        /// <value>The OAE view options to be applied for printing.</value>
        internal OaeViewOptions OaeViewOptions
        {
            // Throws InvalidCastException if ViewOptions was set to an object that is not
            // OaeViewOptions.
            get
            {
                // A bit of casting magic.....
                return (OaeViewOptions) this.ViewOptions; 
            }
        }

        /// <summary>
        /// Gets and sets the view options attribute.
        /// This code is used to match the print-view options with the graph view options. This is used when presenting a print preview.
        /// </summary>
        /// <value>The view options attribute.</value>
        object[] IViewOptionEx.ViewOptions 
        {
            get
            {
                throw new NotImplementedException(); // No view-opitons below IGraphWpf
            }

            set
            {
                // Not in use.
            }
        }

        #endregion
    }
}
