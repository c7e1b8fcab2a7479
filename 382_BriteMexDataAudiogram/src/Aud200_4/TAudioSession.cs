using System;
using System.ComponentModel;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using IxbeVel.XmlActionSerializer.Interface;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_4
{
    /// <summary>
    /// One MLD point: the two channels of BasePoint and the presentation mode.
    /// </summary>
    public class TMLDPoint : BasePoint
    {
        [XmlAttribute]
        [DefaultValue(MldPresentationMode.S0N0)]
        public MldPresentationMode MldPresentationMode { get; set; }
    }

    public class TMLDPoint24 : ArrayOf<TMLDPoint>
    {
        protected override int GetSize()
        {
            return 24;
        }
    }

    /// <summary>
    /// The MLD test of a session; like the other audiograms it counts as present once its
    /// measurement conditions are set.
    /// </summary>
    public class TMLDAudiogram : IBaseElement
    {
        private Aud200.TMeasCond _MeasCond = new Aud200.TMeasCond();
        private TMLDPoint24 _Curve = new TMLDPoint24();

        public Aud200.TMeasCond MeasCond
        {
            get { return _MeasCond; }
            set { _MeasCond = value; }
        }

        public TMLDPoint24 Curve
        {
            get { return _Curve; }
            set { _Curve = value; }
        }

        public bool IsValid()
        {
            return _MeasCond.IsValid();
        }
    }

    /// <summary>
    /// Version 200_4 session: adds the MLD audiogram to the 200_3 layout. Its XML form is the
    /// 200_4XML session, which also serves 200_3.
    /// </summary>
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession : Aud200_3.TAudioSession, IFriendlyConverter
    {
        public new const string nameSpace = "urn:schemas-jaldera-com:aud200_4";

        private TMLDAudiogram mldAudiogram = new TMLDAudiogram();

        public TMLDAudiogram MLDAudiogram
        {
            get { return mldAudiogram; }
            set { mldAudiogram = value; }
        }

        public bool ShouldSerializeMLDAudiogram()
        {
            return mldAudiogram.IsValid();
        }

        public static new TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200);
            result.ToneTHRAudiogramExtension = null;
            return result;
        }

        public static new TAudioSession FromFormat200_1(Aud200.TAudioSession audioSession200_1)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_1);
            result.ToneTHRAudiogramExtension = null;
            return result;
        }

        public static new TAudioSession FromFormat200_2(Aud200_2.TAudioSession audioSession200_2)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_2);
            return result;
        }

        /// <summary>
        /// A 200_4 session is returned as it is; an older one is copied into a new session.
        /// </summary>
        public static TAudioSession FromFormat200_3(Aud200_3.TAudioSession audioSession200_3)
        {
            if (audioSession200_3 is TAudioSession)
                return (TAudioSession)audioSession200_3;
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_3);
            return result;
        }

        protected void Initialize(TAudioSession initialObject)
        {
            Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        object IFriendlyConverter.Convert()
        {
            return (Aud200_4XML.TAudioSession)this;
        }
    }
}
