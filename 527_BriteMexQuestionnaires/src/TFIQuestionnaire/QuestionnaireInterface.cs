/*
 * Connects the TFI questionnaire to IQuestionnaire as three pages, two question pages and a
 * results page, that all share one MultipleChoices object of 25 answers, so a choice made on a
 * question page is seen by the results page. InitializeTexts reads the text model and binds it,
 * with the shared answers, to each page. The DataPayload setter loads answers into that shared
 * object in place, refreshes every page, then clones it as the baseline that AnyChangedAnswers
 * compares against.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using NorsaVel.GenericXmlSerializer;
using BriteMex.Diagnostics;
using BriteMex.MeasureControl;
using BriteMex.Plugin;
using BriteMex.Utility;
using System.Xaml;

namespace BriteMex.Questionnaires.TFIQuestionnaire
{
    public class QuestionnaireInterface : IQuestionnaire
    {
        private TfiQuestionnaire ui1;
        private TfiQuestionnaire ui2;
        private TfiResultsUi ui3;
        private TinnitusTfiText textObject;
        private MultipleChoices answers;
        private MultipleChoices answersInitial; // Kept to know what has been changed
        
        public QuestionnaireInterface()
        {
            ui1 = new TfiQuestionnaire();
            ui2 = new TfiQuestionnaire();
            ui3 = new TfiResultsUi();
            answers = new MultipleChoices(25);
            // Baseline copy; the answers differ from it only after the user changes a choice.
            answersInitial = answers.CloneTyped();
         
        }
        public void InitializeTexts(string xmlText)
        {
            //initialize TFI texts
            textObject = xmlText.XmlStringToObject<TinnitusTfiText>("QuestionnaireText");

            //initialize ui items
            ui1.InitializeTextAndAnswers(textObject, this.answers,1);
            // The page number decides which slice of the question list each page shows.
            ui2.InitializeTextAndAnswers(textObject, this.answers,2);
            ui3.InitializeTextAndAnswers(textObject, this.answers);
        }
        public string Title
        {
            get { return textObject.Title; }
        }
        public string DataPayload
        {
            get { return answers.ObjectToXmlString<MultipleChoices>(); }
            set
            {
                // Loaded in place, so the pages keep working on the same object they were given.
                answers.FromXmlString(value);
                ui1.UpdateUI();
                ui2.UpdateUI();
                ui3.UpdateUI();
                // Cloned after loading, so freshly loaded data counts as unchanged.
                answersInitial = answers.CloneTyped();
            }
        }
        public string Description { get { return ui3.GetDescription(); } }
        public bool AnyChangedAnswers
        {
            get { return !answers.Equals(answersInitial); }
        }

        public bool ReadOnlyData
        {
            // Only the two question pages receive the flag.
            set { ui1.ReadOnlyData = value; ui2.ReadOnlyData = value; }
        }
        public bool IsDataReadOnly(DateTime dataDate)
        {
            // Data from an earlier day is read-only; the time of day is ignored, so anything dated
            // today stays editable.
            return dataDate.Date < DateTime.Today;
        }

        public List<FrameworkElement> Pages
        {
            get { return new List<FrameworkElement> { ui1, ui2, ui3 }; }
        }
    }
}
