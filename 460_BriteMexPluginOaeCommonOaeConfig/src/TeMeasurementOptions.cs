/*
 * Measurement settings built around one button collection. The full constructor creates it from
 * the configuration, the client type, the base class's NotificationHandler and a value editor. The
 * parameterless constructor reaches that same constructor with nulls.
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
 public class TeMeasurementOptions :
  OaeBaseOptions<ConfigurationId>, ICloneable {

  public TeMeasurementOptions()
   : this( null, ClientType.Client, null, null ) {
  }

  public TeMeasurementOptions(
   IConfigurationBase configuration, ClientType clientType,
   Action<System.Collections.Generic.List<ConfigPropertyInfo>> notificationHandler,
   IValueEditor valueEditor )
   : base( configuration, clientType, notificationHandler ) {
   //need not be overridden after clone !
   teButtonCollection = new TeButtonCollection( configuration, clientType, NotificationHandler, valueEditor );
  }

  private TeButtonCollection teButtonCollection;

  [GlobalizedProperty( "TeButtonConfigurations", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.MeasurementOptions", Category = "ButtonConfiguration" )]
  public TeButtonCollection TeButtonCollection {
   get {
    return teButtonCollection;
   }

   set {
    // Refreshes the existing collection through Initialize instead of swapping the reference. The
    // collection created in the constructor therefore stays, along with its handler and value
    // editor.
    teButtonCollection.Initialize ( value );
   }
  }

  public override Object Clone () {
   return Clone<TeMeasurementOptions> ( this );
  }
 }
}
