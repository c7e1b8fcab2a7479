/*
 * Holds one loudness scaling session in the 100 format, marked for XML under its own namespace and
 * for uncompressed binary storage. Its data is a two-entry measurement array. Clone builds an
 * empty session, then Initialize fills it from this one through Helper.CopyElements.
 */
using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;


namespace BriteMex.Data.LoudnessScaling.LoudnessScaling_100
{
	/// <summary>
	/// LoudnessScaling_100_TP_Main_Struct
	/// 4984 byte in file_size 
	/// </summary>
	///
	[XmlType(Namespace = LoudnessScalingSession.nameSpace)]
	[XmlRoot(Namespace = LoudnessScalingSession.nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class LoudnessScalingSession
	{
	public const int BinSize100 = 4984;
	public const string nameSpace=  "urn:schemas-jaldera-com:LoudnessScaling_100";

	#region TP_Main_Data
		/// <summary>
		/// Created with the session, so a newly built session starts with a non-null measurement
		/// array.
		/// </summary>
		TLSMeasurement2 loudnessScaling= new TLSMeasurement2();
		public TLSMeasurement2 LoudnessScaling 
				{
				get { return loudnessScaling;}
				set { loudnessScaling = value;}
				}
	#endregion TP_Main_Data

		protected void Initialize(LoudnessScalingSession initialObject)
		{
		Helper.CopyElements(this, initialObject, typeof(LoudnessScalingSession));
		}

		public Object Clone()
		{
		LoudnessScalingSession cloneObject = new LoudnessScalingSession ();
		cloneObject.Initialize (this);
		return cloneObject;
		}
	}
}
