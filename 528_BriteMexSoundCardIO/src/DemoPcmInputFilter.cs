/*
 * Feeds stereo sample pairs into a queue and hands them out in fixed-size blocks through a
 * registered callback. ProcessWaveFile reads a WAV file frame by frame, scales each sample to
 * roughly -1..1 and pushes it through SetSample. SetSample emits a block of bufferSize floats per
 * channel each time the queue reaches that size. The requested sample rate and buffer size are
 * kept in fields, and reading a file replaces the rate with the file's own.
 */
using System;
using System.Collections.Concurrent;

namespace BriteMex.SoundCardIO
{
    public class DemoPcmInputFilter : IGNOPcmInputFilter
    {
        private Int32 samplerate;
        private Int32 bufferSize;

        public DemoPcmInputFilter(Int32 samplerate = 44100)
        {
            this.samplerate = samplerate;
            this.bufferSize = 1000;
            this.callback = null;
        }

        readonly ConcurrentQueue<Tuple<double, double>> buffer = new ConcurrentQueue<Tuple<double, double>>();

        public void ProcessWaveFile(String pathToWaveFile)
        {
            WAVFile waveFile = new WAVFile();

            waveFile.Open(pathToWaveFile, WAVFile.WAVFileMode.READ);
            this.samplerate = waveFile.SampleRateHz;
            int numChannels = waveFile.NumChannels;
            double[] valuesInSample = new double[numChannels];

            // Each pass reads one frame: one sample per channel in file order.
            while (waveFile.NumSamplesRemaining > 0)
            {
                for (int i = 0; i < numChannels; ++i)
                {
                    // GetNextSampleAs16Bit returns 32767 * [value]
                    double valueInChannel = (double)waveFile.GetNextSampleAs16Bit() / 32767.0;
                    valuesInSample[i] = valueInChannel;
                }
                double valCh1 = valuesInSample[0];
                // Mono files copy channel 1 into channel 2; channels beyond the second are read
                // but dropped.
                double valCh2 = (numChannels > 1) ? valuesInSample[1] : valuesInSample[0];
                this.SetSample(valCh1, valCh2);
            }
            waveFile.Close();
        }

        public void SetSample(Double valCh1, Double valCh2)
        {
            buffer.Enqueue(new Tuple<double, double>( valCh1, valCh2));
            // Example: with bufferSize 1000, the 1000th queued pair triggers a block of pairs 1 to
            // 1000 and leaves the queue empty.
            if (buffer.Count >= bufferSize)
            {
                float[] bufferCh1 = new float[bufferSize];
                float[] bufferCh2 = new float[bufferSize];
                {
                    Tuple<double, double> tuple;
                    int i = 0;
                    for (; i < this.bufferSize && this.buffer.TryDequeue(out tuple); ++i)
                    {
                        bufferCh1[i] = (float)tuple.Item1;
                        bufferCh2[i] = (float)tuple.Item2;
                    }
                }
                // Without a callback the block is still dequeued, so those samples are discarded.
                if (callback != null)
                {
                    this.callback(bufferCh1, bufferCh2, bufferSize);
                }
            }
        }

        public Int32 RequestSamplerate(Int32 samplerateParam)
        {
            this.samplerate = samplerateParam;
            return 0;
        }

        public Int32 RequestBufferSize(Int32 samples)
        {
            // Takes effect at the next SetSample; pairs already queued are counted against the new
            // size.
            this.bufferSize = samples;
            return 0;
        }

        public Int32 GetSamplerate(out Int32 size)
        {
            size = this.samplerate;
            return 0;
        }

        public Int32 GetBufferSize(out Int32 size)
        {
            size = this.bufferSize;
            return 0;
        }

        private PcmInputBufferCallback callback;

        public Int32 SetBufferCallback(PcmInputBufferCallback callbackParam)
        {
            this.callback = callbackParam;
            return 0;
        }

        public Int32 ClearBufferCallback()
        {
            this.callback = null;
            return 0;
        }
    }
}
