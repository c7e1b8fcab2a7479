/*
 * Keeps a window of time-stamped samples in a queue. Callers enqueue samples, drop stale ones with
 * ScrapOldData, and call Analyze for the window's mean and each field's largest deviation from
 * that mean.
 */
using System;
using System.Collections.Generic;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.Zodiac
{
    internal class PressureDataAnalyzer
    {
        private Queue<PressureDataTime> _queue;

        public PressureDataAnalyzer()
        {
            _queue = new Queue<PressureDataTime>();
        }

        public void AddData(PressureDataTime data)
        {
            _queue.Enqueue(data);
        }

        /// <summary>
        /// Returns null for an empty queue. Otherwise Item1 is the mean and Item2 is the largest
        /// |sample - mean| per field; PPump samples 1, 2 and 6 give mean 3 and deviation 3.
        /// </summary>
        public Tuple<PressureData, PressureData> Analyze()
        {
            PressureData res = new PressureData();
            int cnt = 0; 

            foreach (PressureDataTime data in _queue)
            {
                res.Add(data);
                cnt++;
            }

            if ( cnt == 0)
            {
                return null; 
            }

            res.Mulitply(1.0 / (double)cnt); 

            // meddlevÃ¤rde
            PressureData meanValue = res;

            PressureData meanMaxDifference = new PressureData();

            foreach (PressureDataTime data in _queue)
            {
                meanMaxDifference.CollectMaxDifference(data, meanValue);
            }

            return new Tuple<PressureData, PressureData>(meanValue, meanMaxDifference); 
        }

        /// <summary>
        /// Removal stops at the first sample stamped at or after now - delta, so only a leading run
        /// of old samples is dropped. With now 5000 and delta 1000, samples before 4000 go.
        /// </summary>
        public void ScrapOldData(int now, int delta)
        {
            while (_queue.Count > 0)
            {
                var data = _queue.Peek();
                if (data.TimeMilliSecs >= (now - delta))
                {
                    return;
                }

                // else
                _queue.Dequeue(); // remove old data
            }
        }
    }
}
