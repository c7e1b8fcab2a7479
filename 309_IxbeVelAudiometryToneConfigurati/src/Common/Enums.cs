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
    MostComfortableLevel
  }

  public enum Response
  {
    Normal,
    AlwaysResponse,
    NoResponse,
    CouldNotTest,
    DidNotTest
  }
}
