using System;
using System.Xml.Serialization;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;
using BriteMex.Data.Audiogram.Aud200;
using NorsaVel;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Data.Audiogram.Aud200_1
{
	/// <summary>
	/// This date structure contains all information coming from the audiometric device. Not only the
	/// thresholds but also the relevant  information like masking, ucl, mcl, and also the speech diagnostic 
	/// results.
	/// </summary>
	[XmlType(Namespace = "urn:schemas-jaldera-com:aud200_1")]
	[XmlRoot(Namespace = "urn:schemas-jaldera-com:aud200_1")]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class TAudioSession : BriteMex.Data.Audiogram.Aud200.TAudioSession, ICloneable
	{
		public const string nameSpace = "urn:schemas-jaldera-com:aud200_1";

		/// <summary>
		/// Starts as an empty date, so the ShouldSerialize check finds a non-null object unless
		/// null is assigned later.
		/// </summary>
		private TNOAHDateAndTime _DateOfEvaluation = new TNOAHDateAndTime();

		public TAudioSession()
		{
		}

		public TNOAHDateAndTime DateOfEvaluation
		{
			get
			{
				return _DateOfEvaluation;
			}
			set
			{
				_DateOfEvaluation = value;
			}
		}
		public bool ShouldSerializeDateOfEvaluation()
		{
			// The date is written only when its text is non-empty. Assigning null to
			// DateOfEvaluation makes this call fail.
			return (!(string.IsNullOrEmpty(this._DateOfEvaluation.NOAHDateAndTime)));
		}


		/// <summary>
		/// Shallow copy. DateOfEvaluation stays shared with the original.
		/// </summary>
		public override object Clone()
		{
			return this.MemberwiseClone();
		}

		protected void Initialize(TAudioSession initialObject)
		{
			Helper.CopyElements(this, initialObject, typeof(TAudioSession));
		}
	}
}
