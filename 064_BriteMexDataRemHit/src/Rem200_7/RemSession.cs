/*
 * Adds a reference-microphone calibration date and a machine name to the Rem200_6 session, using
 * the rem200_7 namespace and asking for compression in binary serialization. FromFormat200_X
 * returns a rem200_7 session as it is, or builds a new one and fills it through Initialize.
 * Initialize copies RemSession members directly when given this type and otherwise passes the work
 * to the base conversion. Convert casts the session to the XML session type.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using BriteMex.Data.Common;
using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit.Rem200;
using IxbeVel.XmlActionSerializer.Interface;

namespace BriteMex.Data.RemHit.Rem200_7
{
	#region RemSession
	[Compression(NorsaVel.BinarySerializer.Compression.DoCompress)]
	[XmlType(Namespace = nameSpace)]
	[XmlRoot(Namespace = RemSession.nameSpace)]
	public class RemSession : Rem200_6.RemSession, IFriendlyConverter
	{
		#region Variables

		private DateTime refenceMicCalibrationDate;
		private string machineName;
		#endregion

		public const string nameSpace = "urn:schemas-jaldera-com:rem200_7";
		
		public DateTime ReferenceMicCalibrationDate
		{
			get
			{
				return refenceMicCalibrationDate;
			}
			set
			{
				refenceMicCalibrationDate = value;
			}
		}
		
		[DefaultValue("")]
		[ConstantString(80, CharSet.Unicode)]
		public string MachineName
		{
			get
			{
				return machineName;
			}
			set
			{
				machineName = value;
			}
		}

		public new static RemSession FromFormat200_X(Rem200.RemSession format200)
		{
			// When the input is already a rem200_7 session, the same object comes back and nothing
			// is copied.
			if (format200 is RemSession)
				return (RemSession)format200;

			RemSession remSession = new RemSession();
			remSession.Initialize(format200);
			return remSession;
		}

		protected internal override void Initialize(Rem200.RemSession format200)
		{
			if	(format200 is RemSession)
				Helper.CopyElements(this, format200, typeof(RemSession));
			else
				base.Initialize (format200);
		}

		#region IFriendlyConverter interface implementation
		object IFriendlyConverter.Convert()
		{
			return (Rem200_7XML.RemSession) this;
		}
		#endregion
	}
	#endregion
}
