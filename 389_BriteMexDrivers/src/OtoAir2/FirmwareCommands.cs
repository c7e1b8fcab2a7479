/*
 * Defines data holders for FTDI device listings and Bluetooth scan results, plus command objects
 * that turn a command name and its arguments into the text line sent to the firmware and then
 * parse the reply. SimpleReplyCommand does the work: its constructors build FwCommand once, and
 * later InterpretReply stores the raw reply, pulls the first argument after ReplyPrefix and calls
 * the virtual InterpretAnswer hook. SEARCH_Command and the other subclasses only fix the command
 * text, the expected reply prefixes and the timeout. The loader error enum maps fixed integer
 * codes to names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FTD2XX_NET;

namespace BriteMex.Drivers.OtoAir2
{
    /// <summary>
    /// Immutable snapshot of one FTDI device entry; every value arrives through the constructor and
    /// the properties have no setters.
    /// </summary>
    public class FTDI_scan_result
    {
        public FTDI_scan_result(uint device_index, uint flags, FTDI.FT_DEVICE type, uint id, uint locID, string serialNumber, string description)
        {
            // device_index is narrowed from uint to int; in the default unchecked context a value
            // above int.MaxValue becomes negative instead of throwing.
            this.DeviceIndex = (int)device_index;
            this.Flags = flags;
            this.Type = type;
            this.ID = id;
            this.LocID = locID;
            this.SerialNumber = serialNumber;
            this.Description = description;
        }
        public int DeviceIndex { get; } = -1;
        public uint Flags { get; }
        public FTDI.FT_DEVICE Type { get; }
        public uint ID { get; }
        public uint LocID { get; }
        public string SerialNumber { get; }
        public string Description { get; }

        /// <summary>
        /// This is an overload, not an override, so string concatenation and interpolation still
        /// use object.ToString. It puts one field per line with '\n' and prints Flags in hex, for
        /// example Flags 10 gives "Flags: 0xA".
        /// </summary>
        public string ToString(bool unused)
        {
            return "Device Index: " + DeviceIndex.ToString() + "\nFlags: 0x" + Flags.ToString("X") + "\nType: " + Type.ToString() + "\nID: " + ID.ToString() + "\nLocation ID: " + LocID.ToString() + "\nSerial Number: " + SerialNumber + "\nDescription: " + Description;
        }
    }

    public class REBOOT_Command : ArgsReplyCommand
    {
        public REBOOT_Command() : base("REBOOT", "ATZ", 1, 3000)
        {
        }
    }

    public class Reset_Command : CommandModeCommand
    {
        public Reset_Command() : base("ATZ", "ATZ", 1, 3000)
        {
        }
        public string Info { get; private set; }
        /// <summary>
        /// Args must hold at least one element when this runs, because only Args[0] is read into
        /// Info.
        /// </summary>
        public override void InterpretArgs()
        {
            Info = Args[0];
        }
    }

    public class ScanResult
    {
        public ScanResult(string friendlyName, string macAddressAsString, byte[] macAddress)
        {
            FriendlyName = friendlyName;
            MACAddressAsString = macAddressAsString;
            MACAddress = macAddress;
        }

        public string FriendlyName { get; private set; }
        public string MACAddressAsString { get; private set; }
        public byte[] MACAddress { get; private set; }
    }

    public class SEARCH_Command : SimpleReplyCommand
    {
        /// <summary>
        /// Example: duration 5 with the default class builds "SEARCH 5 0;\r", expects "SEARCHEND"
        /// with "SEARCH" as the sub-prefix, and waits 5 * 1000 * 2 = 10000 ms.
        /// </summary>
        public SEARCH_Command(int duration, int deviceClass = 0)
            : base(new List<string>() { "SEARCH", duration.ToString(), deviceClass.ToString() }, "SEARCHEND", "SEARCH", duration * 1000 * 2)
        {
            // The list is created once here; the getter-only property always returns this same
            // instance, so callers add to it instead of replacing it.
            BTEntries = new List<BtEntry>();
        }


        public List<BtEntry> BTEntries { get; }
    }

    public class SETTIMEOUT_Command : AckReplyCommand
    {
        public SETTIMEOUT_Command(int timeout)
            : base("SETTIMEOUT", timeout.ToString(), 2000)
        {
        }
    }

    public interface ICommand
    {
        string FwCommand { get; }
        string ReplyPrefix { get; }
        string Reply { get; }
        void InterpretReply(string fwReply);
        int Error { get; set; }
        int TimeToWaitForReply { get; }
    }

    public class SimpleReplyCommand : ICommand
    {

        /// <summary>
        /// Both convenience constructors wrap their strings in a list and chain to the list
        /// constructor, so all formatting happens in BuildFwCommand.
        /// </summary>
        public SimpleReplyCommand(string command, string replyPrefix, string subReplyPrefix = "", int timeToWaitForReply = 2000)
            : this(new List<string>() { command }, replyPrefix, subReplyPrefix, timeToWaitForReply)
        {
        }

        public SimpleReplyCommand(string command, string arg1, string replyPrefix, string subReplyPrefix = "", int timeToWaitForReply = 2000)
            : this(new List<string>() { command, arg1 }, replyPrefix, subReplyPrefix, timeToWaitForReply)
        {
        }

        public SimpleReplyCommand(IList<string> cmdargs, string replyPrefix, string subReplyPrefix = "", int timeToWaitForReply = 2000)
        {
            // For null or empty cmdargs BuildFwCommand returns early and FwCommand stays null.
            BuildFwCommand(cmdargs);
            ReplyPrefix = replyPrefix;
            TimeToWaitForReply = timeToWaitForReply;
            SubReplyPrefix = subReplyPrefix;
        }

        protected void BuildFwCommand(IList<string> cmdargs)
        {
            if (cmdargs == null || cmdargs.Count == 0)
            {
                return;
            }

            StringBuilder fwcommand = new StringBuilder();
            // All arguments except the last get a trailing space, and the last is appended alone,
            // so the line has no space before the terminator. Example: ["SETTIMEOUT", "500"]
            // becomes "SETTIMEOUT 500;\r".
            for (int i = 0; i < cmdargs.Count - 1; i++)
            {
                fwcommand.Append(cmdargs[i]);
                fwcommand.Append(' ');
            }
            fwcommand.Append(cmdargs[cmdargs.Count - 1]);
            fwcommand.Append(';');
            fwcommand.Append('\r');
            FwCommand = fwcommand.ToString();
        }

        public string FwCommand { get; private set; }

        public string ReplyPrefix { get; private set; }

        public void InterpretReply(string reply)
        {
            Reply = reply;
            // ReplyArg becomes the first element of the array FwStringParser.GetReplyArgs returns
            // for ReplyPrefix, or the empty string when that array is empty.
            if (FwStringParser.GetReplyArgs(reply, ReplyPrefix).Length != 0)
            {
                ReplyArg = FwStringParser.GetReplyArgs(reply, ReplyPrefix)[0];
            }
            else
            {
                ReplyArg = "";
            }
            // The hook runs only after Reply and ReplyArg are set, so overrides can read both.
            InterpretAnswer();
        }

        /// <summary>
        /// Nothing in this class assigns Error; the public setter lets other code record a failure
        /// on the command.
        /// </summary>
        public int Error { get; set; }

        public virtual void InterpretAnswer()
        {
        }


        public string Reply { get; private set; }

        public string ReplyArg { get; private set; }

        public int TimeToWaitForReply { get; set; }

        /// <summary>
        /// Second prefix kept alongside ReplyPrefix, for example "SEARCH" for SEARCH_Command while
        /// ReplyPrefix is "SEARCHEND".
        /// </summary>
        public string SubReplyPrefix { get; private set; }

    }

    /// <summary>
    /// Values are assigned explicitly, so SUCCESS_CODE stays 0 and each error keeps its integer
    /// even if members are reordered.
    /// </summary>
    public enum Otoair2LoaderErrorCodes
    {
        SUCCESS_CODE = 0,
        ERROR_CODE_TOO_MANY_PORTS = 1,
        ERROR_CODE_INVALID_DOWNLOAD_FILENAME = 2,
        ERROR_CODE_INVALID_BAUD_RATE = 3,
        ERROR_CODE_NO_PORTS_PROVIDED = 4,
        ERROR_CODE_XCOMPILE_DETAILS_FAILED = 5,
        ERROR_CODE_INVALID_XCOMPILER = 6,
        ERROR_CODE_XCOMPILE_FAILED = 7,
        ERROR_CODE_XCOMPILE_FILE_INVALID = 8,
        ERROR_CODE_FILE_NOT_DOWNLOADED = 9,
        ERROR_CODE_PORT_OPEN_FAILED = 10,
        ERROR_CODE_NO_PARAMETERS = 11,
        ERROR_CODE_CHECKSUM_ERROR = 12,
        ERROR_CODE_CHECKSUM_FAIL = 13,
        ERROR_CODE_DOWNLOAD_ERROR = 14,
        ERROR_CODE_DOWNLOAD_FAIL = 15,
        ERROR_CODE_FILECLOSE_ERROR = 16,
        ERROR_CODE_FILECLOSE_FAIL = 17
    }

}
