/*
 * Holds the result for one test frequency: the frequency, three-point norm and scaling results,
 * and a fifty-point raw data array.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;


namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
	public class TLSMeasurementOneFreq : IBaseElement, System.ICloneable
	{
	public TLSMeasurementOneFreq()
	{
		// The undefined marker flags the entry as unused, so IsValid stays false until a frequency
		// is set.
		Frequency = BriteMex.Data.Common.Consts.UndefInt16;
		RawData = new TLSPoint50 ();
		Norm = new TLSPoint3 ();
		ScalingResult = new TLSPoint3 ();
	}

	[XmlAttribute]
	[DefaultValue(Consts.UndefInt16) ]
	public short Frequency { get; set; }

	public TLSPoint3 ScalingResult 	 { get; set; }
	public TLSPoint3 Norm 	 { get; set; }
	public TLSPoint50 RawData { get; set; }
	/// <summary>
	/// XmlSerializer calls this and leaves out the RawData element when it is null or empty.
	/// </summary>
	public bool ShouldSerializeRawData() { return RawData != null && RawData.Count != 0; }
	public bool IsValid() { return Frequency != Consts.UndefInt16; }

	/// <summary>
	/// Deep copy through each array's own Clone; all three arrays must be non-null, as the
	/// constructor leaves them.
	/// </summary>
	public Object Clone()
	{
	return new TLSMeasurementOneFreq ()
		{
		Frequency = Frequency,
		Norm = (TLSPoint3)Norm.Clone(),
		ScalingResult = (TLSPoint3)ScalingResult.Clone(),
		RawData = (TLSPoint50)RawData.Clone()
		};
	}
	}
}
