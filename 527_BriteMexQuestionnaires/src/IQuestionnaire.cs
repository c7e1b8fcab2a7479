using System;
using System.Collections.Generic;
using System.Windows;

namespace BriteMex.Questionnaires
{
  /// <summary>
  /// One questionnaire form (THI, TFI, THS or CTE): its texts, its pages and its answers as a payload string.
  /// </summary>
  public interface IQuestionnaire
  {
    /// <summary>
    /// Reads the questionnaire text file's XML; must run before the other members are used.
    /// </summary>
    void InitializeTexts(string xmlText);

    string Title { get; }

    /// <summary>
    /// Short result text, e.g. the score, shown in the list of stored questionnaires.
    /// </summary>
    string Description { get; }

    /// <summary>
    /// The answers as stored in QuestionnaireInfo.Payload; setting it loads stored answers.
    /// </summary>
    string DataPayload { get; set; }

    bool ReadOnlyData { set; }

    bool IsDataReadOnly(DateTime dataDate);

    List<FrameworkElement> Pages { get; }

    /// <summary>
    /// True when the answers differ from those last loaded through DataPayload.
    /// </summary>
    bool AnyChangedAnswers { get; }
  }
}
