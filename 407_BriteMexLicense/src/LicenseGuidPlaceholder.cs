using System;
using System.Runtime.InteropServices;

namespace BriteMex.License
{

    /// <summary>
    /// Identifies the Quick SIN runtime
    /// </summary>
    [Guid("8306A849-64D2-4C61-90D3-EA61075C840C")]
    public class QuickSINLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the lip read runtime
    /// </summary>
    [Guid("C5A9CBD0-1A46-4CE0-A987-CE6A89170970")]
    public class LipReadLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the TEN test runtime
    /// </summary>
    [Guid("0536B54A-FF24-44F6-B17A-1858BA256FDF")]
    public class TENLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the bekesy audiometry runtime
    /// </summary>
    [Guid("B50441E9-E810-4A44-938F-C614A1FAC6B5")]
    public class BekesyLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the AMTAS runtime
    /// </summary>
    [Guid("A9B64CDD-0180-4491-A00A-EE13A46F9B8A")]
    public class AmtasLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the tinnitus test runtime
    /// </summary>
    [Guid("8B0E6A32-F004-40AE-B723-909FCA2FFFE0")]
    public class TinnitusLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the pediatric audiometry runtime
    /// </summary>
    [Guid("61FCCFB2-EBBB-4917-8FC3-87F91C6D3199")]
    public class PediatricLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the loudness scaling runtime
    /// </summary>
    [Guid("7F63E7F9-F302-476B-A8D1-907A4D23843F")]
    public class LoudnessScalingLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the ambient noise runtime
    /// </summary>
    [Guid("46c8c3c0-0cd6-47ee-84a0-6deba950f6b0")]
    public class AmbientNoiseLicenseGuidPlaceholder
    {
    }

    /// <summary>
    /// Identifies the modified ambient noise runtime
    /// </summary>
    [Guid("7637F815-1B31-479D-830C-F2B1B1AC7005")]
    public class ANLLicenseGuidPlaceholder
    {
    }
}
