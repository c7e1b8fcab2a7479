/*
 * Converts between TraceLevel and JalvetroTraceLevel by numeric cast, with InstantVerbose as the
 * one special value.
 */
namespace BriteMex.Diagnostics
{
    internal static class TraceLevelConverter
    {
        public static System.Diagnostics.TraceLevel ToTraceLevel(JalvetroTraceLevel gnolvl)
        {
            // InstantVerbose has no TraceLevel counterpart, so it becomes Verbose.
            if (gnolvl == JalvetroTraceLevel.InstantVerbose)
            {
                return System.Diagnostics.TraceLevel.Verbose;
            }
            
            return (System.Diagnostics.TraceLevel)gnolvl;
        }

        public static JalvetroTraceLevel ToJalvetroTraceLevel(System.Diagnostics.TraceLevel lvl, bool instantWrite)
        {
            JalvetroTraceLevel gnolvl = (JalvetroTraceLevel)lvl;
            
            // instantWrite overrides the given level entirely, so even Off becomes InstantVerbose.
            if (instantWrite)
            {
                gnolvl = JalvetroTraceLevel.InstantVerbose;
            }
            
            return gnolvl;
        }
    }
}
