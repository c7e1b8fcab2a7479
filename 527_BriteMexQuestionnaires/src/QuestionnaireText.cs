using BriteMex.Data.Questionnaire_0_0;

#pragma warning disable 1591

namespace BriteMex.Questionnaires
{
  /// <summary>
  /// Deserialized from each questionnaire XML file; VersionId and Language are the keys used to
  /// pick a file.
  /// </summary>
  public class QuestionnaireText
  {
    public VersionId VersionId { get; set; }

    /// <summary>
    /// The language to used for this version of the questionnaire.
    /// Examples: English, Swedish etc.
    /// </summary>
    public string Language { get; set; }

    public string Title { get; set; }
  }
}
