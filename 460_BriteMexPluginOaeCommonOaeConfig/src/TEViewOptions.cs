/*
 * View settings with the same layout as SeViewOptions, but with a graph type in place of the
 * selection criterion. Graph type and temporal view mode go through the base property methods,
 * with ids resolved from the running accessor. The overlay selection is created once and then
 * refreshed in place, and a separate comparison instance decides whether it gets serialized. The
 * per-ear curve-visibility arrays are hidden from property grids and XML but are kept for data
 * contracts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
 [Serializable]
 [XmlRoot( Namespace="BriteMex.Plugin.Oae.Common.OaeConfiguration" )]
 [DataContract]
 public class TeViewOptions : OaeBaseOptions <ConfigurationId> {
  
  #region Members & Constructors

  private const GraphType graphTypeDefault = GraphType.SingleGraph;
  /// <summary>
  /// Starts at the enum's zero value. graphTypeDefault is used only by the DefaultValue attribute.
  /// </summary>
  private GraphType graphType;

  private const TemporalViewMode temporalViewModeDefault = TemporalViewMode.PassFail;
  private TemporalViewMode temporalViewMode;

  private TeOverlaySelection teOverlaySelection;
  private TeOverlaySelection teOverlaySelectionDefault;

  private bool[] curveVisibilityLeft;
  private bool[] curveVisibilityRight;

  /// <summary>
  /// Creates the live overlay and its comparison instance before CreateVisibility is called for
  /// each ear's array.
  /// </summary>
  public TeViewOptions () : base( null, ClientType.Client, null ) {
   teOverlaySelection = new TeOverlaySelection();
   teOverlaySelectionDefault = new TeOverlaySelection();
   CreateVisibility ( ref curveVisibilityLeft );
   CreateVisibility ( ref curveVisibilityRight );

  }

  public TeViewOptions( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler )
   : base( configuration, clientType, notificationHandler ) {
   
 // Passes the base class's NotificationHandler property, not the argument, to both overlay
 // instances.
 teOverlaySelection = new TeOverlaySelection(configuration, clientType, NotificationHandler);
   teOverlaySelectionDefault = new TeOverlaySelection(configuration, clientType, NotificationHandler);
   CreateVisibility ( ref curveVisibilityLeft );
   CreateVisibility ( ref curveVisibilityRight );
  }
  #endregion

  #region Properties

  [GlobalizedProperty( "GraphType", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DefaultValue( graphTypeDefault )]
  [PropertyId( ConfigurationId.GraphType )]
  [DataMember]
  public GraphType GraphType {
   get {
    return GetPropertyValue( ref graphType, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }

   set {
    SetPropertyValue ( ref this.graphType, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }

  /// <summary>
  /// This id differs from the SETemporalViewMode id that SeViewOptions uses for its own view mode.
  /// </summary>
  [GlobalizedProperty( "TemporalViewMode", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DefaultValue( temporalViewModeDefault )]
  [PropertyId( ConfigurationId.TemporalViewMode )]
  [DataMember]
  public TemporalViewMode TemporalViewMode {
   get {
    return GetPropertyValue( ref temporalViewMode, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }

   set {
    SetPropertyValue ( ref this.temporalViewMode, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }

  [GlobalizedProperty( "OverlaySelection", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DataMember]
  public TeOverlaySelection TeOverlaySelection {
   get {
    return teOverlaySelection;
   }

   set {
    // Keeps the existing instance and pushes the new value into it through Initialize. A new
    // instance is created only when the field is null.
    Initialize ( ref this.teOverlaySelection, value, () => new TeOverlaySelection () );
   }
  }

  public Boolean ShouldSerializeTeOverlaySelection () {
   // Returns true once the live selection no longer Equals the comparison instance, which is
   // assigned only in the constructors. XmlSerializer checks for this method by name before it
   // writes TeOverlaySelection.
   return ! teOverlaySelection.Equals ( teOverlaySelectionDefault );
  }

  /// <summary>
  /// Hidden from property grids and skipped by XmlSerializer, but DataMember keeps it for
  /// DataContractSerializer. bool[] appears in ConfigPropertyInfo's KnownType list for change
  /// records.
  /// </summary>
  [Browsable( false )]
  [XmlIgnore]
  [DataMember]
  [PropertyId( ConfigurationId.TEViewCurveVisibilityLeft )]
  public bool[] CurveVisibilityLeft {
   get {
    return GetPropertyValue ( ref curveVisibilityLeft, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
   set {
    SetPropertyValue ( ref curveVisibilityLeft, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }

  [Browsable( false )]
  [XmlIgnore]
  [DataMember]
  [PropertyId( ConfigurationId.TEViewCurveVisibilityRight )]
  public bool[] CurveVisibilityRight {
   get {
    return GetPropertyValue ( ref curveVisibilityRight, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
   set {
    SetPropertyValue ( ref curveVisibilityRight, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }

  #endregion
  private void Initialize<T> ( ref T target, T source, Func<T> creator )
   where T : IBaseOptions {
   if ( target == null ) {
    target = creator ();
   }

   target.Initialize ( source );
  }

  #region ICloneable implementation

  public override Object Clone () {
   return Clone<TeViewOptions> ( this );
  }

  #endregion
 }
}
