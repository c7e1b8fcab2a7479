using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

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
    /// its markers in VideoOtoscopyDataImage.Drawings as XmlSerializer's form of MarkerState[]
    /// (root ArrayOfMarkerState), the form the video-otoscopy report reader (371
    /// VideoOtoscopyParser) reads back.
    /// </summary>
    [Serializable]
    public sealed class Marker
    {
        internal static readonly XmlSerializer DrawingsSerializer = new XmlSerializer(typeof(MarkerState[]));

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
        /// The markers stored in drawings; an empty or missing text gives none, and so does a text
        /// that is not a marker list. A marker without a click point or letter is skipped.
        /// </summary>
        public static List<Marker> GetMarkersFrom(string drawings)
        {
            var markers = new List<Marker>();
            if (string.IsNullOrEmpty(drawings))
                return markers;

            MarkerState[] states;
            try
            {
                using (var reader = new StringReader(drawings))
                    states = (MarkerState[])DrawingsSerializer.Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return markers;
            }
            foreach (MarkerState state in states)
            {
                if (state.ClickPoint == null || !state.Letter.HasValue)
                    continue;
                markers.Add(new Marker(state.Id, state.ClickPoint.Value, (MarkerSize)state.MarkerSize, state.Letter.Value));
            }
            return markers;
        }

        /// <summary>
        /// The text form GetMarkersFrom reads; no markers give an empty text.
        /// </summary>
        public static string GetDrawingsFrom(IEnumerable<Marker> markers)
        {
            MarkerState[] states = markers.Select(marker => new MarkerState
            {
                Id = marker.Id,
                Letter = marker.Letter,
                ClickPoint = marker.Center,
                MarkerSize = (IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.MarkerSize)marker.Size,
                MarkerType = MarkerType.Circle,
            }).ToArray();
            if (states.Length == 0)
                return string.Empty;
            // No XML declaration: a StringWriter's would name UTF-16, while the report reader
            // reads the text as UTF-8 bytes.
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                using (var xmlWriter = XmlWriter.Create(writer, new XmlWriterSettings {OmitXmlDeclaration = true}))
                    DrawingsSerializer.Serialize(xmlWriter, states);
                return writer.ToString();
            }
        }
    }

    /// <summary>
    /// One marker of a picture's drawings, as the drawings XML holds it, with the report model's
    /// enums (176). The markers placed here are circles, so their wedge direction is left at its
    /// default.
    /// </summary>
    public class MarkerState
    {
        public int Id { get; set; }
        public Direction WedgeDirection { get; set; }
        public char? Letter { get; set; }
        public Point? ClickPoint { get; set; }
        public IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface.MarkerSize MarkerSize { get; set; }
        public MarkerType MarkerType { get; set; }

        /// <summary>
        /// The markers of a picture's drawings text (as Marker.GetDrawingsFrom writes it); an
        /// empty or missing text, or one that is not a marker list, gives none. The reporting data
        /// provider (038) reads the drawings through this.
        /// </summary>
        public static MarkerState[] GetMarkerStatesFromString(string drawings)
        {
            if (string.IsNullOrEmpty(drawings))
                return new MarkerState[0];
            try
            {
                using (var reader = new StringReader(drawings))
                    return (MarkerState[])Marker.DrawingsSerializer.Deserialize(reader);
            }
            catch (InvalidOperationException)
            {
                return new MarkerState[0];
            }
        }
    }
}
