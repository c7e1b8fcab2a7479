/*
 * Writes WAV files with the library and reads them back with Methods.Read, checking format fields
 * and sample values. One test builds a 32-bit float file byte by byte with a BinaryWriter. Each
 * test works in its own temporary folder, created in SetUp and deleted with its contents in
 * TearDown.
 */
using System;
using System.IO;
using System.Linq;
using NorsaVel.PcmFile;
using NUnit.Framework;

namespace NorsaVel.Tests
{
    [TestFixture]
    public class PcmFileTests
    {
        string folder;

        [SetUp]
        public void MakeFolder()
        {
            folder = Path.Combine(Path.GetTempPath(), "pcm-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
        }

        [TearDown]
        public void RemoveFolder()
        {
            Directory.Delete(folder, true);
        }

        static double[] Tone(int length, double amplitude)
        {
            // A 1000 Hz sine sampled at 48 kHz has 48 samples per period, so 480 samples are ten
            // whole periods.
            return Enumerable.Range(0, length).Select(n => amplitude * Math.Sin(2 * Math.PI * 1000 * n / 48000.0)).ToArray();
        }

        [Test]
        public void AWavFileIsWrittenAndReadBack()
        {
            var file = Path.Combine(folder, "tone.wav");
            var samples = Tone(480, 0.5);

            Methods.WriteWav(samples, file, 48000, 16, 1);
            var read = Methods.Read(file);

            Assert.AreEqual(48000, read.Samplerate);
            Assert.AreEqual(1, read.Channels);
            Assert.AreEqual(16, read.Bits);
            Assert.AreEqual(480, read.Data.Length);
            for (int i = 0; i < samples.Length; i++)
            {
                // The tolerance is one 16-bit step, since full scale is 32767.
                Assert.AreEqual(samples[i], read.Data[i], 1.0 / 32767);
            }
        }

        [Test]
        public void AStereoRecordingIsInterleaved()
        {
            var file = Path.Combine(folder, "stereo.wav");
            var left = Tone(100, 0.25);
            var right = Tone(100, -0.75);

            // Disposing the writer ends the file before it is read.
            using (var writer = new PcmWriter(file, 44100, 24, true))
            {
                writer.AddSamples(left, right);
            }
            var read = Methods.Read(file);

            Assert.AreEqual(44100, read.Samplerate);
            Assert.AreEqual(2, read.Channels);
            Assert.AreEqual(24, read.Bits);
            // Frames are interleaved left then right, so sample 10 of each channel sits at indices
            // 20 and 21.
            Assert.AreEqual(right[10], read.Data[21], 1e-6);
            Assert.AreEqual(left[10], read.Data[20], 1e-6);
        }

        [Test]
        public void AThirtyTwoBitFloatWavFileIsRead()
        {
            // A mono 32-bit IEEE float WAV file (format tag 3), as other recorders write it.
            var file = Path.Combine(folder, "float.wav");
            var samples = new float[] { 0.5f, -0.25f, 0.75f, -1.0f };
            using (var writer = new BinaryWriter(File.Create(file)))
            {
                writer.Write("RIFF".ToCharArray());
                // 36 covers WAVE (4 bytes), the fmt chunk with its header (24) and the data header
                // (8); with four samples the total is 52.
                writer.Write(36 + 4 * samples.Length);
                writer.Write("WAVEfmt ".ToCharArray());
                writer.Write(16);
                writer.Write((short)3);
                writer.Write((short)1);
                writer.Write(48000);
                // Byte rate and block align follow from one channel of 4-byte samples.
                writer.Write(48000 * 4);
                writer.Write((short)4);
                writer.Write((short)32);
                writer.Write("data".ToCharArray());
                writer.Write(4 * samples.Length);
                foreach (var sample in samples)
                {
                    writer.Write(sample);
                }
            }

            var read = Methods.Read(file);

            Assert.AreEqual(32, read.Bits);
            Assert.AreEqual(48000, read.Samplerate);
            // Widening float to double is exact, so the values compare without tolerance.
            CollectionAssert.AreEqual(samples.Select(v => (double)v).ToArray(), read.Data);
        }

        [Test]
        public void OnlyEightSixteenTwentyFourAndThirtyTwoBitsAreWritten()
        {
            // 12 bits is not among the depths the writer takes.
            Assert.Throws<ArgumentException>(() => Methods.WriteWav(Tone(10, 0.1), Path.Combine(folder, "x.wav"), 48000, 12));
            Assert.Throws<ArgumentException>(() => Methods.RawBytesToPcmData(new byte[8], 48000, 32, 1));
        }
    }
}
