/*
 * Models a volume cavity whose volume can be refitted. FitParametersTo averages V = |Y|·226 / f
 * over measured frequencies inside the fit band, and OnlyValidIfFitted keeps the cavity invalid
 * until that fit has run.
 */
using System;
using System.Numerics;

namespace NorsaVel.WAICalculation.Cavities;

public class SimpleVolumeCavityAdj : SimpleVolumeCavity
{
    readonly double _fitf0;
    readonly double _fitf1;
    bool _isFitted;

    public bool OnlyValidIfFitted { get; set; }


    public SimpleVolumeCavityAdj(double volume_ml, double fitFrequency0 = 100.0, double fitFrequency1 = 1000.0)
        : base(volume_ml)
    {
        Description = "V = " + Volume_ml.ToString("F3") + " ml";
        _isFitted = false;
        OnlyValidIfFitted = false;

        _fitf0 = fitFrequency0;
        _fitf1 = fitFrequency1;
    }

    public override void FitParametersTo(Tuple<Complex, Complex>[] h0y0)
    {
        // h0y0 must line up index by index with the stored measurement.
        if (h0y0.Length != HMeasured.Length)
        {
            throw new ArgumentException("Wrong length of Array");
        }
        double totMag = 0;
        Complex totSum = 0;
        int num = 0;
        double totvol = 0.0;
        for (int k = 0; k < Frequencies.Length; k++)
        {
            var freq = Frequencies[k];
            // Only non-null pairs at frequencies inside [_fitf0, _fitf1] count. For example, |Y| =
            // 2 at 226 Hz contributes 2 ml.
            if (h0y0[k] != null && !(freq < _fitf0) && !(freq > _fitf1))
            {
                var v = ComplexModel.YFast(h0y0[k], ref HMeasured[k]);
                totMag += v.Magnitude;
                totSum += v;
                num++;

                totvol += v.Magnitude / freq * Constant_mmho;
            }
        }

        // If no frequency falls in the band, num is 0, so the volume becomes NaN and the base
        // IsValid returns false.
        Volume_ml = totvol / num;
        Description = "V = " + Volume_ml.ToString("F3") + " ml (fitted)";
        _isFitted = true;
    }

    public override bool Fitable => true;

    public override bool IsValid(double frequency_Hz) => (!OnlyValidIfFitted || _isFitted) && base.IsValid(frequency_Hz);

}
