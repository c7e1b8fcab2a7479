/*
 * Identifies the tone configuration model. Every instance uses the same fixed GUID and a
 * view-settings category, and UniqueId hands out one shared instance.
 */
using System;
using System.Runtime.Serialization;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
   [DataContract]
   public class ToneConfigurationId : ConfigurationModelId
   {
      public ToneConfigurationId() : base(new Guid("D87F4CF0-B934-4944-B028-0908C56EE5A9"), new ViewSettingsCategory()) { }

      /// <summary>
      /// Lazy builds the instance on the first read of UniqueId.
      /// </summary>
      static readonly Lazy<ToneConfigurationId> TheId = new Lazy<ToneConfigurationId>(() => new ToneConfigurationId());
      public static ToneConfigurationId UniqueId => TheId.Value;
   }
}
