/*
 * An InvalidOperationException subtype that only passes its message to the base.
 */
using System;

namespace BriteMex.Plugin.Aud.Logic
{
    public class ActionInUseException : InvalidOperationException
    {
        public ActionInUseException(string message) : base(message)
        {
        }
    }
}
