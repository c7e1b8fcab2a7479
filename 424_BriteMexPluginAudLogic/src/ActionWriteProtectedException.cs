/*
 * An InvalidOperationException subtype whose only constructor passes its message to the base.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic
{
    public class ActionWriteProtectedException : InvalidOperationException
    {
        public ActionWriteProtectedException(string message) : base(message)
        {
        }
    }
}
