/*
 * An expandable overlay option that holds one flag for shaded spectral response curves, false by
 * default. The flag is read and written through the base property methods, using an id resolved
 * from the running accessor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
 [TypeConverter ( typeof ( OaeExpandableObjectConverter<SeOverlaySelection, ConfigurationId> ) )]
 [DataContract]
 public class SeOverlaySelection : OaeExpandableOption<ConfigurationId> {
  #region Members & Constructors

  private const Boolean shadedSpectralResponseCurvesDefault = false;
  private Boolean shadedSpectralResponseCurves = false;

  /// <summary>
  /// SeViewOptions' parameterless constructor and its Initialize fallback use this constructor.
  /// </summary>
  public SeOverlaySelection() : base ( null, ClientType.Client, null ) {}

  public SeOverlaySelection( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler )
   : base( configuration, clientType, parentNotificationHandler ) {
   // Also copies configuration and client type into inherited fields, in addition to passing them
   // to the base constructor.
   this.configuration = configuration;
   this.clientType = clientType;
  }
  #endregion

  #region Properties

  [DefaultValue( shadedSpectralResponseCurvesDefault )]
  [TypeConverter( typeof( YesNoConverter ) )]
  [GlobalizedProperty( "ShadedSpectralResponseCurves", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [PropertyId( ConfigurationId.ShadedSpectralResponseCurves )]
  [PropertyOrder ( 0 )]
  [DataMember]
  public Boolean ShadedSpectralResponseCurves {
   get {
    return GetPropertyValue ( ref shadedSpectralResponseCurves, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
   set {
    SetPropertyValue ( ref shadedSpectralResponseCurves, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }


  #endregion

  #region ICloneable Members

  public override Object Clone () {
   return Clone<SeOverlaySelection> ( this );
  }

  #endregion
 }
}
