/*
 * Holds the severity bands drawn over an audiogram as a typed collection; each band has lower and
 * upper boundaries, a color, and a headline position and text. Bands start empty or from a fixed
 * default set, can be refreshed from kernel data, and each refresh raises
 * severityOverlayDataChanged. Setting a boundary also builds a flat SeverityBound curve at that
 * level. Colors live as invariant strings, so the XML-serialized SeverityColor carries them while
 * Color is ignored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Aud.UI
{
    public class SeverityOverlay : CollectionBase, ISeverityBands
    {
        public SeverityOverlay()
        {
            Construct(false);
        }

        public SeverityOverlay(bool useDefault)
        {
            Construct(useDefault);
        }

        public void UpdateWithDataFromKernel(ISeverityOverlay severityOverlay)
        {
            // A null source changes nothing and raises no event.
            if (severityOverlay == null) return;
            for (var i = 0; i < severityOverlay.Count; i++)
            {
                // Existing bands are re-initialized in place and extra items are appended. Bands
                // past the source count stay, so 3 items over 5 bands leave bands 4 and 5
                // unchanged.
                if (i < List.Count)
                    ((SeverityBand)List[i]).Initialize(severityOverlay[i].LowerBoundary, severityOverlay[i].UpperBoundary,
                                severityOverlay[i].Color, severityOverlay[i].HeadlinePosition.X,
                                severityOverlay[i].HeadlinePosition.Y, severityOverlay[i].Headline);
                else
                    List.Add(new SeverityBand(severityOverlay[i].LowerBoundary, severityOverlay[i].UpperBoundary,
                                severityOverlay[i].Color, severityOverlay[i].HeadlinePosition.X,
                                severityOverlay[i].HeadlinePosition.Y, severityOverlay[i].Headline));
            }
            OnSeverityOverlayDataChanged();
        }

        public event EventHandler severityOverlayDataChanged;

        public void OnSeverityOverlayDataChanged()
        {
            if (severityOverlayDataChanged != null)
                severityOverlayDataChanged.Invoke(this, new EventArgs());
        }

        private void Construct(bool useDefault)
        {
            if (useDefault)
            {
                // Each default band starts where the previous one ends; its headline x is its
                // lower boundary plus 5, and its y is 130.
                List.Add(new SeverityBand(100, 300, Color.FromArgb(0, 0, 0, 0), 105, 130, "Normal"));
                List.Add(new SeverityBand(300, 500, Color.FromArgb(20, 20, 20, 20), 305, 130, "Mild"));
                List.Add(new SeverityBand(500, 700, Color.FromArgb(40, 40, 40, 40), 505, 130, "Moderate"));
                List.Add(new SeverityBand(700, 900, Color.FromArgb(60, 60, 60, 60), 705, 130, "Severe"));
                List.Add(new SeverityBand(900, 1100, Color.FromArgb(80, 80, 80, 80), 905, 130, "Profound"));
            }
        }

        public void Add(SeverityBand severityBand)
        {
            List.Add(severityBand);
        }

        public void Remove(SeverityBand severityBand)
        {
            List.Remove(severityBand);
        }

        public SeverityBand this[int index]
        {
            get { return (SeverityBand)List[index]; }
            set { List[index] = value; }
        }

    	#region Explicit interface implementation of ISeverityBands

        ISeverityBand ISeverityBands.this[int index]
        {
            get
            {
                // An index at or past the end returns null instead of throwing, unlike the typed
                // indexer.
                return index < List.Count
                        ? (ISeverityBand)List[index]
                        : null;
            }
        }

    	#endregion
    }

    public class SeverityBand : SymbolPoint, ISeverityBand
    {
        private int lowerBoundary;
        private int upperBoundary;
        private IToneAudiogramCurve lowerBoundaryCurve;
        private IToneAudiogramCurve upperBoundaryCurve;
        private string color;

        public SeverityBand()
        {
        }

        /// <summary>
        /// The color field is written directly; Color's setter stores the same kind of invariant
        /// string.
        /// </summary>
        public SeverityBand(int lowerBoundary, int upperBoundary, Color color, int xPosition, int yPosition, string text)
            : base(xPosition, yPosition, text)
        {
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundary;
            this.color = ColorConverter.FromColor(color);
        }

        /// <summary>
        /// Headline x and y go to the inherited Frequency and Level and the text to
        /// SymbolDefinition, matching what the constructor passes to the base.
        /// </summary>
        public void Initialize(int lowerBoundary, int upperBoundary, Color color, int xPosition, int yPosition, string text)
        {
            LowerBoundary = lowerBoundary;
            UpperBoundary = upperBoundary;
            Color = color;
            Frequency = xPosition;
            Level = yPosition;
            SymbolDefinition = text;
        }

        public int LowerBoundary
        {
            get { return lowerBoundary; }
            set
            {
                lowerBoundary = value;
                // Each set replaces the curve, so a curve assigned through LowerBoundaryCurve is
                // lost on the next boundary change.
                lowerBoundaryCurve = new SeverityBound(lowerBoundary);
            }
        }

        public int UpperBoundary
        {
            get { return upperBoundary; }
            set
            {
                upperBoundary = value;
                upperBoundaryCurve = new SeverityBound(upperBoundary);
            }
        }

        /// <summary>
        /// The curves are not serialized; setting the boundaries during deserialization rebuilds
        /// them.
        /// </summary>
        [XmlIgnore]
        public IToneAudiogramCurve LowerBoundaryCurve
        {
            get { return lowerBoundaryCurve; }
            set { lowerBoundaryCurve = value; }
        }

        [XmlIgnore]
        public IToneAudiogramCurve UpperBoundaryCurve
        {
            get { return upperBoundaryCurve; }
            set { upperBoundaryCurve = value; }
        }

        [XmlIgnore]
        public Color Color
        {
            get { return ColorConverter.ToColor(color); }
            set { color = ColorConverter.FromColor(value); }
        }

        public string SeverityColor
        {
            get { return color; }
            set { color = value; }
        }
    }

    /// <summary>
    /// Converts with the framework's Color type converter in the invariant culture, so the stored
    /// string does not depend on the current culture.
    /// </summary>
    public sealed class ColorConverter
    {
        private ColorConverter()
        {
        }

        public static Color ToColor(string colorString)
        {
            // An unparsable string makes the converter throw.
            return
                    (Color)
                    TypeDescriptor.GetConverter(typeof(Color)).ConvertFromInvariantString(colorString);
        }

        public static string FromColor(Color color)
        {
            return TypeDescriptor.GetConverter(typeof(Color)).ConvertToInvariantString(color);
        }
    }
}
