/*
 * Holds the current view settings of one noise reduction configuration, rebuilt by applying events
 * one at a time. Each typed Process overload copies a single value from its event into the
 * matching property, replacing what was there, so the last event of a kind wins. Properties stay
 * null until their event arrives. Reset sets some of them back to defaults, and later events
 * overwrite those again.
 */
using IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using IxbeVel.Pmm.PmmConfigurationModel.Interface.Events;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;
using IxbeVel.Pmm.Interface;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel
{
  public class NoiseReductionConfigurationReadModel :
    INoiseReductionConfiguration,
    IPmmConfiguration,
    IConfiguration<ViewSettingsCategory>,
    IQueryModel<IEvent<NoiseReductionConfigurationId>>,
    IQueryModel<ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<OverlayConfigurationUpdatedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<RangeConfigurationUpdatedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<FittingModeUpdatedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<CurveVisibilityChangedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<CurveStyleChangedEvent<NoiseReductionConfigurationId>>,
    IQueryModel<CurveColorChangedEvent<NoiseReductionConfigurationId>>
  {
    /// <summary>
    /// Set once in the constructor and not changed by any event, so it identifies which
    /// configuration's events this instance reflects.
    /// </summary>
    public NoiseReductionConfigurationId Id { get; private set; }

    public NoiseReductionConfigurationReadModel(NoiseReductionConfigurationId id)
    {
      Id = id;
    }

    public CurveStyle? CurveStyle { get; private set; }

    public RangeDefinition RangeConfiguration { get; private set; }

    public OverlayDefinition OverlayConfiguration { get; private set; }

    public Scale? Scale { get; private set; }

    public FittingMode? FittingMode { get; private set; }

    public ICurveColors CurveColors { get; private set; }

    public ICurveVisibility CurveVisibilityLeft { get; private set; }

    public ICurveVisibility CurveVisibilityRight { get; private set; }

    /// <summary>
    /// Catch-all overload for events of this configuration that have no typed handler, so they
    /// change no state here.
    /// </summary>
    public void Process(IEvent<NoiseReductionConfigurationId> ev)
    {
    }

    public void Process(ScaleConfigurationUpdatedEvent<NoiseReductionConfigurationId> ev)
    {
      Scale = ev.Scale;
    }

    public void Process(OverlayConfigurationUpdatedEvent<NoiseReductionConfigurationId> ev)
    {
      OverlayConfiguration = ev.OverlayConfiguration;
    }

    public void Process(RangeConfigurationUpdatedEvent<NoiseReductionConfigurationId> ev)
    {
      RangeConfiguration = ev.RangeConfiguration;
    }

    /// <summary>
    /// Both sides are replaced together from one event, so an event carrying only one side's change
    /// still overwrites the other side with whatever it holds.
    /// </summary>
    public void Process(CurveVisibilityChangedEvent<NoiseReductionConfigurationId> ev)
    {
      CurveVisibilityLeft = ev.CurveVisibilityLeft;
      CurveVisibilityRight = ev.CurveVisibilityRight;
    }

    public void Process(CurveColorChangedEvent<NoiseReductionConfigurationId> ev)
    {
      CurveColors = ev.CurveColors;
    }

    public void Process(FittingModeUpdatedEvent<NoiseReductionConfigurationId> ev)
    {
      FittingMode = ev.FittingMode;
    }

    public void Process(CurveStyleChangedEvent<NoiseReductionConfigurationId> ev)
    {
      CurveStyle = ev.CurveStyle;
    }

    /// <summary>
    /// Range and overlay go back to null, while scale, style and fitting mode get concrete
    /// defaults; CurveColors and both visibility properties keep their current values.
    /// </summary>
    public void Reset()
    {
      RangeConfiguration = null;
      OverlayConfiguration = null;
      Scale = IxbeVel.Pmm.PmmConfigurationModel.Interface.Scale.Linear;
      CurveStyle = IxbeVel.Pmm.PmmConfigurationModel.Interface.CurveStyle.Line;
      FittingMode = IxbeVel.Pmm.Interface.FittingMode.Binaural;
    }
  }
}
