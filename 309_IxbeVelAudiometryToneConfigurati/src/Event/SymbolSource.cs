using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Event
{
  /// <summary>
  /// Member names are the serialized form; keep them stable.
  /// </summary>
  [DataContract]
  public enum SymbolSource
  {
    [EnumMember]
    FileSystem,
    [EnumMember]
    External,

    // The symbols shipped with the program, and the ones imported from a file
    FactoryDefault = FileSystem,
    Imported = External
  }
}
