/*
 * Holds the answers of a multiple-choice questionnaire as one int per question, where -1 means
 * unanswered and any other value is the index of the chosen option. Writes through the indexer
 * raise DataChanged only when a value actually changes. The Answers array is what gets serialized,
 * cloned and compared, and writing into that array directly or replacing it raises no event.
 */
using System;
using NorsaVel.GenericXmlSerializer;

#pragma warning disable 1591

namespace BriteMex.Questionnaires
{
  public class MultipleChoices : ICloneable, IEquatable<MultipleChoices>
  {
    public MultipleChoices()
      : this(0) {}

    public MultipleChoices(int numberOfAnswers)
    {
      // A new instance starts with every answer at -1, so NumberOfValidAnswers is 0.
      Answers = new int[numberOfAnswers];
      ResetAnswers();
    }

    /// <summary>
    /// The event handler called when this object has changed as a consequence of a UI update.
    /// </summary>
    public event Action DataChanged;

    /// <summary>
    /// This function must be called when some value in this class has been changed.
    /// </summary>
    /// 
    private void fireDataChanged()
    {
      if (DataChanged != null)
        DataChanged();
    }

    private void ResetAnswers()
    {
      for (int i = 0; i < NumberOfAnswers; i++)
        Answers[i] = -1;
    }

    public int NumberOfAnswers { get { return Answers.Length; } }

    public int NumberOfValidAnswers
    {
      get
      {
        int count = 0;

        foreach (var a in Answers)
          if (a != -1)
            count++;

        return count;
      }
    }

    [System.Xml.Serialization.XmlIgnore]
    public int this[int key]
    {
      set
      {
        if (Answers[key] != value)
        {
          Answers[key] = value;
          fireDataChanged();
        }
      }

      get { return Answers[key]; }
    }

    [System.Xml.Serialization.XmlArray] public int[] Answers { get; set; }

    /// <summary>
    /// Copies the array so the clone and the original can change independently; DataChanged
    /// handlers are not carried over.
    /// </summary>
    public MultipleChoices CloneTyped()
    {
      return new MultipleChoices
             {
               Answers = Answers.Clone() as int[]
             };
    }

    public void FromXmlString(string xmlString)
    {
      MultipleChoices target = GenericXmlSerializer.XmlStringToObject<MultipleChoices>(xmlString);
      Answers = target.Answers;
    }

    public object Clone()
    {
      return CloneTyped();
    }

    public bool Equals(MultipleChoices other)
    {
      if (Answers.Length != other.Answers.Length) return false;

      for (int i = 0; i < Answers.Length; i++)
        if (Answers[i] != other.Answers[i]) return false;

      return true;
    }
  }
}
