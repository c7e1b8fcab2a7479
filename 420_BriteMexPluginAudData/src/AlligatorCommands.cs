/*
 * Builds the ASCII text commands that read and write the device's transducer, AC-limit and
 * equalizer settings. Each GetCommand joins a mnemonic and space-separated arguments, with enum
 * values cast to int, and ends with ';'. Write commands take their values from settable
 * properties. Read commands reuse the write mnemonic with an 'E' prefix (NST/ENST, NAC/ENAC,
 * NET/ENET, NED/ENED, NEC/ENEC, NEB/ENEB) and send only the selector values. Read commands parse
 * no reply themselves: their result getters look up shared member tables, mostly indexed by the
 * same selectors that were sent.
 */
using System;
using System.Text;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    public class WriteSocketToTransducerMappingCommand : AlligatorCommand, IDeviceCommand
    {
        public WriteSocketToTransducerMappingCommand()
            : base()
        {
            // Defaults the mapping to None, so a command sent without setting TransducerType
            // writes a None mapping for the chosen output.
            TransducerType = TTransTypeT2.None;
        }

        public override byte[] GetCommand()
        {
            // Arguments are the output number, then the transducer type number; e.g. output value
            // 2 and type value 5 give "NST 2 5;".
            return Encoding.ASCII.GetBytes("NST " + (int)SignalOutput + " " + (int)TransducerType + ";");
        }

        public ChannelTransducer SignalOutput { get; set; }
        public TTransTypeT2 TransducerType { get; set; }
    }
        
    public class ReadSocketToTransducerMappingCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENST " + (int)SignalOutput + ";");
        }

        public ChannelTransducer SignalOutput { get; set; }
        /// <summary>
        /// The getter indexes SocketToTransducerMapping by the output number this command sends, so
        /// it shows the shared state for that output. The cast throws InvalidCastException if
        /// sharedMembers is not a SparcSharedMembers.
        /// </summary>
        public TTransTypeT2 TransducerType 
        {
            get 
            {
                return ((SparcSharedMembers)sharedMembers).SocketToTransducerMapping[(int)SignalOutput];
            }
        }
    }
    
    public class WriteRouteSpecificAcLimitationsCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // Limits follow the output number in the order PT, NB, BB; e.g. output 1 with limits
            // 10, 20 and 30 gives "NAC 1 10 20 30;".
            return Encoding.ASCII.GetBytes("NAC " + (int)SignalOutput + " " + PtLimit + " " + NbLimit + " " + BbLimit + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public int PtLimit { get; set; }
        public int NbLimit { get; set; }
        public int BbLimit { get; set; }
    }
        
    public class ReadRouteSpecificAcLimitationsCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENAC " + (int)SignalOutput + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        /// <summary>
        /// Returns the AcLimits entry for this output from the shared table, so SignalOutput's int
        /// value must lie within that table's bounds.
        /// </summary>
        public AcLimits AcLimits 
        {
            get
            {
                return SharedMembers.AcLimits[(int)SignalOutput];
            }
        }
    }
        
    public class WriteTransducerDescriptionCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // The description is sent in double quotes. Null becomes empty, and embedded double
            // quotes are removed so the text cannot end the quoted argument early; e.g. socket
            // value 3 with text A "b" gives NTN 3 "A b";.
            return Encoding.ASCII.GetBytes("NTN " + (int)SocketId + " \"" + (Description ?? string.Empty).Replace("\"", string.Empty) + "\";");
        }

        public SparcSocketId SocketId { get; set; }
        public string Description { get; set; }
    }

    public class WriteNumberOfEqualizerTapsCommand : AlligatorCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // Arguments go in the order output, equalizer type, tap count.
            return Encoding.ASCII.GetBytes("NET " + (int)SignalOutput + " " + (int)this.EqualizerType + " " + NumberOfTabs + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public int NumberOfTabs { get; set; }
    }
        
    public class ReadNumberOfEqualizerTapsCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENET " + (int)SignalOutput + " " + (int)this.EqualizerType + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public int NumberofEqualizerTabs 
        {
            get
            {
                // Two-level lookup: first by output number, then by equalizer type number, so both
                // values must be in range for the shared jagged array.
                return SharedMembers.EqualizerTabs[(int)SignalOutput][(int)this.EqualizerType];
            }
        }
    }
        
    public class WriteEqualizerDescriptionCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            // Uses the same quoting rule as the transducer description: null becomes empty and
            // double quotes are removed.
            return Encoding.ASCII.GetBytes("NED " + (int)SignalOutput + " " + (int)this.EqualizerType + " \"" + (Description ?? string.Empty).Replace("\"", string.Empty) + "\";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public string Description { get; set; }
    }
        
    public class ReadEqualizerDescriptionCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENED " + (int)SignalOutput + " " + (int)this.EqualizerType + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public string Description 
        {
            get
            {
                return SharedMembers.EqualizerDescription[(int)SignalOutput][(int)this.EqualizerType];
            }
        }
    }
        
    public class ReadEqualizerVersionCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENEV " + (int)SignalOutput + " " + (int)this.EqualizerType + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public int Version 
        {
            get
            {
                return SharedMembers.EqualizerVersion[(int)SignalOutput][(int)this.EqualizerType];
            }
        }
    }
        
    public class SetEqualizerCoefficientsCommand : SparcCommand, IDeviceCommand
    {
        public SetEqualizerCoefficientsCommand()
        {
            // Allocates exactly six slots so GetCommand can index 0 to 5. The elements start null,
            // and string concatenation renders null as empty, so an unset slot shows up as two
            // adjacent spaces.
            Coefficients = new string[6];
        }

        public override byte[] GetCommand()
        {
            // Six coefficient strings follow the packet number. They are inserted as they are,
            // with no quoting or number formatting.
            return Encoding.ASCII.GetBytes("NEC " + (int)SignalOutput + " " + (int)this.EqualizerType + " " + PacketNumber + " " + Coefficients[0] + " " + Coefficients[1] + " " + Coefficients[2] + " " + Coefficients[3] + " " + Coefficients[4] + " " + Coefficients[5] + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public int PacketNumber { get; set; }
        public string[] Coefficients { get; set; }
    }
        
    public class ReadEqualizerCoefficientsCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENEC " + (int)SignalOutput + " " + (int)EqualizerType + " " + PacketNumber + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }

        public int PacketNumber { get; set; }
        
        /// <summary>
        /// Unlike the other getters, this one is not indexed by output, type or packet number. It
        /// returns the shared array itself, so a caller that changes its elements changes the
        /// shared state.
        /// </summary>
        public string[] Coefficients
        {
            get
            {
                return SharedMembers.EqualizerCoefficients;
            }
        }
    }
        
    public class SetEqualizerBbParamsCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("NEB " + (int)SignalOutput + " " + (int)this.EqualizerType + " " + GainAt1KHz + " " + Scale + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        public int GainAt1KHz { get; set; }
        public int Scale { get; set; }
    }
        
    public class ReadEqualizerBbParamsCommand : SparcCommand, IDeviceCommand
    {
        public override byte[] GetCommand()
        {
            return Encoding.ASCII.GetBytes("ENEB " + (int)SignalOutput + " " + (int)EqualizerType + ";");
        }

        public SparcOutput SignalOutput { get; set; }
        public EqualizerType EqualizerType { get; set; }
        /// <summary>
        /// Both values are single shared scalars, not indexed by SignalOutput or EqualizerType.
        /// </summary>
        public int GainAt1kHz
        {
            get
            {
                return SharedMembers.EqualizerBbGainAt1kHz;
            }
        }

        public int Scale
        {
            get
            {
                return SharedMembers.EqualizerBbScale;
            }
        }
    }
}
