/*
 * Declares the Zodiac calibration model contracts: a read model of calibration data, a command
 * model over it, a repository, and a data storage, all keyed by CalibrationId.
 */
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Register;
using NorsaVel.DataModel.Interface;
using NorsaVel.DataStorage.Interface;
using IxbeVel.Immittance.ConfigurationSettings.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Zodiac.Interface.Calibration.Model
{
    /// <summary>
    /// The Zodiac calibration as read: levels, corrections, contra phones and settings.
    /// </summary>
    public interface ICalibrationReadModel : IReadModel<CalibrationId, string, ICalibrationData>
    {
        /// <summary>
        /// The two flags choose among the reflex level sets. The quick-check flag also selects the
        /// probe tone levels and the probe data below.
        /// </summary>
        CalibrationReflexLevels ReflexLevels(bool isQuickCheck, bool contra);
        CalibrationProbeToneSignalLevels ProbeToneSignalLevels(bool isQuickCheck);
        IList<CalibrationPressurePoint> DevicePressureCalibration { get; }
        ProbeCalibrationData ProbeCalibrationData(bool isQuickCheck);
        ContraPhoneCalibration CurrentContraReflexPhone { get; }
        ContraPhoneCalibration InsertContraPhone { get; }
        ContraPhoneCalibration SupraContraPhone { get; }
        MicrophoneCorrections MicrophoneCorrectionInsert { get; }
        MicrophoneCorrections MicrophoneCorrectionSupra { get; }
        /// <summary>
        /// The bool picks one of the two microphone correction sets exposed by the properties
        /// above.
        /// </summary>
        MicrophoneCorrections MicrophoneCorrection(bool insert);
        CalibrationSettings Settings { get; }
    }

    /// <summary>
    /// Combines access to the read model with processing of any domain command for a calibration.
    /// </summary>
    public interface ICalibrationCmdModel :
        ICommandModelAccess<CalibrationId, string, ICalibrationReadModel, ICalibrationData>,
        ICommandModel<CalibrationId, IDomainCommand<CalibrationId>>
    {
    }

    /// <summary>
    /// Declared a global singleton dependency, so the container shares one repository instance.
    /// </summary>
    public interface ICalibrationModelRepository : IModelRepository<CalibrationId, string, ICalibrationCmdModel, ICalibrationReadModel>, IGlobalSingletonDependency
    {
    }

    /// <summary>
    /// Storage keyed by CalibrationId with string keys, matching the read model's key types.
    /// </summary>
    public interface ICalibrationDataStorage : IDataStorage<CalibrationId, string>
    {
    }
}
