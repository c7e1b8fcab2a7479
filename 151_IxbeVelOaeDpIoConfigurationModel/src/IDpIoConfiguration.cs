/*
 * Read-only snapshot of the DpIo view settings in the view settings category, each property
 * settable through one of the commands; curve visibility is held separately for left and right.
 */
using IxbeVel.Oae.DpIoConfigurationModel.Interface.NormData;
using IxbeVel.Oae.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;


namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public interface IDpIoConfiguration: IConfiguration<ViewSettingsCategory>
  {
    IDpIoOverlayConfiguration OverlayConfiguration { get; }
    IDpIoNormativeData        NormativeData        { get; }
    IDpIoCurveColors          CurveColors          { get; }
    IDpIoCurveVisibility      CurveVisibilityLeft  { get; }
    IDpIoCurveVisibility      CurveVisibilityRight { get; }
    /// <summary>
    /// May be null, as may the symbol type below, matching their events, even though the commands
    /// that set them always carry a value.
    /// </summary>
    DisplayDp?                DisplayDp            { get; }
    DpPointSymbolType?        DpPointSymbolType    { get; }
    IDpIoGraphSettings        GraphSettings        { get; }
    IDpIoCurveSelection       CurveSelection       { get; }
  }
}
