/*
 * Defines the HIT box commands that read device information, read and save microphone calibration,
 * reset the device and send a firmware image. Each command builds its text in GetCommandString and
 * checks its own data reply in Interpret. A reply it does not recognise goes to the HitCommand
 * base, which records ACKR, ACK, ACKF or FAIL. Commands without an Interpret override accept only
 * those protocol replies.
 */
using System.Collections.Generic;

namespace BriteMex.Drivers.AuricalHit
{
    /// <summary>
    /// Reads the self-test errors: the device answers ACKR, one "SELFTESTERR n" per error, then
    /// ACKF.
    /// </summary>
    internal class GetSelfTestErrorsCommand : HitCommand
    {
        public GetSelfTestErrorsCommand()
        {
            ErrorCodes = new List<int>();
        }

        public List<int> ErrorCodes { get; private set; }

        public override string GetCommandString()
        {
            return "SELFTEST";
        }

        /// <summary>
        /// A SELFTESTERR reply adds one code and leaves ReplyType unchanged. Every other reply goes
        /// to the base, so ACKR and ACKF move the command through its states and any other text
        /// throws.
        /// </summary>
        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            if (paramReply[0] == "SELFTESTERR")
            {
                InsureParamCount(paramReply, 2);
                // Codes build up for the life of this instance, so a new command object is needed
                // for each self-test read. A non-numeric code throws from int.Parse.
                ErrorCodes.Add(int.Parse(paramReply[1]));
            }
            else
                base.Interpret(reply);
        }
    }

    internal class GetHardwareVersionCommand : HitCommand
    {
        public int HardwareVersion { get; private set; }

        public override string GetCommandString()
        {
            return "EHWVERSION";
        }

        /// <summary>
        /// Takes exactly "HWVERSION n". Another keyword, a missing value or extra words throw
        /// instead of reaching the base, so this command does not accept ACK or FAIL.
        /// </summary>
        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            InsureParamCount(paramReply, 2);
            InsureKeyword(paramReply[0], "HWVERSION");
            HardwareVersion = int.Parse(paramReply[1]);
        }
    }

    internal class GetFirmwareVersionCommand : HitCommand
    {
        /// <summary>
        /// As the device gives it, e.g. "1.00.0260".
        /// </summary>
        public string ProgramVersion { get; private set; }

        public override string GetCommandString()
        {
            return "EVERSION";
        }

        /// <summary>
        /// The version stays text, because a form such as "1.00.0260" keeps leading zeros that a
        /// number would lose. A version holding a space fails the two-part count.
        /// </summary>
        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            InsureParamCount(paramReply, 2);
            InsureKeyword(paramReply[0], "VERSION");
            ProgramVersion = paramReply[1];
        }
    }

    internal class GetSerialNumberCommand : HitCommand
    {
        public string SerialNumber { get; private set; }

        public override string GetCommandString()
        {
            return "ESERIALNUMBER";
        }

        /// <summary>
        /// As with the other single-value reads, the reply must be the keyword plus one word.
        /// </summary>
        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            InsureParamCount(paramReply, 2);
            InsureKeyword(paramReply[0], "SERIALNUMBER");
            SerialNumber = paramReply[1];
        }
    }

    /// <summary>
    /// Reads the battery the simulator is set to ("BATPILL n", n as in the EVENTBATPILL event).
    /// </summary>
    internal class GetBatterySimulatorCommand : HitCommand
    {
        public Battery CurrentBattery { get; private set; }

        public override string GetCommandString()
        {
            return "EBATPILL";
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            InsureParamCount(paramReply, 2);
            InsureKeyword(paramReply[0], "BATPILL");
            // The device number goes through Converter, so a number outside the known range
            // becomes Battery.Undefined instead of throwing.
            CurrentBattery = Converter.BatteryFromDevice(int.Parse(paramReply[1]));
        }
    }

    internal class ResetDeviceCommand : HitCommand
    {
        /// <summary>
        /// The base Interpret handles the reply, so only the protocol replies are valid answers to
        /// a reset.
        /// </summary>
        public override string GetCommandString()
        {
            return "RESET";
        }
    }

    /// <summary>
    /// Reads one frequency-calibration detail text of a microphone; the reply carries the text
    /// between double quotes after the echoed parameters.
    /// </summary>
    internal class GetFrequencyCalibrationDetailsCommand : HitCommand
    {
        private readonly HitBoxMicrophone mic;
        private readonly CalibrationDetail part;

        public GetFrequencyCalibrationDetailsCommand(HitBoxMicrophone microphone, CalibrationDetail detailPart)
        {
            mic = microphone;
            part = detailPart;
        }

        public string Data { get; set; }

        public override string GetCommandString()
        {
            return $"EFREQDETAIL {(int)mic} {(int)part}";
        }

        /// <summary>
        /// A reply of FREQDETAIL 1 2 "abc" splits at the quotes into "FREQDETAIL 1 2 ", "abc" and
        /// an empty last part. That first part splits at spaces into four parts, the last empty
        /// because of the trailing space. Text holding a quote gives more parts and is rejected.
        /// </summary>
        public override void Interpret(string reply)
        {
            var splitAtDetailString = reply.Split('\"');
            InsureParamCountLastEmpty(splitAtDetailString, 3);
            var paramReply = splitAtDetailString[0].Split(' ');
            InsureParamCountLastEmpty(paramReply, 4);
            InsureKeyword(paramReply[0], "FREQDETAIL");
            // The echoed microphone and part must match this request, so a reply meant for another
            // request throws instead of filling Data.
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            InsureKeyword(paramReply[2], ((int)part).ToString());
            Data = splitAtDetailString[1];
        }
    }

    internal class SaveFrequencyCalibrationDetailsCommand : HitCommand
    {
        private readonly HitBoxMicrophone mic;
        private readonly CalibrationDetail part;
        private readonly string text;

        public SaveFrequencyCalibrationDetailsCommand(HitBoxMicrophone microphone, CalibrationDetail detailPart, string text)
        {
            mic = microphone;
            part = detailPart;
            this.text = text;
        }

        public override string GetCommandString()
        {
            // The text goes between quotes without escaping. The matching read splits at quotes,
            // so text holding a quote could not be read back.
            return $"FREQDETAIL {(int)mic} {(int)part} \"{text}\"";
        }
    }

    /// <summary>
    /// Reads the calibration offset of a microphone at one calibration frequency, in hundredths of
    /// a dB.
    /// </summary>
    internal class GetFrequencyCalibrationDataCommand : HitCommand
    {
        private readonly HitBoxMicrophone mic;
        private readonly int frequency;

        public GetFrequencyCalibrationDataCommand(HitBoxMicrophone microphone, int frequency)
        {
            mic = microphone;
            this.frequency = frequency;
        }

        public int Offset { get; private set; }

        public override string GetCommandString()
        {
            return $"EFREQDATA {(int)mic} {frequency}";
        }

        public override void Interpret(string reply)
        {
            var paramReply = reply.Split(' ');
            // The reply is the keyword, the echoed microphone, the echoed frequency and the
            // offset. The echoes are compared as text with this command's own values.
            InsureParamCount(paramReply, 4);
            InsureKeyword(paramReply[0], "FREQDATA");
            InsureKeyword(paramReply[1], ((int)mic).ToString());
            InsureKeyword(paramReply[2], frequency.ToString());
            Offset = int.Parse(paramReply[3]);
        }
    }

    internal class SaveFrequencyCalibrationDataCommand : HitCommand
    {
        private readonly HitBoxMicrophone mic;
        private readonly int frequency;
        private readonly int offset;

        /// <summary>
        /// level is in dB. For example, 1.234 becomes 123.4 and rounds to 123. Math.Round rounds
        /// halves to even, so 0.125 gives 12.
        /// </summary>
        public SaveFrequencyCalibrationDataCommand(HitBoxMicrophone microphone, int frequency, double level)
        {
            mic = microphone;
            this.frequency = frequency;
            // Sent in hundredths of a dB, as GetFrequencyCalibrationDataCommand reads it.
            offset = (int)System.Math.Round(level * 100);
        }

        public override string GetCommandString()
        {
            return $"FREQDATA {(int)mic} {frequency} {offset}";
        }
    }

    /// <summary>
    /// Announces a firmware image of totalBytes; the device answers ACKR and ACKF once it is ready
    /// for the packets.
    /// </summary>
    internal class StartFirmwareUpgradeCommand : HitCommand
    {
        private readonly int totalBytes;
        private readonly int startAddress;

        public StartFirmwareUpgradeCommand(int totalBytes, int startAddress)
        {
            this.totalBytes = totalBytes;
            this.startAddress = startAddress;
        }

        public override string GetCommandString()
        {
            // Both numbers go out in decimal. totalBytes is expected to equal the number of bytes
            // the UPFWPKT packets will carry in total.
            return $"UPFWSTART {totalBytes} {startAddress}";
        }
    }

    /// <summary>
    /// One block of the firmware image, its bytes sent as characters after the keyword.
    /// </summary>
    internal class SendFirmwareUpgradePacketCommand : HitCommand
    {
        private readonly byte[] block;

        public SendFirmwareUpgradePacketCommand(byte[] block)
        {
            this.block = block;
        }

        /// <summary>
        /// Each byte becomes the char of the same code, so 0x41 becomes 'A'. The packet keeps one
        /// character per byte as long as the transport writes each char as one byte.
        /// </summary>
        public override string GetCommandString()
        {
            char[] chars = new char[block.Length];
            for (int i = 0; i < block.Length; i++)
                chars[i] = (char)block[i];
            return "UPFWPKT " + new string(chars);
        }
    }

    internal static class Converter
    {
        /// <summary>
        /// The battery of a device battery number: 0 is no battery, then the Battery members in
        /// order (1 Custom, 2 ZA5, ...); any other number is Undefined.
        /// </summary>
        public static Battery BatteryFromDevice(int number)
        {
            // The device number is added to the value of NoPresent, so device 0 maps to NoPresent.
            Battery battery = (Battery)(number + (int)Battery.NoPresent);
            // A sum that is not a defined member, or that lands on Undefined itself, returns
            // Undefined.
            return System.Enum.IsDefined(typeof(Battery), battery) && battery != Battery.Undefined ? battery : Battery.Undefined;
        }
    }
}
