/*
 * Extends the 200 DP-gram session with a second array of six extended grams. Each extended gram
 * holds 39 points, 48 extended points, a result, a timestamp, a comment and a measurement setup.
 * FromFormat200_X builds a 200_1 session from either format. Initialize copies every 200_1 member
 * when the source really is a 200_1 session, and otherwise copies only the base 200 members.
 */
using BriteMex.Data.Common;
using BriteMex.Data.Oae.DpCommon200_1;
using System.Xml.Serialization;
using System;
using System.ComponentModel;
using BriteMex.Data.Oae.DpCommon;
using System.Runtime.InteropServices;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.DpGram200_1
{
    public class TDpGramPointExt48: ArrayOf<TDpPointEx>
    {
        protected override int GetSize()
        {
            // This count equals TDpGramMeasurementSetup.NoOfAdvFrequencies (48).
            return 48;
        }
    }
    public class TDpGramPoint39 : ArrayOf<TDpPoint>
    {
        protected override int GetSize()
        {
            return 39;
        }
    }


    public class TDpGramEx6 : ArrayOf<TDpGramEx>
    {
        protected  override int GetSize()
        {
            return 6;
        }        
    }

    public class TDpGramEx: IBaseElement
    {
        /// <summary>
        /// This value matches the size of TDpGramPoint39.
        /// </summary>
        public const int DpGramNPointEx = 39;
        private TDpGramPoint39 dpGramPoint = new TDpGramPoint39();
        private TDpGramPointExt48 dpGramPointEx = new TDpGramPointExt48();
        private DpGramResult dpGramResult = DpGramResult.Undefined;
        private TNOAHDateAndTime timestamp = new TNOAHDateAndTime();
        private string curveComment = String.Empty;
        private TDpGramMeasurementSetup dpGramMeasurementSetup = new TDpGramMeasurementSetup();

        public TDpGramPoint39 DpGramPoint
        {
            get { return dpGramPoint; }
            set { dpGramPoint = value; }
        }

        public TDpGramPointExt48 DpGramPointEx
        {
            get { return dpGramPointEx; }
            set { dpGramPointEx = value; }
        }

        public DpGramResult DpGramResult
        {
            get { return dpGramResult; }
            set { dpGramResult = value; }
        }

        public TNOAHDateAndTime Timestamp
        {
            get { return timestamp; }
            set { timestamp = value; }
        }

        [DefaultValue("")]
        [ConstantStringAttribute(81, CharSet.Unicode)]
        public string CurveComment
        {
            get { return curveComment; }
            set { curveComment = value; }
        }

        /// <summary>
        /// The length is always recomputed from CurveComment, and the setter discards whatever
        /// value is assigned. For example, the comment "abc" gives 3. The cast to short wraps for
        /// strings longer than 32767 characters.
        /// </summary>
        [DefaultValue((Int16)0)]
        public short LenCurveComment
        {
            get { return (short)curveComment.Length; }
            set { }
        }


        public TDpGramMeasurementSetup DpGramMeasurementSetup
        {
            get { return dpGramMeasurementSetup; }
            set { dpGramMeasurementSetup = value; }
        }
        bool IBaseElement.IsValid()
        {
            // Both conditions must hold: the extended point array must be non-empty and the setup
            // must pass its own IsValid. The 39-point array, the result and the timestamp are not
            // checked.
            return dpGramPointEx.Count > 0 && dpGramMeasurementSetup.IsValid();
        }

    }

    /// <summary>
    /// Unlike the 200 base session, which is marked DoNotCompress, this type is marked for
    /// compression.
    /// </summary>
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:DpGram200_1")]
    [XmlType(Namespace = "urn:schemas-jaldera-com:DpGram200_1")]
    public class DpGramSession:DpGram200.DpGramSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:DpGram200_1";
        private TDpGramEx6 dpGramEx = new TDpGramEx6();
        public TDpGramEx6 DpGramEx
        {
            get { return dpGramEx; }
            set { dpGramEx = value; }
        }

        public static DpGramSession FromFormat200_X(DpGram200.DpGramSession format200)
        {
            DpGramSession session = new DpGramSession();
            // The virtual call dispatches to the override below, which chooses how much to copy.
            session.Initialize(format200);
            return session;
        }
       

        protected internal override void Initialize(DpGram200.DpGramSession format200)
        {
            // When the source is a plain 200 session, the base copy runs instead, and DpGramEx
            // keeps its freshly constructed default grams.
            if (format200 is DpGramSession)
            {
                Helper.CopyElements(this, format200, typeof(DpGramSession));
            }
            else
            {
                base.Initialize(format200);
            }      
        }

        object IFriendlyConverter.Convert()
        {
            // The session is returned as an object, produced by casting it to the XML session
            // type.
            DpGram200_1XML.DpGramSession xml = (DpGram200_1XML.DpGramSession)this;
            return xml;
        }
    }   
}
