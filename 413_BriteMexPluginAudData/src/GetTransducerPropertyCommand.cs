/*
 * Builds the "ENTP" query for one output socket and turns that socket's shared property values
 * into results. Properties copies seven per-socket integers into a struct. RetSplStandard maps the
 * stored norm number to a standard, and throws for any number it does not know.
 */
namespace BriteMex.Plugin.Aud.Data
{
    using System;
    using System.Text;
    using BriteMex.Drivers;

    /// <summary>
    /// Command to get transducer info about transducer attached on a specified output socket.
    /// </summary>
    public class GetTransducerPropertyCommand : AlligatorCommand, IGetTransducerPropertyCommand, IDeviceCommand
    {
        #region Fields

		internal SocketId socketId;

        #endregion Fields

        #region Public Methods and Operators

        public override byte[] GetCommand()
        {
            // For example, socket value 2 gives "ENTP 2;".
            string s = "ENTP " + ((int)this.socketId) + ";";
            return System.Text.Encoding.ASCII.GetBytes(s);
        }

        #endregion

        #region Public Properties

        public SocketId SocketId
        {
            get
			{
                return this.socketId;
			}

            set
			{
                this.socketId = value;
			}
        }

        public TransducerProperties Properties
        {
            get
            {
                // Properties is a struct, so the caller gets a snapshot of the seven values; later
                // changes to shared state do not reach it.
                var properties = new TransducerProperties
                    {
                        transducerMinFreq = TheAlligatorSharedMembers.transducerMinFreq[(int)this.socketId],
                        transducerMaxFreq = TheAlligatorSharedMembers.transducerMaxFreq[(int)this.socketId],
                        norm = TheAlligatorSharedMembers.norm[(int)this.socketId],
                        speakerAngle = TheAlligatorSharedMembers.speakerAngle[(int)this.socketId],
                        couplerType = TheAlligatorSharedMembers.couplerType[(int)this.socketId],
                        ffeqFilter = TheAlligatorSharedMembers.ffeqFilter[(int)this.socketId],
                        amplifier = TheAlligatorSharedMembers.amplifier[(int)this.socketId]
                    };
                return properties;
            }
        }

        public RetSplStandard RetSplStandard
        {
            get
            {
                // The norm mapping is 0 to Ansi, 1 to Iec and 2 to Japan.
                switch (TheAlligatorSharedMembers.norm[(int)this.socketId])
                {
                    case 0:
                        return RetSplStandard.Ansi;
                    case 1:
                        return RetSplStandard.Iec;
                    case 2:
                        return RetSplStandard.Japan;
                    default:
                        // Any other norm value, including a negative one, throws instead of
                        // choosing a default.
                        throw new InvalidOperationException("Unexpected return value on ENTP command");
                }
            }
        }

        /// <summary>
        /// Holds raw integer values with public fields; no field is checked or converted here.
        /// </summary>
        public struct TransducerProperties
        {
            public int transducerMinFreq;
            public int transducerMaxFreq;
            public int norm;
            public int speakerAngle;
            public int couplerType;
            public int ffeqFilter;
            public int amplifier;
        }

        #endregion Public Properties
    }
}
