/*
 * Works out the lowest and highest test frequency for each of the two channels from the current
 * settings and the device's transducer data. Calculate must be called first; until then all four
 * properties read 0. The results stay fixed until Calculate runs again.
 */
namespace BriteMex.Plugin.Aud.Data
{
    sealed internal class DemoFrequencyCalculator
    {
        readonly private MeasurementSettings _ms;
        readonly private IHasDeviceInfo _devInfo;
        private int _minFreq1;
        private int _maxFreq1;
        private int _minFreq2;
        private int _maxFreq2;

        internal DemoFrequencyCalculator(
            MeasurementSettings ms,
            IHasDeviceInfo devInfo)
        {
            this._ms = ms;
            this._devInfo = devInfo;
        }

        internal int MinFreq1
        {
            get { return this._minFreq1; }
            private set { this._minFreq1 = value; }
        }

        internal int MaxFreq1
        {
            get { return this._maxFreq1; }
            private set { this._maxFreq1 = value; }
        }

        internal int MinFreq2
        {
            get { return this._minFreq2; }
            private set { this._minFreq2 = value; }
        }

        internal int MaxFreq2
        {
            get { return this._maxFreq2; }
            private set { this._maxFreq2 = value; }
        }

        internal void Calculate()
        {
            // The Dragonfly demo audiometer skips the transducer lookup and uses fixed limits.
            if(this._ms.Audiometer == Audiometers.DragonflyDemo)
            {
                this.CalculateDragonflyDemo();
                return;
            }

            // These defaults hold unless a single-speaker setup routes the channel to an insert.
            // In that case the insert transducer's range replaces both bounds, and the Insert_1
            // entry is read for both channels.
            int minFreq1 = 125;
            int maxFreq1 = 20000;
            int minFreq2 = 125;
            int maxFreq2 = 20000;

            if (!this._ms.MeasCond.UseMultiSpeaker.Value)
            {
                if (this._ms.MeasCond.SignalOutput1.Value.IsInsert())
                {
                    TransducerInfo insert = this._devInfo.GetTransducerInfo(Transducers.Insert_1);
                    minFreq1 = insert.MinFreq;
                    maxFreq1 = insert.MaxFreq;
                }
            }

            if (!this._ms.MeasCond.UseMultiSpeaker.Value)
            {
                if (this._ms.MeasCond.SignalOutput2.Value.IsInsert())
                {
                    TransducerInfo insert = this._devInfo.GetTransducerInfo(Transducers.Insert_1);
                    minFreq2 = insert.MinFreq;
                    maxFreq2 = insert.MaxFreq;
                }
            }

            this.MinFreq1 = minFreq1;
            this.MaxFreq1 = maxFreq1;
            this.MinFreq2 = minFreq2;
            this.MaxFreq2 = maxFreq2;
        }

        /// <summary>
        /// Both channels get a 125 Hz minimum and a maximum chosen by channel 1's output alone:
        /// 4000 when it is a bone transducer, otherwise 8000. For example, with SignalOutput1 bone
        /// and a non-bone SignalOutput2, both maxima are 4000.
        /// </summary>
        private void CalculateDragonflyDemo()
        {
            this.MinFreq1 = this.MinFreq2 = 125;
            bool isBone = this._ms.MeasCond.SignalOutput1.Value.IsBone();
            int boneMaxFreq = isBone ? 4000 : 8000;

            this.MaxFreq2 = boneMaxFreq;
            this.MaxFreq1 = boneMaxFreq;
        }
    }
}
