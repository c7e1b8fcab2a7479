using System;

namespace BriteMex.Plugin.Rem.Logic.IMC
{
    /// <summary>
    /// Flags combine by OR. No member uses 0x0020 or the bits from 0x0080 to 0x0800.
    /// </summary>
    [Flags]
    enum TestTypeMask 
    {
        Controllable = 0x0001,
        REUR = 0x0002,
        REAR = 0x0004,
        REIR = 0x0008,
        REOR = 0x0010,
        RECD = 0x0040,
        REAR_MPO = 0x1000,
        Binaural = 0x2000,
        // the names the command handler's available-test-types mask (AvailableTestTypes) uses: the
        // same bits, then the ones with no bit here
        Reur = REUR,
        Reor = REOR,
        Insertion = REIR,
        Recd = RECD,
        MPO = REAR_MPO,
        Previous = 0x0080,
        Built_in = 0x0100,
        ProbeTubeCalibration = 0x0200,
    }

    /// <summary>The RECD record's two entries: the real-ear and the coupler response (504 GetRecdCurve takes the first minus the second).</summary>
    enum ButtonIndex
    {
        RealEar = 0,
        Coupler = 1,
    }
}
