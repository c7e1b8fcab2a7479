/*
 * Reads and writes PCM audio through libsndfile, taking and returning interleaved sample arrays.
 * The reading methods open the file and let sf_open fill SF_INFO with frames, channels, samplerate
 * and format. They then size a buffer as frames × channels, read, close, and wrap the samples in
 * PcmData together with a bit depth derived from the format word. The writing methods go the other
 * way: they build an SF_INFO whose format ORs a WAV or FLAC container with the PCM subtype from
 * BitsToSignedFormat, open for writing, push the samples and close. PcmWriter keeps one handle
 * open across many AddSamples calls, and ReadRaw decodes headerless bytes without libsndfile.
 */
using System;
using System.IO;
using NorsaVel.PcmFile.LibSndFile;
using NorsaVel.PcmFile.LibSndFile.Structures;

namespace NorsaVel.PcmFile
{
    public enum Format
    {
        WAV,
        FLAC,
        RAW
    } // Format

    /// <summary>
    /// Read-only result bundle: Data is interleaved across Channels, so sample k of channel c sits
    /// at index k*Channels + c.
    /// </summary>
    public class PcmData<T>
    {
        public PcmData(int samplerate, int channels, int bits, T[] data, int avgInterval = 1)
        {
            Samplerate = samplerate;
            Channels = channels;
            Bits = bits;
            Data = data;
            AvgInterval = avgInterval;
        } // ctor

        public int Samplerate { get; private set; }
        public int Channels { get; private set; }
        public int Bits { get; private set; }
        public T[] Data { get; private set; }
        public int AvgInterval { get; private set; } // Interval over which the data was averaged using ReadAvg
    } // PcmData

    /// <summary>
    /// Incremental WAV writer: the handle opened in the constructor stays open until Close or
    /// Dispose, and closing it is what finishes the file.
    /// </summary>
    public class PcmWriter : IDisposable
    {
        string _filePath = null;
        IntPtr _filePtr = IntPtr.Zero;
        /// <summary>
        /// Copy of the descriptor passed to sf_open; the two-array AddSamples reads its channels
        /// field to choose the output layout.
        /// </summary>
        SF_INFO _sf_info;

        /// <summary>
        /// Builds a WAV descriptor with the requested depth; BitsToSignedFormat throws for anything
        /// other than 8, 16, 24 or 32 before the file is opened.
        /// </summary>
        public PcmWriter(string filePath, int samplerate = 48000, int nbits = 16, bool stereo = false)
        {
            var info = new SF_INFO
            {
                channels = stereo ? 2 : 1,
                format = (int) SF_FORMAT.SF_FORMAT_WAV | (int) Methods.BitsToSignedFormat(nbits),
                samplerate = samplerate,
                sections = 1,
                seekable = 1
            };
            Create(filePath, info);
        }

        public void AddSample(double value)
        {
            AddSamples(new[] {value});
        }

        /// <summary>
        /// Passes the whole array as its item count, so a stereo writer needs the caller to supply
        /// already-interleaved L,R pairs.
        /// </summary>
        public void AddSamples(double[] data)
        {
            var dataLength = (long) data.Length;
            DllMethods.sf_write_double(_filePtr, data, dataLength);
        }

        /// <summary>
        /// For a stereo file, interleaves the two channel arrays into L,R order; for a mono file,
        /// only dataL is written and dataR is ignored. The loop takes dataR to be at least as long
        /// as dataL.
        /// </summary>
        public void AddSamples(double[] dataL, double[] dataR)
        {
            var dataLength = (long) dataL.Length;
            var framesToWrite = (long) dataL.Length;
            if (_sf_info.channels == 1)
                DllMethods.sf_write_double(_filePtr, dataL, framesToWrite);
            else if (_sf_info.channels == 2)
            {
                // Example: dataL = {a, b} and dataR = {c, d} give dataS = {a, c, b, d}, and 2 × 2
                // = 4 items are written.
                var dataS = new double[dataLength*2L];
                for (var i = 0; i < dataLength; i++)
                {
                    dataS[2*i] = dataL[i];
                    dataS[2*i + 1] = dataR[i];
                }
                DllMethods.sf_write_double(_filePtr, dataS, framesToWrite*2);
            }
            else
                throw new ArgumentException("Wrong number of channels, not mono or stereo: " + _sf_info.channels);
        }

        /// <summary>
        /// Closes any handle that is already open so re-creating never leaks it, then opens the new
        /// path for writing; sf_open can update _sf_info through the ref.
        /// </summary>
        void Create(string filePath, SF_INFO sf_info)
        {
            Close();
            _sf_info = sf_info;
            _filePath = filePath;
            _filePtr = DllMethods.sf_open(filePath, OpenMode.SFM_WRITE, ref _sf_info);
        }

        /// <summary>
        /// Clearing _filePtr after sf_close makes a second Close or Dispose do nothing.
        /// </summary>
        public void Close()
        {
            if (_filePtr != IntPtr.Zero)
            {
                DllMethods.sf_close(_filePtr);
                _filePtr = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Close();
        }
    } // PcmWriter

    public static class Methods
    {
        #region Reading

        public static PcmData<double> ReadRaw(string file, int samplerate, int bits, int channels)
        {
            var arr = ReadRawBytes(file);
            return RawBytesToPcmData(arr, samplerate, bits, channels);
        }

        /// <summary>
        /// Decodes headerless little-endian bytes into doubles. Integer division drops trailing
        /// bytes that do not form a whole sample: 7 bytes at 16 bits give 3 samples, read from
        /// offsets 0, 2 and 4. channels is only recorded; the samples stay interleaved in their
        /// original order.
        /// </summary>
        public static PcmData<double> RawBytesToPcmData(byte[] bytes, int samplerate, int bits, int channels)
        {
            switch (bits)
            {
                case 8:
                case 16:
                case 24:
                    var nbytes = bits/8;
                    var size = bytes.Length/nbytes;
                    var buf = new double[size];
                    for (var i = 0; i < size; i++)
                    {
                        var index = i*nbytes;
                        buf[i] = GetPcmValue(bytes, nbytes, index);
                    }
                    return new PcmData<double>(samplerate, channels, bits, buf);
                default:
                    throw new ArgumentException("RawBytesToPcmData supports 8, 16 and 24 bits, not: " + bits);
            }
        }

        /// <summary>
        /// Treats 8-bit data as unsigned with 128 as silence, and 16-bit and 24-bit data as signed
        /// little-endian. Example for 8-bit: byte 0 gives (0 - 128) / 128 = -1.0, and byte 255
        /// gives 127 / 128 ≈ 0.992.
        /// </summary>
        public static double GetPcmValue(byte[] bytes, int nbytes, int index = 0)
        {
            switch (nbytes)
            {
                case 1: // 8 resolution, convert to [-1,1]
                    return (bytes[index] - 128)/128.0;
                case 2: // 16 resolution, convert to [-1,1]
                    return BitConverter.ToInt16(bytes, index)/32767.0;
                case 3: // 24 resolution, convert to [-1,1]
                    // Places the three bytes in the top of a little-endian 32-bit int, so the
                    // 24-bit sign bit becomes the int's sign bit with no separate sign extension.
                    // Example: bytes 00 00 80 become 0x80000000 = -2147483648, which is about -1.0
                    // after the division.
                    var t = new byte[4];
                    t[0] = 0;
                    t[1] = bytes[index];
                    t[2] = bytes[index + 1];
                    t[3] = bytes[index + 2];
                    return (BitConverter.ToInt32(t, 0)/2147483647.0);
                default:
                    throw new ArgumentException("GetPcmValue " + nbytes);
            }
        }

        public static byte[] ReadRawBytes(string file)
        {
            return File.ReadAllBytes(file);
        }

        /// <summary>
        /// Reads the undecoded sample bytes that follow the header, sized as frames × channels ×
        /// bits / 8. Example: 1000 stereo frames at 16 bits give 1000 × 2 × 16 / 8 = 4000 bytes.
        /// </summary>
        public static PcmData<byte> ReadIntoRaw(string file)
        {
            SF_INFO info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            var length_bytes = info.frames*info.channels*SignedFormatToBits(info.format)/8;
            var data = new byte[length_bytes];
            DllMethods.sf_read_raw(filePtr, data, length_bytes);
            DllMethods.sf_close(filePtr);
            return new PcmData<byte>(info.samplerate, info.channels, SignedFormatToBits(info.format), data);
        }

        /// <summary>
        /// Reads every frame as an interleaved float. The Bits value in the result comes from the
        /// file's format, not from the float buffer.
        /// </summary>
        public static PcmData<float> ReadFloat(string file)
        {
            var info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            var d = new float[info.frames*info.channels];
            DllMethods.sf_readf_float(filePtr, d, info.frames);
            DllMethods.sf_close(filePtr);
            return new PcmData<float>(info.samplerate, info.channels, SignedFormatToBits(info.format), d);
        }

        /// <summary>
        /// Reads raw bytes on the basis of two bytes per sample, whatever the file's subtype, then
        /// joins each pair low byte first.
        /// </summary>
        public static PcmData<short> Read16Bit(string file)
        {
            var info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            var length_bytes = info.frames*info.channels*2;
            var data = new byte[length_bytes];
            DllMethods.sf_read_raw(filePtr, data, length_bytes);
            DllMethods.sf_close(filePtr);
            var d = new short[length_bytes/2];
            for (var i = 0; i < d.Length; i++)
                d[i] = (short) ((data[2*i + 1] << 8) + data[2*i]);
            return new PcmData<short>(info.samplerate, info.channels, SignedFormatToBits(info.format), d);
        }

        /// <summary>
        /// The buffer holds frames × channels samples because sf_readf_double counts whole frames,
        /// one sample per channel each.
        /// </summary>
        public static PcmData<double> Read(string file)
        {
            var info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            var d = new double[info.frames*info.channels];
            DllMethods.sf_readf_double(filePtr, d, info.frames);
            DllMethods.sf_close(filePtr);
            return new PcmData<double>(info.samplerate, info.channels, SignedFormatToBits(info.format), d);
        }

        /// <summary>
        /// Seeks to offset_frame, where whence 0 counts from the start of the audio, then reads
        /// length_frame frames into a zero-filled buffer of length_frame × channels.
        /// </summary>
        public static PcmData<double> ReadPartial(string file, int offset_frame, int length_frame)
        {
            var info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            var d = new double[length_frame*info.channels];
            DllMethods.sf_seek(filePtr, offset_frame, 0);
            DllMethods.sf_readf_double(filePtr, d, length_frame);
            DllMethods.sf_close(filePtr);
            return new PcmData<double>(info.samplerate, info.channels, SignedFormatToBits(info.format), d);
        } 

        /// <summary>
        /// Reduces the file to one value per channel for each block of avgCount frames: the block's
        /// RMS, given the sign of the block's plain sum. Frames that do not fill a whole block are
        /// never read. Example: mono, 10 frames and avgCount 4 give 10 / 4 = 2 blocks; the block
        /// {0.5, -0.5, 0.5, 0.5} has RMS 0.5 and sum 1.0, so its output is +0.5.
        /// </summary>
        public static PcmData<double> ReadAvg(string file, int avgCount)
        {
            var info = new SF_INFO();
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_READ, ref info);
            long totalSize = info.frames*info.channels;
            var tempSize = avgCount*info.channels;
            var temp = new double[tempSize];
            // The integer division already discards a partial block, so this holds exactly (blocks
            // × channels) entries.
            var d = new double[(int) (totalSize/tempSize)*info.channels];
            for (var i = 0; i < (totalSize/tempSize); i++)
            {
                // read can come back shorter than avgCount, so the averages below divide by read
                // rather than by avgCount.
                var read = DllMethods.sf_readf_double(filePtr, temp, avgCount);
                // Stereo frames arrive interleaved at 2j and 2j+1; sums and sump collect the
                // squares and suml and sumr the plain sums for left and right.
                if (info.channels == 2)
                {
                    double sums = 0;
                    double sump = 0;
                    double suml = 0;
                    double sumr = 0;
                    for (var j = 0; j < read; j++)
                    {
                        var cl = temp[2*j];
                        var cr = temp[2*j + 1];
                        sums += cl*cl;
                        sump += cr*cr;
                        suml += cl;
                        sumr += cr;
                    }
                    d[2*i] = (suml < 0) ? -Math.Sqrt(sums/read) : Math.Sqrt(sums/read);
                    d[2*i + 1] = (sumr < 0) ? -Math.Sqrt(sump/read) : Math.Sqrt(sump/read);
                }
                else
                {
                    double sum = 0;
                    double sum2 = 0;
                    for (var j = 0; j < read; j++)
                    {
                        var c = temp[j];
                        sum += c*c;
                        sum2 += c;
                    }
                    d[i] = (sum2 < 0) ? -Math.Sqrt(sum/read) : Math.Sqrt(sum/read);
                }
            }
            DllMethods.sf_close(filePtr);
            return new PcmData<double>(info.samplerate, info.channels, SignedFormatToBits(info.format), d, avgCount);
        } // ReadAvg

        #endregion // Reading    

        #region Writing

        /// <summary>
        /// Turns little-endian raw bytes into the short or int arrays that libsndfile writes from,
        /// aligning each sample to the top bits so that full scale in the input stays full scale in
        /// the integer.
        /// </summary>
        public static void WriteRaw(byte[] data, string file, int samplerate = 48000, int nbits = 16, int nchannels = 1)
        {
            var info = new SF_INFO
            {
                channels = nchannels,
                format = (int) SF_FORMAT.SF_FORMAT_WAV | (int) BitsToSignedFormat(nbits),
                samplerate = samplerate
            };
            // BitsToSignedFormat in the initializer has already thrown for any nbits other than 8,
            // 16, 24 or 32, so this division never sees zero, and buflen is the number of samples.
            var buflen = data.Length/(nbits/8);
            switch (nbits)
            {
                case 8:
                    var filePtr0 = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
                    var d0 = new short[buflen];
                    for (var i = 0; i < buflen; i++)
                        d0[i] = (short) ((data[i] - 128) << 8);
                    DllMethods.sf_write_short(filePtr0, d0, buflen);
                    DllMethods.sf_close(filePtr0);
                    break;
                case 16:
                    var filePtr1 = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
                    var d1 = new short[buflen];
                    for (var i = 0; i < buflen; i++)
                        d1[i] = (short) ((data[2*i + 1] << 8) + data[2*i]);
                    DllMethods.sf_write_short(filePtr1, d1, buflen);
                    DllMethods.sf_close(filePtr1);
                    break;
                case 24:
                    var filePtr2 = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
                    var d2 = new int[buflen];
                    for (var i = 0; i < buflen; i++)
                        d2[i] = (data[3*i + 2] << 24) + (data[3*i + 1] << 16) + (data[3*i] << 8);
                    DllMethods.sf_write_int(filePtr2, d2, buflen);
                    DllMethods.sf_close(filePtr2);
                    break;
                case 32:
                    var filePtr4 = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
                    var d4 = new int[buflen];
                    for (var i = 0; i < buflen; i++)
                        d4[i] = (data[4*i + 3] << 24) + (data[4*i + 2] << 16) + (data[4*i + 1] << 8) + data[4*i];
                    DllMethods.sf_write_int(filePtr4, d4, buflen);
                    DllMethods.sf_close(filePtr4);
                    break;
                default:
                    throw new ArgumentException("Unsupported number of bits: " + nbits);
            }
        } // WriteRaw

        /// <summary>
        /// data holds interleaved samples and its Length is passed as an item count, so a stereo
        /// file needs 2 × frames elements.
        /// </summary>
        public static void WriteWav(double[] data, string file, int samplerate = 48000, int nbits = 16, int nchannels = 1)
        {
            var info = new SF_INFO
            {
                channels = nchannels,
                format = (int) SF_FORMAT.SF_FORMAT_WAV | (int) BitsToSignedFormat(nbits),
                samplerate = samplerate
            };
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
            DllMethods.sf_write_double(filePtr, data, data.Length);
            DllMethods.sf_close(filePtr);
        }

        /// <summary>
        /// Writes the shorts unchanged as 16-bit WAV; data.Length counts samples across all
        /// channels.
        /// </summary>
        public static void Write16Bit(short[] data, string file, int samplerate = 48000, int nchannels = 1)
        {
            var info = new SF_INFO
            {
                channels = nchannels,
                format = (int) SF_FORMAT.SF_FORMAT_WAV | (int) BitsToSignedFormat(16),
                samplerate = samplerate
            };
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
            DllMethods.sf_write_short(filePtr, data, data.Length);
            DllMethods.sf_close(filePtr);
        }

        /// <summary>
        /// Interleaves the two channel arrays into L,R order and hands the result to WriteWav with
        /// two channels. dataR has to be at least as long as dataL.
        /// </summary>
        public static void WriteStereoWav(double[] dataL, double[] dataR, string file, int samplerate = 48000,
            int nbits = 16)
        {
            var dataLength = dataL.Length;
            var dataS = new double[2*dataLength];
            for (var i = 0; i < dataLength; i++)
            {
                dataS[2*i] = dataL[i];
                dataS[2*i + 1] = dataR[i];
            }
            WriteWav(dataS, file, samplerate, nbits, 2);
        }


        /// <summary>
        /// Works like WriteWav but with the FLAC container. The compression level is set through
        /// sf_command after opening and before writing, and the 8 passed with it is the byte size
        /// of the double.
        /// </summary>
        public static void WriteFlac(double[] data, string file, int samplerate = 48000, int nbits = 16, int nchannels = 1, double compressionLevel = 1.0)
        {
            var info = new SF_INFO
            {
                channels = nchannels,
                format = (int) SF_FORMAT.SF_FORMAT_FLAC | (int) BitsToSignedFormat(nbits),
                samplerate = samplerate
            };
            var filePtr = DllMethods.sf_open(file, OpenMode.SFM_WRITE, ref info);
            DllMethods.sf_command(filePtr, SFC.SFC_SET_COMPRESSION_LEVEL, ref compressionLevel, 8);
            DllMethods.sf_write_double(filePtr, data, data.Length);
            DllMethods.sf_close(filePtr);
        }

        #endregion // Writing

        #region internals

        /// <summary>
        /// Keeps the low four bits of the format word (the subtype) and maps them to a bit depth,
        /// with float reported as 32. Any other subtype throws ArgumentException.
        /// </summary>
        internal static int SignedFormatToBits(int formati)
        {
            var format = (SF_FORMAT) (formati & 15);
            switch (format)
            {
                case SF_FORMAT.SF_FORMAT_PCM_U8:
                    return 8;
                case SF_FORMAT.SF_FORMAT_PCM_16:
                    return 16;
                case SF_FORMAT.SF_FORMAT_PCM_24:
                    return 24;
                case SF_FORMAT.SF_FORMAT_PCM_32:
                    return 32;
                case SF_FORMAT.SF_FORMAT_FLOAT:
                    return 32;
                default:
                    throw new ArgumentException("SignedFormatToBits says: unknown bits for: " + format.ToString("F"));
            }
        }

        /// <summary>
        /// Maps a depth to a subtype for writing: 8 bits gives the unsigned 8-bit subtype and the
        /// others give signed PCM. Any other depth throws, which is what rejects a bad nbits in
        /// every writer before a file is opened.
        /// </summary>
        internal static SF_FORMAT BitsToSignedFormat(int n)
        {
            switch (n)
            {
                case 8:
                    return SF_FORMAT.SF_FORMAT_PCM_U8;
                case 16:
                    return SF_FORMAT.SF_FORMAT_PCM_16;
                case 24:
                    return SF_FORMAT.SF_FORMAT_PCM_24;
                case 32:
                    return SF_FORMAT.SF_FORMAT_PCM_32;
                default:
                    throw new ArgumentException("BitsToSignedFormat says: wrong number of bits: " + n);
            }
        }
        #endregion
    } // Methods
} // namespace
