/*
 * View model for the monitoring play panel. It turns start and stop commands from the view into
 * StartMeasurementCommand and StopMeasurementCommand messages on the injected messenger. Each
 * message carries a new TransactionId and the shared MeasurementHandlerId.UniqueId. ButtonState
 * has a public setter, and this class never changes it.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.CodeAnalysis;
using IxbeVel.Immittance.Presentation.Interface;
using NorsaVel.WpfMvvm;
using ValdaVan.Modules.Common.EventProcessing.Interface;
using IxbeVel.Immittance.TestModel.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Presentation.Monitoring
{
    [RegisterType(typeof(IMonitorPlayPanelVm))]
    [ExcludeFromCodeCoverage]
    public class MonitorPlayPanelVm : ViewModelBase, IMonitorPlayPanelVm
    {
        private readonly IMessenger _messenger;

        public MonitorPlayPanelVm(IMessenger messenger)
        {
            this._messenger = messenger;
            // Both commands are created once here and exposed through read-only properties.
            this.StartMeasurementCommand = new DelegateCommand(StartMeasurementCommandExecute);
            this.StopMeasurementCommand = new DelegateCommand(StopMeasurementCommandExecute);
        }

        public IxbeVel.Immittance.Interface.PlayButtonStateEnum ButtonState
        {
            get { return GetValue<IxbeVel.Immittance.Interface.PlayButtonStateEnum>(); }
            set { SetValue(value); }
        }

        public DelegateCommand StartMeasurementCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue(value); }
        }

        private void StartMeasurementCommandExecute()
        {
            // A new TransactionId is created on each click, so repeated start requests never share
            // an id.
            this._messenger.Send(new StartMeasurementCommand(new TransactionId(), IxbeVel.Immittance.TestModel.Interface.MeasurementHandlerId.UniqueId, false));
        }

        public DelegateCommand StopMeasurementCommand
        {
            get { return GetValue<DelegateCommand>(); }
            private set { SetValue(value); }
        }

        private void StopMeasurementCommandExecute()
        {
            // A stop request works like a start: it gets its own new TransactionId and the same
            // handler id.
            this._messenger.Send(new StopMeasurementCommand(new TransactionId(), IxbeVel.Immittance.TestModel.Interface.MeasurementHandlerId.UniqueId, null));
        }
    }
}
