/*
 * Declares the callbacks the remote kernel raises toward its host, for options, tray mode, saving
 * and warning or exception reports. It also declares two small enums for ear side and gender that
 * are passed over the remote boundary.
 */
using System;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.Plugin;
using System.Windows.Forms;
using BriteMex.Kernel.Data.Types;

namespace BriteMex.Kernel.RemoteKernel
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public interface IRemoteKernelCallback
    {
        void OptionsNameChanged(string usertest);

        void TraymodeRequest(Boolean tray);

        void TraymodeChanged(Boolean tray);

        void SaveData();

        void ZalriVioWarningReceived(string warning);

        void ZalriVioExceptionReceived(Exception ex);
    }

    /// <summary>
    /// Each value has its own bit. Both is the separate value 8, not the combination Left | Right,
    /// which would be 6.
    /// </summary>
    public enum REarStates
    {
        Undefined = 0,
        None = 1,
        Left = 2,
        Right = 4,
        Both = 8,
    }

    /// <summary>
    /// Stored as a short.
    /// </summary>
    public enum RemoteGender : short
    {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
