/*
 * Holds two integer constants, 16- and 32-bit, both equal to -32767.
 */
using System;

namespace BriteMex.Plugin.Shared.Vsm.Types
{
    public class Constants
    {
        public const Int16 UndefInt16 = -0x7FFF;
        public const int UndefInt32 = -0x7FFF;
    }
}
