/*
 * Declares window contracts: a per-sample amplitude lookup, plus length, type, overlap, RMS and an
 * RMS-correction switch.
 */
using System;

namespace NorsaVel.NumLib.FFT
{
    public interface IBasicTimeWindow
    {
        double Amplitude(int n);
    }

    
    public interface ITimeWindow : IBasicTimeWindow
    {
        int Length { get; set; }
        TimeWindowType Type { get; }
        int Overlap { get; }
        double Rms { get; }
        bool CorrectForRms { get; set; }
    }

}
