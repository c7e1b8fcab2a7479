using BriteMex.Plugin.Aud;
using BriteMex.Utility;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
    /// <summary>
    /// Contains various view options for the ANL measurement
    /// </summary>
    public class ANLViewOptions : BaseViewOptionsSingleton<ANLViewOptions>, IANLViewOptions
    {
    }
}
