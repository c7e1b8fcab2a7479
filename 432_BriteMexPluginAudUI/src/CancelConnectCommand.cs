/*
 * Cancels the pending asynchronous device work: a running connection attempt and a running device
 * scan, each only when its IsBusy flag is set, so either one, both or neither may be cancelled.
 */
namespace BriteMex.Plugin.Aud.UI
{
    using System.Reflection;
    using BriteMex.Diagnostics;

    internal class CancelConnectCommand : ServiceCommand
    {
        public CancelConnectCommand(Logic.AudService service)
            : base(service)
        {
            OdsTrace.Instance.WriteInfo(MethodBase.GetCurrentMethod().Name);
        }

        public override void Execute()
        {
            if (service.Audiometer.IsBusy)
                service.Audiometer.ConnectAsyncCancel();

            if (service.Audiometer.DeviceScan.IsBusy)
                service.Audiometer.DeviceScan.ScanAsyncCancel();
        }
    }
}
