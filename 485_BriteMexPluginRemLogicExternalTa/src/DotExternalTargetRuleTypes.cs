using System;

namespace BriteMex.Plugin.Rem.Logic.ExternalTargetRule
{
	/// <summary>
	/// Available target rules. The integer value is used by the target rule chooser.
	/// Do not change, because the binary wrapper for the target rule relies on this.
	/// </summary>
	public enum TargetRule
	{	
		DSL5 = 0,
		
		NAL1 = 1,
		
		NAL2 = 2,
		
		Manual = 3,
		
		DSL4 = 4,
		
		Custom = 5
	}

	/// <summary>
	/// Takes care of the possible language dependent names of the rules.
	/// </summary>
	public class TargetRuleType : IComparable
	{
		#region Properties
		/// <summary>
		/// Gets the translated name of the rule.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
		}
		
		readonly TargetRule rule;
		/// <summary>
		/// Gets the <see cref="TargetRule">rule</see> itself.
		/// </summary>
		public TargetRule Rule
		{
			get
			{
				return this.rule;
			}
		}
		#endregion
		
		#region ctor
		
		/// <summary>
		/// Default ctor, needed for XmlToDotNetSerialization
		/// </summary>
		[Obsolete("For XML Serialization Only", true)]
		public TargetRuleType()
		{
		}
		
		public TargetRuleType(TargetRule rule, string name)
		{
			this.rule = rule;
			this.name = name;
		}
		#endregion
		
		#region IComparable Members
		/// <summary>
		/// Orders by translated name only; the rule is not compared. Any object that is not a
		/// TargetRuleType, null included, returns 1 and so counts as smaller.
		/// </summary>
		public int CompareTo(object obj)
		{
			if(!(obj is TargetRuleType))
				return 1;

			TargetRuleType type = (TargetRuleType) obj;
			return this.name.CompareTo(type.name);
		}
		#endregion
		
		/// <summary>
		/// Two instances are equal when their names compare equal, whatever their rule values.
		/// </summary>
		public override bool Equals(object obj)
		{
			return this.CompareTo(obj) == 0;
		}
		
		public override int GetHashCode()
		{
			return this.rule.GetHashCode() ^ this.name.GetHashCode();
		}
		
		readonly string name;
	}
	
	/// <summary>
	/// Only the first member has an explicit value; later members count up from it, so inserting
	/// one renumbers those after it.
	/// </summary>
	public enum FittingMode { RealEar = 0, Coupler }
	/// <summary>
	/// Venting defines by the hole diameter if any in the earpiece of a hearing system.
	/// This value is stored by the REM system in the parameter header.
	/// </summary>
	public enum Venting { None = 0, _1mm = 1, _2mm = 2, _3_5mm = 3, Open = 4 }
	public enum H_I_Type { BTE = 0, ITC, ITE, BODY, CIC_DEEP, CIC_SHALLOW }
	public enum CompressionType { Linear = 0, NonLinear }
	public enum Transducer { InsertTip = 0, InsertMold, AbrTip, AbrMold, Tdh, Ls0, Ls45, Ls90 }
	public enum EarPiece { FoamTip = 0, Mold }
	public enum CouplerAdapter { HA1 = 0, HA2 }
	public enum ReugOrientation { SF0 = 0, SF45, SF90 }
	public enum LSdBWeighting { Unknown = 0, HL, SPL }
	public enum H_I_ProgramType { Quiet = 0, Noise }

	public enum SignalType
	{
		Undefined = 0,
		Tone = 1,
		Warble = 2,
		NarrNoise = 3,
		WhiteNoise = 4,
		PinkNoise = 5,
		SpeechNoise = 6,
		Speech = 7,
		SpeechLike = 8
	}

	/// <summary>
	/// The zero member is what a field holds when no value is ever set.
	/// </summary>
	public enum ClientType { Adult = 0, Pediatric = 1 }
	public enum Gender { Unspecified = 0, Male = 1, Female = 2 }
	public enum Bool { False = 0, True = 1 }

	/// <summary>
	/// Unknown is 0 in each of these, so an unset field or default value reads as Unknown.
	/// </summary>
	public enum AidedCondition { Unknown = 0, Unaided = 1, Aided = 2}	// Added for LoudnessScaling
	public enum TransducerSelection { Unknown = 0, InsertPhone = 1, Phone = 2, HF_Phone = 3, BoneConductor = 4, SoundField = 5 }	// Added for LoudnessScaling
	public enum LS_Signal { Unknown = 0, Warble = 1, NBN_Stimulus = 2, ISTS = 3}	// Added for LoudnessScaling
	public enum LS_SignalOutput { Unknown = 0, Phone = 1, InsertPhone = 2, SoundField = 3, BoneConduction = 4 }	// Added for LoudnessScaling
	public enum LoudnessScalingMethod { Unknown = 0, Adaptive = 1, NonAdaptive = 2, Manual = 3, NonAdaptiveManual = 4, AdaptiveManual = 5 }	// Added for LoudnessScaling
}
