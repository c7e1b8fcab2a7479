using NorsaVel.GraphLibrary.Layers.Series;
using System.Collections.Generic;
using System.Windows.Media;

namespace NorsaVel.GraphLibrary.Shape
{
    using NorsaVel.WpfMvvm;

    /// <summary>
    /// This is the layer where the legend and the header are drawn on.
    /// </summary>
    public sealed class LegendShape : ViewModelBase, IGraphLayer, ISerie
    {
        /// <summary>
        /// Gets or sets the symbols that are part of this shape.
        /// </summary>
        /// <value>
        /// The points.
        /// </value>
        public List<GraphSymbolPoint> Points { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the x axis uses a percentage converter.
        /// </summary>
        /// <value>
        /// <c>true</c> if x axis uses a percentage converter; otherwise, <c>false</c>.
        /// </value>
        public bool XAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the y axis uses a percentage converter.
        /// </summary>
        /// <value>
        /// <c>true</c> if y axis uses a percentage converter; otherwise, <c>false</c>.
        /// </value>
        public bool YAxisUsePercentageConverter { get; set; }

        /// <summary>
        /// Gets or sets the text of the header.
        /// </summary>
        /// <value>
        /// The header text.
        /// </value>
        public string HeaderText
        {
            // The string key must match the property name exactly, because the XAML bindings and
            // change notifications use it; renaming the property without the key breaks both.
            get { return GetValue<string>("HeaderText"); }
            set { SetValue("HeaderText", value); }
        }

        /// <summary>
        /// Gets or sets the text on the first legend.
        /// </summary>
        /// <value>
        /// The text of first legend.
        /// </value>
        public string TextOfFirstLegend
        {
            get { return GetValue<string>("TextOfFirstLegend"); }
            set { SetValue("TextOfFirstLegend", value); }
        }

        /// <summary>
        /// Gets or sets the extra information.
        /// </summary>
        /// <value>
        /// The extra information.
        /// </value>
        public string ExtraInfo
        {
            // The ExtraInfo label binds here, and ShowExtraInfo controls its visibility. The
            // constructor sets neither, so both start at their defaults.
            get { return GetValue<string>("ExtraInfo"); }
            set { SetValue("ExtraInfo", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the extra information.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show the extra information; otherwise, <c>false</c>.
        /// </value>
        public bool ShowExtraInfo
        {
            get { return GetValue<bool>("ShowExtraInfo"); }
            set { SetValue("ShowExtraInfo", value); }
        }

        /// <summary>
        /// Gets or sets the ear brush used in the legend. This is the end of the line belonging to the first legend.
        /// </summary>
        /// <value>
        /// The legend brush.
        /// </value>
        public Brush LegendBrush
        {
            // Only the first legend line binds this brush. The second line has no stroke binding,
            // so it draws nothing even when it is shown.
            get { return GetValue<Brush>("LegendBrush"); }
            set { SetValue("LegendBrush", value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the second legend.
        /// </summary>
        /// <value>
        /// <c>true</c> if to show the second legend; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTwoLegends
        {
            // This flag hides or shows both the second label and its line through the view's
            // BooleanToVisibilityConverter. The second label has no bound content.
            get { return GetValue<bool>("ShowTwoLegends"); }
            set { SetValue("ShowTwoLegends", value); }
        }

        /// <summary>
        /// Gets a value indicating whether this shape is visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this shape is visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsVisibleShape { get; } = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="LegendShape"/> class.
        /// </summary>
        /// <param name="headerText">The header text.</param>
        /// <param name="textOfFirstLegend">The text of first legend.</param>
        /// <param name="earBrush">The ear brush.</param>
        /// <param name="showTwoLegends">if set to <c>true</c> shows two legends.</param>
        public LegendShape(string headerText, string textOfFirstLegend, Brush earBrush, bool showTwoLegends)
        {
            // These assignments go through SetValue, so each one can raise a change notification
            // while the object is still being constructed.
            this.HeaderText = headerText;
            this.TextOfFirstLegend = textOfFirstLegend;
            this.LegendBrush = earBrush;
            this.ShowTwoLegends = showTwoLegends;
        }

        /// <summary>
        /// Updates the converters for the x and y axis.
        /// </summary>
        /// <param name="xConverter">The x converter.</param>
        /// <param name="yConverter">The y converter.</param>
        public void UpdateConverters(IGraphViewConverter xConverter, IGraphViewConverter yConverter)
        {
            // This shape doesn't has any converters.
        }
    }
}
