using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.DeepClone;

namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
/// <summary>
/// Numeric values are stored, so existing codes must not be renumbered.
/// </summary>
public enum TLSSignalOutput
	{
	Unknown = 0,
	Phone = 1,
	InsertPhone = 2,
	SoundField = 3,
	BoneConduction = 4,
	User1 = 5,
	User2 = 6,
	User3 = 7,
	Fix10 = 8, // not kept in the 100 format
	// names 408 LoudnessScaling.DataUtil uses
	Freefield = SoundField,
	None = Unknown,
	Left = 9,
	Right = 10,
	bilateral = 11,
	TwoPhones = 12,
	// names the audiometry data stores (288-296, 533-535) use
	fdbUnknown = Unknown,
	fdbHeadphone = Phone,
	// names the audiometry data stores (288-296, 533-535) use
	fdbInsert = InsertPhone,
	fdbFreeField = SoundField,
	fdbBone = BoneConduction,
	fdbAudioOutputU1 = User1,
	fdbAudioOutU2 = User2,
	fdbReceiver = 13
	}

public enum TLSSignalType 
	{
	Unknown = 0,
	Tone = 1,
	Warble	= 2,
	NBN=3,	
	NBN13=4	,
	NBN12=5,	
	SpeechNoise=6,	
	WhiteNoise=7, 	
	NatureSound=8,	
	SpeechSignals=9,
	User1=10,
	User2=11,
	User3=12,
	Binaural110 = 13, // not kept in the 100 format
	// names 408 LoudnessScaling.DataUtil uses
	SL_Tone = Tone,
	SL_BB = 20,
	SL_NB1 = 21,
	SL_NB2 = 22,
	SL_NB3 = 23,
	SL_Speech = 24,
	SL_MCLD = 25,
	SL_WSpeech = 26,
	SL_WMCLD = 27,
	SL_Siren = 28,
	SL_1000S = 29,
	SL_1000SC = 30,
	SL_2900S = 31,
	SL_2900SC = 32,
	SL_3000S = 33,
	SL_3000SC = 34,
	SL_4000S = 35,
	SL_L = 36,
	SL_R = 37,
	// names the audiometry data stores (288-296, 533-535) use
	fdbSineTone = Tone,
	fdbWarbleTone = Warble,
	fdbNarrowbandNoise = NBN,
	fdbVoiceNoise = SpeechNoise,
	fdbOwn = 38,
	fdbStimulisNoise = 39,
	fdbPinkNoise = 40,
	fdbPulsatingTone = 41,
	fdbHarmonicContent = 42
	}
public enum TLSdBWeighting 
	{
	Unknown = 0,
	dw_HL = 1,	
	dw_SPL = 2,
	// names 408 LoudnessScaling.DataUtil uses: it stores its measurement as an A and a B entry
	A_weighted = 3,
	B_weighted = 4
	} 


	public class TLSMeasurement: IBaseElement, System.ICloneable
	{


		public TLSMeasurement()
	    {
	       // Data starts as an empty list, so a new measurement is not valid.
	       Data = new TLSMeasurementOneFreq11(); 
	    }

		[XmlAttribute]
		[DefaultValue(TLSSignalOutput.Unknown) ]
		public TLSSignalOutput SignalOutput 	 { get; set; }

		[XmlAttribute]
		[DefaultValue(TLSSignalType.Unknown) ]
		public TLSSignalType Signal  { get; set; }

		[XmlAttribute]
		[DefaultValue(TLSdBWeighting.Unknown) ]
		public TLSdBWeighting dBWeighting	 { get; set; }


		public TLSMeasurementOneFreq11 Data 	 { get; set; }


		/// <summary>
		/// True once at least one frequency entry exists; individual entries are not checked.
		/// </summary>
		public bool IsValid()
		{
		return Data.Count > 0;
		}

  	    public Object Clone()
			{
			// Uses the library deep clone rather than per-field copying as the element classes do.
			return NorsaVel.DeepClone.Clone.DeepClone(this);
			}
		}
}
