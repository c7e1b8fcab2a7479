using System;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using BriteMex.Data.Oae.ProbeFit200_1;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.Oae.ProbeFit200_2
{
	/// <summary>
	/// This is the Measurement object that will hold the measurement values.
	/// </summary>
	[XmlTypeAttribute(Namespace=ProbeFitSession.nameSpace)]
	[XmlRootAttribute(Namespace=ProbeFitSession.nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class ProbeFitSession: ProbeFit200_1.ProbeFitSession, IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:ProbeFit200_2";
		/// <summary>
		/// Same count as the six-slot curve arrays.
		/// </summary>
		public const int MaxMeasNo = 6;
		
		/// <summary>
		/// If level is not measured, this value will beequal to NoValue.
		/// </summary>
		public ProbeFitCurve6 ProbeFitCurvesEnd
		{
			get{return probeFitCurvesEnd;}
			set{probeFitCurvesEnd = value;}
		}
		private ProbeFitCurve6 probeFitCurvesEnd = new ProbeFitCurve6();

		#region Initialization
		public static ProbeFitSession FromFormat200_X(ProbeFit200.ProbeFitSession format200)
		{
			// A session already in this format is returned as is, not copied, so the caller shares
			// the instance.
			if (format200 is ProbeFitSession)
				return (ProbeFitSession)format200;
			ProbeFitSession target = new ProbeFitSession();
			target.Initialize(format200);
			return target;
		}
		protected internal override void Initialize(ProbeFit200.ProbeFitSession format200)
		{
			// Same-format sources are copied element by element; older formats take the upgrade
			// path with adjusted levels.
			if(format200 is ProbeFitSession)
				Helper.CopyElements(this, format200, typeof(ProbeFitSession));
			else{
				base.Initialize(format200);
				// Upgraded sessions get a fixed level of 900, which is 90 dB with the 0.1 dB unit
				// noted on Level.
				Level = 900;
				// Curve levels of 600 become 840; other levels, including NoValue, are left
				// unchanged.
				foreach (ProbeFit200_1.TProbeFitCurve pfc in ProbeFitCurves)
					if (pfc.Level == 600)
						pfc.Level = 840;
			}
		}
		#endregion

		#region IFriendlyConverter Members
			
		/// <summary>
		/// This should be the binary-pointtype.
		/// </summary>
		/// <returns></returns>
		object IFriendlyConverter.Convert()
		{
			// Works only in C#, since it converts from derived class to base class:
			return ((ProbeFit200_2XML.ProbeFitSession)this);
		}
		#endregion
	}
}
