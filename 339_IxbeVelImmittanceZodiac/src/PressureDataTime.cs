/*
 * A pressure sample tagged with its capture time in milliseconds, which the analyzer compares
 * against a cutoff.
 */
using IxbeVel.Immittance.Zodiac.Commands;

namespace IxbeVel.Immittance.Zodiac
{
    internal class PressureDataTime : PressureData
    {
        public PressureDataTime(int time, 
                                READPRESSURE_Command pCmd,
                                READADC_Command adcCmd
           ) : base(pCmd, adcCmd)
        {
            TimeMilliSecs = time;
        }

        public int TimeMilliSecs { get; private set; }
    }
}
