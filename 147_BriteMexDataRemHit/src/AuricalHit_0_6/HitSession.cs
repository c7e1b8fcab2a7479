/*
 * Extends the 0.5 session with manual and knee measurement data and a block of result strings,
 * under its own XML namespace. The file also declares fixed-size ArrayOf subclasses, one for each
 * element count it needs. Each new property has a ShouldSerialize method, which XmlSerializer
 * checks before writing that property. Each of these methods calls IsValid on the property's data.
 * So an empty or invalid block is left out of the XML, and an older reader does not see it.
 */
using System.Xml.Serialization;

using BriteMex.Data.Common;
using BriteMex.Data.RemHit.RemHit200;
using BriteMex.Data.RemHit.AuricalHit_0_5;

namespace BriteMex.Data.RemHit.AuricalHit_0_6 {
	public class TRHMeasCond4 : ArrayOf<TRHMeasCond> {
		protected override int GetSize() { return 4; }
	}
	public class TRHMeasCond10 : ArrayOf<TRHMeasCond> {
		protected override int GetSize() { return 10; }
	}

	public class TFreqMeasPoint169_10 : ArrayOf<TFreqMeasPoint169> {
		protected override int GetSize() { return 10; }
	}
	public class TIOMeasPoint61_4 : ArrayOf<TIOMeasPoint61> {
		protected override int GetSize() { return 4; }
	}

	public class TSingleResultString100 : ArrayOf<TSingleResultString> {
		protected override int GetSize() { return 100; }
	}
	/// <summary>
	/// A ByteCharString subclass whose GetSize override returns 35. TSingleResultString100 holds
	/// 100 of these.
	/// </summary>
	public class TSingleResultString : ByteCharString {
		protected override int GetSize() { return 35; }
	} 
	public class TSingleResult : IBaseElement {
		private TSingleResultString100 singleResultStrings = new TSingleResultString100();
		public TSingleResultString100 SingleResultStrings {
			get { return singleResultStrings; }
			set { singleResultStrings = value;  }
		}
		/// <summary>
		/// Uses the same test as IsValid. With a count of 0, the strings are left out even if their
		/// array reports itself valid.
		/// </summary>
		public bool ShouldSerializeSingleResultStrings() { return (SingleResultStringCount > 0)  && singleResultStrings.IsValid(); }


		private short singleResultStringCount;
		public short SingleResultStringCount {
			get { return singleResultStringCount; }
			set { singleResultStringCount = value;  }
		}

		/// <summary>
		/// Both conditions must hold. A positive count with an invalid string array still counts as
		/// not valid.
		/// </summary>
		public bool IsValid() => (SingleResultStringCount > 0)  && singleResultStrings.IsValid();
	}

	[XmlTypeAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_6")]
	[XmlRootAttribute(Namespace="urn:schemas-jaldera-com:auricalhit_0_6")]
	public class HitSession : AuricalHit_0_5.HitSession {
		public new const string nameSpace = "urn:schemas-jaldera-com:auricalhit_0_6";
		
		private TRHMeasCond10 manualMeasConds = new TRHMeasCond10();
		public TRHMeasCond10 ManualMeasCond {
			get { return manualMeasConds; }
			set { manualMeasConds = value;  }		
		}
		/// <summary>
		/// XmlSerializer matches ShouldSerialize methods to property names, so it calls
		/// ShouldSerializeManualMeasCond below for this property. This method is reached only
		/// through that call.
		/// </summary>
		public bool ShouldSerializeManualMeasConds() { return manualMeasConds.IsValid(); }
		public bool ShouldSerializeManualMeasCond() { return ShouldSerializeManualMeasConds(); }

		private TFreqMeasPoint169_10 manualCurve = new TFreqMeasPoint169_10();
		public TFreqMeasPoint169_10 ManualCurve {
			get { return manualCurve; }
			set { manualCurve = value;  }		
		}
		/// <summary>
		/// Like ShouldSerializeManualMeasConds, this is reached only through
		/// ShouldSerializeManualCurve below. That method's name matches the ManualCurve property.
		/// </summary>
		public bool ShouldSerializeManualCurves() { return manualCurve.IsValid(); }
		public bool ShouldSerializeManualCurve() { return ShouldSerializeManualCurves(); }
		
		private TRHMeasCond4 kneeMeasCond = new TRHMeasCond4();
		public TRHMeasCond4 KneeMeasCond {
			get { return kneeMeasCond; }
			set { kneeMeasCond = value;  }		
		}
		public bool ShouldSerializeKneeMeasCond() { return kneeMeasCond.IsValid(); }

		private TIOMeasPoint61_4 kneeCurve = new TIOMeasPoint61_4();
		public TIOMeasPoint61_4 KneeCurve {
			get { return kneeCurve; }
			set { kneeCurve = value;  }		
		}
		public bool ShouldSerializeKneeCurve() { return kneeCurve.IsValid(); }

		private TSingleResult singleResult = new TSingleResult();
		public TSingleResult SingleResult {
			get { return singleResult; }
			set { singleResult = value;  }
		}
		/// <summary>
		/// Omits the whole SingleResult element unless the count is positive and the strings are
		/// valid.
		/// </summary>
		public bool ShouldSerializeSingleResult() { return singleResult.IsValid(); }

	}
}
