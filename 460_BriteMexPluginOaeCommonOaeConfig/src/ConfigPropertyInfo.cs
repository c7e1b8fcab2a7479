/*
 * A serializable change record that carries a configuration id, its new value, a text note and an
 * index. NewValue is typed object, so DataContractSerializer cannot infer its runtime type on its
 * own, and the KnownType list on the class names the types it may carry. The option classes in
 * this document take an Action<List<ConfigPropertyInfo>> in their constructors, so instances of
 * this class travel to those change handlers in lists.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {

 // If NewValue holds a type that is missing from this list, DataContractSerializer fails with an
 // unknown-type error. Any new option class, enum or collection stored in NewValue therefore has
 // to be added here as well.
 [KnownType( typeof( SerializableColor ) )]
 [KnownType( typeof( DualGraphView ) )]
 [KnownType( typeof( ViewMode ) )]
 [KnownType( typeof( GraphType ) )]
 [KnownType( typeof( ConfigurationId ) )]
 [KnownType( typeof( OaeViewOptions ) )]
 [KnownType( typeof( DpOaeViewOptions ) )]
 [KnownType( typeof( DpOaeMeasurementOptions ) )]
 [KnownType( typeof( OaeMeasurementOptions ) )]
 [KnownType( typeof( SweepDirection ) )]
 [KnownType( typeof( PointsPerOctave ) )]
 [KnownType( typeof( StimulusCorrection ) )]
 [KnownType( typeof( PluginConfiguration ) )]
 [KnownType( typeof( PluginConfiguration ) )]
 [KnownType( typeof( DpIoMeasurementOptions ) )]
 [KnownType( typeof( DpIoViewOptions ) )]
 [KnownType( typeof( TMVisibility ) )]
 [KnownType( typeof( DpPlotPosition ) )]
 [KnownType( typeof( List<Tuple<string, NormativeData>> ) )]
 [KnownType( typeof( List<HistoricalSelectionOneEar> ) )]
 [KnownType( typeof( DpType ) )]
 [KnownType( typeof( List<string> ) )]
 [KnownType( typeof( bool[] ) )]
 [KnownType( typeof( double[] ) )]
 [KnownType( typeof( DpOaeButtonConfig ) )]
 [KnownType( typeof( DpIoButtonConfig ) )]
 [KnownType( typeof( TeMeasurementOptions ) )]
 [KnownType( typeof( TeViewOptions ) )]
 [KnownType( typeof( TeButtonConfig ) )]
 [KnownType( typeof( SeMeasurementOptions ) )]
 [KnownType( typeof( SeViewOptions ) )]
 [KnownType( typeof( SeButtonConfig ) )]
 [KnownType( typeof( TemporalViewMode ) )]
 [KnownType( typeof( MeasurementMode ) )]
 [KnownType( typeof( SpontaneousMeasurementMode ) )]
 [KnownType( typeof( StimulusType ) )]
 [KnownType( typeof( TeAcceptanceCriteria ) )]
 [KnownType( typeof( SePeak[] ) )]
 [KnownType( typeof( TeSeStimulusCorrection ) )]
 [KnownType( typeof( Ear ) )]
 [KnownType( typeof( DpSymbolPresentation ) )]
 [DataContract]
 public class ConfigPropertyInfo {

  // Stores all four arguments as given, with no checks, so a null newValue or info stays null.
  public ConfigPropertyInfo ( ConfigurationId configurationId, object newValue, string info, int index ) {
   ConfigurationId = configurationId;
   NewValue = newValue;
   Info = info;
   Index = index;
  }

  [DataMember]
  public ConfigurationId ConfigurationId {
   get;
   set;
  }

  [DataMember]
  public object NewValue {
   get;
   set;
  }

  [DataMember]
  public string Info {
   get;
   set;
  }

  [DataMember]
  public int Index {
   get;
   set;
  }
 }
}
