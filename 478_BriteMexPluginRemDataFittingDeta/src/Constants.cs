/*
 * Holds sentinel values marking integer fields whose value is undefined.
 */
using System;

namespace BriteMex.Plugin.Rem.Data.FittingDetails_200_2
{
    public class Constants
    {
        public const Int16 UndefInt16 = -32767;
        public const Int32 UndefInt32 = -32767;
    }
}
