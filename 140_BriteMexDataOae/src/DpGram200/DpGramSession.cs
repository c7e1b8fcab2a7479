/*
 * Models the 200-format DP-gram session: a session holds a fixed array of six grams, and each gram
 * carries mask settings, a norm name and a nine-slot point array. The fixed element counts come
 * from the GetSize overrides that each ArrayOf subclass supplies. Initialize fills a session by
 * copying members from another session through Helper.CopyElements, and the 200_1 format overrides
 * it to copy its own members too.
 */
using BriteMex.Data.Oae.DpCommon;
using BriteMex.Data.Common;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
namespace BriteMex.Data.Oae.DpGram200
{
    public class TDpGramPoint9 : ArrayOf<TDpPoint>
    {
        protected override int GetSize()
        {
            // ArrayOf takes its element count from this value, so every gram has exactly nine
            // point slots.
            return 9;
        }
    }


    public class TDpGram6 : ArrayOf<TDpGram>
    {
        protected override int GetSize()
        {
            return 6;
        }        
    }

    public class TDpGram: IBaseElement
    {
        public const int DpGramNPoint = 9;
        private TMaskSignal maskSignal = TMaskSignal.ms_NoSignal;
        /// <summary>
        /// Starts at -32767, the value that the 200_1 measurement setup's IsValid treats as unset.
        /// </summary>
        private short maskFreq = -32767;
        private short maskLevel = -32767;
        private TDpNormName norm = new TDpNormName();
        TDpGramPoint9 point = new TDpGramPoint9();

        public TMaskSignal MaskSignal
        {
            get { return maskSignal; }
            set { maskSignal = value; }
        }
        public short MaskFreq
        {
            get { return maskFreq; }
            set { maskFreq = value; }
        }
        public short MaskLevel
        {
            get { return maskLevel; }
            set { maskLevel = value; }
        }

        public TDpNormName Norm
        {
            get { return norm; }
            set { norm = value; }
        }
        public TDpGramPoint9 Point
        {
            get { return point; }
            set { point = value; }
        }
        /// <summary>
        /// A gram is valid only when its point array holds at least one element. The mask and norm
        /// fields are not checked. This is an explicit interface member, so callers can reach it
        /// only through IBaseElement.
        /// </summary>
        bool IBaseElement.IsValid()
        {
            return point.Count > 0;
        }
    }
  

    [XmlRoot(Namespace = "urn:schemas-jaldera-com:DpGram200")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:DpGram200")]
    [Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
    public class DpGramSession
    {
        public const string nameSpace = "urn:schemas-jaldera-com:DpGram200";
        /// <summary>
        /// This matches the six slots of TDpGram6.
        /// </summary>
        public const int MaxMeasNo = 6;
        private TDpGram6 dpGram = new TDpGram6();
        public TDpGram6 DpGram
        {
            get { return dpGram; }
            set { dpGram = value; }
        }

        protected internal virtual void Initialize(DpGramSession format200)
        {
            // Passing the base type limits the copy to the members this class declares, so derived
            // formats override this method to copy their own members.
            Helper.CopyElements(this, format200, typeof(DpGramSession));
        }
    }
}
