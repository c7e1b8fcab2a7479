/*
 * Passes this assembly's public key to JalvetroUnityContainer.SaveImplementationCache. If that
 * call throws, it writes the exception chain to the trace listeners, shows a dialog outside
 * release builds, then rethrows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Jalvetro.Framework.Libraries.UnityShell;
using BriteMex.Diagnostics;
using BriteMex.LowLevelUtility;
using System.Windows.Forms;
using Exception = System.Exception;

namespace BriteMex.Kernel.BuildDependencyCache
{
    class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main( string[] args )
        {
            // The key is read before the try block, so a failure here is not logged by the handler
            // below.
            byte[] csvKey = typeof(Program).Assembly.GetName().GetPublicKey();
            try
            {
                JalvetroUnityContainer.SaveImplementationCache(new List<byte[]>() {csvKey}, null, null);
            }
            catch ( Exception e )
            {
                Log( e, 0 );
                if ( !ReleaseInfo.ReleaseVersion )
                {
                    ExceptionHandler.ShowExceptionDialog( e, true, null );
                }
                // Rethrowing leaves the exception unhandled, so Main ends with the failure after
                // logging.
                throw e;
            }
        }

        /// <summary>
        /// Log the exception to the trace listeners.
        /// </summary>
        static private void Log( Exception e, int level )
        {
            Trace.WriteLine( "BuildDependencyCache ExceptionLog says hello. level = " + level );
            Trace.WriteLine( e.ToString() );
            Trace.WriteLine( e.StackTrace );
            Trace.WriteLine( e.InnerException == null ? "No inner exception" : "There is also an inner exception" );
            if ( e.InnerException != null )
            {
                // Each nested exception is logged one level deeper. An exception wrapping one
                // inner exception logs levels 0 and 1, and the inner block sits between the outer
                // hello and goodbye lines.
                Log( e.InnerException, level+1 );
            }
            Trace.WriteLine( "BuildDependencyCache ExceptionLog says goodbye. level = " + level );
        }
    }
}
