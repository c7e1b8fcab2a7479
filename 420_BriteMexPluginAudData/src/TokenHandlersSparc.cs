/*
 * Receives parsed SPARC device replies, one handler per reply token, and stores their fields in a
 * SparcSharedMembers object held in the inherited sharedMembers field. Every handler stores its
 * values first and then calls OnGotDataReply. Commands such as the portable speech flag query and
 * the readiness check read this shared state. Indices sent by the device are used as given, with
 * no range check here.
 */
using System;
using BriteMex.Data.Audiogram;
using BriteMex.Data.Audiogram.AudCommon;

namespace BriteMex.Plugin.Aud.Data
{
    public class TokenHandlersSparc : TokenHandlersAlligator
    {
        /// <summary>
        /// Stores the shared state in the inherited sharedMembers field. The sparcSharedMembers
        /// property below casts it back, and that cast would throw if any other type were placed in
        /// the field.
        /// </summary>
        public TokenHandlersSparc(bool isDragonfly)
        {
            sharedMembers = new SparcSharedMembers(isDragonfly);
            
        }
        
        internal SparcSharedMembers sparcSharedMembers
        {
            get
            {
                return (SparcSharedMembers)sharedMembers;
            }
        }

        #region ISparcLogTokenHandlers members
        /// <summary>
        /// The raw integer is cast to TTransTypeT2 without a check, so an undefined number is
        /// stored as it is, and SparcTypeConverter would later map it to None.
        /// </summary>
        public void NST(int signalOutput, int transducerType)
        {
            // socket 1 == left, 2 == right
            Diagnostics.OdsTrace.Instance.WriteInfo("Transducer output " + (ChannelTransducer)signalOutput +
                " is assigned to transducer " + (TTransTypeT2)transducerType);
            this.sparcSharedMembers.SocketToTransducerMapping[signalOutput] = (TTransTypeT2)transducerType;
            OnGotDataReply();
        }
        /// <summary>
        /// Stores the description under the socket number exactly as received, and a later NTN for
        /// the same socket replaces it.
        /// </summary>
        public override void NTN(int socketId, string transducerDescription)
        {
            #region Protocol Excerpt

            /*NTN is used to assign the computer a logical name for a particular transducer. This command
            will be issued each time an audiologist loads a transducer calibration file. Each socket
            is uniquely associated with a single transducer type and calibration. The combination of
            socket, transducer type, and calibration is given unique names by the computer. Upon receipt of this
            command, the main processor will prefix the transducer description with the string
            coefficient set individual extended output entry[ Socket] and transfer this command to
            their respective child processors for updating each transducers’ description string.*/


            /*socket - 1 = left, 2 = right, 3 = Trans3 output*/

            #endregion

            Diagnostics.OdsTrace.Instance.WriteInfo("Transducer at socket " + (SparcSocketId)socketId + "  is named: " + transducerDescription);
            this.sparcSharedMembers.transducerCustomName[socketId] = transducerDescription;

            this.OnGotDataReply();
        }
        /// <summary>
        /// Writes into the existing entry for this output, since no entry is created here.
        /// </summary>
        public void NAC(int signalOutput, int ptLimit, int nbLimit, int bbLimit)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " has AC limits: Pure tone: " + ptLimit + ", Narrow band: " + nbLimit + ", Broad band: " + bbLimit);
            this.sparcSharedMembers.AcLimits[signalOutput].PtLimit = ptLimit;
            this.sparcSharedMembers.AcLimits[signalOutput].NbLimit = nbLimit;
            this.sparcSharedMembers.AcLimits[signalOutput].BbLimit = bbLimit;
            this.OnGotDataReply();
        }
        /// <summary>
        /// Tap counts are kept per output and then per equalizer type.
        /// </summary>
        public void NET(int signalOutput, int equalizerType, int numberOfTabs)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " " + (EqualizerType)equalizerType + " has " + numberOfTabs + " tabs");
            this.sparcSharedMembers.EqualizerTabs[signalOutput][equalizerType] = numberOfTabs;
            this.OnGotDataReply();
        }
        public void NED(int signalOutput, int equalizerType, string description)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " " + (EqualizerType)equalizerType + " description: " + description);

            // Stored unchanged even when empty. IsReadyForPortableSpeechCommand treats an empty
            // entry 0 for an output as coefficients not loaded.
            this.sparcSharedMembers.EqualizerDescription[signalOutput][equalizerType] = description;
            this.OnGotDataReply();
        }
        public void NEV(int signalOutput, int equalizerType, int version)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " " + (EqualizerType)equalizerType + " Version: " + version);
            this.sparcSharedMembers.EqualizerVersion[signalOutput][equalizerType] = version;
            this.OnGotDataReply();
        }
        /// <summary>
        /// Only the six coefficients are kept, always in slots 0 to 5 of one shared array. The
        /// output, equalizer type and packet number appear only in the trace, so each packet
        /// replaces the previous one, and a reader must take the values before the next NEC or SDE
        /// reply arrives.
        /// </summary>
        public void NEC(int signalOutput, int equalizerType, int packetNumber, string coefficient0, string coefficient1, string coefficient2, string coefficient3, string coefficient4, string coefficient5)
        {

            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " " + (EqualizerType)equalizerType + " coefficients: " + coefficient0 + ", " + coefficient1 + ", " + coefficient2 + ", " + coefficient3 + ", " + coefficient4 + ", " + coefficient5);
            this.sparcSharedMembers.EqualizerCoefficients[0] = coefficient0;
            this.sparcSharedMembers.EqualizerCoefficients[1] = coefficient1;
            this.sparcSharedMembers.EqualizerCoefficients[2] = coefficient2;
            this.sparcSharedMembers.EqualizerCoefficients[3] = coefficient3;
            this.sparcSharedMembers.EqualizerCoefficients[4] = coefficient4;
            this.sparcSharedMembers.EqualizerCoefficients[5] = coefficient5;
            this.OnGotDataReply();
        }
        /// <summary>
        /// Gain and scale are single values rather than per-output values, so the latest NEB reply
        /// for any output replaces them.
        /// </summary>
        public void NEB(int signalOutput, int equalizerType, int gainAt1kHz, int scale)
        {
            Diagnostics.OdsTrace.Instance.WriteInfo("Ouput " + (SparcOutput)signalOutput + " " + (EqualizerType)equalizerType + " Gain at 1kHz: " + gainAt1kHz + ", Scale: " + scale);
            this.sparcSharedMembers.EqualizerBbGainAt1kHz = gainAt1kHz;
            this.sparcSharedMembers.EqualizerBbScale = scale;
            this.OnGotDataReply();
        }

        /// <summary>
        /// The fifteen narrow-band scales fill slots 0 to 14 in order. signalOutput is not used,
        /// and no trace is written.
        /// </summary>
        public void NEN(int signalOutput, int scale0, int scale1, int scale2, int scale3, int scale4, int scale5, int scale6, int scale7, int scale8, int scale9, int scale10, int scale11, int scale12, int scale13, int scale14)
        {
            this.sparcSharedMembers.EqualizerNbScaling[0] = scale0;
            this.sparcSharedMembers.EqualizerNbScaling[1] = scale1;
            this.sparcSharedMembers.EqualizerNbScaling[2] = scale2;
            this.sparcSharedMembers.EqualizerNbScaling[3] = scale3;
            this.sparcSharedMembers.EqualizerNbScaling[4] = scale4;
            this.sparcSharedMembers.EqualizerNbScaling[5] = scale5;
            this.sparcSharedMembers.EqualizerNbScaling[6] = scale6;
            this.sparcSharedMembers.EqualizerNbScaling[7] = scale7;
            this.sparcSharedMembers.EqualizerNbScaling[8] = scale8;
            this.sparcSharedMembers.EqualizerNbScaling[9] = scale9;
            this.sparcSharedMembers.EqualizerNbScaling[10] = scale10;
            this.sparcSharedMembers.EqualizerNbScaling[11] = scale11;
            this.sparcSharedMembers.EqualizerNbScaling[12] = scale12;
            this.sparcSharedMembers.EqualizerNbScaling[13] = scale13;
            this.sparcSharedMembers.EqualizerNbScaling[14] = scale14;
            this.OnGotDataReply();
        }

        /// <summary>
        /// Scaling and bit shift are stored under the same FFx index, so the two arrays stay
        /// aligned per channel.
        /// </summary>
        public void SWM(int FFx, int Scaling, int BitwiseShift)
        {
            this.sparcSharedMembers.SpeakerModeEqScaling[FFx] = Scaling;
            this.sparcSharedMembers.SpeakerModeBitShift[FFx] = BitwiseShift;
            this.OnGotDataReply();
        }

        /// <summary>
        /// Only the date text is kept, and the leading integer is ignored.
        /// </summary>
        public void SWD(int value, string Date)
        {
            this.sparcSharedMembers.SpeakerModeEqDate = Date;
            this.OnGotDataReply();
        }

        /// <summary>
        /// Convert.ToBoolean maps 0 to false and any other integer to true, so a flag of 2 counts
        /// as valid.
        /// </summary>
        public void SWV(int FFx, int eq_valid)
        {
            this.sparcSharedMembers.SpeakerModeEqValid[FFx] = Convert.ToBoolean(eq_valid);
            this.OnGotDataReply();
        }
        
        /// <summary>
        /// Both fields use the same rule as SWV, where zero is false and anything else is true.
        /// </summary>
        public void SWC(int Routing, int Line_out)
        {
            this.sparcSharedMembers.SpeakerModeRoutingStereo = Convert.ToBoolean(Routing);
            this.sparcSharedMembers.SpeakerModeLineOut = Convert.ToBoolean(Line_out);
            this.OnGotDataReply();
        }

        /// <summary>
        /// Uses the same EqualizerCoefficients slots as NEC, so a speaker-mode packet overwrites
        /// any equalizer coefficients stored before it. FFx and the packet number are only traced.
        /// </summary>
        public void SDE(int FFx, int Packet_no, string coefficient0, string coefficient1, string coefficient2, string coefficient3, string coefficient4, string coefficient5)
        {

            Diagnostics.OdsTrace.Instance.WriteInfo("FF Channel  " + FFx + " Packet no:" + Packet_no + " coefficients: " + coefficient0 + ", " + coefficient1 + ", " + coefficient2 + ", " + coefficient3 + ", " + coefficient4 + ", " + coefficient5);
            this.sparcSharedMembers.EqualizerCoefficients[0] = coefficient0;
            this.sparcSharedMembers.EqualizerCoefficients[1] = coefficient1;
            this.sparcSharedMembers.EqualizerCoefficients[2] = coefficient2;
            this.sparcSharedMembers.EqualizerCoefficients[3] = coefficient3;
            this.sparcSharedMembers.EqualizerCoefficients[4] = coefficient4;
            this.sparcSharedMembers.EqualizerCoefficients[5] = coefficient5;
            this.OnGotDataReply();


        }

        public void SWT(int Offset, string Date)
        {
            this.sparcSharedMembers.SpeakerModeTalkBackMicOffset = Offset;
            this.sparcSharedMembers.SpeakerModeTalkBackMicDate = Date;
            this.OnGotDataReply();
        }

        /// <summary>
        /// The raw integer is kept. GetPortableSpeechCalibrationFlag counts only exactly 1 as set,
        /// unlike the nonzero rule that SWV and SWC use.
        /// </summary>
        public void PSC(int portableSpeechCalibrationFlag)
        {
            this.sparcSharedMembers.PortableSpeechCalibration = portableSpeechCalibrationFlag;

            this.OnGotDataReply();
        }
        #endregion
    }
}
