/*
 * Base classes for normative data grouped by language. A collection creates one object per
 * supported language through the abstract CreateLanguage factory, but only when it is given a
 * configuration. GetLanguageIx maps a language code to a position that follows the same order.
 * Each per-language object loads its entries lazily on the first read of NormDatas. It scans a
 * folder under the install directory, chosen by its specifier and language code, and keeps the
 * resulting list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Utility;
using System.Xml.Serialization;

namespace BriteMex.Plugin.Oae.Common.OaeConfiguration
{

 public abstract class NormDataCollectionBase : OaeBaseOptions<ConfigurationId> {

  protected internal abstract NormDataOneLanguageBase CreateLanguage(string language);

  /// <summary>
  /// required to avoid 'Category' 'Misc' to be written even if it is set null in constructor
  /// => issue if no configuration available
  /// </summary>
  public NormDataCollectionBase()
   : base( null, ClientType.Client, null ) {
  }

  public NormDataCollectionBase( IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler )
   : base( configuration, clientType, parentNotificationHandler ) {
    // CreateLanguage is abstract and runs inside this base constructor, so an override must not
    // rely on state that a derived constructor body sets. The parameterless constructor skips
    // these calls, which leaves all six language properties null.
    En = CreateLanguage("en");
    De = CreateLanguage("de");
    Es = CreateLanguage("es");
    Fr = CreateLanguage("fr");
    It = CreateLanguage("it");
    Zh_cn = CreateLanguage("zh-cn");
   }

  public static int GetLanguageIx ( string language ) {
   // The match ignores case through ToLower, so "ZH-CN" gives 5. A null language throws
   // NullReferenceException, and any unknown code falls back to 0, the same result as "en".
   switch ( language.ToLower () ) {
    case "en":
     return 0;
    case "de":
     return 1;
    case "es":
     return 2;
    case "fr":
     return 3;
    case "it":
     return 4;
    case "zh-cn":
     return 5;
    default:
     return 0;
   }
  }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase En { get; set; }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase De { get; set; }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase Es { get; set; }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase Fr { get; set; }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase It { get; set; }

  [XmlIgnore]
  [Browsable( false )]
  public NormDataOneLanguageBase Zh_cn { get; set; }
 }

 public abstract class NormDataOneLanguageBase : OaeBaseOptions<ConfigurationId>, IIndexable {

  /// <summary>
  /// required to avoid 'Category' 'Misc' to be written even if it is set null in constructor
  /// => issue if no configuration available
  /// </summary>
  public NormDataOneLanguageBase () : base ( null, ClientType.Client, null ) {
  }

  public NormDataOneLanguageBase(IConfigurationBase configuration, ClientType clientType, Action<List<ConfigPropertyInfo>> parentNotificationHandler)
   : base(configuration, clientType, parentNotificationHandler) {
  }

  internal string LanguageCode {
   get;
   set;
  }

  public int Index {
   get;
   set;
  }

  protected internal abstract string SpecifierString { get; }
  private List<Tuple<string, NormativeData>> result;

  public virtual List<Tuple<string, NormativeData>> NormDatas {
   get {
    // The list is built once and reused, so files added after the first read appear only in a new
    // object. The folder is the install directory, then normdata, then SpecifierString, then
    // LanguageCode, and LanguageCode must be set before the first read. For example, a
    // SpecifierString of "x" gives the filter "*.xnmd".
    if ( result == null ) {
     //set to our normative folder -base folder - 'NormData' folder
     string normativeDataFolder = Path.Combine(Path.Combine(InstalledInfo.BaseDirectory, @"normdata"), SpecifierString );
     string language = LanguageCode;
     string languageFolder = Path.Combine(normativeDataFolder, language);
     string filter = String.Format( "*.{0}nmd", SpecifierString );
     NormConfigurationCache cache = new NormConfigurationCache( Path.Combine( Path.Combine(InstalledInfo.BaseDirectory, languageFolder ) ), filter );
     result = new List<Tuple<string, NormativeData>>();
     foreach ( var keyValue in cache.GetAllNormData() ) {
      result.Add( Tuple.Create( keyValue.Key, keyValue.Value ) );
     }
    }
    return result;
   }
   set {
   }
  }
 }
}
