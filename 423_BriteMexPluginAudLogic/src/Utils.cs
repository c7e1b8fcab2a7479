using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace BriteMex.Plugin.Aud.Logic
{
    internal static class GenericUtil
    {
        /// <summary>A new list of clones of the items; null stays null.</summary>
        public static List<T> DeepCloneList<T>(List<T> list) where T : ICloneable
        {
            return list == null ? null : list.Select(item => item == null ? item : (T)item.Clone()).ToList();
        }
    }

    internal static class ThreadUtil
    {
        /// <summary>
        /// Waits for the handle; while a debugger is attached a time-out is waited again, so a
        /// break in the debugger does not count as the device falling silent.
        /// </summary>
        public static bool WaitOneWithDebugRetry(WaitHandle handle, int millisecondsTimeout)
        {
            bool signalled = handle.WaitOne(millisecondsTimeout);
            while (!signalled && Debugger.IsAttached)
                signalled = handle.WaitOne(millisecondsTimeout);
            return signalled;
        }
    }
}
