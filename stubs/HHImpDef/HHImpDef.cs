// Stand-in for the native HHImpDef type library: device-scan and test-type enums of the OTOflex hand-held immittance definitions.
namespace HHImpDef
{
    /// <summary>How a scanned device's name is matched.</summary>
    public enum e_MatchType
    {
    }

    /// <summary>What a device scan does with the devices it finds.</summary>
    public enum e_ScanAction
    {
    }

    /// <summary>Measurement (test) type of the hand-held.</summary>
    public enum e_TestType
    {
        mstNONE = 0,
        mstScreeningDone = 1
    }

    /// <summary>The measurement settings of all test types as the device holds them.</summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
    public struct t_MeasurementSettings
    {
    }
}
