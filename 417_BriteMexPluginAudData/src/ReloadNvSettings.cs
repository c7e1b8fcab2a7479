/*
 * The body is empty: it supplies an IReloadNvSettings instance and adds no behaviour.
 */
using BriteMex.Plugin.Aud;
using BriteMex.Drivers;

namespace BriteMex.Plugin.Aud.Data
{
    internal class ReloadNvSettings : IReloadNvSettings
    {
        #region IReloadNvSettings Members
        #endregion
    }
}
