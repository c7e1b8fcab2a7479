using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.OTObase
{
    /// <summary>
    /// The OTObase version; none is known without OTObase support.
    /// </summary>
    public static class OTObaseVersionInfo
    {
        public static NoahVersion NOAHVersion
        {
            get { return null; }
        }
    }
}
