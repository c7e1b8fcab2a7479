/*
 * SymbolPoint places a symbol definition at a point, passing frequency and level to Point as its
 * two coordinates. SeverityBand extends it into a band between two levels. Setting LowerBoundary
 * or UpperBoundary rebuilds the matching curve as a flat line at that level, running from 125 to
 * maxFrequency. The colour is stored as an invariant string in SeverityColor. Color and both
 * curves are marked XmlIgnore, so XML serialization carries the string and the boundary integers.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.Configuration
{
    using System.Drawing;
    using System.Xml.Serialization;
    using BriteMex.Plugin.Shared.Vsm.Data.StateStore;

    public class SymbolPoint : Point, ISymbolPoint
    {
        private string symbolDefinition;

        public SymbolPoint()
        {
        }

        public SymbolPoint(int frequency, int level, string symbolDefinition) : base(frequency, level)
        {
            this.symbolDefinition = symbolDefinition;
        }

        public string SymbolDefinition { get => this.symbolDefinition; set => this.symbolDefinition = value; }
    }

    public class SeverityBand : SymbolPoint, ISeverityBand
    {
        private int lowerBoundary;

        private int upperBoundary;

        private IToneAudiogramCurve lowerBoundaryCurve;

        private IToneAudiogramCurve upperBoundaryCurve;

        private string color;

        /// <summary>
        /// Read only when a boundary is set, so it must hold its final value before either boundary
        /// is assigned.
        /// </summary>
        private int maxFrequency = 10000;

        public SeverityBand()
        {
        }

        public SeverityBand(int lowerBoundary, int upperBoundary, int maxFrequency, Color color, int xPosition, int yPosition, string text)
            : base(xPosition, yPosition, text)
        {
            // Assigned before the boundaries because their setters build the curves from it. For
            // example, maxFrequency 8000 with lowerBoundary 40 gives a lower curve from (125, 40)
            // to (8000, 40).
            this.maxFrequency = maxFrequency;
            this.LowerBoundary = lowerBoundary;
            this.UpperBoundary = upperBoundary;
            this.color = ColorConverter.FromColor(color);
        }

        public int LowerBoundary
        {
            get => this.lowerBoundary;
            set
            {
                this.lowerBoundary = value;
                // Only the full constructor changes maxFrequency, so on a parameterless instance
                // the boundary curves always end at 10000.
                this.lowerBoundaryCurve = new SeverityBound(this.maxFrequency, this.lowerBoundary);
            }
        }

        public int UpperBoundary
        {
            get => this.upperBoundary;
            set
            {
                this.upperBoundary = value;
                this.upperBoundaryCurve = new SeverityBound(this.maxFrequency, this.upperBoundary);
            }
        }

        /// <summary>
        /// A curve assigned directly leaves LowerBoundary unchanged and is replaced by the next
        /// LowerBoundary assignment.
        /// </summary>
        [XmlIgnore]
        public IToneAudiogramCurve LowerBoundaryCurve { get => this.lowerBoundaryCurve; set => this.lowerBoundaryCurve = value; }

        [XmlIgnore]
        public IToneAudiogramCurve UpperBoundaryCurve { get => this.upperBoundaryCurve; set => this.upperBoundaryCurve = value; }

        /// <summary>
        /// Converts the stored string again on every read; no Color is cached.
        /// </summary>
        [XmlIgnore] public Color Color => ColorConverter.ToColor(this.color);

        public string SeverityColor { get => this.color; set => this.color = value; }

        public class SeverityBound : BaseCurve
        {
            public SeverityBound()
            {
            }

            internal SeverityBound(int maxFrequency, int level)
            {
                // Both points share the level, so the curve is horizontal; the start frequency is
                // fixed at 125 and only the end varies.
                this.List.Add(new Point(125, level));
                this.List.Add(new Point(maxFrequency, level));
            }
        }
    }
}
