/*
 * Maps each CalenderInterval value to its localized display name from ResourceStrings, and throws
 * ArgumentOutOfRangeException for any value outside the four handled ones.
 */
using System;
using BriteMex.Plugin;
using BriteMex.LowLevelUtility;

namespace BriteMex.Kernel.UI.Forms
    {
    internal static class Conversions
        {
        internal static string CalenderIntervalToString( CalenderInterval interval )
            {
            switch ( interval )
                {
                case CalenderInterval.Daily:
                    return ResourceStrings.Daily;
                case CalenderInterval.Weekly:
                    return ResourceStrings.Weekly;
                case CalenderInterval.Monthly:
                    return ResourceStrings.Monthly;
                case CalenderInterval.Yearly:
                    return ResourceStrings.Yearly;
                default:
                    // Any value not matched above, including an integer cast to the enum, ends
                    // here.
                    throw new ArgumentOutOfRangeException("interval");
                }
            }
        }
    }
