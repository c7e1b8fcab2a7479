/*
 * Two option classes that each hold a single setting behind the base class's GetPropertyValue and
 * SetPropertyValue. TMVisibility keeps a visibility flag that defaults to true, and
 * DpIoViewOptions keeps a plot position. Each class can be created empty, or with a configuration,
 * a client type and a change handler that are passed on to OaeExpandableOption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
 [DataContract]
 public class TMVisibility : OaeExpandableOption<ConfigurationId> {
  public TMVisibility () : base( null, ClientType.Client, null ) {}

  public TMVisibility ( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler ) : base( configuration, clientType, notificationHandler ) {}
  
  private bool isVisible = isVisibleDefault;
  /// <summary>
  /// Because this is a const, the field initializer above and the DefaultValue attribute can use it
  /// even though it is declared after them.
  /// </summary>
  private const bool isVisibleDefault = true;

  [DefaultValue( isVisibleDefault )]
  [TypeConverter( typeof( YesNoConverter ) )]
  [GlobalizedProperty( "Visibility", Category="TMVisibility" )]
  [DataMember]
  public bool IsVisible {
   get {
    // Unlike DpPlotPosition below, this property has no PropertyId attribute and passes no id
    // argument.
    return GetPropertyValue ( ref isVisible );
   }

   set{
    SetPropertyValue ( ref isVisible, value );
   }
  }
 }

 [Serializable]
 [XmlRoot( Namespace="BriteMex.Plugin.Oae.Common.OaeConfiguration" )]
 [DataContract]
 public class DpIoViewOptions : OaeExpandableOption<ConfigurationId>
 {
  #region Members & Constructors

  private const DpPlotPosition dpPlotPositionDefault = DpPlotPosition.Default;
  private DpPlotPosition dpPlotPosition = dpPlotPositionDefault;

  /// <summary>
  /// Chains implicitly to the base parameterless constructor, while TMVisibility passes nulls
  /// explicitly.
  /// </summary>
  public DpIoViewOptions() {
  }

  public DpIoViewOptions ( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler )
      : base ( configuration, clientType, notificationHandler ) {
  }

  #endregion


  [DefaultValue( dpPlotPositionDefault )]
  [GlobalizedProperty( "DpPlotPosition", Category="Misc" )]
  [PropertyId( ConfigurationId.DpPlotPostion )]
  [DataMember]
  public DpPlotPosition DpPlotPosition {
   get {
    return this.GetPropertyValue ( ref dpPlotPosition );
   }
   set {
    this.SetPropertyValue ( ref dpPlotPosition, value );
   }
  }
 }


}
