/*
 * Receives discovery progress as a percentage, together with any errors raised during scanning.
 */
using System;

namespace IxbeVel.Immittance.TestModel.Interface
{
    public interface IImmittanceDeviceDiscoverySink
    {
        void ScanningProgress(int pct);
        void ErrorOccurred(Exception exception);
    }
}
