using System;
using BriteMex.Data.Common;
using BriteMex.Data.Oae.ProbeFit200_1;
using IxbeVel.XmlActionSerializer.Interface;
using XmlProbeFitSession = BriteMex.Data.Oae.ProbeFit200_2.ProbeFitSession;

namespace BriteMex.Data.Oae.ProbeFit200_2XML
{
	/// <summary>
	/// This class contains the measurements for number of stimuli levels.
	/// </summary>
	public class ProbeFit6: ArrayOf<ProbeFit>
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Six slots, matching ProbeFitCurve6 so index-based copying between the two forms
			// lines up.
			return 6; 
		}
	}
	/// <summary>
	/// This class contains the measurements for number of stimuli levels.
	/// </summary>
	public class ProbeFitEnd6: ArrayOf<ProbeFit>
	{
		/// <summary>
		/// Implementation of fixed array size
		/// </summary>
		/// <returns></returns>
		protected override int GetSize()
		{
			// Kept at six like ProbeFit6.
			return 6; 
		}
	}
	/// <summary>
	/// This class is needed by the friendly converter.
	/// </summary>
	public class ProbeFit: IBaseElement
	{
		/// <summary>
		/// Response from DP-initiated probe fit session
		/// </summary>
		public TProbeFitCurve ProbeFitStart
		{
			get{return probeFitStart;}
			set{probeFitStart = value;}
		}
		private TProbeFitCurve probeFitStart = new TProbeFitCurve();
		
		/// <summary>
		/// Response from ER-4B-mode probe fit session
		/// </summary>
		public TProbeFitCurve ProbeFitEnd
		{
			get{return probeFitEnd;}
			set{probeFitEnd = value;}
		}
		private TProbeFitCurve probeFitEnd = new TProbeFitCurve();

		/// <summary>
		/// Always true, so a ProbeFit pair is never rejected on its own content.
		/// </summary>
		public bool IsValid()
		{
			return true;
		}
	}

	/// <summary>
	/// This is the Session object that will hold the measurement values. This class is needed for the 
	/// xml-serialization.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace=ProbeFitSession.nameSpace)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace=ProbeFitSession.nameSpace)]
	public class ProbeFitSession: IFriendlyConverter
	{
		public const string nameSpace = "urn:schemas-jaldera-com:ProbeFit200_2XML";
		/// <summary>
		/// This class contains the measurements for number of stimuli levels.
		/// </summary>
		public ProbeFit6 ProbeFit6
		{
			get{return probeFit6;}
			set{probeFit6 = value;}
		}
		private ProbeFit6 probeFit6 = new ProbeFit6();

		#region IFriendlyConverter Members

		/// <summary>
		/// This should be the binary-pointtype.
		/// </summary>
		/// <returns></returns>
		object IxbeVel.XmlActionSerializer.Interface.IFriendlyConverter.Convert()
		{
			// Works only in C#, since it converts from derived class to base class:
			return ((XmlProbeFitSession)this);
		}
		#endregion

		#region Friendly converter
		/// <summary>
		/// The conversion "Measurement" --> "MeasurementXml".
		/// </summary>
		/// <param name="probeFitSession200_2"></param>
		/// <returns></returns>
		public static implicit operator ProbeFitSession(XmlProbeFitSession probeFitSession200_2)
		{
			ProbeFitSession probeFitSessionXml = new ProbeFitSession();
			// The loop is bounded by the start curves but also indexes ProbeFitCurvesEnd and
			// ProbeFit6 at the same position, so all three must hold the same count, six with the
			// shown sizes.
			for (int i=0; i< probeFitSession200_2.ProbeFitCurves.Count; i++)
			{
				// Each slot gets both its start and end curve, so one ProbeFit element carries a
				// start/end pair for one stimulus level.
				CopyPrivatePointInfo(
					probeFitSessionXml.ProbeFit6[i].ProbeFitStart, probeFitSession200_2.ProbeFitCurves[i]);
				CopyPrivatePointInfo(
					probeFitSessionXml.ProbeFit6[i].ProbeFitEnd, probeFitSession200_2.ProbeFitCurvesEnd[i]);
			}
			return probeFitSessionXml;
		}
	
		/// <summary>
		/// Copies every curve field one by one; the two sample arrays are assigned by reference,
		/// not duplicated, so target and source share them afterwards.
		/// </summary>
		private static void CopyPrivatePointInfo(TProbeFitCurve target, TProbeFitCurve source)
		{
			target.Level = source.Level;
			target.ProbeFitStatus = source.ProbeFitStatus;
			target.EarCanalVolume = source.EarCanalVolume;
			target.FrequencyResolution = source.FrequencyResolution;
			target.StartFrequency = source.StartFrequency;
			target.FrequencySamples = source.FrequencySamples;
			target.NoOfTimeSamples = source.NoOfTimeSamples;
			target.TimeResolution = source.TimeResolution;
			target.TimeSamples = source.TimeSamples;
		}

		/// <summary>
		/// The conversion "MeasurementXml" --> "Measurement".
		/// </summary>
		/// <param name="probeFitSessionXml"></param>
		/// <returns></returns>
		public static implicit operator XmlProbeFitSession(ProbeFitSession probeFitSessionXml)
		{
			XmlProbeFitSession probeFitSession200_2 = new XmlProbeFitSession();
			// Bounded by ProbeFit6, which also indexes both curve arrays of the new session, so
			// their sizes must stay equal.
			for (int i=0; i< probeFitSessionXml.ProbeFit6.Count; i++)
			{
				CopyPrivatePointInfo(
					probeFitSession200_2.ProbeFitCurves[i], probeFitSessionXml.ProbeFit6[i].ProbeFitStart);
				CopyPrivatePointInfo(
					probeFitSession200_2.ProbeFitCurvesEnd[i], probeFitSessionXml.ProbeFit6[i].ProbeFitEnd);
			}
			return probeFitSession200_2;
		}
		#endregion
	}
}
