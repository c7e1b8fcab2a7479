/*
 * Sends EVER and expects a reply with prefix VER and at least four arguments. It copies the first
 * three into string properties and fills DongleInfo from the first and fourth.
 */
using System;
using System.Linq;

namespace BriteMex.Drivers.OtoAir2
{
	public class EVER_Command : ArgsReplyCommand
	{
		// Ret¬[ X.X.X.X C.C.C.C V.V.V.V 123456789012 [<error code>]
		public EVER_Command()
			: base("EVER", "VER", 4)
		{
			DongleInfo = new DongleInfo();
		}

		public string SmartBasicScriptVersion { get; private set; }

		public string LairdDongleFwVersion { get; private set; }

		public DongleInfo DongleInfo { get; private set; }

		public string Copyright { get; private set; }


		public override void InterpretArgs()
		{
			SmartBasicScriptVersion = this.ReplyArgs[0];
			Copyright = this.ReplyArgs[1];
			LairdDongleFwVersion = this.ReplyArgs[2];

			// The first argument must hold at least three dot-separated numbers. Each number keeps
			// only the first byte from BitConverter, which is the low byte on little-endian
			// hardware, so 258 would become 2.
			string[] splitVersion = this.ReplyArgs[0].Split('.');
			DongleInfo.Version_major = BitConverter.GetBytes(FwStringParser.ToInt(splitVersion[0])).First();
			DongleInfo.Version_minor = BitConverter.GetBytes(FwStringParser.ToInt(splitVersion[1])).First();
			DongleInfo.Version_patch = BitConverter.GetBytes(FwStringParser.ToInt(splitVersion[2])).First();
			DongleInfo.Addr = FwStringParser.MACAddressAsStringToByteArray(this.ReplyArgs[3]);
		}
	}
}
