using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace BriteMex.Plugin.Cam.Common
{
    /// <summary>
    /// Size of a circle marker; its diameter follows the picture width.
    /// </summary>
    public enum MarkerSize
    {
        Big,
        Medium,
        Small,
        // The name the reporting data provider (038) uses.
        Large = Big,
    }

    /// <summary>
    /// A marker placed on a picture: a circle around Center, labelled with Letter. A picture keeps
    /// its markers as text in VideoOtoscopyDataImage.Drawings, one marker per line
    /// "id;x;y;size;letter" in invariant culture.
    /// </summary>
    [Serializable]
    public sealed class Marker
    {
        private const char FieldSeparator = ';';
        private static readonly char[] LineSeparators = {'\r', '\n'};

        public Marker(int id, Point center, MarkerSize size, char letter)
        {
            Id = id;
            Center = center;
            Size = size;
            Letter = letter;
        }

        public int Id { get; private set; }
        public Point Center { get; private set; }
        public MarkerSize Size { get; private set; }
        public char Letter { get; private set; }

        /// <summary>
        /// The markers stored in drawings; an empty or missing text gives none. A line that is not
        /// a marker is skipped.
        /// </summary>
        public static List<Marker> GetMarkersFrom(string drawings)
        {
            var markers = new List<Marker>();
            if (string.IsNullOrEmpty(drawings))
                return markers;

            foreach (string line in drawings.Split(LineSeparators, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = line.Split(FieldSeparator);
                int id;
                double x, y;
                MarkerSize size;
                if (fields.Length != 5 || fields[4].Length != 1 ||
                    !int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out id) ||
                    !double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) ||
                    !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ||
                    !Enum.TryParse(fields[3], out size))
                    continue;
                markers.Add(new Marker(id, new Point(x, y), size, fields[4][0]));
            }
            return markers;
        }

        /// <summary>
        /// The text form GetMarkersFrom reads; no markers give an empty text.
        /// </summary>
        public static string GetDrawingsFrom(IEnumerable<Marker> markers)
        {
            return string.Join("\n", markers.Select(marker => marker.ToString()));
        }

        public override string ToString()
        {
            return string.Join(FieldSeparator.ToString(),
                               Id.ToString(CultureInfo.InvariantCulture),
                               Center.X.ToString("R", CultureInfo.InvariantCulture),
                               Center.Y.ToString("R", CultureInfo.InvariantCulture),
                               Size.ToString(),
                               Letter.ToString());
        }
    }
}
