using System.Drawing.Design;
using BriteMex.Utility;

using BriteMex.LowLevelUtility;
using BriteMex.License;

namespace BriteMex.Plugin.Aud.Data.Configuration
{
}
