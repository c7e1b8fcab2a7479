/*
 * Maps a deserialized VideoOtoscopy XML record to the model's VideoOtoscopyTest. All the work
 * happens in the constructor, which walks Images once. For each non-null entry it decodes the
 * Base64 picture, parses the Drawings string as a second XML document of PrineDex.MarkerState,
 * converts those markers to model markers, and appends a VideoOtoscopyImage to _images.
 * ParseVideoOtoscopyTest only wraps that list and does no parsing of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using IxbeVel.VideoOtoscopy.VideoOtoscopyModel.Interface;

namespace IxbeVel.VideoOtoscopy.PrineDex
{
    public sealed class VideoOtoscopyParser
    {
        private readonly List<VideoOtoscopyImage> _images;
        public VideoOtoscopyParser(BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopy videoOtoscopy)
        {
            _images = new List<VideoOtoscopyImage>();
            foreach (BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopyImage voImageXml in videoOtoscopy.Images)
            {
                ParseVideoOtoscopyImage(voImageXml);
            }
        }

        public VideoOtoscopyTest ParseVideoOtoscopyTest()
        {
            return new VideoOtoscopyTest(_images);
        }

        private void ParseVideoOtoscopyImage(BriteMex.Data.VideoOtoscopy_0_0XML.VideoOtoscopyImage voImageXml)
        {
            // Null entries are skipped, so the test can hold fewer images than Images, while the
            // remaining entries keep their order.
            if (voImageXml != null)
            {
                VideoOtoscopyImage image = new VideoOtoscopyImage(voImageXml.Date, ParseCamImageStream(voImageXml.Image), voImageXml.Comment, ParseDrawingMarker(voImageXml.Drawings));
                _images.Add(image);
            }
        }

        private byte[] ParseCamImageStream(string base64String)
        {
            // Null or empty text gives a null image, not an empty array, and text that is not
            // valid Base64 makes Convert throw FormatException.
            if (String.IsNullOrEmpty(base64String))
            {
                return null;
            }
            return Convert.FromBase64String(base64String);
        }

        private IEnumerable<VideoOtoscopyModel.Interface.MarkerState> ParseDrawingMarker(string drawingXml)
        {
            List<VideoOtoscopyModel.Interface.MarkerState> drawings = new List<VideoOtoscopyModel.Interface.MarkerState>();
            // Missing drawing text gives an empty marker list, never null.
            if (String.IsNullOrEmpty(drawingXml))
            {
                return drawings;
            }
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(drawingXml)))
            {
                // An XmlSerializer for MarkerState[] expects the default ArrayOfMarkerState root
                // element with MarkerState children.
                XmlSerializer serializer = new XmlSerializer(typeof(PrineDex.MarkerState[]));
                PrineDex.MarkerState[] serializedObject = serializer.Deserialize(stream) as PrineDex.MarkerState[];
                drawings = GetMarkerStateListFromSerializedArray(serializedObject);
            }
            return drawings;
        }

        private List<VideoOtoscopyModel.Interface.MarkerState> GetMarkerStateListFromSerializedArray(PrineDex.MarkerState[] serializedObject)
        {
            List<VideoOtoscopyModel.Interface.MarkerState> drawings = new List<VideoOtoscopyModel.Interface.MarkerState>();
            foreach (var markerState in serializedObject)
            {
                // The point and the marker are rebuilt as model types, because the PrineDex and
                // model MarkerState are distinct classes.
                VideoOtoscopyModel.Interface.MarkerPoint clickPoint = new VideoOtoscopyModel.Interface.MarkerPoint(markerState.ClickPoint.X, markerState.ClickPoint.Y);
                VideoOtoscopyModel.Interface.MarkerState state = new VideoOtoscopyModel.Interface.MarkerState(markerState.Id, markerState.WedgeDirection, markerState.Letter, clickPoint, markerState.MarkerSize, markerState.MarkerType);
                drawings.Add(state);
            }
            return drawings;
        }
    }
}
