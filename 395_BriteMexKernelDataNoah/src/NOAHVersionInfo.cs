/*
 * Reports the NOAH version by delegating to the Noah3, Noah4 or OTObase version class, chosen by
 * LocalNoahInfo.Version.
 */
using System;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.Noah
{
    public class NOAHVersionInfo
    {
        public static NoahVersion NOAHVersion
        {
            get
            {
                if (LocalNoahInfo.Version == BriteMex.Plugin.NoahMainVersion.NoAH3)
                {
                    return BriteMex.Kernel.Data.Noah3.NOAHVersionInfo.NOAHVersion;
                }
                else if (LocalNoahInfo.Version == BriteMex.Plugin.NoahMainVersion.NoAH4)
                {
                    return BriteMex.Kernel.Data.Noah4.NOAHVersionInfo.NOAHVersion;
                }
                else
                {
                    // Every other value, including NoAHUndefined and NoAH5, falls through to the
                    // OTObase version.
                    return BriteMex.Kernel.Data.OTObase.OTObaseVersionInfo.NOAHVersion;
                }
            }
        }
    }
}
