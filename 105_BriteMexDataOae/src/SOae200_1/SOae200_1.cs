/*
 * Extends the 200 session into the 200_1 format. The derived SOaeSession keeps the six base curves
 * and adds a parallel TSOae6Ext array, in which entry i holds extra data and a
 * TSOaeMeasurementSetup for base curve i. FromFormat200_X builds a 200_1 session from either
 * format through the overridden Initialize. Unlike the 200 session, this one is marked for
 * compression by the binary serializer and has its own XML namespace. Through IFriendlyConverter
 * it converts into the flat XML session, using the implicit operator defined on that type.
 */
using System;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.SOae200;
using BriteMex.Data.Oae.TeSeCommon;
using BriteMex.Data.Oae.TeSeCommon200_1;
using NorsaVel.BinarySerializer;
using NorsaVel.NoahDataTypeCodes;
using IxbeVel.XmlActionSerializer.Interface;
using System.Xml.Serialization;

namespace BriteMex.Data.Oae.SOae200_1
{
    public enum SOaeResult
    {
        Unknown = 0,
        Pass    = 1,
        Refer   = 2,
        ProbeFitBad = 3,
        /// <summary>
        /// Undefined reuses the shared tvUndefined marker, so an unset result follows the same
        /// convention as the Int16 fields.
        /// </summary>
        Undefined = TValue.tvUndefined,
    };

    public enum TSpontaneousMeasurementMode
    {
        Unknown = 0,
        Async   = 1,
        Sync    = 2,
    }

    public enum TStimulusCorrection
    {
        /// <summary>
        /// CouplerCorrected through Chirp take the implicit values 0 to 3, and only Undefined is
        /// pinned to tvUndefined.
        /// </summary>
        CouplerCorrected,
        CavityCorrected,
        InSitu,
        Chirp,
        Undefined = TValue.tvUndefined,
    };

    // ============================================================
    // TSOae6Ext
    // --------------------------------
    public class TSOae6Ext
        : ArrayOf<TSOAECurveExt>
    {        
        /// <summary>
        /// The size is hard-coded to 6, equal to SOaeSession.MaxMeasNo, because entry i extends
        /// SOAECurve[i].
        /// </summary>
        protected override int GetSize() { return 6; }        
    };

    // ============================================================
    // Samples256
    // --------------------------------
    public class Samples256
        : ArrayOfInt16
    {        
        protected override int GetSize() { return 256; }        
    };

    // ============================================================
    // TSOAECurveExt
    // --------------------------------
    public class TSOAECurveExt : TTeSeCommonCurveExt, IBaseElement
    {
        public TSOaeMeasurementSetup MeasurementSetup
        {
            get { return measurementSetup; }
            set { measurementSetup = value; }
        }

        TSOaeMeasurementSetup measurementSetup = new TSOaeMeasurementSetup();
    };

    // ============================================================
    // TSOaeMeasurementSetup
    // --------------------------------
    public class TSOaeMeasurementSetup : TTeSeCommonMeasurementSetup
    {
        public TStimulusCorrection StimulusCorrection
        {
            get { return stimulusCorrection;  }
            set { stimulusCorrection = value; }
        }

        public double StimulusLevel
        {
            get { return stimulusLevel;  }
            set { stimulusLevel = value; }
        }

        public int StimulusDuration
        {
            get { return stimulusDuration;  }
            set { stimulusDuration = value; }
        }

        public TStimulusType StimulusType
        {
            get { return stimulusType;  }
            set { stimulusType = value; }
        }

        public TSpontaneousMeasurementMode MeasurementMode
        {
            get { return measurementMode;  }
            set { measurementMode = value; }
        }

        /// <summary>
        /// Only the first three fields get the undefined marker. stimulusType and measurementMode
        /// start at their enums' zero value, which for the measurement mode is Unknown.
        /// </summary>
        TStimulusCorrection       stimulusCorrection = TStimulusCorrection.Undefined;
        double                    stimulusLevel      = TValue.tvUndefined;
        Int32                     stimulusDuration   = TValue.tvUndefined;
        TStimulusType    stimulusType;
        TSpontaneousMeasurementMode measurementMode;
    };

    // ============================================================
    // SOaeSession
    // --------------------------------
    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class SOaeSession : BriteMex.Data.Oae.SOae200.SOaeSession, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:SOae200_1";

        public TSOae6Ext SOaeExt
        {
            get { return sOaeExt; }
            set { sOaeExt = value; }
        }

        /// <summary>
        /// Accepts either a plain 200 session or one already in 200_1 form, and Initialize chooses
        /// the copy path.
        /// </summary>
        public static SOaeSession FromFormat200_X(BriteMex.Data.Oae.SOae200.SOaeSession format200)
        {
            var sOaeSession = new SOaeSession();
            sOaeSession.Initialize(format200);
            return sOaeSession;
        }

        protected internal override void Initialize(BriteMex.Data.Oae.SOae200.SOaeSession format200)
        {
            // A source that is already 200_1 is copied using the derived type. A plain 200 source
            // has no SOaeExt, so it takes the base path, and sOaeExt keeps the fresh TSOae6Ext
            // from its initializer.
            if (format200 is SOaeSession)
            {
                Helper.CopyElements(this, format200, typeof(SOaeSession));
                return;
            }

            base.Initialize(format200);
        }

        /// <summary>
        /// Casts through the implicit operator on the XML SOaeSession, which builds a new flat
        /// session.
        /// </summary>
        object IFriendlyConverter.Convert() { return (SOae200_1XML.SOaeSession)this; }

        TSOae6Ext sOaeExt = new TSOae6Ext();
    };
}
