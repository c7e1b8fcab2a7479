/*
 * Stores extra measurement conditions. The constructor starts Categories, MaxAnswer and Binaural
 * at the same values as their DefaultValue attributes, so unset fields stay out of the XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_110
{
    public class TLSExtendedMeasCond
    {
        public TLSExtendedMeasCond()
        {
            Categories = -32767;
            MaxAnswer = -32767;
            Binaural = TLSBinaural.UndefInt;
            Method = new TLSMethod();
        }

        [XmlAttribute]
        [DefaultValue(TLSAided.Unknown)]
        public TLSAided Aided { get; set; }

        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short Categories { get; set; }

        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short MaxAnswer { get; set; }

        public TLSMethod Method {get; set; }

        /// <summary>
        /// XmlSerializer looks this method up by name and leaves Method out when it has neither an
        /// id nor a name.
        /// </summary>
        public bool ShouldSerializeMethod()
        {
            return Method.IsValid();
        }

        [XmlAttribute]
        [DefaultValue(TLSBinaural.UndefInt)]
        public TLSBinaural Binaural { get; set; }
    }
}
