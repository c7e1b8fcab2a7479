/*
 * Extends the format-200 session with six probe-fit curves and turns any format-200 session into
 * this format. FromFormat200_X builds an empty instance and calls the virtual Initialize, so a
 * derived class's override decides what is copied.
 */
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using BaseSession200 = BriteMex.Data.Oae.ProbeFit200.ProbeFitSession;

namespace BriteMex.Data.Oae.ProbeFit200_1
{
	/// <summary>
	/// Summary description for ProbeFitSession.
	/// </summary>
	[System.Xml.Serialization.XmlTypeAttribute(Namespace=ProbeFitSession.nameSpace)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace=ProbeFitSession.nameSpace)]
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	public class ProbeFitSession: ProbeFit200.ProbeFitSession
	{
		/// <summary>
		/// Redeclared here so the XML attributes above resolve to this format's own namespace, not
		/// the base one.
		/// </summary>
		public const string nameSpace = "urn:schemas-jaldera-com:ProbeFit200_1";
	
		/// <summary>
		/// If level is not measured, this value will beequal to NoValue.
		/// </summary>
		public ProbeFitCurve6 ProbeFitCurves
		{
			get{return probeFitCurves;}
			set{probeFitCurves = value;}
		}
		private ProbeFitCurve6 probeFitCurves = new ProbeFitCurve6();

		#region Initialization
		public static ProbeFitSession FromFormat200_X(ProbeFit200.ProbeFitSession format200)
		{
			ProbeFitSession target = new ProbeFitSession();
			target.Initialize(format200);
			return target;
		}
		protected internal override void Initialize(ProbeFit200.ProbeFitSession format200)
		{
			// A source of this class or a derived one is copied using this class's type, which
			// includes ProbeFitCurves. A plain format-200 source goes through the base copy
			// instead, and the curves keep their new defaults.
			if(format200 is ProbeFitSession)
				Helper.CopyElements(this, format200, typeof(ProbeFitSession));
			else
				base.Initialize(format200);
		}
		#endregion
	}
}
