/*
 * Keeps the reflex screening settings as an aggregate on an event stream. The constructor seeds
 * the stream with a reset event built from the validator's defaults, then registers a query model
 * that serves as the readable Settings. A set command addressed to this model is paired with the
 * query model's current usage flags, passed through the validator, and the values that survive are
 * pushed as one updated event under the command's transaction id. Commands for other aggregate ids
 * are ignored.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Register;
using IxbeVel.Immittance.Interface;
using IxbeVel.Immittance.MeasurementSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using ValdaVan.Modules.Common.Logger.Interface;
using ICommandModel = ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.ICommandModel<IxbeVel.Immittance.Interface.SettingsModelId, ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling.IDomainCommand<IxbeVel.Immittance.Interface.SettingsModelId>>;

namespace IxbeVel.Immittance.MeasurementSettings.Screening
{
    /// <summary>
    /// Stores Reflex Screening Measurement Settings and trigger updates 
    /// </summary>
    [RegisterType(typeof(ISettingsModel))]
    public class ReflexScreeningMeasurementSettingsModel : 
        ISettingsModel, 
        ICommandModel,
        ICompositionDependency,
        ICommandModel<SettingsModelId, SetReflexScreeningMeasurementSettingsCommand>
    {
        /// <summary>
        /// Created once from the injected factory; both the reset event and every later update
        /// event go to this stream.
        /// </summary>
        readonly IEventStream<SettingsModelId> _stream;
        readonly ILogger _log;
        /// <summary>
        /// Registered on the stream; it is returned by Settings and supplies the current usage
        /// flags before each update.
        /// </summary>
        readonly ReflexScreeningMeasurementSettingsQueryModel _measurementSettingsQueryModel;
        readonly ReflexScreeningMeasurementSettingsValidator _validator;

        #region Ctor

        /// <summary>
        /// Order matters here: the validator must exist before the reset event, which is built from
        /// its default settings. The stream is initialized with that event, passed both in the
        /// event array and as the separate reset argument, before the query model is registered on
        /// it.
        /// </summary>
        public ReflexScreeningMeasurementSettingsModel(
            IObjectFactory<IEventStream<SettingsModelId>> streamFactory,
            ILogger log)
        {
            _log = log;
            _stream = streamFactory.CreateInstance();
            _validator = new ReflexScreeningMeasurementSettingsValidator(_log);

            var resetEvent = new ReflexScreeningMeasurementSettingsResetEvent(_validator.CreateDefaultSettings());

            _stream.Initialize(ReflexScreeningMeasurementSettingsModelId.UniqueId, new IEvent<SettingsModelId>[] { resetEvent }, resetEvent);
            log.WriteVerbose(String.Format("Reflex Screening MeasurementSettingsModel created (ID = {0})", ReflexScreeningMeasurementSettingsModelId.UniqueId));

            _measurementSettingsQueryModel = new ReflexScreeningMeasurementSettingsQueryModel();
            _stream.RegisterQueryModel(_measurementSettingsQueryModel);
        }

        #endregion

        #region IModel Members

        /// <summary>
        /// Commands for other aggregates return quietly. A command for this model that reaches this
        /// general overload throws, because only the typed
        /// SetReflexScreeningMeasurementSettingsCommand overload handles changes.
        /// </summary>
        public void Process(IDomainCommand<SettingsModelId> cmd)
        {
            if (NotForMe(cmd))
            {
                return;
            }

            throw new InvalidOperationException("Unexpected command");
        }

        private bool NotForMe(IDomainCommand<SettingsModelId> cmd)
        {
            // Compares the command's aggregate id with this model's unique id converted to
            // AggregateId.
            return cmd.AggregateId != (AggregateId)ReflexScreeningMeasurementSettingsModelId.UniqueId;
        }

        #endregion

        public void Process(SetReflexScreeningMeasurementSettingsCommand cmd)
        {
            if (NotForMe(cmd))
            {
                return;
            }

            // The flags are read before validation, so a single flag change can be checked against
            // the usage in effect now.
            var oldScreeningUsage = GetSignalTypeUsage(_measurementSettingsQueryModel);
            var msInfo = new ReflexScreeningMeasurementSettingsInfo(cmd.NewSettings, oldScreeningUsage);
            var validatedSettings = _validator.ValidateSettings(msInfo);
            // If the validator drops every value, no event is pushed, and a command whose values
            // all fail leaves the stream as it was.
            if (validatedSettings.Count > 0)
            {                
                _stream.Push(cmd.TransactionId, new ReflexScreeningMeasurementSettingsUpdatedEvent(validatedSettings));
            }            
        }

        private static bool[] GetSignalTypeUsage(ReflexScreeningMeasurementSettingsQueryModel screeningModel)
        {
            // The query model's flags in that order (its UseScreening knows its own signal names only).
            return screeningModel.GetUsage();
        }
        #region ISettingsModel Members

        public SettingsModelId ModelId { get { return ReflexScreeningMeasurementSettingsModelId.UniqueId; } }

        public ISettings Settings { get { return _measurementSettingsQueryModel; } }
        #endregion
    }
}
