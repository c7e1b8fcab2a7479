using System.Runtime.Serialization;
using IxbeVel.Common.GlobalConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface
{
  /// <summary>
  /// Read-only view of the tone settings; it is both a configuration under the view settings
  /// category and a query model built from tone configuration events.
  /// </summary>
  public interface IToneConfiguration:IConfiguration<ViewSettingsCategory>, IQueryModel<IEvent<ToneConfigurationId>>
  {
    OverlayConfiguration OverlayConfiguration { get; }
    AmbientNoiseConfiguration AmbientNoise { get; }
    BSAConfiguration BsaConfiguration { get; }
    IToneSymbolConfiguration SymbolConfiguration { get; }
    MaskingTableConfiguration MaskingTableConfiguration { get; }
    /// <summary>
    /// Nullable, so null means no masking ear placement has been chosen.
    /// </summary>
    MaskingEarPlacement? MaskingEarPlacement { get; }
    HistoricAudiogramColors HistoricAudiogramColors { get; }
    IAudiogramSelection AudiogramSelection { get; }
    AudiogramConditions AudiogramConditions { get; }
  }

  public interface IToneSymbolConfiguration
  {
    ToneSymbolDefinition SymbolDictionary { get; }
    ToneSymbolDefinition SymbolDictionaryFileSystem { get; }
  }

  public interface IAudiogramSelection
  {
    /// <summary>
    /// Decides per audiogram index whether that audiogram is drawn.
    /// </summary>
    bool ShowAudiogram(int audiogramIx);

  }

  /// <summary>
  /// Members carry EnumMember so they serialize by name; renaming a member breaks stored or
  /// exchanged data.
  /// </summary>
  [DataContract]
  public enum AudiogramAidedCondition
  {
    [EnumMember]
      All,
    [EnumMember]
      UnAided,
    [EnumMember]
      Aided1,
    [EnumMember]
      Aided2,

    // The names the tone presentation (311) uses: Unaided for UnAided, and the
    // Bekesy graph's default AidedAndUnaided where the audiogram's default is All
    Unaided = UnAided,
    AidedAndUnaided = All,
  }

  [DataContract]
  public enum AudiogramTransducerType
  {
    [EnumMember]
    All,
    [EnumMember]
    AC,
    [EnumMember]
    BC,
    [EnumMember]
    SF,

    // The Bekesy graph's (311) default transducer, where the audiogram's default is All
    Unspecified = All
  }

  /// <summary>
  /// Not a data contract, unlike the enums above.
  /// </summary>
  public enum MaskingEarPlacement
  {
    MaskingEar, TestEar,

    // The names the tone presentation (311) uses for the same placements; the
    // migrated placement Audiogram and the Bekesy graph's Both have no counterpart
    MaskingSide = MaskingEar,
    MaskingEarGraph = MaskingEar,
    TestSide = TestEar,
    TestEarGraph = TestEar,
    Audiogram = 49152,
    Both = 49153
  };
}
