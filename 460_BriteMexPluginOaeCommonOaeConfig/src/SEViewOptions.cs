/*
 * View settings made of a temporal view mode, a selection criterion bounded by a range, a nested
 * overlay selection and one array of curve-visibility flags per ear. Simple values go through the
 * base GetPropertyValue and SetPropertyValue. Each of those calls passes an id that
 * PropertyHelper.GetId derives from the MethodBase of the running accessor. The overlay selection
 * is created once in a constructor and afterwards only updated in place. A second, separate
 * overlay instance exists only to decide whether the live one gets serialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System.Reflection;


namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
 [Serializable]
 [XmlRoot ( Namespace = "BriteMex.Plugin.Oae.Common.OaeConfiguration" )]
 [DataContract]
 public class SeViewOptions : OaeBaseOptions<ConfigurationId> {
  #region Members & Constructors

  private const TemporalViewMode temporalViewModeDefault = TemporalViewMode.PassFail;
  private TemporalViewMode temporalViewMode = TemporalViewMode.PassFail;

  /// <summary>
  /// The field initializer below repeats the literal 10.0 instead of using this const, so changing
  /// the default means editing both.
  /// </summary>
  private const double soaeSelectCriteriaDefault = 10.0;
  private double soaeSelectCriteria = 10.0;

  /// <summary>
  /// These bounds are passed to SetPropertyValue together with every new SoaeSelectCriteria value.
  /// </summary>
  private const double soaeSelectCriteriaMin = 6.0;
  private const double soaeSelectCriteriaMax = 16.0;

  private SeOverlaySelection seOverlaySelection;
  private SeOverlaySelection seOverlaySelectionDefault;

  private bool[] curveVisibilityLeft;
  private bool[] curveVisibilityRight;

  public SeViewOptions() : base ( null, ClientType.Client, null ) {
   seOverlaySelection = new SeOverlaySelection();
   seOverlaySelectionDefault = new SeOverlaySelection();
   CreateVisibility ( ref curveVisibilityLeft );
   CreateVisibility ( ref curveVisibilityRight );
  }

  /// <summary>
  /// The children receive the base class's NotificationHandler property, not the
  /// notificationHandler argument.
  /// </summary>
  public SeViewOptions( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> notificationHandler )
   : base( configuration, clientType, notificationHandler ) {
   seOverlaySelection = new SeOverlaySelection(configuration, clientType, NotificationHandler);
   seOverlaySelectionDefault = new SeOverlaySelection(configuration, clientType, NotificationHandler);
   CreateVisibility ( ref curveVisibilityLeft );
   CreateVisibility ( ref curveVisibilityRight );
  }
  #endregion

  #region Properties
  [GlobalizedProperty( "TemporalViewMode", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DefaultValue( temporalViewModeDefault )]
  [PropertyId( ConfigurationId.SETemporalViewMode )]
  [DataMember]
  public TemporalViewMode TemporalViewMode {
   get {
    // MethodBase.GetCurrentMethod returns this getter, so the id is resolved by reflection on
    // every read.
    return GetPropertyValue ( ref temporalViewMode, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }

   set {
    SetPropertyValue ( ref temporalViewMode, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }
  }

  [GlobalizedProperty( "SoaeSelectCriteria", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DefaultValue( soaeSelectCriteriaDefault )]
  [PropertyId( ConfigurationId.SoaeSelectCriteria )]
  [TypeConverter( typeof( DecibelConverter ) )]
  [DataMember]
  public double SoaeSelectCriteria {
   get {
    return GetPropertyValue ( ref soaeSelectCriteria, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ) );
   }

   set {
    SetPropertyValue ( ref soaeSelectCriteria, value, PropertyHelper.GetId<ConfigurationId>( MethodBase.GetCurrentMethod () ),
                       soaeSelectCriteriaMin, soaeSelectCriteriaMax );
   }
  }

  [GlobalizedProperty( "OverlaySelection", Table="BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category="Misc" )]
  [DataMember]
  public SeOverlaySelection SeOverlaySelection {
   get {
    return seOverlaySelection;
   }

   set {
    // The instance built in the constructor, which already holds the configuration and handler,
    // stays in place and is handed the incoming value through Initialize.
    Initialize ( ref this.seOverlaySelection, value, () => new SeOverlaySelection () );
   }
  }

  public Boolean ShouldSerializeSeOverlaySelection () {
   // seOverlaySelectionDefault is assigned only in the constructors. This method therefore returns
   // true once the live selection no longer Equals that untouched instance. XmlSerializer looks
   // for ShouldSerialize methods by name.
   return ! seOverlaySelection.Equals ( seOverlaySelectionDefault );
  }

  /// <summary>
  /// Hidden from property grids and skipped by XmlSerializer, but still written by
  /// DataContractSerializer because of DataMember.
  /// </summary>
  [Browsable( false )]
  [XmlIgnore]
  [DataMember]
  [PropertyId( ConfigurationId.SEViewCurveVisibilityLeft )]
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
  [PropertyId( ConfigurationId.SEViewCurveVisibilityRight )]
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
   // A new target is created only when none exists. Otherwise the existing object is updated from
   // source and the reference stays the same.
   if ( target == null ) {
    target = creator ();
   }

   target.Initialize ( source );
  }
  #region ICloneable Members

  public override Object Clone () {
   return Clone<SeViewOptions> ( this );
  }

  #endregion
 }
}
