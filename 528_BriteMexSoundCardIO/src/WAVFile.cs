/*
 * Reads and writes uncompressed PCM WAVE files. Open walks the RIFF chunks up to the data chunk
 * and leaves the reader at the first sample, and the GetNextSample methods then read forward until
 * dataEnd. Create writes a 44-byte header with zero sizes, and AddSample_16bit appends raw
 * samples. Close patches both sizes from the final file length and releases whichever of the
 * reader and writer is open, so a written file is complete only after Close.
 */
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
        private BinaryWriter writer;
        /// <summary>
        /// The stream offset just past the last sample byte of the data chunk, clamped to the file
        /// length.
        /// </summary>
        private long dataEnd;

        public int SampleRateHz { get; private set; }

        public short NumChannels { get; private set; }

        public short BitsPerSample { get; private set; }

        public bool IsStereo
        {
            get { return NumChannels == 2; }
        }

        /// <summary>
        /// Samples (of all channels) not read yet.
        /// </summary>
        public long NumSamplesRemaining
        {
            // Bytes left divided by bytes per sample; for example, 1000 bytes left at 16 bits
            // gives 500. When no file is open for reading, it returns 0.
            get { return reader == null ? 0 : (dataEnd - reader.BaseStream.Position) / (BitsPerSample / 8); }
        }

        public void Open(string fileName, WAVFileMode mode)
        {
            // Only READ is accepted; files are written through Create.
            if (mode != WAVFileMode.READ)
                throw new WAVFileIOException("Only reading is supported", "Open");
            Stream stream;
            try
            {
                stream = File.OpenRead(fileName);
            }
            catch (IOException ex)
            {
                // Missing files and other IOExceptions are rethrown as WAVFileIOException with the
                // file name.
                throw new WAVFileIOException("Unable to open " + fileName + ": " + ex.Message, "Open");
            }
            reader = new BinaryReader(stream);
            try
            {
                ReadHeader();
            }
            catch
            {
                // A rejected header closes the stream at once and sets reader to null, so no
                // handle stays open and NumSamplesRemaining reads 0.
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
            // Bounded by dataEnd, so chunks that follow the data chunk are never read as samples.
            if (NumSamplesRemaining <= 0)
                throw new WAVFileReadException("No samples left", "GetNextSampleAs16Bit");
            if (BitsPerSample == 8)
                return (short)((reader.ReadByte() - 128) << 8);
            return reader.ReadInt16();
        }

        /// <summary>
        /// The next sample as a value from -1 to 1.
        /// </summary>
        public double GetNextSampleAsDouble()
        {
            // -32768 maps to exactly -1.0, and 32767 maps to about 0.99997.
            return GetNextSampleAs16Bit() / 32768.0;
        }

        /// <summary>
        /// Creates a PCM file to write samples to (16 bits only); its header is completed by Close.
        /// </summary>
        public void Create(string fileName, bool stereo, int sampleRateHz, short bitsPerSample, bool overwrite)
        {
            // Only 16 bits are accepted, because the byte rate and block align written below
            // assume 2 bytes per sample.
            if (bitsPerSample != 16)
                throw new WAVFileBitsPerSampleException("Only 16 bits per sample are supported", "Create", bitsPerSample);
            if (!overwrite && File.Exists(fileName))
                throw new WAVFileIOException(fileName + " exists", "Create");
            NumChannels = (short)(stereo ? 2 : 1);
            SampleRateHz = sampleRateHz;
            BitsPerSample = bitsPerSample;
            writer = new BinaryWriter(File.Create(fileName));
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            // The RIFF size stays zero until Close writes it.
            writer.Write(0);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            // Writes a 16-byte fmt chunk with format tag 1, which is PCM.
            writer.Write(16);
            writer.Write((short)1);
            writer.Write(NumChannels);
            writer.Write(SampleRateHz);
            // Byte rate and block align; for example, 44100 Hz stereo gives 176400 bytes per
            // second and 4 bytes per frame.
            writer.Write(SampleRateHz * NumChannels * 2);
            writer.Write((short)(NumChannels * 2));
            writer.Write(BitsPerSample);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            // The data size stays zero until Close writes it.
            writer.Write(0);
        }

        /// <summary>
        /// Writes the sample with no check. For stereo, the caller interleaves the channels by
        /// calling this once per channel for each frame. It works only after Create.
        /// </summary>
        public void AddSample_16bit(short sample)
        {
            writer.Write(sample);
        }

        public void Close()
        {
            if (writer != null)
            {
                // For example, 1000 mono samples make a 2044-byte file: offset 4 gets 2036 and
                // offset 40, the data size, gets 2000.
                int length = (int)writer.BaseStream.Length;
                writer.Seek(4, SeekOrigin.Begin);
                writer.Write(length - 8);
                writer.Seek(40, SeekOrigin.Begin);
                writer.Write(length - 44);
                writer.Close();
                writer = null;
            }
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
            // The declared RIFF size is skipped; the chunks are walked up to the actual end of the
            // stream.
            reader.ReadInt32();
            if (ReadTag() != "WAVE")
                throw new WAVFileReadException("Not a WAVE file", "Open");

            bool formatRead = false;
            // Each chunk header takes 8 bytes (tag and size), so the loop stops when fewer than 8
            // bytes remain.
            while (reader.BaseStream.Position + 8 <= reader.BaseStream.Length)
            {
                string tag = ReadTag();
                int size = reader.ReadInt32();
                // Chunks of odd size are followed by one pad byte; for example, a 7-byte chunk
                // takes 8 bytes before the next tag.
                long next = reader.BaseStream.Position + size + (size & 1);
                if (tag == "fmt ")
                {
                    short formatTag = reader.ReadInt16();
                    NumChannels = reader.ReadInt16();
                    SampleRateHz = reader.ReadInt32();
                    // The byte rate and block align are read and discarded.
                    reader.ReadInt32();
                    reader.ReadInt16();
                    BitsPerSample = reader.ReadInt16();
                    // The fields are stored before these checks, so they hold the rejected file's
                    // values when an exception is thrown. Only format tags 1 and -2 pass.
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
                    // A data chunk that claims more bytes than the file holds is cut at the end of
                    // the file.
                    dataEnd = Math.Min(reader.BaseStream.Position + size, reader.BaseStream.Length);
                    return;
                }
                // Chunks that are not needed are skipped, and so are any fmt bytes beyond the 16
                // read above.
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
