/*
 * Carries a remote client's audiogram edits in one XML-serializable object: tone and speech curves
 * to delete, points to delete and add, plus the secondary tone points and Weber curve the client
 * reads. The two static methods convert the whole object to and from a string with one shared
 * XmlSerializer, so every public field here and in the nested XML* types becomes part of the text.
 * The exceptions at the end distinguish a general remote call failure from a disconnected
 * audiometer, and ImageWrapper pairs a symbol image with its colour (black unless given).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using BriteMex.Data.Audiogram.AudCommon;
using BriteMex.Data.Audiogram.Aud200_5;
using BriteMex.Plugin.Aud;
using TMeasCond = BriteMex.Data.Audiogram.Aud200.TMeasCond;

namespace BriteMex.Kernel.RemoteAud
{
    /// <summary>
    /// The changes a remote client makes to the audiogram (DeltaXmlData), and the secondary tone points and Weber curve
    /// it reads, as an XML string.
    /// </summary>
    [Serializable]
    public class DeltaXMLData
    {
        /// <summary>
        /// Every list starts empty, so a list missing from the XML stays empty rather than null
        /// after deserialising.
        /// </summary>
        public List<XMLToneMeasCond> DeletedToneCurves = new List<XMLToneMeasCond>();
        public List<XMLToneAudiogram> DeletedTonePoints = new List<XMLToneAudiogram>();
        public List<XMLToneAudiogram> AddedTonePoints = new List<XMLToneAudiogram>();
        public bool IgnoreSecondaryTonePoints;
        public List<XMLToneAudiogram> SecondaryTonePoints = new List<XMLToneAudiogram>();
        public bool IgnoreWeberCurve;
        public List<TWeberPoint> WeberCurve = new List<TWeberPoint>();
        public List<XMLSpeechMeasCond> DeletedSpeechCurves = new List<XMLSpeechMeasCond>();
        public List<XMLSpeechAudiogram> DeletedSpeechPoints = new List<XMLSpeechAudiogram>();
        public List<XMLSpeechAudiogram> AddedSpeechPoints = new List<XMLSpeechAudiogram>();

        /// <summary>
        /// Built once for both conversions; constructing an XmlSerializer generates serialization
        /// code for the type, so reusing one avoids repeating that per call.
        /// </summary>
        private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DeltaXMLData));

        public static string DeltaXMLData2String(DeltaXMLData data)
        {
            using (var writer = new StringWriter())
            {
                // The StringWriter's encoding goes into the XML declaration, and
                // String2DeltaXMLData reads the text back with the same serializer.
                serializer.Serialize(writer, data);
                return writer.ToString();
            }
        }

        public static DeltaXMLData String2DeltaXMLData(string xml)
        {
            // Malformed or mismatched XML makes Deserialize throw InvalidOperationException;
            // nothing here catches it.
            using (var reader = new StringReader(xml))
                return (DeltaXMLData)serializer.Deserialize(reader);
        }
    }

    [Serializable]
    public class XMLToneMeasCond
    {
        public TMeasCond MeasCond = new TMeasCond();
        public ToneMeasurementType ToneMeasurementType;
    }

    [Serializable]
    public class XMLToneAudiogram
    {
        public XMLToneMeasCond ToneMeasCond = new XMLToneMeasCond();
        public List<TTonePoint> Curve = new List<TTonePoint>();
    }

    [Serializable]
    public class XMLSpeechMeasCond
    {
        public TMeasCond MeasCond = new TMeasCond();
        public SpeechMeasurementType SpeechMeasurementType;
    }

    [Serializable]
    public class XMLSpeechPoint : TSpeechPoint
    {
        /// <summary>
        /// Nullable, so a point can carry no status at all alongside the fields inherited from
        /// TSpeechPoint.
        /// </summary>
        public TPointStatus? SpechPointStatus;
    }

    [Serializable]
    public class XMLSpeechAudiogram
    {
        public XMLSpeechMeasCond SpeechMeasCond = new XMLSpeechMeasCond();
        public List<XMLSpeechPoint> Curve = new List<XMLSpeechPoint>();
    }

    /// <summary>A symbol's picture and colour as a remote client receives it.</summary>
    [Serializable]
    public class ImageWrapper
    {
        public Image Image;
        public Color Color;

        /// <summary>
        /// Without a colour the symbol is sent in black.
        /// </summary>
        public ImageWrapper(Image image) : this(image, Color.Black)
        {
        }

        public ImageWrapper(Image image, Color color)
        {
            Image = image;
            Color = color;
        }
    }

    /// <summary>The value of an audiogram point that holds none (BriteMex.Data.Common's UndefInt16).</summary>
    internal enum UndefinedValues
    {
        /// <summary>
        /// Stored where an audiogram point has no value.
        /// </summary>
        Undefined = -32767
    }

    /// <summary>A call of the remote audiometer failed; the message says which and why.</summary>
    [Serializable]
    public class RemoteAudException : Exception
    {
        public RemoteAudException(string message) : base(message)
        {
        }

        /// <summary>
        /// The serialization constructor lets the exception be rebuilt when it crosses a
        /// serialization boundary; derived classes need their own, as below.
        /// </summary>
        protected RemoteAudException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }

    /// <summary>The audiometer is not connected.</summary>
    [Serializable]
    public class RemoteAudDisconnectedException : RemoteAudException
    {
        public RemoteAudDisconnectedException(string message) : base(message)
        {
        }

        protected RemoteAudDisconnectedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }
    }
}
