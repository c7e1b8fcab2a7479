/*
 * Measurement settings that hold one button collection. The constructor builds it from the
 * configuration, the client type, the base class's NotificationHandler and a value editor.
 */
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Diagnostics.Contracts;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
 [Serializable]
 [XmlRoot ( Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration" )]
 public class SeMeasurementOptions : OaeBaseOptions<ConfigurationId>, ICloneable {
  /// <summary>
  /// Chains to the full constructor with nulls, so the button collection exists even when there is
  /// no configuration.
  /// </summary>
  public SeMeasurementOptions () : this ( null, ClientType.Client, null, null ) { }

  public SeMeasurementOptions ( IConfigurationBase configuration, ClientType clientType, Action<System.Collections.Generic.List<ConfigPropertyInfo>> notificationHandler,
          IValueEditor valueEditor ) : base ( configuration, clientType, notificationHandler ) {
   seButtonCollection = new SeButtonCollection ( configuration, clientType, NotificationHandler, valueEditor );
  }

  private SeButtonCollection seButtonCollection;

  [GlobalizedProperty ( "SeButtonConfigurations", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration" )]
  public SeButtonCollection SeButtonCollection {
   get {
    return seButtonCollection;
   }

   set {
    // Copies the value into the existing collection instead of replacing it. The constructors
    // guarantee the field is never null here.
    seButtonCollection.Initialize ( value );
   }
  }

  public override Object Clone () {
   return Clone<SeMeasurementOptions> ( this );
  }

 }
}
