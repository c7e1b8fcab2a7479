/*
 * Holds six yes/no switches for a DpOae overlay view, each backed by a private field whose
 * starting value and DefaultValue come from one shared constant. Every getter and setter goes
 * through the base GetPropertyValue or SetPropertyValue, passing the field by ref together with a
 * ConfigurationId worked out by reflection from the accessor that is running. The configuration,
 * client type and parent notification handler given at construction are held by the
 * OaeExpandableOption base, and Clone produces a copy typed as this class.
 */
using BriteMex.Plugin.Oae.Common.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using BriteMex.Utility;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration {
   [TypeConverter( typeof(OaeExpandableObjectConverter<DpOaeOverlaySelection, ConfigurationId>) ), DataContract]
   public class DpOaeOverlaySelection: OaeExpandableOption<ConfigurationId>, IOaeOverlaySelection {
      /// <summary>
      /// The parameterless form passes a null configuration and a null notification handler with
      /// ClientType.Client; the last argument is 0 in both constructors.
      /// </summary>
      public DpOaeOverlaySelection() : base(null, ClientType.Client, null, 0) { }
      /// <summary>
      /// Forwards the configuration, client type and handler, which takes a List of
      /// ConfigPropertyInfo, to the base unchanged.
      /// </summary>
      public DpOaeOverlaySelection(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler) : base( configuration, clientType, parentNotificationHandler, 0 ) { }

      /// <summary>
      /// One constant feeds both the field initializer and the DefaultValue attribute, so changing
      /// it moves the starting value and the value a PropertyGrid treats as default together.
      /// </summary>
      const bool normativeDataDefault = true;
      bool normativeData = normativeDataDefault;
      [DefaultValue(normativeDataDefault), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("NormativeData", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_NormativeData), DataMember, PropertyOrder( 0 )]
      public bool NormativeData {
         // MethodBase.GetCurrentMethod yields this accessor, here get_NormativeData, and
         // PropertyHelper.GetId derives the ConfigurationId from it, so no id is written out in
         // the accessor body.
         get { return GetPropertyValue(ref normativeData, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref normativeData, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }


      const bool l1L2Default = true;
      bool l1L2 = l1L2Default;
      /// <summary>
      /// PropertyOrder runs from 0 to 5 across the six properties, each value used once.
      /// </summary>
      [DefaultValue(l1L2Default), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("L1L2", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_L1L2), DataMember, PropertyOrder( 1 )]
      public bool L1L2 {
         get { return GetPropertyValue(ref l1L2, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref l1L2, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }

      const bool noiseFloorDefault = true;
      bool noiseFloor = noiseFloorDefault;
      [DefaultValue(noiseFloorDefault), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("NoiseFloor", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_NoiseFloor), DataMember, PropertyOrder( 2 )]
      public bool NoiseFloor {
         get { return GetPropertyValue(ref noiseFloor, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref noiseFloor, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }

      /// <summary>
      /// Both standard deviation switches, like InternalNoiseLevel, start false, while
      /// NormativeData, L1L2 and NoiseFloor start true.
      /// </summary>
      const bool oneStandardDeviationDefault = false;
      bool oneStandardDeviation = oneStandardDeviationDefault;
      [DefaultValue(oneStandardDeviationDefault), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("OneStandardDeviation", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_OneStandardDeviation), DataMember, PropertyOrder( 3 )]
      public bool OneStandardDeviation {
         get { return GetPropertyValue(ref oneStandardDeviation, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref oneStandardDeviation, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }

      const bool twoStandardDeviationDefault = false;
      bool twoStandardDeviation = twoStandardDeviationDefault;
      [DefaultValue(twoStandardDeviationDefault), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("TwoStandardDeviation", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_TwoStandardDeviation), DataMember, PropertyOrder( 4 )]
      public bool TwoStandardDeviation {
         get { return GetPropertyValue(ref twoStandardDeviation, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref twoStandardDeviation, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }

      const bool internalNoiseLevelDefault = false;
      bool internalNoiseLevel = internalNoiseLevelDefault;
      [DefaultValue(internalNoiseLevelDefault), TypeConverter(typeof(YesNoConverter)), GlobalizedProperty("InternalNoiseLevel", Table = "BriteMex.Plugin.Oae.Common.OaeConfiguration.ViewOptions", Category = "Misc"), PropertyId(ConfigurationId.DpOaeOverlaySelection_InternalNoiseLevel), DataMember, PropertyOrder( 5 )]
      public bool InternalNoiseLevel {
         get { return GetPropertyValue(ref internalNoiseLevel, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
         set { SetPropertyValue(ref internalNoiseLevel, value, PropertyHelper.GetId<ConfigurationId>(MethodBase.GetCurrentMethod())); }
      }


      /// <summary>
      /// Passes its own type to the generic base Clone so the result is typed as
      /// DpOaeOverlaySelection rather than the base.
      /// </summary>
      public override object Clone() { return Clone<DpOaeOverlaySelection>( this ); }
   }
}
