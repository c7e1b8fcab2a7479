/*
 * Stores a colour as four byte channels kept as XML attributes, converting implicitly to and from
 * System.Drawing.Color.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace BriteMex.Utility
{
    /// <summary>
    /// A colour that the XML, binary and data contract serializers can store (System.Drawing.Color
    /// cannot be stored by XmlSerializer).
    /// </summary>
    [Serializable]
    public class SerializableColor
    {
        public SerializableColor()
        {
            // Alpha defaults to 255, so an instance without channel values is opaque black.
            A = 255;
        }

        public SerializableColor(Color color)
        {
            A = color.A;
            R = color.R;
            G = color.G;
            B = color.B;
        }

        [XmlAttribute]
        public byte A { get; set; }

        [XmlAttribute]
        public byte R { get; set; }

        [XmlAttribute]
        public byte G { get; set; }

        [XmlAttribute]
        public byte B { get; set; }

        public static implicit operator Color(SerializableColor color)
        {
            // A null instance converts to Color.Empty.
            return color == null ? Color.Empty : Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public static implicit operator SerializableColor(Color color)
        {
            // Always creates a new instance, and a named colour keeps only its channel values.
            return new SerializableColor(color);
        }

        public override bool Equals(object obj)
        {
            var other = obj as SerializableColor;
            // Two instances are equal when all four channels match.
            return other != null && other.A == A && other.R == R && other.G == G && other.B == B;
        }

        public override int GetHashCode()
        {
            // Packs the channels as ARGB; an alpha of 128 or more gives a negative hash.
            return (A << 24) | (R << 16) | (G << 8) | B;
        }

        public override string ToString()
        {
            // Because the conversion always uses FromArgb, the text lists the channel values and
            // never a colour name.
            return ((Color)this).ToString();
        }
    }
}
