/*
 * Holds the immittance module's shared constants and the contracts for reaching settings. A
 * repository returns ISettings for a SettingsModelId, with an overload taking an
 * immediatelyInitialized flag. A provider names one target configuration and exposes Initialize
 * together with Initialized and IsValid flags. A settings model pairs its ModelId with its
 * ISettings and takes domain commands addressed to that id.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.Interface
{
  public static class ImmittanceConstants
  {
    public const Ear DefaultEar = Ear.Right;
    public const Ear NonDefaultEar = Ear.Left;

    /// <summary>
    /// A step of 5 matches the PressureOffset enum, whose members run from Minus50 to Plus50 in
    /// steps of 5.
    /// </summary>
    public const int TympPressureStepSize = 5;
  }
  public interface ISettingsModel :
    ICompositionDependency,
    ICommandModel<SettingsModelId, IDomainCommand<SettingsModelId>>
  {
    SettingsModelId ModelId { get; }
    ISettings Settings { get; }
  }

  public interface ISettingsProvider : ICompositionDependency
  {
    SettingsModelId TargetConfiguration { get; }
    void Initialize();
    bool Initialized { get; }
    bool IsValid { get; }
  }

  public interface ISettingsRepository : IGlobalSingletonDependency
  {
    ISettings GetSettings(SettingsModelId modelId);
    ISettings GetSettings(SettingsModelId modelId, bool immediatelyInitialized);
  }

  public interface IExpectsSettingsProvider
  {
    bool InitializedFromProvider { get; }
  }

  public interface IReflexAutoStimulus
  {
    bool AutoStimulus1000Hz { get; }
    bool AutoStimulus2000Hz { get; }
    bool AutoStimulus4000Hz { get; }
    bool AutoStimulus500Hz { get; }
    bool AutoStimulusBbn { get; }
    bool AutoStimulusHpn { get; }
    bool AutoStimulusLpn { get; }
    ReflexSignalType[] SignalTypes { get; }
  }
}
