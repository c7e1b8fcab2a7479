using System;
using System.ComponentModel;
using System.Xml.Serialization;

using NorsaVel.BinarySerializer;
using BriteMex.Data.Common;

namespace BriteMex.Data.Oae.TeOae200
{
	/// <summary> 
	/// Serializable object that also serves as DWSession.TeSeSession property. This means formerly the TeSeSession property of a
	/// non TeOae-DaqSession always returned null, but from now on it returns an instance of this type, that is assignable and
	/// always contains a TeOae200.Data.TeOae SubSession with values for DataFormat.OAEMessStep, although the ProbeMic subsession 
	/// may not be valid (Property TimeCurvesCorr == -32767 and curves are not valid. This is for example the case for DATs created with
	/// ART and other software
	/// </summary>
	[XmlType( Namespace="urn:schemas-jaldera-com:TeOae200" )]
	[XmlRoot( Namespace="urn:schemas-jaldera-com:TeOae200" )]
	[Compression(NorsaVel.BinarySerializer.Compression.DoNotCompress)]
	public class TeOaeSession 
	{
		/// <summary>XML Namespace. Used also in DWSession, BinarySerializer, ObjectFriendlyConverter</summary>
		public const string nameSpace = "urn:schemas-jaldera-com:TeOae200";

		/// <summary>Maximum number of TeOAE measurements in a session</summary>
		public const int MaxMeasNo = 6;

		/// <summary>
		/// Flag, which is set in the ZSM if in ZSM mode the TimeCurves are averaged already with respect to time correction.
		/// The default constructor creates one instance of each subsession with default-Values (-32767) so this flag for example is -32767 afterwards.
		/// In later Versions the flag must be checked for validity before accessing timecurves. 
		/// </summary>
		[DefaultValueAttribute( ValueHelper.UndefinedBool )]
		public TBool TimeCurvesCorr { 
			// Check this for UndefinedBool before trusting the time curves. Sessions written by
			// other software leave it undefined.
			get { return timeCurvesCorr; }
			set { timeCurvesCorr = value; }
		} 
		// due to not properly initialized files from test system we need undefined at startup
		private TBool timeCurvesCorr = ValueHelper.UndefinedBool; 
		
	
		/// <summary>
		/// ProbeMic is an optional sub session containing precalculated the time and spectrum curves intended for view.
		/// If ProbeMicCurve is invalid data must be calculated from the TEOAE6 Array.
		/// </summary>
		public BriteMex.Data.Oae.TeOae200.TProbeMicCurve ProbeMic { 
			get { return probeMic; } 
			set { probeMic = value; } 
		}
		/// <summary>
		/// Always created, so ShouldSerializeProbeMic can call IsValid without a null check.
		/// </summary>
		private TProbeMicCurve probeMic = new TProbeMicCurve();

		/// <summary>Must serialize ProbeMicCurve only if it is valid so it works with types that don't understand this element!</summary>
		public bool ShouldSerializeProbeMic()
		{
			// XmlSerializer looks up this method by name. Returning false leaves the ProbeMic
			// element out, so readers that do not know it still accept the XML.
			return probeMic.IsValid();
		}

		/// <summary>The mess step pars, and the 1-6 TeOAE curves</summary>
		public BriteMex.Data.Oae.TeOae200.TTeOae6 TeOae { get { return teOae; } set { teOae = value;  } }
		/// <summary>
		/// Holds up to MaxMeasNo curves. The format upgrade walks it by index and skips null
		/// entries.
		/// </summary>
		private BriteMex.Data.Oae.TeOae200.TTeOae6 teOae = new TTeOae6();

		/// <summary>
		/// Logic for fixups when one degrades (copies an instance) to a previous Type. This is called by copy constructors
		/// in the higher formats (format200_1, format200_2...), so don't be tempted to Clone() in any of them... 
		/// </summary>
		/// <param name="format200"></param>
		protected internal virtual void Initialize(TeOaeSession format200) 
		{	
			// Copies only the members declared on this base type. Derived formats call this to
			// bring over the fields they share.
			Helper.CopyElements( this, format200, typeof( TeOaeSession ) );		
		}

	}
}
