/*
 * Version 5 of the session adds an ERA conversion table of 19 shorts, three ERA setting values and
 * a Weber audiogram of ten frequency and result points. Unset numeric slots hold -32767.
 * FromFormat200_X checks the runtime type from newest to oldest and sends each source to the
 * matching FromFormat method. That method builds a new session and copies the source through an
 * inherited Initialize. Sources from versions 2 to 4 also pass their single SimpleWeber result
 * into the Weber curve. The friendly conversion returns the version 5 XML form.
 */
using System;

using System.Text;
using System.ComponentModel;

using System.Xml.Serialization;
using IxbeVel.XmlActionSerializer.Interface;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Audiogram.Aud200_4;
using BriteMex.Data.Common;

namespace BriteMex.Data.Audiogram.Aud200_5
{
    /// <summary>
    /// The 19 slots match the 19 entries of eraConversionFrequencies.
    /// </summary>
    public class Int19 : ArrayOfInt16
    {
        /// <summary>
        /// Every slot is set to -32767 instead of the default 0, so an entry that was never filled
        /// can be told apart from a real value of 0.
        /// </summary>
        protected override void Initialize()
        {
            for (int i = 0; i < GetSize(); i++)
            {
                this[i] = (short)-32767;
            }
        }
        protected override int GetSize()
        {
            return 19;
        }
    }

    public class TWeberPoint : IBaseElement
    {
        private short _Freq = (short)-32767;
        /// <summary>
        /// Single Weber test frequency in Hz
        /// </summary>
        [XmlAttribute]
        [DefaultValue((short)-32767)]
        public short Freq { get { return this._Freq; } set { this._Freq = value; } }

        Aud200_2.WeberResult _Result;
        [XmlAttribute]
        [DefaultValue(Aud200_2.WeberResult.Empty)]
        public Aud200_2.WeberResult Result { get { return this._Result; } set { this._Result = value; } }

        /// <summary>
        /// A new point has Freq -32767 and a Result field at its enum default of 0, so it fails
        /// both tests. A point counts only when a frequency has been set and the result is nonzero.
        /// </summary>
        public Boolean IsValid()
        {
            return this._Freq != (short)-32767 && this._Result != 0;
        }

    }
    /// <summary>
    /// Fixed array of 10 Weber points, whatever the class name suggests.
    /// </summary>
    public class TWeberPoint8 : ArrayOf<TWeberPoint>
    {
        protected override int GetSize()
        {
            return 10;
        }
    }

    public class TWeberAudiogram
    {
        private TWeberPoint8 _Curve = new TWeberPoint8();
        public TWeberPoint8 Curve
        {
            get { return this._Curve; }
            set { this._Curve = value; }
        }
    }

    [XmlType(Namespace = "urn:schemas-jaldera-com:aud200_5")]
    [XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_5")]
    [Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
    public class TAudioSession : Aud200_4.TAudioSession, IFriendlyConverter
    {
        #region Global SSAT:
        public const string nameSpace = "urn:schemas-jaldera-com:aud200_5";
        #endregion

        #region Bin sizes
        public const int BinSize = 66638;
        #endregion

        #region "Tables and data"
        private Int19 eraConversionTable = new Int19();

		/// <summary>
		/// Frequency in Hz to be used in the conversion tables (125 to 20000 Hz)
		/// </summary>
		/// <remarks>19 Frequencies in total</remarks>
        private static readonly short[] eraConversionFrequencies = new short[]
        {
            125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000
        };
		/// <exclude/>
        private System.Collections.ObjectModel.ReadOnlyCollection<short>
            eraConversionFrequenciesROCCache;

		/// <summary>
		/// Frequency in Hz to be used in the conversion tables (125 to 20000 Hz)
		/// </summary>
		/// <remarks>19 Frequencies in total</remarks>
		[XmlIgnore]
        public System.Collections.ObjectModel.ReadOnlyCollection<short>
            EraConversionFrequencies
        {
            // The wrapper is built on first read and kept per instance. It wraps the shared static
            // array without copying it, so callers can read the 19 frequencies but cannot change
            // them. If two threads read it first at the same moment, each may build a wrapper, and
            // both wrap the same array.
            get 
            {
                if (eraConversionFrequenciesROCCache == null)
                    eraConversionFrequenciesROCCache =
                        new System.Collections.ObjectModel.ReadOnlyCollection<short>(
                            eraConversionFrequencies);
                return eraConversionFrequenciesROCCache; 
            }
        }
        #endregion
        public ERAConversionSelection ERAConversionSelection { get; set; }
        public ManualEntryType ManualEntryType { get; set; }
        public ERAType EraType { get; set; }

        #region "Definition"
        public Int19 EraConversionTable
        {
            get { return eraConversionTable; }
            set { eraConversionTable = value; }
        }

        private TWeberAudiogram _weberAudiogram = new TWeberAudiogram();
        public TWeberAudiogram WeberAudiogram
        {
            get { return this._weberAudiogram; }
            set { this._weberAudiogram = value; }
        }
        #endregion

        /// <summary>
        /// Only the Result of curve entry 2 is written; its Freq keeps -32767. The argument type
        /// accepts versions 3 and 4 as well, since those sources are passed in here.
        /// </summary>
        private static void CopyWeber(TAudioSession audioSession200_5, Aud200_2.TAudioSession audioSession)
        {
            audioSession200_5.WeberAudiogram.Curve[2].Result = audioSession.SimpleWeber;
        }
        #region "Convertion Definition"
        /// <summary>
        /// Format-200 and 200_1 sources have their tone threshold extension cleared after the copy;
        /// sources from 200_2 to 200_4 keep theirs.
        /// </summary>
        public static TAudioSession FromFormat200(Aud200.TAudioSession audioSession200)
        {
            TAudioSession newAudioSession = new TAudioSession();
            newAudioSession.Initialize(audioSession200);
            newAudioSession.ToneTHRAudiogramExtension = null;

            return newAudioSession;
        }
        public static TAudioSession FromFormat200_1(Aud200_1.TAudioSession audioSession200_1)
        {
            TAudioSession newAudioSession = new TAudioSession();
            newAudioSession.Initialize(audioSession200_1);
            newAudioSession.ToneTHRAudiogramExtension = null;

            return newAudioSession;
        }
        /// <summary>
        /// The Weber result is written before Initialize copies the other elements from the source.
        /// </summary>
        public static TAudioSession FromFormat200_2(Aud200_2.TAudioSession audioSession200_2)
        {
            TAudioSession newAudioSession = new TAudioSession();
            CopyWeber(newAudioSession, audioSession200_2);
            newAudioSession.Initialize(audioSession200_2);

            return newAudioSession;
        }
        public static TAudioSession FromFormat200_3(Aud200_3.TAudioSession audioSession200_3)
        {
            TAudioSession newAudioSession = new TAudioSession();
            CopyWeber(newAudioSession, audioSession200_3);
            newAudioSession.Initialize(audioSession200_3);
            return newAudioSession;
        }
        public static TAudioSession FromFormat200_4(Aud200_4.TAudioSession audioSession200_4)
        {
            TAudioSession newAudioSession = new TAudioSession();
            CopyWeber(newAudioSession, audioSession200_4);
            newAudioSession.Initialize(audioSession200_4);
            return newAudioSession;
        }
        /// <summary>
        /// Newer session types also pass the is-checks of older types, so the checks run from
        /// newest to oldest to pick the most specific converter. A version 5 source comes back as
        /// the same instance, and null gives null.
        /// </summary>
        public static TAudioSession FromFormat200_X(Aud200.TAudioSession audioSession200_X)
        {
            if (audioSession200_X is TAudioSession)
                return (TAudioSession)audioSession200_X;
            else if (audioSession200_X is Aud200_4.TAudioSession)
                return FromFormat200_4((Aud200_4.TAudioSession)audioSession200_X);
            else if (audioSession200_X is Aud200_3.TAudioSession)
                return FromFormat200_3((Aud200_3.TAudioSession)audioSession200_X);
            else if (audioSession200_X is Aud200_2.TAudioSession)
                return FromFormat200_2((Aud200_2.TAudioSession)audioSession200_X);
            else if (audioSession200_X is Aud200_1.TAudioSession)
                return FromFormat200_1((Aud200_1.TAudioSession)audioSession200_X);
            else if (audioSession200_X != null)
                return FromFormat200(audioSession200_X);
            else 
                return null;
        }
        protected void Initialize(TAudioSession initialObject)
        {
            Helper.CopyElements(this, initialObject, typeof(TAudioSession));
        }

        #endregion // Convertion Definition

        #region IFriendly Members

        object IFriendlyConverter.Convert()
        {
            return (Aud200_5XML.TAudioSession)this;
        }
        #endregion
    }
}
