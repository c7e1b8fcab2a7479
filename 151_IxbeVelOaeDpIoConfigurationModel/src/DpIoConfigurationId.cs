/*
 * Identifies the DpIo configuration model by a fixed Guid in the view settings category.
 */
using System;

using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Oae.DpIoConfigurationModel.Interface
{
  public class DpIoConfigurationId: ConfigurationModelId
  {
    public DpIoConfigurationId(): base(new Guid("C4599A7E-3962-4BA2-B3C0-15ADCA8DFF96"), new ViewSettingsCategory()) {}

    public static DpIoConfigurationId UniqueId
    {
      get { return TheId.Value; }
    }

    /// <summary>
    /// Created on the first read of UniqueId; every later read returns that same instance.
    /// </summary>
    private static readonly Lazy<DpIoConfigurationId> TheId = new Lazy<DpIoConfigurationId>(() => new DpIoConfigurationId());
  }
}
