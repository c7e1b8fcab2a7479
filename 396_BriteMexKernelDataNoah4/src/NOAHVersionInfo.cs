/*
 * Reads the NOAH client version and the maximum big-blob size from the module API's NOAH
 * properties and keeps them in a static NoahVersion, so later reads reuse the cached value.
 */
using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// Class holding NOAH version parameters
    /// </summary>
    internal class NOAHVersionInfo
    {
        static private NoahVersion noahVersion;

        internal static NoahVersion NOAHVersion
        {
            get
            {
                // The value is read lazily on first access. If reading the properties throws, the
                // empty catch swallows the exception and the property returns null, and the next
                // access tries again, so callers can receive null.
                if (noahVersion == null)
                {
                    try
                    {
                        Himsa.Noah.Modules.NoahProperties kp = Himsa.Noah.Modules.ModuleAPI.GetNoahProperties();
                        // The four file-version parts of the client version and the MaxBigBlobSize
                        // value are passed to NoahVersion in this order.
                        noahVersion = new NoahVersion(
                            kp.ClientVersion.FileMajorPart,
                            kp.ClientVersion.FileMinorPart,
                            kp.ClientVersion.FileBuildPart,
                            kp.ClientVersion.FilePrivatePart,
                            kp.MaxBigBlobSize.Value);

                        OdsTrace.Instance.WriteVerbose(
                            "NOAH version: " +
                            "FirstMsClientNumber = " + noahVersion.FirstMsClientNumber +
                            " SecondMsClientNumber = " + noahVersion.SecondMsClientNumber +
                            " FirstLsClientNumber = " + noahVersion.FirstLsClientNumber +
                            " SecondLsClientNumber = " + noahVersion.SecondLsClientNumber);
                    }
                    catch
                    {
                    }
                }
                return noahVersion;
            }
        }
    }
}
