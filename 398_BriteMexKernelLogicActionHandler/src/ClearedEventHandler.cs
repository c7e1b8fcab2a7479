/*
 * Declares the delegate type for handlers of clear events, which take ClearEventArgs.
 */
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin;

namespace BriteMex.Kernel.Logic.ActionHandler
{
    using BriteMex.Utility;

    public delegate void ClearedEventHandler(object sender, ClearEventArgs e);


}
