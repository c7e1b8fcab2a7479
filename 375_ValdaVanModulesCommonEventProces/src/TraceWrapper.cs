using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using System.Reflection.Emit;
using System.Threading;

namespace ValdaVan.Modules.Common.EventProcessing
{
     [ExcludeFromCodeCoverage]  // This is a helper logging class, so lets make this simple for developers to use, and ignore code coverage, hence it does not contribute anything to the system
    internal static class TraceWrapper
    {
        internal static void  WriteLine(string message)
        {
            // Writes only when no debugger is attached; the thread id is appended to each line.
            if (Debugger.IsAttached == false)
            {
                Trace.WriteLine(message + " " + Thread.CurrentThread.ManagedThreadId);
            }
        }
     
        
        
        /// <summary>
        /// Logs the exception, then recurses into each inner exception with level one higher, so
        /// the hello and goodbye lines nest.
        /// </summary>
        internal static void Log(Exception e, int level, string helloGoodbyeText)
        {
            WriteLine(helloGoodbyeText+ "ExceptionLog says hello. level = " + level);
            WriteLine(e.ToString());
            WriteLine(e.StackTrace);
            if (e.InnerException != null)
                WriteLine("There is also an inner exception");
            else
                WriteLine("No inner exception");

            if (e.InnerException != null)
                Log(e.InnerException, level + 1, helloGoodbyeText);
            WriteLine(helloGoodbyeText + "ExceptionLog says goodbye. level = " + level);
        }

    }
}
