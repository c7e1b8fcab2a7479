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
	Fix10 = 8 // not kept in the 100 format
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
	Binaural110 = 13 // not kept in the 100 format
	}
public enum TLSdBWeighting 
	{
	Unknown = 0,
	dw_HL = 1,	
	dw_SPL = 2	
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
