/*
 * Extends the 200_2 audio session into format 200_3. It adds a grid of secondary frequencies for
 * threshold curves and status grids for the speech DL, SRT, MCL and UCL audiograms. Each static
 * FromFormat method creates an empty session and fills it from an older-format session through
 * Initialize. For 200 and 200_1 input it then sets the inherited ToneTHRAudiogramExtension to
 * null. The session is marked for compression by the binary serializer and is handed out as an
 * Aud200_4XML session through IFriendlyConverter.
 */
using System;
using System.Text;

namespace BriteMex.Data.Audiogram.Aud200_3
{
    using System.Xml.Serialization;

    using NorsaVel.GenericXmlSerializer;
    using NorsaVel.BinarySerializer;

    using IxbeVel.XmlActionSerializer.Interface;
    using BriteMex.Data.Common;
    using BriteMex.Data.Audiogram.AudCommon;
    using BriteMex.Data.Audiogram.Aud200;
    using BriteMex.Data.Audiogram.Aud200_2;
    using BriteMex.Data.Audiogram.Aud200_4XML;

    [XmlType(Namespace = nameSpace)]
    [XmlRoot(Namespace = nameSpace)]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession
        : Aud200_2.TAudioSession, ICloneable, IFriendlyConverter
    {
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_3";
        public const int BinSize = 66598;

        /// <summary>
        /// FromFormat200 and FromFormat200_1 run the same steps. Only FromFormat200_2 keeps
        /// whatever ToneTHRAudiogramExtension the copy produced.
        /// </summary>
        public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200);
            result.ToneTHRAudiogramExtension = null;
            return result;
        }
        public static TAudioSession FromFormat200_1(Aud200.TAudioSession audioSession200_1)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_1);
            result.ToneTHRAudiogramExtension = null;
            return result;
        }
        public static TAudioSession FromFormat200_2(Aud200_2.TAudioSession audioSession200_2)
        {
            TAudioSession result = new TAudioSession();
            result.Initialize(audioSession200_2);
            return result;
        }
        
        /// <summary>
        /// Copies every member described by TAudioSession from initialObject into this instance;
        /// the first argument of CopyElements is the target.
        /// </summary>
        protected void Initialize(TAudioSession initialObject)
        {
            Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        /// <summary>
        /// Secondary frequency grid of 27 curves with 24 entries each, created up front so a
        /// freshly constructed session already has one.
        /// </summary>
        private TToneTHRAudiogramSecondaryFrequencyCurves secondaryFrequencyCurves =
            new TToneTHRAudiogramSecondaryFrequencyCurves();

        public TToneTHRAudiogramSecondaryFrequencyCurves SecondaryFrequencyCurves
        {
            get{return secondaryFrequencyCurves;}
            set{secondaryFrequencyCurves = value;}
        }

        /// <summary>
        /// The result is typed as object, so the caller must cast it back to
        /// Aud200_4XML.TAudioSession.
        /// </summary>
        Object IFriendlyConverter.Convert()
        {
            return (BriteMex.Data.Audiogram.Aud200_4XML.TAudioSession)this;
        }

        #region Speech Audiogram Status

        /// <summary>
        /// Each speech status grid is made of 24-entry status rows. The DL grid has 36 rows, SRT
        /// has 18, and MCL and UCL have 12 each, as set by their GetSize overrides.
        /// </summary>
        private TSpeechDLAudiogramStatus speechDLAudiogramStatus =
                new TSpeechDLAudiogramStatus();
        public TSpeechDLAudiogramStatus SpeechDLAudiogramStatus
        {
            get { return speechDLAudiogramStatus; }
            set { speechDLAudiogramStatus = value; }
        }
        
        private TSpeechSRTAudiogramStatus speechSRTAudiogramStatus =
                new TSpeechSRTAudiogramStatus();
        public TSpeechSRTAudiogramStatus SpeechSRTAudiogramStatus
        {
            get { return speechSRTAudiogramStatus; }
            set { speechSRTAudiogramStatus = value; }
        }

        private TSpeechAudiogramStatus12 speechMCLAudiogramStatus =
                new TSpeechAudiogramStatus12();
        public TSpeechAudiogramStatus12 SpeechMCLAudiogramStatus
        {
            get { return speechMCLAudiogramStatus; }
            set { speechMCLAudiogramStatus = value; }
        }

        private TSpeechAudiogramStatus12 speechUCLAudiogramStatus =
                new TSpeechAudiogramStatus12();
        public TSpeechAudiogramStatus12 SpeechUCLAudiogramStatus
        {
            get { return speechUCLAudiogramStatus; }
            set { speechUCLAudiogramStatus = value; }
        }
        #endregion
    }

    public class TToneTHRAudiogramSecondaryFrequencyCurves
        : ArrayOf<TToneTHRAudiogramSecondaryFrequencyCurve>, IBaseElement
    {
        protected override int GetSize()
        {
            return 27;
        }
    }

    public class TToneTHRAudiogramSecondaryFrequencyCurve
        : ArrayOf<SecondaryFrequency>, IBaseElement
    {
        protected override int GetSize()
        {
            return 24;
        }
    }

    /// <summary>
    /// Single secondary frequency in which -32767 is the unset marker. The default constructor
    /// therefore yields an invalid entry. IsValid is false only for that exact value, so for
    /// example 0 counts as valid.
    /// </summary>
    public class SecondaryFrequency : IBaseElement
    {
        public SecondaryFrequency()
        {
            
        }
        public SecondaryFrequency(short frequency)
        {
            this.frequency = frequency;           
        }
        private short frequency = -32767;

        public short Frequency
        {
            get{return frequency;}
            set{frequency = value;}
        }

        #region IBaseElement Members

        public bool IsValid()
        {
            return !(frequency == -32767);
        }
        #endregion
    }
}
