/*
 * Fills the labels of a page header for a printed questionnaire from the client and tester data in
 * actors, the questionnaire date and a page text such as "2 / 3". Everything is set once, after
 * InitializeComponent has created the named labels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxbeVel.MeasurementMetaData.Interface;
using BriteMex.MeasureControl;
using BriteMex.Utility;

namespace BriteMex.Questionnaires
{
  /// <summary>
  /// Interaction logic for DocumentHeader.xaml
  /// </summary>
  public partial class DocumentHeader : MeasureControl.MeasureControl
  {
    public DocumentHeader(Actors actors, DateTime date, string pageText)
    {
      InitializeComponent();

      clientId.Content = actors.Client.Id;

      if (!string.IsNullOrWhiteSpace(actors.Client.LastName) && !string.IsNullOrWhiteSpace(actors.Client.FirstName))
        clientName.Content = actors.Client.LastName + ", " + actors.Client.FirstName;
      else
        clientName.Content = actors.Client.LastName + actors.Client.FirstName;

      // Keeps at most the first 10 characters of the stored birth date text; shorter values are
      // shown unchanged.
      if (actors.Client.BirthDate.Length > 10)
        clientBirth.Content = actors.Client.BirthDate.Substring(0, 10);
      else
        clientBirth.Content = actors.Client.BirthDate;

      questionnaireDate.Content = date.Date.ToShortDateString();
      questionnaireTester.Content = actors.UserInitials;
      questionnairePage.Content = pageText;
    }
  }
}
