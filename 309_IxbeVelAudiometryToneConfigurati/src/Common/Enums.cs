namespace IxbeVel.Audiometry.ToneConfigurationModel.Interface.Common
{
  /// <summary>
  /// Plain enums serialize by underlying value, so reordering members changes the stored meaning.
  /// </summary>
  public enum TransducerType
  {
    Air,
    Bone,
    SoundField,
    Unknown,
    // The names of the symbol XML tags
    AirConduction = Air,
    BoneConduction = Bone,
    FreeField = SoundField,
  }

  public enum Ears
  {
    Unspecified,
    Right,
    Left,
    Binaural
  }

  public enum LevelType
  {
    Threshold,
    UnComfortableLevel,
    MostComfortableLevel,
    // The names of the symbol XML tags; no level tag is a threshold
    None = Threshold,
    UncomfortableLevel = UnComfortableLevel
  }

  public enum Response
  {
    Normal,
    AlwaysResponse,
    NoResponse,
    CouldNotTest,
    DidNotTest,
    AlwaysRespond = AlwaysResponse
  }
}
