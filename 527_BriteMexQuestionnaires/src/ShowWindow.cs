/*
 * Shows questionnaire pages in a document viewer window as a printable FixedDocument, each page
 * under a header with client details and a page number. The first constructor builds one header
 * per page and applies the window's QuestionnaireControl style to every header and page that is a
 * Control. The second puts one element under a "1 / 1" header without restyling. Both hide the
 * viewer's find toolbar on Loaded and detach the pages on Closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxbeVel.MeasurementMetaData.Interface;
using Microsoft.Win32;
using System.Windows.Markup;
using BriteMex.MeasureControl;

namespace BriteMex.Questionnaires
{
  /// <summary>
  /// Interaction logic for ShowWindow.xaml
  /// </summary>
  public partial class ShowWindow : MeasureWindow
  {
    readonly List<FrameworkElement> questionnairePages;
    readonly FixedDocument docElement;


    public ShowWindow(List<FrameworkElement> questionnairePages, Actors actors, string title, DateTime date)
    {
      InitializeComponent();
      this.questionnairePages = questionnairePages;
      Title = title;

      var headers = QuestionnaireUtils.CreateHeaders(actors, date, questionnairePages.Count);
      var questionnaireControlStyle = Resources["QuestionnaireControl"] as Style;
      foreach (var control in headers.Concat(questionnairePages).OfType<Control>())
        control.Style = questionnaireControlStyle;

      docElement = QuestionnaireUtils.FixedDocumentFactory(questionnairePages, headers);

      Loaded += OnLoaded;
      Closed += OnClosed;
    }

    /// <summary>
    /// This constructor hooks Closed, so the questionnaire is detached from its panel
    /// when the window closes.
    /// </summary>
    public ShowWindow(FrameworkElement questionnaire, Actors actors, string title, DateTime date)
    {
      InitializeComponent();
      questionnairePages = new List<FrameworkElement> {questionnaire};
      Title = title;

      var header = new DocumentHeader(actors, date, "1 / 1");
      docElement = QuestionnaireUtils.FixedDocumentFactory(questionnaire, header);

      Loaded += OnLoaded;
      Closed += OnClosed;
    }

    private void OnClosed(object sender, EventArgs e)
    {
      // When the window is closed, we remove the questionnaire from the parent, 
      // if it has one
      foreach (var page in questionnairePages)
      {
        // Removing each page from its panel lets it be given a new parent later, since a WPF
        // element can belong to only one panel.
        var panel = page.Parent as Panel;
        if (panel != null)
          panel.Children.Remove(page);
      }
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // A template part can only be found once the template is applied, which is why this runs on
      // Loaded rather than in the constructor.
      var datamodelToolBar = documentViewer.Template.FindName("PART_FindToolBarHost", documentViewer) as ContentControl;
      datamodelToolBar.Visibility = System.Windows.Visibility.Collapsed;
    }


    public FixedDocument DocElement { get { return docElement; } }
  }
}
