/*
 * Declares the callback signatures InifileParser raises for key=value and comma-separated lines.
 */
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.Data.Noah
{
    #region Method Delegates
    internal delegate void KeyValueEventHandler(string section, string key, string value);
    internal delegate void CommaSeparatedEventHandler(string section, string[] values);
    #endregion
}
