using System;
using System.Runtime.InteropServices;
using System.IO;

using BriteMex.Utility;
using BriteMex.Diagnostics;

namespace BriteMex.Drivers
{
    /// <summary>Encapsulates the DFUEngine Wrapper</summary>
    public class DFUEngineDLL : IDisposable
    {
        /// <summary> Imports the test dll's function TestCallBack</summary>
        [DllImport("DfuWrapper.dll")]
        private static extern void TestCallBack(StartedDelegate started, UpdateProgressDelegate updateProgress,
            CompletedDelegate completed);

        /// <summary>Delegate used for started</summary>
        /// <param name="state">
        /// state of the DFUStateManager
        /// </param>
        /// <param name="operation">
        /// Operation of the DFUStateManager
        /// </param>
        private delegate void StartedDelegate(DFUTypes.State state, DFUTypes.Operation operation);

        /// <summary>Delegate used for progress</summary>
        /// <param name="state">
        /// state of the DFUStateManager
        /// </param>
        /// <param name="operation">
        /// Operation of the DFUStateManager
        /// </param>
        /// <param name="procent">
        /// Progress of the DFUStateManager
        /// </param>
        private delegate void UpdateProgressDelegate (DFUTypes.State state, DFUTypes.Operation operation, int procent);

        /// <summary>Delegate used for completed</summary>
        /// <param name="state">
        /// state of the DFUStateManager
        /// </param>
        /// <param name="operation">
        /// Operation of the DFUStateManager
        /// </param>
        /// <param name="result">
        /// ResultCode of the DFUStateManager
        /// </param>
        private delegate void CompletedDelegate(
            DFUTypes.State state, DFUTypes.Operation operation,DFUTypes.ResultCode result);

        /// <summary>
        /// LoadLibraryA takes an ANSI path and returns the module handle as an int. Zero means
        /// failure, and SetLastError lets the constructor read the Win32 error code.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int LoadLibraryA(string lpLibFileName);

        /// <summary>
        /// Releases one reference on the module loaded in the constructor, using the handle kept in
        /// dfuWrapperHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern int FreeLibrary(int hLibModule);

        /// <summary>
        /// Receives event about completition
        /// </summary>
        /// <param name="state">current state</param>
        /// <param name="operation">current operation</param>
        /// <param name="result">result of opeartion</param>
        private void Completed(DFUTypes.State state, DFUTypes.Operation operation, DFUTypes.ResultCode result)
        {
            Console.WriteLine("Completed Task: " + state.ToString() +
                " with Operation: " + operation.ToString() +
                " Result: " + result.ToString());
        }


        /// <summary>
        /// test to fire event from dll
        /// </summary>
        private void StartDfuTest()
        {
            // Passes the three handlers to the native TestCallBack so it can raise started,
            // progress and completed events back into this object.
            TestCallBack(new StartedDelegate(Started), new UpdateProgressDelegate(UpdateProgress), new CompletedDelegate(Completed));
        }

        /// <summary> Receives events about started </summary>
        /// <param name="state">
        /// state of the DFUStateManager
        /// </param>
        /// <param name="operation">
        /// Operation of the DFUStateManager
        /// </param>
        private void Started(DFUTypes.State state, DFUTypes.Operation operation)
        {
            Console.WriteLine("Started Task: " + state.ToString()
                + " with Operation: " + operation.ToString());
        }

        /// <summary> Receives events about progress</summary>
        /// <param name="state">
        /// state of the DFUStateManager
        /// </param>
        /// <param name="operation">
        /// Operation of the DFUStateManager
        /// </param>
        /// <param name="procent">
        /// Progress of the DFUStateManager
        /// </param>
        private void UpdateProgress(DFUTypes.State state, DFUTypes.Operation operation, int procent)
        {
            Console.WriteLine("State: " + state.ToString() +
                " Operation: " + operation.ToString() +
                " Progress: " + procent.ToString());
        }

        #region IDisposable Members
        /// <summary>
        /// Zero means no module is loaded. Only the constructor sets this.
        /// </summary>
        private int dfuWrapperHandle = 0;

        /// <summary>
        /// Guards localDispose so FreeLibrary runs at most once, whether Dispose or the finalizer
        /// gets there first.
        /// </summary>
        protected bool disposed = false;

        public DFUEngineDLL()
        {
            // Path.GetDirectoryName keeps the base directory itself only when it ends with a
            // backslash. For "C:\App\" the path becomes "C:\App\DfuWrapper.dll"; for "C:\App" it
            // becomes "C:\DfuWrapper.dll".
            string dllFile = Path.GetDirectoryName(InstalledInfo.BaseDirectory) + "\\DfuWrapper.dll";
            // Loading by full path first means the later DllImport of "DfuWrapper.dll" binds to
            // the module already in the process.
            this.dfuWrapperHandle = LoadLibraryA(dllFile);

            if (this.dfuWrapperHandle == 0)
            {
                // The error code is read straight after the failing call, before any other interop
                // can overwrite the last error.
                int error = Marshal.GetLastWin32Error();
                OdsTrace.Instance.WriteError(
                    string.Format("LoadLibrary failed. Library = {0}, GetLastError returned {1}", dllFile, error));
                // A failed load aborts construction and reports the full path that was tried.
                throw new FileLoadException("DfuWrapper not found", dllFile);
            }
            else
            {
                OdsTrace.Instance.WriteVerbose(
                     string.Format("File '{0}' loaded Successfully", dllFile));
            }
        }

        /// <summary>
        /// Destructor for the DFUEngineDLL class
        /// </summary>
        ~DFUEngineDLL()
        {
             // Finalizer path: releases the native module when Dispose was never called.
             localDispose();
        }

        /// <summary>
        /// Explicit release. After this the finalizer no longer runs for this instance.
        /// </summary>
        public void Dispose()
        {
            // Dispose of unmanaged resources.
            localDispose();

            // Suppress finalization.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Shared by Dispose and the finalizer. The disposed flag makes repeated calls do nothing.
        /// </summary>
        private void localDispose()
        {
            if (!disposed)
            {
                FreeLibrary(this.dfuWrapperHandle);
                disposed = true;
            }
        }
        #endregion
    }
}
