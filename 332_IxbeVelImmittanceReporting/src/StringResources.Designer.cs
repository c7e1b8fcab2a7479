using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace IxbeVel.Immittance.Reporting
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class StringResources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal StringResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("IxbeVel.Immittance.Reporting.StringResources", typeof(StringResources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string BBN
        {
            get { return ResourceManager.GetString("BBN", resourceCulture); }
        }

        internal static string Contra
        {
            get { return ResourceManager.GetString("Contra", resourceCulture); }
        }

        internal static string DecaPascal
        {
            get { return ResourceManager.GetString("DecaPascal", resourceCulture); }
        }

        internal static string EnumAdmittanceUnitCc
        {
            get { return ResourceManager.GetString("EnumAdmittanceUnitCc", resourceCulture); }
        }

        internal static string EnumAdmittanceUnitCm3
        {
            get { return ResourceManager.GetString("EnumAdmittanceUnitCm3", resourceCulture); }
        }

        internal static string EnumAdmittanceUnitMl
        {
            get { return ResourceManager.GetString("EnumAdmittanceUnitMl", resourceCulture); }
        }

        internal static string EnumAdmittanceUnitMmho
        {
            get { return ResourceManager.GetString("EnumAdmittanceUnitMmho", resourceCulture); }
        }

        internal static string EnumEarLeft
        {
            get { return ResourceManager.GetString("EnumEarLeft", resourceCulture); }
        }

        internal static string EnumEarRight
        {
            get { return ResourceManager.GetString("EnumEarRight", resourceCulture); }
        }

        internal static string Freq1kHz
        {
            get { return ResourceManager.GetString("Freq1kHz", resourceCulture); }
        }

        internal static string Freq250Hz
        {
            get { return ResourceManager.GetString("Freq250Hz", resourceCulture); }
        }

        internal static string Freq2kHz
        {
            get { return ResourceManager.GetString("Freq2kHz", resourceCulture); }
        }

        internal static string Freq3kHz
        {
            get { return ResourceManager.GetString("Freq3kHz", resourceCulture); }
        }

        internal static string Freq4kHz
        {
            get { return ResourceManager.GetString("Freq4kHz", resourceCulture); }
        }

        internal static string Freq500Hz
        {
            get { return ResourceManager.GetString("Freq500Hz", resourceCulture); }
        }

        internal static string Freq6kHz
        {
            get { return ResourceManager.GetString("Freq6kHz", resourceCulture); }
        }

        internal static string HBN
        {
            get { return ResourceManager.GetString("HBN", resourceCulture); }
        }

        internal static string Hz
        {
            get { return ResourceManager.GetString("Hz", resourceCulture); }
        }

        internal static string Ipsi
        {
            get { return ResourceManager.GetString("Ipsi", resourceCulture); }
        }

        internal static string LBN
        {
            get { return ResourceManager.GetString("LBN", resourceCulture); }
        }

        internal static string Ml
        {
            get { return ResourceManager.GetString("Ml", resourceCulture); }
        }

        internal static string Mmho
        {
            get { return ResourceManager.GetString("Mmho", resourceCulture); }
        }

        internal static string None
        {
            get { return ResourceManager.GetString("None", resourceCulture); }
        }

        internal static string NR
        {
            get { return ResourceManager.GetString("NR", resourceCulture); }
        }

        internal static string NT
        {
            get { return ResourceManager.GetString("NT", resourceCulture); }
        }

        internal static string ProbeToneColon
        {
            get { return ResourceManager.GetString("ProbeToneColon", resourceCulture); }
        }

        internal static string StaticAdmittance
        {
            get { return ResourceManager.GetString("StaticAdmittance", resourceCulture); }
        }

        internal static string TympanicWidth
        {
            get { return ResourceManager.GetString("TympanicWidth", resourceCulture); }
        }

        internal static string Positive
        {
            get { return ResourceManager.GetString("Positive", resourceCulture); }
        }

        internal static string Negative
        {
            get { return ResourceManager.GetString("Negative", resourceCulture); }
        }

        internal static string Decay
        {
            get { return ResourceManager.GetString("Decay", resourceCulture); }
        }

        internal static string Header500Hz
        {
            get { return ResourceManager.GetString("Header500Hz", resourceCulture); }
        }

        internal static string Header1000Hz
        {
            get { return ResourceManager.GetString("Header1000Hz", resourceCulture); }
        }

        internal static string Header2000Hz
        {
            get { return ResourceManager.GetString("Header2000Hz", resourceCulture); }
        }

        internal static string Header4000Hz
        {
            get { return ResourceManager.GetString("Header4000Hz", resourceCulture); }
        }
    }
}
