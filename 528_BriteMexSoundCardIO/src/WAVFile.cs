using System;
using System.IO;
using System.Text;

namespace BriteMex.SoundCardIO
{
    /// <summary>
    /// Reads the samples of a RIFF WAVE file of PCM audio (8 or 16 bits, any number of channels)
    /// one at a time, channels interleaved as stored.
    /// </summary>
    public class WAVFile
    {
        public enum WAVFileMode
        {
            READ,
            WRITE,
            READ_WRITE
        }

        private BinaryReader reader;
        private long dataEnd;

        public int SampleRateHz { get; private set; }

        public short NumChannels { get; private set; }

        public short BitsPerSample { get; private set; }

        /// <summary>
        /// Samples (of all channels) not read yet.
        /// </summary>
        public long NumSamplesRemaining
        {
            get { return reader == null ? 0 : (dataEnd - reader.BaseStream.Position) / (BitsPerSample / 8); }
        }

        public void Open(string fileName, WAVFileMode mode)
        {
            if (mode != WAVFileMode.READ)
                throw new WAVFileIOException("Only reading is supported", "Open");
            Stream stream;
            try
            {
                stream = File.OpenRead(fileName);
            }
            catch (IOException ex)
            {
                throw new WAVFileIOException("Unable to open " + fileName + ": " + ex.Message, "Open");
            }
            reader = new BinaryReader(stream);
            try
            {
                ReadHeader();
            }
            catch
            {
                Close();
                throw;
            }
        }

        /// <summary>
        /// The next sample scaled to 16 bits: an 8-bit sample (unsigned, 128 being silence) is
        /// shifted up, so full scale is about ±32767 in both.
        /// </summary>
        public short GetNextSampleAs16Bit()
        {
            if (NumSamplesRemaining <= 0)
                throw new WAVFileReadException("No samples left", "GetNextSampleAs16Bit");
            if (BitsPerSample == 8)
                return (short)((reader.ReadByte() - 128) << 8);
            return reader.ReadInt16();
        }

        public void Close()
        {
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
        }

        private void ReadHeader()
        {
            if (ReadTag() != "RIFF")
                throw new WAVFileReadException("Not a RIFF file", "Open");
            reader.ReadInt32();
            if (ReadTag() != "WAVE")
                throw new WAVFileReadException("Not a WAVE file", "Open");

            bool formatRead = false;
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                string tag = ReadTag();
                int size = reader.ReadInt32();
                long next = reader.BaseStream.Position + size + (size & 1);
                if (tag == "fmt ")
                {
                    short formatTag = reader.ReadInt16();
                    NumChannels = reader.ReadInt16();
                    SampleRateHz = reader.ReadInt32();
                    reader.ReadInt32();
                    reader.ReadInt16();
                    BitsPerSample = reader.ReadInt16();
                    if (formatTag != 1 && formatTag != -2)
                        throw new WAVFileReadException("Not PCM audio (format " + formatTag + ")", "Open");
                    if (BitsPerSample != 8 && BitsPerSample != 16)
                        throw new WAVFileBitsPerSampleException("Only 8 and 16 bits per sample are supported", "Open", BitsPerSample);
                    formatRead = true;
                }
                else if (tag == "data")
                {
                    if (!formatRead)
                        throw new WAVFileReadException("Data before format", "Open");
                    dataEnd = Math.Min(reader.BaseStream.Position + size, reader.BaseStream.Length);
                    return;
                }
                reader.BaseStream.Position = next;
            }
            throw new WAVFileReadException("No data chunk", "Open");
        }

        private string ReadTag()
        {
            return Encoding.ASCII.GetString(reader.ReadBytes(4));
        }
    }
}
