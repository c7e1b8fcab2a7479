/*
 * Groups a set of input parameters as a nested struct, with small private enums for the
 * verification signal, the acoustic transform and its procedure. The struct exposes each setting
 * through a property over a private field, except age_mo, which is a public field. The shown code
 * does not create or read the struct.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

using BriteMex.Data.RemHit.Rem200_1;
using BriteMex.Plugin.Rem.DataTypes;
using static BriteMex.Plugin.Rem.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Rem.Data.Configuration
{
	internal class StorageDetails
	{
		/// <summary>
		/// Backed by uint, with implicit values 0, 1 and 2 in declaration order. Reordering the
		/// members changes their numeric values.
		/// </summary>
		private enum VerificationSignal : uint
		{
			Speech,
			PureTone,
			SpeechNoise
		}

		private enum AcousticTransform
		{
			Recd,
			Redd,
			Reug,
			DirectRecd
		}

		/// <summary>
		/// Default is 0. Both transform-procedure properties of the struct take their values from
		/// this one enum.
		/// </summary>
		private enum AcousticTransformProcedure
		{
			Default,
			Ha1Tip,
			Ha2Tip,
			Ha1Mold,
			Ha2Mold,
			Sf0,
			Sf45,
			Sf90
		}

		public StorageDetails()
		{}

		/// <summary>
		/// As a struct it is copied on assignment and has a default value with every field zeroed.
		/// That means age_mo is 0 and each enum property holds its zero member, such as
		/// AcousticTransform.Recd and AcousticTransformProcedure.Default.
		/// </summary>
		struct dslInputParams
		{
			public int age_mo;

			ClientType client;
			public ClientType ClientType
			{
				get { return client; }
				set { client = value; }
			}

			DslTransducer transducer;
			public DslTransducer DslTransducer
			{
				get { return transducer; }
				set { transducer = value; }
			}

			DslHearingAidType mold;
			public DslHearingAidType Mold
			{
				get { return mold; }
				set { mold = value; }
			}

			Aurality aurality;
			public Aurality Amplification
			{
				get { return aurality; }
				set { aurality = value; }
			}

			DslVentingType venting;
			public DslVentingType DslVentingType
			{
				get { return venting; }
				set { venting = value; }
			}

			uint compressionChannels;
			public uint CompressionChannels
			{
				get { return compressionChannels; }
				set { compressionChannels = value; }
			}

			AcousticTransform acousticTransform;
			public AcousticTransform AcousticTransform
			{
				get { return acousticTransform; }
				set { acousticTransform = value; }
			}

			/// <summary>
			/// The RECD and REUG procedures are stored separately, so each transform can use a
			/// different procedure.
			/// </summary>
			AcousticTransformProcedure recdAcousticTransformProcedure;
			public AcousticTransformProcedure RECDAcousticTransformProcedure
			{
				get { return recdAcousticTransformProcedure; }
				set { recdAcousticTransformProcedure = value; }
			}

			AcousticTransformProcedure reugAcousticTransformProcedure;
			public AcousticTransformProcedure REUGAcousticTransformProcedure
			{
				get { return reugAcousticTransformProcedure; }
				set { reugAcousticTransformProcedure = value; }
			}

			CompressionType circuit;
			public CompressionType CompressionType
			{
				get { return circuit; }
				set { circuit = value; }
			}

			DslProgramType environment;
			public DslProgramType DslProgramType
			{
				get { return environment; }
				set { environment = value; }
			}

			DslVerificationFormat verificationFormat;
			public DslVerificationFormat DslVerificationFormat
			{
				get { return verificationFormat; }
				set { verificationFormat = value; }
			}

			VerificationSignal verificationSignal;
			public VerificationSignal VerificationSignal
			{
				get { return verificationSignal; }
				set { verificationSignal = value; }
			}

			AppliedUcl dslAppliedUcl;
			public AppliedUcl DSLAppliedUcl
			{
				get { return dslAppliedUcl; }
				set { dslAppliedUcl = value; }
			}

			TAppliedReur dslappliedReur;
			public TAppliedReur DSLAppliedReur
			{
				get { return dslappliedReur; }
				set { dslappliedReur = value; }
			}
		}
	}
}
