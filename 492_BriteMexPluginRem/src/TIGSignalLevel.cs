/*
 * Packs signal capabilities into single ints and back: TIGSignalLevel holds four bytes, and
 * TIGCSignalFreqRange holds a flag and two frequencies. For in-range values ToInt and FromInt
 * reverse each other. The constructors that take an int decode it through FromInt, and ToString
 * renders each type as text.
 */
using System;

using NorsaVel.BinarySerializer;
using BriteMex.Data.RemHit.RemHit200;
namespace BriteMex.Plugin.Rem
{
    public class TIGSignalLevel
    {
        private byte controlled;
        private byte resolution;
        public TIGSignalLevel(byte serverControlled, byte signalResolution, byte lowLevel, byte highLevel)
        {
            this.controlled = serverControlled;
            this.resolution = signalResolution;
            this.lowSignalLevel = lowLevel;
            this.highSignalLevel = highLevel;
        }
        public TIGSignalLevel(int signalLevel)
        {
            FromInt(signalLevel);
        }

        public byte Controlled
        {
            get { return controlled; }
            set { controlled = value; }
        }
        public byte Resolution
        {
            get { return resolution; }
            set { resolution = value; }
        }
        byte lowSignalLevel;
        public byte LowSignalLevel
        {
            get { return lowSignalLevel; }
            set { lowSignalLevel = value; }
        }
        byte highSignalLevel;
        public byte HighSignalLevel
        {
            get { return highSignalLevel; }
            set { highSignalLevel = value; }
        }

        /// <summary>
        /// Convert TSignalLevel to Windows message integer
        /// </summary>
        public int ToInt()
        {
            // Byte layout from high to low: HighSignalLevel, LowSignalLevel, Resolution,
            // Controlled. For example, 100, 20, 5 and 1 give 0x64140501, which is 1679033601. A
            // HighSignalLevel of 128 or more makes the result negative.
            return (HighSignalLevel << 24) + (LowSignalLevel << 16) +
                (Resolution << 8) + Controlled;
        }
        /// <summary>
        /// Convert inetegr to TSignalLevel
        /// </summary>
        /// <param name="signalLevel">signallevel returned from theserver </param>
        public void FromInt(int signalLevel)
        {
            this.controlled =
                (byte)(signalLevel & 0xff);
            this.resolution =
                (byte)((signalLevel & 0xff00) >> 8);
            this.lowSignalLevel =
                (byte)((signalLevel & 0xff0000) >> 16);
            // The uint mask widens the expression to long, so the top byte comes out as 0 to 255
            // even for a negative input.
            this.highSignalLevel =
                (byte)((signalLevel & 0xff000000) >> 24);
        }

        public override string ToString()
        {
            string setup;
            // Any nonzero Controlled byte reads as supported.
            if (Controlled == 0)
            {
                setup = "No";
            }
            else
            {
                setup = "Yes";
            }
            return
                string.Format("SignalInfo:\r\n Resolution: {0}\r\n Lowest signal level: {1}\r\n Highest signal level: {2}\r\n Setup supported: {3}",
                Resolution, LowSignalLevel, HighSignalLevel, setup);
        }
    }
    public class TIGCSignalFreqRange
    {
        private bool controlled;
        public TIGCSignalFreqRange(bool control, ushort lowFreq, ushort highFreq)
        {
            this.controlled = control;
            this.lowSignalFreq = lowFreq;
            this.highSignalFreq = highFreq;
        }
        public TIGCSignalFreqRange(int freqRange)
        {
            FromInt(freqRange);
        }

        public bool Controlled
        {
            get { return controlled; }
            set { controlled = value; }
        }
        private ushort lowSignalFreq;
        public ushort LowSignalFreq
        {
            get { return lowSignalFreq; }
            set { lowSignalFreq = value; }
        }
        private ushort highSignalFreq;
        public ushort HighSignalFreq
        {
            get { return highSignalFreq; }
            set { highSignalFreq = value; }
        }

        /// <summary>
        /// Convert TSignalLevel to Windows message integer
        /// </summary>
        public int ToInt()
        {
            // HighSignalFreq fills the upper 16 bits, the Controlled flag bit 15 and LowSignalFreq
            // the lower 15 bits. For example, 8000, true and 125 give 524288000 + 32768 + 125 =
            // 524320893. A LowSignalFreq above 32767 spills into bit 15, so only values up to
            // 32767 come back unchanged from FromInt.
            return (HighSignalFreq << 16) + (Convert.ToInt16(Controlled) << 15) +
                LowSignalFreq;
        }
        /// <summary>
        /// Convert inetegr to TSignalLevel
        /// </summary>
        /// <param name="signalLevel">signallevel returned from theserver </param>
        public void FromInt(int signalLevel)
        {
            // A set bit 15 gives true, and the low frequency keeps only bits 0 to 14.
            this.controlled =
                Convert.ToBoolean((signalLevel & 0x8000) >> 15);
            this.lowSignalFreq =
                (ushort)(signalLevel & 0x07fff);
            // As in TIGSignalLevel, the uint mask widens to long, so the high frequency decodes as
            // 0 to 65535 even when the int is negative.
            this.highSignalFreq =
                (ushort)((signalLevel & 0xffff0000) >> 16);
        }

        public override string ToString()
        {
            string setup;
            if (Controlled)
            {
                setup = "Yes";
            }
            else
            {
                setup = "No";
            }
            return
                string.Format("FrequencyInfo:\r\n Low signal frequency: {0}\r\n High signal frequency: {1}\r\n Setup supported: {2}",
                LowSignalFreq, HighSignalFreq, setup);
        }
    }
}
